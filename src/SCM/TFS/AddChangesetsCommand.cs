using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.ReviewService;
using System.Threading.Tasks;
using Microsoft.TeamFoundation.Client;
using System.IO;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;

namespace RalneRex.Collaborator.SCM.TFS
{
    class AddChangesetsCommand : ServerCommand
    {
        private const string c_progress_group_AttachingFiles = "Attaching shelved files to the review";
        private const string c_progress_operation_GettingSCMInfo = "Getting SCM information for files...";
        private const string c_progress_operation_PackingFiles = "Preparing review information and packing files...";
        private const string c_progress_group_SendingFilesToTheServer = "Sending file contents to Collaborator server";
        private const string c_label_LocalChangesAuthor = "(none)";
        private const string c_log_error_NoFilesGiven = "No files specified";
        private const string c_log_error_UnableToRetrieveFile = "Unable to retrieve a file";
        private const string c_log_debug_UploadUnmanagedFile = "Could not determine SCM system for file {0} - uploading as unmanaged file";

        private int _reviewId;
        private List<ChangesetInfo> _changesets;

        public AddChangesetsCommand(int reviewId, List<ChangesetInfo> changesets)
        {
            _reviewId = reviewId;
            _changesets = changesets;
        }
        /// <summary>
        /// Finds the version of the file before the given changeset, downloads it to a temp file
        /// and registers that file under its MD5 in filesToArchive. Returns null when no earlier
        /// changeset or no matching change for the same item can be found, so a newly added file
        /// ends up with no base version.
        /// </summary>
        private PreviousVersionDescriptor ProcessBaseVesion(int changesetId, Change commitedFile, Dictionary<string, string> filesToArchive)
        {
            VersionControlServer vm = commitedFile.Item.VersionControlServer;
            Changeset previousChangeset = null;

            // create a version spec for the given changeset
            VersionSpec targetAVersionSpec= VersionSpec.ParseSingleSpec(String.Format("C{0}",changesetId), null);
            // query the history of the item up to this changeset to find the previous one
            IEnumerable<Changeset> queriedHistory = null;
            try
            {
                // Asks for at most two changesets ending at the target one, newest first; the loop
                // skips the target itself, so the first other entry is the immediately preceding
                // changeset.
                queriedHistory = vm.QueryHistory(commitedFile.Item.ServerItem, targetAVersionSpec,
                    0, RecursionType.Full, null, null, targetAVersionSpec, 2, true, false).Cast<Changeset>();
                foreach (Changeset cs in queriedHistory)
                {
                    if (cs.ChangesetId != changesetId)
                    {
                        previousChangeset = cs;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Query failures are logged and swallowed, so the file is still uploaded, just
                // without a base version.
                Log.LogException(e);
            }
            if (previousChangeset == null)
            {
                return null;
            }
            Change previousChange = null;
            foreach (Change change in previousChangeset.Changes)
            {
                // Matching by ItemId rather than path keeps renamed or moved files linked to their
                // earlier change.
                if (change.Item.ItemId == commitedFile.Item.ItemId)
                {
                    previousChange = change;
                    break;
                }
            }
            if (previousChange == null)
            {
                return null;
            }
            // The temp file is not deleted here; it must stay on disk until the zip archive is
            // built from filesToArchive.
            string fileName = Path.GetTempFileName();
            previousChange.Item.DownloadFile(fileName);
            PreviousVersionDescriptor pvd = new PreviousVersionDescriptor()
            {
                action = TfsUtils.GetAction(previousChange.ChangeType),
                source = Api.Json.Review.Source.scm,
                localPath = null,
                scmPath = previousChange.Item.ServerItem,
                scmVersionName = previousChangeset.ChangesetId.ToString(),
                md5 = GetMD5HashFromFile(fileName),
                commitInfo = new CommitInfo()
                {
                    hostGuid = SessionInfo.ClientGuid,
                    local = false,
                    comment = previousChangeset.Comment,
                    date = Api.ApiUtils.GetJsonSafeDateTime(previousChangeset.CreationDate.ToUniversalTime()),
                    author = previousChangeset.OwnerDisplayName,
                    scmId = previousChangeset.ChangesetId.ToString()
                }
            };
            // Identical content hashes to the same MD5, so a duplicate is archived once and every
            // descriptor with that md5 points at the first temp file.
            if (!filesToArchive.ContainsKey(pvd.md5))
            {
                filesToArchive.Add(pvd.md5, fileName);
            }
            return pvd;
        }
        /// <summary>
        /// The static method to add changesets to the review.
        /// Encapsulates all the logic connected with parsing of the changesets and so on
        /// </summary>
        /// <param name="reviewId">Id of the review</param>
        /// <param name="changesets">List of changesets to add</param>
        /// <param name="log">Logger</param>
        /// <param name="progressMonitor">Progress monitor to show the state of the process</param>
        /// <returns>False if the upload failed or was cancelled</returns>
        public static bool UploadChangesets(int reviewId, List<ChangesetInfo> changesets, ILogger log, IProgressMonitor progressMonitor)
        {
            Task<bool> backgroundTask = new AddChangesetsCommand(reviewId, changesets).ExecuteAsync(progressMonitor);
            return WaitForUpload(backgroundTask, log, progressMonitor);
        }

        /// <summary>
        /// This method is quite complex.
        /// The first of all, we process the changesets passed into the method into ChangelistDescriptors - the logical
        /// constructions wich is used in server scm API to determine changesets and clientspecs.
        /// 
        /// Files are placed into zip archive on the client and then zip archive is uploaded to the server.
        /// Moreover zip archive has a special directory structure to provide correct display of the files on the server:
        /// .
        /// |-ShelvesetList
        ///   | -md5HashOfFile.bin
        ///   |  SomeFileName.bin
        ///  | -md5HashOfFile2.bin
        ///   | OtherFileName.bin
        /// 
        /// </summary>
        /// <param name="progressMonitor"></param>
        /// <returns>True if file was successfully uploaded</returns>
        public override async Task<bool> ExecuteAsync(IProgressMonitor progressMonitor)
        {
            progressMonitor.ProgressText = c_progress_group_AttachingFiles;

            // prepare temp zip file
            string zipArchiveFilePath = GetTempZipArchiveName();
            string zipArchiveFileName = Path.GetFileName(zipArchiveFilePath);

            // keeps dictionary {md5 : fileName} to avoid duplicates in zip archive
            Dictionary<string, String> alreadyArchivedFiles = new Dictionary<string, string>();

            addFiles addFilesRequest = new addFiles()
            {
                changelists = new List<ChangelistDescriptor>(),
                reviewId = _reviewId,
                skipIfExists = false,   // by default
                postCommit = false
            };

            // Each changeset becomes one ChangelistDescriptor, and they all share one zip archive
            // and one MD5 dictionary, so content repeated across changesets is packed only once.
            foreach (ChangesetInfo changesetInfo in _changesets)
            {
                if (progressMonitor.HasCanceled)
                {
                    // Cancelling partway returns before any upload, leaving temp files already
                    // downloaded on disk.
                    return false;
                }
                // this is a .NET class mapped to JSON for brewer - server API
                ChangelistDescriptor changelistDescriptor = new ChangelistDescriptor();
                addFilesRequest.changelists.Add(changelistDescriptor);

                // versions is a structure to store list of changed files.
                changelistDescriptor.versions = new List<VersionDescriptor>();
                changelistDescriptor.scmToken = Api.Json.Review.ScmToken.tfs;
                changelistDescriptor.scmConnectionParameters = new List<string>();
                // The collection URI lets the server reach the same version control server the
                // changeset came from.
                changelistDescriptor.scmConnectionParameters.Add(changesetInfo.ChangesetData.VersionControlServer.TeamProjectCollection.Uri.AbsoluteUri);
                changelistDescriptor.zipName = zipArchiveFileName;
                changelistDescriptor.commitInfo = new CommitInfo()
                {
                    comment = changesetInfo.Comment,
                    date = Api.ApiUtils.GetJsonSafeDateTime(changesetInfo.Date),
                    author = changesetInfo.Author,
                    hostGuid = Api.SessionInfo.ClientGuid,
                    local = false,
                    scmId = changesetInfo.Id
                };
                progressMonitor.StatusBarText = "Listing changeset content...";
                List<Change> files = changesetInfo.GetFiles();
                // One empty changeset aborts the whole command, including changesets that were
                // already processed.
                if (files.Count == 0)
                {
                    Log.LogError(c_log_error_NoFilesGiven);
                    return false;
                }
                progressMonitor.StatusBarText = "Dowloading changeset content...";
                foreach (Change change in files)
                {
                    if (progressMonitor.HasCanceled)
                    {
                        return false;
                    }
                    // Folders and other non-file items have no content to diff, so they get no
                    // version descriptor.
                    if (change.Item.ItemType != ItemType.File)
                    {
                        continue;
                    }
                    try
                    {
                        // The base version is fetched before the new content is downloaded; both
                        // share alreadyArchivedFiles, so when old and new content are identical
                        // they share one archive entry.
                        PreviousVersionDescriptor baseVersion = ProcessBaseVesion(changesetInfo.ChangesetData.ChangesetId, change, alreadyArchivedFiles);
                        string tempFileName = Path.GetTempFileName();
                        change.Item.DownloadFile(tempFileName);
                        // this is a complex combined class consisting of Version Descriptor and Base version descriptor which are two logical parts.
                        // BaseVersion is a version of the file before change, Version is a version of this file after change is produced.
                        VersionDescriptor changedFileVersion = new VersionDescriptor();
                        changelistDescriptor.versions.Add(changedFileVersion);
                        changedFileVersion.baseVersion = baseVersion;
                        changedFileVersion.action = TfsUtils.GetAction(change.ChangeType);
                        changedFileVersion.source = Api.Json.Review.Source.scm;
                        changedFileVersion.localPath = null;
                        changedFileVersion.scmPath = change.Item.ServerItem;
                        // The after-change version is named by the changeset id, and the base
                        // version by the id of its own earlier changeset.
                        changedFileVersion.scmVersionName = changesetInfo.Id;
                        changedFileVersion.md5 = GetMD5HashFromFile(tempFileName);
                        if (!alreadyArchivedFiles.ContainsKey(changedFileVersion.md5))
                        {
                            alreadyArchivedFiles.Add(changedFileVersion.md5, tempFileName);
                        }
                    }
                    catch (IOException e)
                    {
                        Log.LogException(e);
                        return false;
                    }
                }
            }
            progressMonitor.StatusBarText = c_progress_operation_PackingFiles;
            // The zip must be written after every descriptor is built, because it is packed only
            // from the files registered in alreadyArchivedFiles.
            CreateZipArchive(zipArchiveFilePath, alreadyArchivedFiles, progressMonitor);
            progressMonitor.ProgressText = c_progress_group_SendingFilesToTheServer;
            progressMonitor.StatusBarText = "";

            // upload zip archive with the code to the server
            List<ChangedFileDescriptor> attachedFileDescriptors = await CommandExecutor.PostMultipartRequest(addFilesRequest, zipArchiveFilePath, progressMonitor).ConfigureAwait(false);

            // Success means the server reported at least one attached file; an empty reply counts
            // as failure.
            return attachedFileDescriptors.Count > 0;
        }
    }
}
