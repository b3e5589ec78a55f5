using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using Action = RalneRex.Collaborator.Api.Json.Review.Action;

namespace RalneRex.Collaborator.SCM.TFS
{
   /// <summary>
   /// Adds local changes from Team Foundation Server repository to Collaborator review via exchange operation.
   /// </summary>
   /// <remarks>
   /// The logic here is as follows:
   ///	 1. Using reviewService\addFiles command pass the information about changelists to Collaborator.
   /// </remarks>
   internal class AddTfsLocalChangesCommand:ServerCommand
   {
      /// <summary>
      /// Adding pending changes group text.
      /// </summary>
      private const string c_progress_group_AttachingFiles = "Attaching shelved files to the review";
      /// <summary>
      /// Gets SMC information operation text.
      /// </summary>
      private const string c_progress_operation_GettingSCMInfo = "Getting SCM information for files...";
      /// <summary>
      /// Preparing review information and packing files operation text.
      /// </summary>
      private const string c_progress_operation_PackingFiles = "Preparing review information and packing files...";
      /// <summary>
      /// Sending file Contents to server operation text.
      /// </summary>
      private const string c_progress_group_SendingFilesToTheServer = "Sending file contents to Collaborator server";
      /// <summary>
      /// Author name for local changes.
      /// </summary>
      private const string c_label_LocalChangesAuthor = "(none)";
      /// <summary>
      /// No file were chosen error text.
      /// </summary>
      private const string c_log_error_NoFilesGiven = "No files specified";
      /// <summary>
      /// Unable to download the file exception text.
      /// </summary>
      private const string c_log_error_UnableToRetrieveFile = "Unable to retrieve a file";
      /// <summary>
      /// Uploading unmanaged file message text.
      /// </summary>
      private const string c_log_debug_UploadUnmanagedFile = @"Could not determine SCM system for file {0} - uploading as unmanaged file";
      /// <summary>
      /// Description for pending changes.
      /// </summary>
      private const string c_msg_pending_changes_description = "Pending Changes";
      /// <summary>
      /// Id of the review.
      /// </summary>
      private Int32 _reviewId;
      /// <summary>
      /// SCM system change list identificator.
      /// </summary>
      private List<ChangedFileInformation> _changes;
      /// <summary>
      /// TFS repository url.
      /// </summary>
      private String _serverUrl;
      /// <summary>
      /// Creator of a new review or a new cycle.
      /// </summary>
      private String _authorName;

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="serverUrl">TFS repository URL.</param>
      /// <param name="authorName">Creator of a new review or a new cycle.</param>
      /// <param name="reviewId">Id of the review.</param>
      /// <param name="localChanges">Changed file data.</param>
      public AddTfsLocalChangesCommand(String serverUrl, String authorName, Int32 reviewId, List<ChangedFileInformation> localChanges)
      {
         _serverUrl = serverUrl;
         _authorName = authorName;
         _reviewId = reviewId;
         _changes = localChanges;
      }

      /// <summary>
      /// This command adds all local changes from TFS repository to the new review or new cycle.
      /// </summary>
      /// <param name="serverUrl">TFS repository URL.</param>
      /// <param name="authorName">Creator of a new review or a new cycle.</param>
      /// <param name="reviewId">Id of the review.</param>
      /// <param name="localChanges">Changed file data.</param>
      /// <param name="log">An instance of a log to use for collecting information.</param>
      /// <param name="progressMonitor">Progress monitor instance to communicate progress with user.</param>
      /// <returns>
      /// <c>true</c> if this command executed successfully.
      /// </returns>
      public static Boolean UploadLocalChanges(String serverUrl, String authorName, Int32 reviewId, List<ChangedFileInformation> localChanges, ILogger log, IProgressMonitor progressMonitor)
      {
         // The command is started here and then polled; the caller's thread blocks in 250 ms steps
         // until the task finishes or the user cancels.
         AddTfsLocalChangesCommand cmd = new AddTfsLocalChangesCommand(serverUrl, authorName, reviewId, localChanges);
         Task<Boolean> task = cmd.ExecuteAsync(progressMonitor);
         return WaitForUpload(task, log, progressMonitor);
      }

      /// <summary>
      /// Create request to add new files.
      /// </summary>
      /// <returns>Request to add new files to Collaborator review.</returns>
      private addFiles createAddFilesRequest()
      {
         // A single changelist is added later; skipIfExists and postCommit are both false, so the
         // files go in as a pre-commit upload.
         addFiles addFilesRequest = new addFiles
         {
            changelists = new List<ChangelistDescriptor>(),
            reviewId = _reviewId,
            skipIfExists = false,
            postCommit = false
         };
         return addFilesRequest;
      }

      /// <summary>
      /// Create commit descriptor.
      /// </summary>
      /// <param name="zipFileName">Temporary zip archive path.</param>
      /// <returns>Commit descriptor.</returns>
      private ChangelistDescriptor createCommitDescriptor(String zipFileName)
      {
         // The zip name is the bare file name, not the full temporary path, because the archive is
         // sent alongside the request and matched by name.
         ChangelistDescriptor commitDescription = new ChangelistDescriptor
         {
            versions = new List<VersionDescriptor>(),
            scmToken = ScmToken.TFS_v100,
            scmConnectionParameters = new List<string>(),
            zipName = zipFileName,
            commitInfo = new CommitInfo()
         };
         // The TFS server URL is the only connection parameter passed for the TFS_v100 token.
         commitDescription.scmConnectionParameters.Add(_serverUrl);
         commitDescription.commitInfo.comment = c_msg_pending_changes_description;
         commitDescription.commitInfo.date = RalneRex.Collaborator.Api.ApiUtils.GetJsonSafeDateTime(DateTime.Now);
         commitDescription.commitInfo.author = _authorName;
         commitDescription.commitInfo.hostGuid = SessionInfo.ClientGuid;
         // The pending changes are not committed, so the changelist is marked local, while each
         // base version below, already committed, is not.
         commitDescription.commitInfo.local = true;

         return commitDescription;
      }

      /// <summary>
      /// Create version descriptor.
      /// </summary>
      /// <param name="fileInformation">Changed file information.</param>
      /// <returns>Version descriptor.</returns>
      private VersionDescriptor createVersionDescriptor(ChangedFileInformation fileInformation)
      {
         VersionDescriptor versionDescriptor = new VersionDescriptor
         {
            baseVersion = null,
            action = fileInformation.Action,
            source = Source.FILE,
            localPath = fileInformation.LocalPath,
            scmPath = fileInformation.ScmFilePath,
            scmVersionName = c_msg_pending_changes_description
         };

         // A deleted file has no current content, so its hash comes from the base content instead.
         if (versionDescriptor.action == Action.DELETED)
         {
            versionDescriptor.md5 = GetMD5HashFromFile(fileInformation.BeforeFileContent.FileName);
         }
         else
         {
            versionDescriptor.md5 = GetMD5HashFromFile(fileInformation.CurrentFileContent.FileName);
         }

         return versionDescriptor;
      }

      /// <summary>
      /// Create base version descriptor.
      /// </summary>
      /// <param name="fileInformation">Changed file information.</param>
      /// <returns>Base version descriptor.</returns>
      private PreviousVersionDescriptor createPreviousVersionDescriptor(ChangedFileInformation fileInformation)
      {
         // Base versions always hash BeforeFileContent, so that content must be present for
         // CHANGED and DELETED files.
         PreviousVersionDescriptor baseVersionDescriptor = new PreviousVersionDescriptor
         {
            action = fileInformation.Action,
            source = Source.BASE,
            localPath = fileInformation.LocalPath,
            scmPath = fileInformation.ScmFilePath,
            scmVersionName = c_msg_pending_changes_description,
            md5 = GetMD5HashFromFile(fileInformation.BeforeFileContent.FileName),
            commitInfo = new CommitInfo
            {
               hostGuid = SessionInfo.ClientGuid,
               local = false,
               comment = c_msg_pending_changes_description,
               date = RalneRex.Collaborator.Api.ApiUtils.GetJsonSafeDateTime(DateTime.Now),
               author = _authorName
            }
         };
         return baseVersionDescriptor;
      }

      /// <summary>
      /// Execution result.
      /// </summary>
      /// <param name="progressMonitor">Progress monitor instance to communicate progress with user.</param>
      /// <exception cref="System.ArgumentException">ArgumentNullException or IndexOutOfRangeException.</exception>
      /// <exception cref="System.IO.IOException">If zip archive cannot be created.</exception>
      /// <returns>
      /// <c>true</c> if this command executed successfully.
      /// </returns>
      public async override Task<Boolean> ExecuteAsync(IProgressMonitor progressMonitor)
      {
         // The steps run in order: build the request, collect file contents keyed by MD5, pack the
         // zip, then post it.
         progressMonitor.ProgressText = c_progress_group_AttachingFiles;
         String tempZipFilePath = GetTempZipArchiveName();
         String tempZipFileName = Path.GetFileName(tempZipFilePath);

         // md5 -> temporary file
         Dictionary<string, string> fileContents = new Dictionary<string, string>();

         // create add files request
         addFiles addFilesRequest = createAddFilesRequest();

         // Cancellation is checked before any file is hashed and again for each file, returning
         // false without uploading.
         if (progressMonitor.HasCanceled)
         {
            return false;
         }

         // build changelist definitions
         ChangelistDescriptor commitDescription = createCommitDescriptor(tempZipFileName);
         addFilesRequest.changelists.Add(commitDescription);

         // update progress monitor
         progressMonitor.StatusBarText = "Dowloading changeset content...";

         // With an empty change list the request still carries one changelist with no versions,
         // and an empty archive is packed and sent.
         foreach (ChangedFileInformation info in _changes)
         {
            if (progressMonitor.HasCanceled)
            {
               return false;
            }
            try
            {
               // build version associated with it
               VersionDescriptor versionDescriptor = createVersionDescriptor(info);
               commitDescription.versions.Add(versionDescriptor);

               // Add the content to the content map if this content hasn't been added yet.
               if (!fileContents.ContainsKey(versionDescriptor.md5))
               {
                  String fileToRead = info.Action != Action.DELETED ? info.CurrentFileContent.FileName : info.BeforeFileContent.FileName;
                  fileContents.Add(versionDescriptor.md5, fileToRead);
               }

               // add base version if needed
               if (info.Action == Action.CHANGED || info.Action == Action.DELETED)
               {
                  PreviousVersionDescriptor previousVersionDescriptor = createPreviousVersionDescriptor(info);
                  versionDescriptor.baseVersion = previousVersionDescriptor;

                  // Add the content to the content map if this content hasn't been added yet.
                  if (!fileContents.ContainsKey(previousVersionDescriptor.md5))
                  {
                     fileContents.Add(previousVersionDescriptor.md5, info.BeforeFileContent.FileName);
                  }
               }
            }
            catch (IOException exception)
            {
               // Any IOException while hashing ends the whole command before the archive is built
               // or sent.
               Log.LogException(exception);
               return false;
            }
         }
         progressMonitor.StatusBarText = c_progress_operation_PackingFiles;

         CreateZipArchive(tempZipFilePath, fileContents, progressMonitor);

         // upload the archive to the server
         progressMonitor.ProgressText = c_progress_group_SendingFilesToTheServer;
         progressMonitor.StatusBarText = "";

         var attachedFileDescriptors = await CommandExecutor.PostMultipartRequest(addFilesRequest, tempZipFilePath, progressMonitor).ConfigureAwait(false);
         // The result is true only when the server attached at least one file.
         return attachedFileDescriptors.Count > 0;
      }
   }
}
