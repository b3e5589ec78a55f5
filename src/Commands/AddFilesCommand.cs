/*
 * Uploads a list of local files to an existing review as locally added versions. Each file is
 * wrapped as a checkout of the unmanaged SCM system, and the checkouts are grouped per SCM
 * configuration into changelists. File contents are packed into one temporary zip whose entries
 * are named by MD5 hash, and the request and zip are posted together in one multipart call.
 * UploadFiles is the blocking entry point: it starts ExecuteAsync and waits on it through
 * WaitForUpload.
 */
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SCM;
using RalneRex.Collaborator.SCM.None;
using RalneRex.Collaborator.SDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Action = RalneRex.Collaborator.Api.Json.Review.Action;
namespace RalneRex.Collaborator.Commands
{
    public class AddFilesCommand : ServerCommand
    {
        private const string c_progress_group_AttachingFiles = "Attaching files to Review";
        private const string c_progress_operation_GettingSCMInfo = "Getting SCM information for files...";
        private const string c_progress_operation_PackingFiles = "Preparing review information and packing files...";
        private const string c_progress_group_SendingFilesToTheServer = "Sending file contents to Collaborator server";

        private const string c_label_LocalChangesAuthor = "(none)";

        private const string c_log_error_NoFilesGiven = "No files given";
        private const string c_log_error_UnableToRetrieveFile = "Unable to retrieve a file";
        private const string c_log_debug_UploadUnmanagedFile = "Could not determine SCM system for file {0} - uploading as unmanaged file";

        private int _reviewId;
        private List<string> _files;
        private string _commitMessage;

        public AddFilesCommand(int reviewId, List<string> files, string commitMessage = null)
        {
            _reviewId = reviewId;
            _files = files;
            // A null or empty commit message falls back to the resource label used for local
            // changes.
            _commitMessage = string.IsNullOrEmpty(commitMessage) ? Resources.c_label_LocalChanges : commitMessage;
        }

        /// <summary>
        /// Returns only after the upload finishes or the user cancels; true means the server
        /// reported at least one added item.
        /// </summary>
        public static bool UploadFiles(int reviewId, List<string> files, ILogger log, IProgressMonitor progressMonitor, string commitMessage = null)
        {
            // Execute the request to add files to the review
            Task<bool> task = (new AddFilesCommand(reviewId, files, commitMessage)).ExecuteAsync(progressMonitor);
            return WaitForUpload(task, log, progressMonitor);
        }

        /// <summary>
        /// Returns false with nothing sent when the file list is empty or the user cancels while
        /// changelists are being built.
        /// </summary>
        public async override Task<bool> ExecuteAsync(IProgressMonitor progressMonitor)
        {
            progressMonitor.ProgressText = c_progress_group_AttachingFiles;

            if (_files.Count == 0)
            {
                Log.LogError(c_log_error_NoFilesGiven);
                return false;
            }

            progressMonitor.StatusBarText = c_progress_operation_GettingSCMInfo;
            MultiMap<IScmClientConfiguration, IScmLocalCheckout> checkoutsByScm;
            if (!GetCheckoutsByScm(out checkoutsByScm))
            {
                Log.LogError(c_log_error_UnableToRetrieveFile);
                return false;
            }

            progressMonitor.StatusBarText = c_progress_operation_PackingFiles;
            string storeZipFileName = GetTempZipArchiveName();
            string storeZipName = Path.GetFileName(storeZipFileName);
            var reviewServiceRequest = new addFiles {
                changelists = new List<ChangelistDescriptor>(),
                reviewId = _reviewId
            };

            // Keyed by MD5 so identical contents are packed once. Two files with the same bytes
            // get the same hash, both version entries refer to it, and only the first path is
            // added to the zip.
            Dictionary<string, string> filesToCompress = new Dictionary<string, string>();
            foreach (var scmConfiguration in checkoutsByScm.Keys)
            {
                if (progressMonitor.HasCanceled)
                {
                    return false;
                }

                var scmCheckouts = checkoutsByScm[scmConfiguration];

                // One changelist per SCM configuration, and every changelist names the same zip
                // file.
                var changelist = new ChangelistDescriptor();
                reviewServiceRequest.changelists.Add(changelist);

                changelist.versions = new List<VersionDescriptor>();

                foreach (IScmLocalCheckout scmCheckout in scmCheckouts)
                {
                    var version = new VersionDescriptor();
                    changelist.versions.Add(version);
                    version.action = Action.ADD;
                    version.source = Source.LOCAL;

                    version.localPath = scmCheckout.GetLocalPath();
                    version.scmPath = scmCheckout.GetDepotPath();
                    version.scmVersionName = scmCheckout.GetLocalVersionName();
                    // The hash both identifies the content for the server and names the zip entry
                    // that holds it.
                    version.md5 = GetMD5HashFromFile(scmCheckout.GetLocalPath());
                    if (!filesToCompress.ContainsKey(version.md5))
                    {
                        filesToCompress.Add(version.md5, version.localPath);
                    }
                }

                // SCM token and commit info are set after the versions. Every changelist is marked
                // local, with a fixed author label and this client's GUID.
                IScmSystem scmSystem = scmConfiguration.GetScmSystem();
                changelist.scmToken = scmSystem.GetToken();
                changelist.scmConnectionParameters = new List<string>();
                changelist.zipName = storeZipName;

                changelist.commitInfo = new CommitInfo();
                changelist.commitInfo.comment = _commitMessage;
                changelist.commitInfo.date = ApiUtils.GetJsonSafeDateTime(DateTime.UtcNow);
                changelist.commitInfo.author = c_label_LocalChangesAuthor;
                changelist.commitInfo.hostGuid = SessionInfo.ClientGuid;
                changelist.commitInfo.local = true;
            }

            // These files go to the file storage without SCM info
            CreateZipArchive(storeZipFileName, filesToCompress, progressMonitor);
            // Execute the request to add files to the review
            progressMonitor.ProgressText = c_progress_group_SendingFilesToTheServer;
            progressMonitor.StatusBarText = "";
            addFilesResult result = await CommandExecutor.PostMultipartRequest(reviewServiceRequest, storeZipFileName, progressMonitor).ConfigureAwait(continueOnCapturedContext: false);
            // Success is judged only by the result holding at least one entry.
            return (result.Count > 0);
        }

        /// <summary>
        /// Always returns true. Every file is registered under the configuration returned by
        /// NoneSystem.GetInstance, with a debug message for each, so no SCM lookup takes place.
        /// </summary>
        private bool GetCheckoutsByScm(out MultiMap<IScmClientConfiguration, IScmLocalCheckout> checkoutsByScm)
        {
            checkoutsByScm = new MultiMap<IScmClientConfiguration, IScmLocalCheckout>();
            foreach (string fileName in _files)
            {
                // By default we upload all files without any SCM info as given by the NoneSystem
                var client = NoneSystem.GetInstance();
                var checkout = client.GetLocalCheckout(fileName);
                Log.LogDebugMessage(string.Format(c_log_debug_UploadUnmanagedFile, fileName));
                checkoutsByScm.Add(client, checkout);
            }

            return true;
        }
    }
}
