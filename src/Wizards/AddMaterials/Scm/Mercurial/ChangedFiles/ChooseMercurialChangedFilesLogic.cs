/*
 * Drives the Mercurial wizard step that lists changed files in the local repository as a checkable
 * tree. UpdateChangedFiles starts an AddChangesCommand on a BackgroundWorker. The command's events
 * are marshalled onto the UI dispatcher, where parsed files replace ModifiedFiles and the tree is
 * rebuilt. _addChangesCommand doubles as a busy flag: it is set while a scan runs and is disposed
 * and cleared once files arrive or an error or warning is reported. On validation, checked
 * modified file paths are gathered from the tree into MercurialMaterialsData.ModifyFilesList.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using System;
using System.Windows;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using Action = System.Action;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.ChangedFiles
{
    internal class ChooseMercurialChangedFilesLogic : FileTreeBasedStep
    {
        #region ctors

        public ChooseMercurialChangedFilesLogic() :
            base(new WizardStepData()
        {
            Caption = Resources.c_step_caption_add_mercurial_changed_files,
            Description = Resources.c_step_description_add_mercurial_changed_files,
            HelpUrl = String.Empty,
            Id = ID,
            WizardId = Guid.Empty
        })
        {
            _log = new Logger(GetType());
        }

        #endregion

        #region Non-Public methods and properties

        public static Guid ID = new Guid("338055C0-98DF-4A34-8CB8-BD7D9C86805F");

        ILogger _log = null;

        private BackgroundWorker _backgroundWorker;

        #endregion

        #region Overrides

        public override void Initialize()
        {
            LocalRepositoryPath = ScmWizardData.LocalRepositoryPath;
        }

        public string LocalRepositoryPath { get; set; }

        /// <summary>
        /// Non-null while a scan is in progress; UpdateChangedFiles refuses to start another until
        /// the event handlers clear it.
        /// </summary>
        private AddChangesCommand _addChangesCommand = null;

        public List<string> GetModifyFilesList()
        {
            List<string> modifiedFiles = new List<string>();
            // Walks every root of the tree, collecting paths in depth-first order.
            foreach (var node in Nodes)
            {
                GetSelectedFiles(node, modifiedFiles);
            }

            return modifiedFiles;
        }

        public void RefreshChangedFiles()
        {
            UpdateChangedFiles();
        }

        public void UpdateChangedFiles() 
        {
            // Skips the call when a scan is already running or Initialize copied no repository
            // path.
            if (_addChangesCommand != null || string.IsNullOrEmpty(LocalRepositoryPath))
            {
                return;
            }

            _addChangesCommand = new AddChangesCommand(-1, LocalRepositoryPath, ScmToken.Mercurial);
            _addChangesCommand.ChangedFilesParsed += addChangesCommand_ChangedFilesParsed;
            _addChangesCommand.ExecuteCommandMessage += addChangesCommand_ExecuteCommandMessage;

            // The monitor is created here but is used by Execute on the worker thread.
            IProgressMonitor monitor = new ProgressMonitor(Resources.c_progress_title_UploadChanges, true);

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += (o, args) =>
            {
                // Execute runs off the UI thread; the worker's completion event is not used, and
                // results come back through the subscribed command events.
                _addChangesCommand.Execute(monitor);
            };
            _backgroundWorker.RunWorkerAsync();
        }

        void addChangesCommand_ExecuteCommandMessage(object sender, ExecuteCommandMessageEventArgs e)
        {
            // Posts the work to the UI thread, since the event may be raised from the background
            // worker while the handler touches the log and the file tree.
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (e.IsError)
                    {
                        _log.LogError(e.Message);
                    }
                    else if (e.IsWarning)
                    {
                        var message = String.Format("{0}\n\n{1}", e.Message, Resources.c_warn_UploadAsLocalFiles);
                        _log.LogWarningMessage(message);
                        // On a warning, the tree is rebuilt from the current ModifiedFiles, and
                        // the logged message has an extra resource text appended.
                        UpdateFileTree();
                    }
                    else
                    {
                        _log.LogInfoMessage(e.Message);
                    }

                    // Errors and warnings end the scan, so the command is disposed and cleared to
                    // allow a later refresh; info messages leave it in place.
                    if (e.IsError || e.IsWarning)
                    {
                        if (_addChangesCommand != null)
                        {
                            _addChangesCommand.Dispose();
                            _addChangesCommand = null;
                        }
                    }
                }));
        }

        void addChangesCommand_ChangedFilesParsed(object sender, ChangedFilesParsedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    ModifiedFiles = e.Files;
                    UpdateFileTree();

                    // The null check covers the case where a message handler that ran first has
                    // already cleared the command.
                    if (_addChangesCommand != null)
                    {
                        _addChangesCommand.Dispose();
                        _addChangesCommand = null;
                    }
                }));
        }

        private void GetSelectedFiles(ChangedFileNode parentNode, List<string> modifiedFiles)
        {
            if (parentNode.ItemType == ChangedFileNode.ITEM_TYPE.FILE)
            {
                // A null (undecided) or false check is skipped, and so is a checked file that is
                // not marked as modified.
                if (parentNode.IsChecked.HasValue)
                {
                    if (parentNode.IsChecked.Value)
                    {
                        if (parentNode.IsFileModified)
                        {
                            modifiedFiles.Add(parentNode.FullPath);
                        }
                    }
                }
            }

            // Recursion continues into the children of every node, files included, so nested
            // entries are reached whatever the parent's type or state.
            foreach (ChangedFileNode node in parentNode.Children)
            {
                GetSelectedFiles(node, modifiedFiles);
            }
        }

        #endregion

        #region IWizardStepLogic Overrides

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new ChooseMercurialChangedFilesView();
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            return !IsStepId(currentStepId) ?
                Guid.Empty :
                AddLocalFilesLogic.ID;
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            if (IsStepId(currentStepId))
            {
                // The list is replaced rather than appended to, so revisiting the step leaves no
                // old paths; validation never fails here.
                ScmWizardData.MercurialMaterialsData.ModifyFilesList.Clear();
                ScmWizardData.MercurialMaterialsData.ModifyFilesList.AddRange(GetModifyFilesList());
            }

            return true;
        }
        #endregion
    }
}
