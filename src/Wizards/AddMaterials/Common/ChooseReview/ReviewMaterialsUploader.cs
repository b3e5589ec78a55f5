/*
 * Uploads the materials gathered by the add-materials wizard into the review identified by
 * reviewId. Upload runs one step per source in a fixed order: automatic SCM, Git, Mercurial, RTC,
 * TFS, then plain local files; a step does nothing when its lists are empty. Only the automatic
 * and Git steps can stop the sequence: this happens when a changelist upload fails and the user
 * declines to continue. Each upload runs with its own ProgressMonitor, and the review editor is
 * opened at the end on request.
 */
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api;
using System;
using RalneRex.Collaborator.Api.SCM.RTC;
using RalneRex.Collaborator.VisualStudio.Utils;
using CollectionExtensions = System.Linq.Enumerable;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview
{
   public class ReviewMaterialsUploader
   {
      /// <summary>
      /// Shown when only some of the changelists failed to upload.
      /// </summary>
      private static string c_msg_someChangelistsWereNotUploaded =
         "Some changelists have not been uploaded to the review." + System.Environment.NewLine +
         "Check log for details." + System.Environment.NewLine + System.Environment.NewLine +
         "Would you like to create a review anyway?" + System.Environment.NewLine +
         "Afterwards, you may upload changelists to an existing review.";

      private static string c_msg_changelist = "the changelist";
      private static string c_msg_changelists = "the changelists";
      /// <summary>
      /// {0} is filled with the singular or plural phrase, depending on the total count.
      /// </summary>
      private static string c_msg_allChangelistsWereNotUploaded =
         "Unable to upload {0} to the review." + System.Environment.NewLine +
         "Check log for details." + System.Environment.NewLine + System.Environment.NewLine +
         "Would you like to create a review anyway?" + System.Environment.NewLine +
         "Afterwards, you may upload changelists to an existing review.";

      /// <summary>
      /// Returns the user's Yes/No answer. For example, 1 failed of 1 gives "Unable to upload the
      /// changelist…", 3 of 3 uses "the changelists", and 2 of 3 gives the general "Some
      /// changelists…" text.
      /// </summary>
      private bool ContinueWorkWithChangelistsError(int failedCount, int totalCount)
      {
         string message = c_msg_someChangelistsWereNotUploaded;
         if (failedCount == totalCount)
         {
            message = string.Format(c_msg_allChangelistsWereNotUploaded, totalCount == 1 ? c_msg_changelist : c_msg_changelists);
         }

         return DialogHelper.ShowYesNoQuestionDialog(message, null);
      }

      /// <summary>
      /// Changelists go first, with the AUTO token. If Execute fails and the user declines, false
      /// is returned before any modified files are uploaded. The using blocks dispose the commands
      /// even on that early return.
      /// </summary>
      private bool FinishAutoData(IScmWizardData scmWizardData, int reviewId)
      {
         if (0 < scmWizardData.GetAutoMaterialsData().ChangelistsList.Count)
         {
            using (var addChangelistCmd =
                      new AddChangelistCommand(reviewId, scmWizardData.GetAutoMaterialsData().ChangelistsList,
                                               scmWizardData.LocalRepositoryPath, ScmToken.AUTO))
            {
               IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_materials_to_review, true);
               bool continueProcess = true;
               if (!addChangelistCmd.Execute(monitor))
               {
                  continueProcess = ContinueWorkWithChangelistsError(addChangelistCmd.FailedUploadCount,
                                                                     scmWizardData.GetAutoMaterialsData().ChangelistsList.Count);
               }
               if (!continueProcess)
               {
                  return false;
               }
            }
         }

         if (0 < scmWizardData.GetAutoMaterialsData().ModifyFilesList.Count)
         {
            using (var addModifiedGitFilesCmd = new AddChangesCommand(reviewId, scmWizardData.LocalRepositoryPath, ScmToken.AUTO))
            {
               IProgressMonitor monitor = new ProgressMonitor(Resources.c_progress_title_UploadChanges, false);

               monitor.WaitMessage = Resources.c_message_uploading_git_changed_files;
               monitor.Show();
               try
               {
                  addModifiedGitFilesCmd.Execute(monitor);
                  // Execute runs before Finish, which is given the list of modified files.
                  addModifiedGitFilesCmd.Finish(monitor, scmWizardData.GetAutoMaterialsData().ModifyFilesList);
               }
               finally
               {
                  // Hidden in finally so that the monitor is not left on screen if the upload
                  // throws.
                  monitor.Hide();
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Follows the same steps as FinishAutoData, but with the Git lists and the GIT token.
      /// </summary>
      private bool FinishGitData(IScmWizardData scmWizardData, int reviewId)
      {
         if (0 < scmWizardData.GitMaterialsData.ChangelistsList.Count)
         {
            using (var addChangelistCmd =
                      new AddChangelistCommand(reviewId, scmWizardData.GitMaterialsData.ChangelistsList,
                                               scmWizardData.LocalRepositoryPath, ScmToken.GIT))
            {
               IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_materials_to_review, true);
               bool continueProcess = true;
               if (!addChangelistCmd.Execute(monitor))
               {
                  continueProcess = ContinueWorkWithChangelistsError(addChangelistCmd.FailedUploadCount,
                                                                     scmWizardData.GitMaterialsData.ChangelistsList.Count);
               }
               if (!continueProcess)
               {
                  return false;
               }
            }
         }

         if (0 < scmWizardData.GitMaterialsData.ModifyFilesList.Count)
         {
            using (var addModifiedGitFilesCmd = new AddChangesCommand(reviewId, scmWizardData.LocalRepositoryPath, ScmToken.GIT))
            {
               IProgressMonitor monitor = new ProgressMonitor(Resources.c_progress_title_UploadChanges, false);

               monitor.WaitMessage = Resources.c_message_uploading_git_changed_files;
               monitor.Show();
               try
               {
                  addModifiedGitFilesCmd.Execute(monitor);
                  addModifiedGitFilesCmd.Finish(monitor, scmWizardData.GitMaterialsData.ModifyFilesList);
               }
               finally
               {
                  monitor.Hide();
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Uses the Mercurial lists and the HG token. The result of Execute is not checked, so this
      /// method returns true.
      /// </summary>
      private bool FinishMercurialData(IScmWizardData scmWizardData, int reviewId)
      {
         if (0 < scmWizardData.MercurialMaterialsData.ChangelistsList.Count)
         {
            var addChangelistCmd =
               new AddChangelistCommand(reviewId, scmWizardData.MercurialMaterialsData.ChangelistsList,
                                        scmWizardData.LocalRepositoryPath, ScmToken.HG);
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_materials_to_review, true);
            addChangelistCmd.Execute(monitor);
            addChangelistCmd.Dispose();
         }

         if (0 < scmWizardData.MercurialMaterialsData.ModifyFilesList.Count)
         {
            var addChangesCmd = new AddChangesCommand(reviewId, scmWizardData.LocalRepositoryPath, ScmToken.HG);
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_progress_title_UploadChanges, false);

            monitor.Show();
            try
            {
               addChangesCmd.Execute(monitor);
               addChangesCmd.Finish(monitor, scmWizardData.MercurialMaterialsData.ModifyFilesList);
            }
            finally
            {
               monitor.Hide();
               addChangesCmd.Dispose();
            }
         }
         return true;
      }

      /// <summary>
      /// Uploads the changesets by id, passing the repository URI and credentials as command
      /// parameters. It then links the work item, if one is set, to the review's legacy URL, and
      /// finally disconnects the team repository.
      /// </summary>
      private bool FinishRtcData(IScmWizardData scmWizardData, int reviewId)
      {
         if (scmWizardData.RtcData.Changesets.Count != 0)
         {
            string SCMConnectionParameters = GetRtcConnectionParameters(scmWizardData.RtcData);
            var addChangelistCmd = new AddChangelistCommand(reviewId, scmWizardData.RtcData.ChangeSetIds, scmWizardData.LocalRepositoryPath, ScmToken.RTC) { SCMConnectionParameters = SCMConnectionParameters };
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_materials_to_review, false);
            addChangelistCmd.Execute(monitor);
            addChangelistCmd.Dispose();

            RtcWorkItem workitem = scmWizardData.RtcData.Workitem;
            if (workitem != null)
            {
               string linkError;
               scmWizardData.RtcData.TeamRepository.AddLinkToReview(workitem, reviewId, ApiUtils.GetLegacyReviewUrl(reviewId, null), out linkError);
            }
            scmWizardData.RtcData.TeamRepository.Disconnect();
         }
         return true;
      }

      /// <summary>
      /// Builds the command-line arguments that pass the repository URI and credentials to the
      /// changelist command, e.g. "--rtc-repository-uri U --rtc-username N --rtc-password P". The
      /// user name and password are quoted as for the login command, so one with a space stays one
      /// argument.
      /// </summary>
      private string GetRtcConnectionParameters(RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.IRtcData rtcData)
      {
         return string.Format("--rtc-repository-uri {0} --rtc-username {1} --rtc-password {2}",
          rtcData.TeamRepositoryURI, VSHelperUtils.NormilizePassword(rtcData.Username), VSHelperUtils.NormilizePassword(rtcData.Password));
      }

      /// <summary>
      /// Runs up to three independent uploads: shelvesets, changesets and local changes. Each has
      /// its own monitor, hidden in a finally block.
      /// </summary>
      private bool FinishTfsFilesData(IScmWizardData scmWizardData, int reviewId)
      {
         if (scmWizardData.TfsData.ShelvesetsList.Count != 0)
         {
            // The log's error-message setting is saved, forced on for the shelveset upload, and
            // restored in finally even if the upload throws.
            bool bUseMessageForm = scmWizardData.Log.IsShowErrorMessage;
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_shelvesets_to_review, false);

            monitor.WaitMessage = Resources.c_description_upload_shelvesets_to_review;

            monitor.Show();
            try
            {
               scmWizardData.Log.IsShowErrorMessage = true;

               AddShelvesetsCommand.UploadShelvesets(reviewId, scmWizardData.TfsData.ShelvesetsList, scmWizardData.Log, monitor);
            }
            finally
            {
               monitor.Hide();
               scmWizardData.Log.IsShowErrorMessage = bUseMessageForm;
            }
         }

         if (scmWizardData.TfsData.ChangesetsInfo.Count != 0)
         {
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_materials_to_review, false);

            monitor.WaitMessage = Resources.c_description_upload_tfs_changesets_to_review;

            monitor.Show();
            try
            {
               AddChangesetsCommand.UploadChangesets(reviewId, scmWizardData.TfsData.ChangesetsInfo, scmWizardData.Log, monitor);
            }
            finally
            {
               monitor.Hide();
            }
         }

         if (0 < scmWizardData.TfsData.ChangedFiles.Count)
         {
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_caption_upload_materials_to_review, false);

            monitor.WaitMessage = Resources.c_description_upload_tfs_changed_files_to_review;

            monitor.Show();
            try
            {
               var tfsData = scmWizardData.TfsData;
               // Local changes are identified by the server URL and the author name instead of a
               // local repository path.
               AddTfsLocalChangesCommand.UploadLocalChanges(tfsData.FullServerUrl,
                  tfsData.AuthorName, reviewId, tfsData.ChangedFiles, scmWizardData.Log, monitor);
            }
            finally
            {
               monitor.Hide();
            }
         }
         return true;
      }

      private bool FinishLocalFilesData(IScmWizardData scmWizardData, int reviewId)
      {
         // With no local files, no monitor is shown and the method succeeds at once.
         if (scmWizardData.FilesData.LocalFiles.Count == 0)
         {
            return true;
         }

         IProgressMonitor monitor = new ProgressMonitor(Resources.c_title_UploadingLocalFiles, false);
         monitor.WaitMessage = Resources.c_label_PleaseWait_UploadingLocalFiles;

         monitor.Show();
         try
         {
            // Error messages are switched on for this upload, and this method does not switch them
            // back.
            scmWizardData.Log.IsShowErrorMessage = true;
            AddFilesCommand.UploadFiles(reviewId, scmWizardData.FilesData.LocalFiles, scmWizardData.Log, monitor, scmWizardData.FilesData.CommitDescription);
         }
         finally
         {
            monitor.Hide();
         }

         return true;
      }

      /// <summary>
      /// Returns false only when the automatic or Git step returns false; in that case later
      /// sources are skipped and the editor is not opened. The results of the remaining steps are
      /// ignored, so otherwise the method returns true.
      /// </summary>
      public bool Upload(IScmWizardData scmWizardData, int reviewId, bool openReviewEditor)
      {
         if (!FinishAutoData(scmWizardData, reviewId))
         {
            return false;
         }

         if (!FinishGitData(scmWizardData, reviewId))
         {
            return false;
         }

         FinishMercurialData(scmWizardData, reviewId);
         FinishRtcData(scmWizardData, reviewId);
         FinishTfsFilesData(scmWizardData, reviewId);
         FinishLocalFilesData(scmWizardData, reviewId);

         if (openReviewEditor)
         {
            ReviewHelper.OpenReviewEditor(reviewId);
         }
         return true;
      }
   }
}
