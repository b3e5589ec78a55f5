/*
 * A wizard step that lists the changed files of a local Git repository as a checkable tree and
 * hands the checked ones to the shared wizard data. UpdateChangedFiles runs an AddChangesCommand
 * on a background worker. The command's events are queued back onto the UI thread through the
 * dispatcher, where parsed files fill ModifiedFiles and the tree is rebuilt. The running command
 * is kept in a field that doubles as a busy flag; it is disposed and cleared once parsed files, an
 * error or a warning arrive. When the step is validated, the tree is walked and the Git
 * ModifyFilesList is replaced with the checked, modified file paths.
 */
using System;
using System.Collections.Generic;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using System.Windows;
using System.ComponentModel;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using Action = System.Action;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.ChangedFiles {
    /// <summary>
    /// Step which allows the user to select changed files of a local Git repository.
    /// </summary>
    class ChooseGitChangedFilesLogic : FileTreeBasedStep {

        public static Guid ID = new Guid("51942EE5-7A62-4D3B-A12C-9E16CD721617");

        private ILogger _log;
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Non-null while a scan is running; UpdateChangedFiles will not start another until a
        /// handler disposes it and sets it back to null. An info message leaves it set.
        /// </summary>
        private AddChangesCommand _addChangesCommand;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChooseGitChangedFilesLogic()
            : base(new SDK.Wizard.WizardStepData {
                Caption = Resources.c_step_caption_add_git_changed_files,
                Id = ID,
                Description = Resources.c_step_description_add_git_changed_files,
                HelpUrl = ""
            }) {
                _log = new Logger(GetType());
        }

        /// <summary>
        /// Initialize the step. Set the LocalRepositoryPath.
        /// </summary>
        public override void Initialize() {
            // Copied once at initialization; if the wizard data holds an empty path,
            // UpdateChangedFiles does nothing.
            LocalRepositoryPath = ScmWizardData.LocalRepositoryPath;
        }

        /// <summary>
        /// Get or Set the path to the local repository where some files were changed.
        /// </summary>
        public string LocalRepositoryPath {
            get;
            set;
        }

        /// <summary>
        /// Collects checked, modified files from every root node in depth-first order; an empty
        /// tree yields an empty list.
        /// </summary>
        public List<string> GetModifyFilesList()
        {
            List<string> modifyFilesList = new List<string>();
            foreach (ChangedFileNode changedFileNode in Nodes)
            {
                GetSelectedFiles(changedFileNode, modifyFilesList);
            }
            return modifyFilesList;
        }

        public void RefreshChangedFiles() {
            UpdateChangedFiles();
        }

        public void UpdateChangedFiles() {
            // Returns early if a scan is in flight or no repository path is set, so repeated
            // refreshes do not stack commands.
            if (_addChangesCommand != null || String.IsNullOrEmpty(LocalRepositoryPath))
                return;

            _addChangesCommand = new AddChangesCommand(-1, LocalRepositoryPath, ScmToken.GitScm);
            // The handlers are attached before the worker starts, so no event raised during
            // Execute can be missed.
            _addChangesCommand.ChangedFilesParsed += addChangesCommand_ChangedFilesParsed;
            _addChangesCommand.ExecuteCommandMessage += addChangesCommand_ExecuteCommandMessage;
            IProgressMonitor progressMonitor = new ProgressMonitor(Resources.c_progress_title_UploadChanges, true);

            _backgroundWorker = new BackgroundWorker();
            // Execute runs off the UI thread, and its results reach this step only through the two
            // command events.
            _backgroundWorker.DoWork += (o, args) => _addChangesCommand.Execute(progressMonitor);
            _backgroundWorker.RunWorkerAsync();
        }

        private void addChangesCommand_ExecuteCommandMessage(object sender, ExecuteCommandMessageEventArgs e) {
            // The event arrives from the worker thread, so its handling is queued onto the UI
            // dispatcher before it touches the log, the tree or the command field.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (e.IsError) {
                    _log.LogError(e.Message);
                }
                else if (e.IsWarning) {
                    // A warning still rebuilds the tree from whatever ModifiedFiles holds, and the
                    // logged message gets an extra note from the resources.
                    string warningMessage = string.Format("{0}\n\n{1}", e.Message, Resources.c_warn_UploadAsLocalFiles);
                    _log.LogWarningMessage(warningMessage);
                    UpdateFileTree();
                }
                else {
                    _log.LogInfoMessage(e.Message);
                }

                // Errors and warnings end the scan: the command is disposed and cleared so that a
                // later refresh can start a new one.
                if (e.IsError || e.IsWarning) {
                    // Both handlers are queued on the dispatcher, so the other one may already
                    // have cleared the field; the null check covers that.
                    if (_addChangesCommand != null) {
                        _addChangesCommand.Dispose();
                        _addChangesCommand = null;
                    }
                }
            }));
        }

        private void addChangesCommand_ChangedFilesParsed(object sender, ChangedFilesParsedEventArgs e) {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                // The parsed files replace ModifiedFiles before the tree is rebuilt from them.
                ModifiedFiles = e.Files;
                UpdateFileTree();

                if (_addChangesCommand != null) {
                    _addChangesCommand.Dispose();
                    _addChangesCommand = null;
                }            
            }));
        }

        private void GetSelectedFiles(ChangedFileNode parentNode,
            List<string> modifiedFiles) {
            // Only FILE nodes are collected, and only when IsChecked is exactly true (not false or
            // the indeterminate null) and the node is marked as modified.
            if (parentNode.ItemType == ChangedFileNode.ITEM_TYPE.FILE) {
                bool? isChecked = parentNode.IsChecked;
                if (isChecked != null && isChecked == true &&                    
                    parentNode.IsFileModified) {                    
                    modifiedFiles.Add(parentNode.FullPath);
                }
            }
            // Children are walked for every node type, so checked files under folders at any depth
            // are found.
            foreach (ChangedFileNode changedFileNode in parentNode.Children) {
                GetSelectedFiles(changedFileNode, modifiedFiles);
            }
        }

        /// <summary>
        /// Creates the View for this Wizard Step.
        /// </summary>
        protected override FrameworkElement CreateStepView() {
            return new ChooseGitChangedFilesView();
        }

        /// <summary>
        /// Override this method if you have some custom steps that depend on the ScmWizardData.
        /// 
        /// If wizard data is invalid then return the ID of the step that should be used
        /// when user presses 'Next' button.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId) {
            // From this step Next leads to the local files step; for any other step ID this step
            // offers no route.
            if (IsStepId(currentStepId))
                return AddLocalFilesLogic.ID;

            return Guid.Empty;
        }

        /// <summary>
        /// Finish is hidden on this step, so the user has to continue to the next step before
        /// completing.
        /// </summary>
        public override bool IsFinishVisible(Guid currentStepId) {
            if (IsStepId(currentStepId))
                return false;

            return base.IsFinishVisible(currentStepId);
        }

        /// <summary>
        /// Checks if the data on the current step is valid and if so initializes ScmWizardData.
        /// 
        /// Override if you have custom steps.
        /// </summary>        
        public override bool IsDataValid(Guid currentStepId) {
            if (!IsStepId(currentStepId))
                return true;

            // Clearing first makes the list hold only the current selection, so leaving and
            // re-validating this step does not add the same paths twice.
            ScmWizardData.GitMaterialsData.ModifyFilesList.Clear();

            ScmWizardData.GitMaterialsData.ModifyFilesList.AddRange(GetModifyFilesList());

            return true;
        }

    }
}
