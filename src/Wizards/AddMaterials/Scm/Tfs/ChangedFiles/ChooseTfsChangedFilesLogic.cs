/*
 * Lists the pending TFS changes under a chosen local folder as a checkable file tree, then turns
 * the checked files into ChangedFileInformation entries in ScmWizardData.TfsData. Activate sets a
 * default location and, once authentication passes, refreshes the list. The refresh connects to
 * version control and finds this machine's workspace that maps the location. Each pending change
 * under it is added to the tree with AddModifyItem and to _filesInformation, keyed by its local
 * path. On validation, GetModifyFilesList walks the checked file nodes, looks each one up in
 * _filesInformation, and copies the local and server contents into temporary files.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.SCM;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using Tft = Microsoft.TeamFoundation;
using Action = RalneRex.Collaborator.Api.Json.Review.Action;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.ChangedFiles
{
    internal class ChooseTfsChangedFilesLogic : FileTreeBasedStep
    {
        public static Guid ID = new Guid("B1710694-D4BF-4E91-90B9-FA9DC8F7E14A");

        private ILogger _log;

        /// <summary>
        /// For each local path, the review action and the server path needed later to fetch the
        /// earlier content.
        /// </summary>
        private class ItemInformation
        {
            public Action Action { get; set; }
            public string ServerItem { get; set; }
        }

        /// <summary>
        /// Keys are LocalItem exactly as TFS reports it. GetModifyFilesList looks up node FullPath
        /// values with the default case-sensitive comparer, so the two strings must match exactly.
        /// </summary>
        private readonly Dictionary<string, ItemInformation> _filesInformation = new Dictionary<string, ItemInformation>();

        public ChooseTfsChangedFilesLogic()
            : base(new WizardStepData
                   {
                       Caption = Resources.c_step_caption_add_tfs_changed_files,
                       Description = Resources.c_step_description_add_tfs_changed_files,
                       HelpUrl = "",
                       Id = ID,
                       WizardId = Guid.Empty
                   })
        {
            _log = new Logger(GetType());
        }

        public override void Activate()
        {
            ITfsData tfsData = ScmWizardData.TfsData;
            // The repository path is only the first location: a location the user chose (which
            // activates the step again) is kept.
            if (string.IsNullOrEmpty(SelectedLocation))
                SelectedLocation = ScmWizardData.LocalRepositoryPath;

            // When the authentication check fails the refresh is skipped, and the tree keeps
            // whatever it showed before.
            if (!TfsConnector.VerifyAuthentication(tfsData.ServerUrl))
            {
                return;
            }

            // Null sender and arguments are passed because the handler reads neither.
            OnRefreshClick(null, null);
        }

        public List<ChangedFileInformation> GetModifyFilesList()
        {
            ITfsData tfsData = ScmWizardData.TfsData;
            var modifiedFiles = new List<string>();
            foreach (ChangedFileNode change in Nodes)
            {
                GetSelectedFiles(change, modifiedFiles);
            }
            var changedFileInfo = new List<ChangedFileInformation>();
            foreach (string filePath in modifiedFiles)
            {
                // A checked path with no recorded information aborts the whole list with an
                // exception, so the tree and the dictionary must come from the same refresh.
                if (!_filesInformation.ContainsKey(filePath))
                {
                    throw new Exception("error");
                }
                var fileEntry = new ChangedFileInformation
                                {
                                    Author = "",
                                    Action = _filesInformation[filePath].Action,
                                    LocalPath = filePath,
                                    ScmFilePath = _filesInformation[filePath].ServerItem
                                };
                // Deleted files have no local copy, so only adds and edits get a current-content
                // temp file.
                if (fileEntry.Action != Action.DELETE)
                {
                    var fileContent = new TempFile();
                    System.IO.File.Copy(filePath, fileContent.FileName, true);
                    fileEntry.CurrentFileContent = fileContent;
                }
                // Edits and deletes get the server version as their earlier content. So ADD gets
                // current content only, EDIT gets both, and DELETE gets earlier content only.
                if (fileEntry.Action == Action.EDIT || fileEntry.Action == Action.DELETE)
                {
                    var fileContent = new TempFile();
                    TfsConnector.LoadFileContent(fileContent.FileName, tfsData.FullServerUrl, tfsData.ServerUrl, tfsData.CollectionName, tfsData.IsVisualStudioOnline, fileEntry.ScmFilePath);
                    fileEntry.BeforeFileContent = fileContent;
                }

                changedFileInfo.Add(fileEntry);
            }
            return changedFileInfo;
        }
        
        public void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            if (!UpdateChangedFiles())
            {
                return;
            }
            UpdateFileTree();
        }

        /// <summary>
        /// Returns true when the normalized selected path starts with the normalized local folder
        /// of any mapping in the workspace; mappings with no local folder are skipped.
        /// </summary>
        private bool FindLocalPathInWorkspace(Workspace workspace, string path)
        {
            foreach (WorkingFolder folder in workspace.Folders)
            {
                string localPath = folder.LocalItem;

                if (!string.IsNullOrEmpty(localPath))
                {
                    string expectedPath = PathHelper.NormalizePath(localPath, true);

                    if (path.StartsWith(expectedPath))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private VersionControlServer GetVersionControlServer()
        {
            ITfsData tfsData = ScmWizardData.TfsData;
            // Visual Studio Online connects through FullServerUrl with the flag set; other servers
            // use ServerUrl.
            if (tfsData.IsVisualStudioOnline)
            {
                return TfsConnector.GetCollectionVersionControlServer(tfsData.FullServerUrl, tfsData.CollectionName, true);
            }

            return TfsConnector.GetCollectionVersionControlServer(tfsData.ServerUrl, tfsData.CollectionName, false);
        }

        public bool UpdateChangedFiles()
        {
            try
            {
                // Both lists are emptied first, so a failed refresh leaves them empty rather than
                // stale; OnRefreshClick then skips UpdateFileTree.
                _filesInformation.Clear();
                ModifiedFiles.Clear();

                VersionControlServer versionControlServer = GetVersionControlServer();
                if (versionControlServer == null)
                {
                    return false;
                }

                // As a side effect, the refresh records the connected user as the review author.
                ScmWizardData.TfsData.AuthorName = versionControlServer.AuthorizedUser;

                string normalizedSelectedLocation = PathHelper.NormalizePath(SelectedLocation, true);
                Workspace workspace = null;
                // Looks at workspaces of any name and owner on this machine; the first one mapping
                // the location is used.
                foreach (Workspace ws in versionControlServer.QueryWorkspaces(null, null, Environment.MachineName))
                {
                    if (FindLocalPathInWorkspace(ws, normalizedSelectedLocation))
                    {
                        workspace = ws;
                        break;
                    }
                }
                // No mapping workspace means returning false with no message shown.
                if (workspace == null)
                {
                    return false;
                }
                PendingChange[] pendingChanges = workspace.GetPendingChanges();
                if (pendingChanges.Length > 0)
                {

                    foreach (PendingChange changedFile in pendingChanges)
                    {
                        // Keeps only changes under the selected location: with location
                        // C:\ws\proj, a change to C:\ws\other\a.cs is skipped.
                        if (PathHelper.NormalizePath(changedFile.LocalItem, true).StartsWith(normalizedSelectedLocation))
                        {
                            AddModifyItem(changedFile.LocalItem, changedFile.ChangeTypeName);
                            var itemInfo = new ItemInformation
                                           {
                                               ServerItem = changedFile.ServerItem,
                                               Action = "add".Equals(changedFile.ChangeTypeName) ?
                                                            Action.ADD :
                                                            ("delete".Equals(changedFile.ChangeTypeName) ? Action.DELETE : Action.EDIT)
                                           };
                            // A second change with the same LocalItem makes Add throw; the catch
                            // below shows that as an error and the refresh fails.
                            _filesInformation.Add(changedFile.LocalItem, itemInfo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during the refresh, connection errors included, shows its message
                // and reports false.
                DialogHelper.ShowError(e.Message, null);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Depth-first walk that collects file nodes which are both checked and modified.
        /// Indeterminate (null) check states are skipped, and folders are never added, though their
        /// children are still visited.
        /// </summary>
        private void GetSelectedFiles(ChangedFileNode parentNode, List<string> modifiedFiles)
        {
            if (parentNode.ItemType == ChangedFileNode.ITEM_TYPE.FILE)
            {
                if (parentNode.IsChecked.HasValue)
                {
                    if (parentNode.IsChecked.Value && parentNode.IsFileModified)
                    {
                        modifiedFiles.Add(parentNode.FullPath);
                    }
                }
            }

            foreach (ChangedFileNode child in parentNode.Children)
            {
                GetSelectedFiles(child, modifiedFiles);
            }
        }


        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new ChooseTfsChangedFilesView();
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
            {
                return Guid.Empty;
            }

            return AddLocalFilesLogic.ID;
        }
        public override bool IsFinishVisible(Guid currentStepId)
        {
            // Finish is hidden while this step is current; for other steps the base class decides.
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
            {
                return true;
            }

            ITfsData tfsData = ScmWizardData.TfsData;
            // Rebuilt on each validation, so revisiting the step does not pile up entries.
            // Exceptions from GetModifyFilesList are not caught here, and validation passes even
            // with no file checked.
            tfsData.ChangedFiles.Clear();
            tfsData.ChangedFiles.AddRange(GetModifyFilesList());

            return true;
        }
    }
}
