using System;
using System.Threading.Tasks;
using RalneRex.Collaborator.Api.Json.ReviewService;
using RalneRex.Collaborator.Api.Json.Review;
using System.IO;
using System.Collections.Generic;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;

using Microsoft.TeamFoundation.VersionControl.Client;

namespace RalneRex.Collaborator.SCM.TFS
{
    public class AddShelvesetsCommand : ServerCommand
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
        private List<ShelvesetInfo> _shelvesets;

        public AddShelvesetsCommand(int reviewId, List<ShelvesetInfo> shelvesets)
        {
            _reviewId = reviewId;
            _shelvesets = shelvesets;
        }
        /// <summary>
        /// Downloads the committed version a shelved change was based on and registers it under its
        /// MD5. Version 0 means the item has no committed version yet (for example a pending add),
        /// so no base is returned.
        /// </summary>
        private PreviousVersionDescriptor ProcessBaseVesion(PendingChange shelvedFile, Dictionary<string, string> filesToArchive)
        {
            if (shelvedFile.Version == 0)
            {
                return null;
            }
            Changeset baseChangeset = shelvedFile.VersionControlServer.GetChangeset(shelvedFile.Version);
            ChangeType changeType = ChangeType.None;
            // If the item is not found in the base changeset, the action stays ChangeType.None.
            foreach (Change change in baseChangeset.Changes)
            {
                if (change.Item.ItemId == shelvedFile.ItemId)
                {
                    changeType = change.ChangeType;
                    break;
                }
            }
            string fileName = Path.GetTempFileName();
            // The base file comes from the pending change itself, so it is the exact version the
            // shelved edit started from.
            shelvedFile.DownloadBaseFile(fileName);
            PreviousVersionDescriptor pvd = new PreviousVersionDescriptor()
            {
                action = TfsUtils.GetAction(changeType),
                source = Api.Json.Review.Source.scm,
                localPath = null,
                scmPath = shelvedFile.ServerItem,
                scmVersionName = shelvedFile.Version.ToString(),
                md5 = GetMD5HashFromFile(fileName),
                commitInfo = new CommitInfo()
                {
                    hostGuid = SessionInfo.ClientGuid,
                    local = false,
                    comment = baseChangeset.Comment,
                    date = Api.ApiUtils.GetJsonSafeDateTime(baseChangeset.CreationDate),
                    author = baseChangeset.OwnerDisplayName,
                    scmId = baseChangeset.ChangesetId.ToString()
                }
            };
            // Files whose content is already registered keep the first temp file, so later
            // duplicates are not added to the archive.
            if (!filesToArchive.ContainsKey(pvd.md5))
            {
                filesToArchive.Add(pvd.md5, fileName);
            }
            return pvd;
        }
        /// <summary>
        /// The static method to add shelvesets to the review. 
        /// Encapsulates all the logic connected with parsing of the shelvesets, changesets and so on
        /// </summary>
        /// <param name="reviewId">Id of the review</param>
        /// <param name="shelvesets">List of shelvesets to add</param>
        /// <param name="log">Logger</param>
        /// <param name="progressMonitor">ProgressMonitor to show the state of the process</param>
        /// <returns></returns>
        public static bool UploadShelvesets(int reviewId, List<ShelvesetInfo> shelvesets, ILogger log, IProgressMonitor progressMonitor)
        {
            Task<bool> backgroundTask = new AddShelvesetsCommand(reviewId, shelvesets).ExecuteAsync(progressMonitor);
            return WaitForUpload(backgroundTask, log, progressMonitor);
        }

        /// <summary>
        /// This method is quite complex. 
        /// The first of all, we process the shelvesets passed into the method into ChangelistDescriptors
        /// The shelveset is a logical name for changed file list in TFS, so it a kind of "disconnected" changeset.
        /// The file is placed into zip archive on the client and then zip archive is uploaded to the server.
        /// Additional logic is provided for correct recognition of the code in the zip archive on the server side.
        /// Zip archive has special directory structure:
        /// .
        /// |-ShelvesetList
        ///   | -md5HashOfFile.bin
        ///   |  SomeFileName.bin
        ///  | -md5HashOfFile2.bin
        ///   | OtherFileName.bin
        /// 
        /// </summary>
        /// <param name="progressMonitor"></param>
        /// <returns></returns>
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
                postCommit = false      // this shelvesets are not commited
            };

            // All shelvesets go into a single request and a single zip archive, one
            // ChangelistDescriptor each.
            foreach (ShelvesetInfo shelvesetInfo in _shelvesets)
            {
                if (progressMonitor.HasCanceled)
                {
                    return false;
                }
                // this is a .NET class mapped to JSON for brewer - server API
                ChangelistDescriptor changelistDescriptor = new ChangelistDescriptor();
                addFilesRequest.changelists.Add(changelistDescriptor);

                // versions is a structure to store list of changed files.
                changelistDescriptor.versions = new List<VersionDescriptor>();
                changelistDescriptor.scmToken = ScmToken.tfs;
                changelistDescriptor.scmConnectionParameters = new List<string>();
                changelistDescriptor.scmConnectionParameters.Add(shelvesetInfo.ShelvesetData.VersionControlServer.TeamProjectCollection.Uri.AbsoluteUri);
                changelistDescriptor.zipName = zipArchiveFileName;
                changelistDescriptor.commitInfo = new CommitInfo()
                {
                    comment = shelvesetInfo.Comment,
                    date = Api.ApiUtils.GetJsonSafeDateTime(shelvesetInfo.Date),
                    author = shelvesetInfo.Author,
                    hostGuid = SessionInfo.ClientGuid,
                    local = true,
                    scmId = shelvesetInfo.Id
                };

                progressMonitor.StatusBarText = "Listing shelveset content...";
                List<PendingChange> files = shelvesetInfo.GetFiles();
                // An empty shelveset fails the whole command, including earlier shelvesets.
                if (files.Count == 0)
                {
                    Log.LogError(c_log_error_NoFilesGiven);
                    return false;
                }
                progressMonitor.StatusBarText = "Dowloading shelveset content...";
                foreach (PendingChange change in files)
                {
                    if (progressMonitor.HasCanceled)
                    {
                        return false;
                    }
                    try
                    {
                        PreviousVersionDescriptor previousVersion = ProcessBaseVesion(change, alreadyArchivedFiles);
                        string tempFileName = Path.GetTempFileName();
                        // Downloads the shelved (new) content, as opposed to the base file fetched
                        // just above.
                        change.DownloadShelvedFile(tempFileName);
                        // this is a complex combined class consisting of Version Descriptor and Base version descriptor which are two logical parts.
                        // BaseVersion is a version of the file before change, Version is a version of this file after change is produced.
                        VersionDescriptor changedFileVersion = new VersionDescriptor();
                        changelistDescriptor.versions.Add(changedFileVersion);
                        changedFileVersion.baseVersion = previousVersion;
                        changedFileVersion.action = TfsUtils.GetAction(change.ChangeType);
                        // The localShelveset source tells the server this content is shelved
                        // rather than committed, unlike the scm source used for the base.
                        changedFileVersion.source = Api.Json.Review.Source.localShelveset;
                        changedFileVersion.localPath = null;
                        changedFileVersion.scmPath = change.ServerItem;
                        // The shelveset id serves as the version name, since shelved content has
                        // no changeset number.
                        changedFileVersion.scmVersionName = shelvesetInfo.Id;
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
            // Packing happens only after every shelveset has been listed, so the archive holds
            // each distinct content once.
            CreateZipArchive(zipArchiveFilePath, alreadyArchivedFiles, progressMonitor);
            progressMonitor.ProgressText = c_progress_group_SendingFilesToTheServer;
            progressMonitor.StatusBarText = "";

            // upload zip archive with the code to the server
            List<ChangedFileDescriptor> attachedFileDescriptors = await CommandExecutor.PostMultipartRequest(addFilesRequest, zipArchiveFilePath, progressMonitor).ConfigureAwait(false);

            return attachedFileDescriptors.Count > 0;
        }
    }
}
