/*
 * Wizard step that finds changed files under a local repository folder and lets the user choose
 * which to upload. UpdateChangedFiles runs an AddChangesCommand on a BackgroundWorker and marshals
 * its events to the UI dispatcher. There the parsed files feed the inherited file tree and the
 * command is disposed. IsDataValid stores the chosen folder and the checked modified files in
 * ScmWizardData, and the wizard then continues to AddLocalFilesLogic. The _addChangesCommand field
 * doubles as a busy flag, so only one scan runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using RalneRex.Collaborator.VisualStudio.Utils;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using TextBox = System.Windows.Controls.TextBox;
using Action = System.Action;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.ChangedFiles
{
  
    /// <summary>
    /// Wizard step for adding the changed files automatically.
    /// </summary>
    internal class AddAutoChangedFilesLogic : FileTreeBasedStep
    {
        public static Guid ID = new Guid("BE26F94E-D666-41EA-ABA7-9954A823CB03");
        
        #region Data 

        private ILogger _log;
        private ObservableCollection<string> _locations = new ObservableCollection<string>();
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Non-null while a scan is running. The handlers clear it on parsed files, an error or a
        /// warning, and UpdateChangedFiles checks it to refuse overlapping scans.
        /// </summary>
        private AddChangesCommand _addChangesCommand;
        private string _selectedLocation = string.Empty;

        #endregion Data 

        #region Constructor

        public AddAutoChangedFilesLogic() : base(new WizardStepData
                                                            {
                                                                Caption = Resources.c_step_caption_add_auto_changed_files,
                                                                Description = Resources.c_step_description_add_auto_changed_files,
                                                                HelpUrl = "",
                                                                Id = ID,
                                                                WizardId = Guid.Empty
                                                            } )
        {
            _log = new Logger( GetType() );
        }
        #endregion Constructor

        #region BaseAddMaterialsStep

        public override void Initialize()
        {
            base.Initialize();

            // Seeds the location list with the repository path from the wizard data and selects
            // it, so the first Activate scans that folder.
            Locations.Add( ScmWizardData.LocalRepositoryPath );
            SelectedLocation = ScmWizardData.LocalRepositoryPath;
        }

        public override void Activate()
        {
            base.Activate();
            // Scans again on every activation, for example when returning to this step; a scan
            // already in progress makes the call a no-op.
            RefreshChangedFiles();
        }

        #endregion BaseAddMaterialsStep
        
        #region Public Interface

        public ObservableCollection<string> Locations
        {
            get { return _locations; }

            set
            {
                SetProperty( ref _locations, value, "Locations" );
            }
        }
        
        public string SelectedLocation
        {
            get { return _selectedLocation; }

            set
            {
                SetProperty( ref _selectedLocation, value );
            }
        }

        /// <summary>
        /// Collects paths by walking each root of the inherited Nodes tree; GetSelectedFiles
        /// decides which nodes count.
        /// </summary>
        public List<string> GetModifyFilesList()
        {
            var fileList = new List<string>();

            foreach ( var file in Nodes )
            {
                GetSelectedFiles( file, fileList );
            }

            return fileList;
        }

        public void RefreshChangedFiles()
        {
            UpdateChangedFiles();
        }

        #endregion Public Interface

        #region Private Methods

        public void UpdateChangedFiles()
        {
            // Returns without scanning when a command is still alive or no location is chosen. A
            // scan that never raises ChangedFilesParsed, an error or a warning keeps later
            // refreshes blocked.
            if ( _addChangesCommand != null || string.IsNullOrEmpty( SelectedLocation ) )
            {
                return;
            }

            // create command and subscribe on completion event
            _addChangesCommand = new AddChangesCommand( -1, SelectedLocation, ScmToken.None );
            // Handlers are attached before the worker starts, so no event raised by Execute is
            // missed.
            _addChangesCommand.ChangedFilesParsed += addChangesCommand_ChangedFilesParsed;
            _addChangesCommand.ExecuteCommandMessage += addChangesCommand_ExecuteCommandMessage;
            IProgressMonitor progressMonitor = new ProgressMonitor( Resources.c_progress_title_UploadChanges, true );

            // start background operation
            _backgroundWorker = new BackgroundWorker();
            // Execute runs on a background thread and its events may arrive there, which is why
            // both handlers post their work through the dispatcher.
            _backgroundWorker.DoWork += ( o, args ) => _addChangesCommand.Execute( progressMonitor );
            _backgroundWorker.RunWorkerAsync();
        }

        private void addChangesCommand_ExecuteCommandMessage( object sender, ExecuteCommandMessageEventArgs e )
        {
            // BeginInvoke queues the work on the UI thread, where logging, tree updates and the
            // command field are touched.
            Application.Current.Dispatcher.BeginInvoke( (Action) ( () =>
            {
                if ( e.IsError )
                {
                    _log.LogError( e.Message );
                }
                else if ( e.IsWarning )
                {
                    // Write warning to the log and update the tree view.
                    var message = string.Format( "{0}\n\n{1}", e.Message, Resources.c_warn_UploadAsLocalFiles );
                    _log.LogWarningMessage( message );
                    // A warning still rebuilds the tree from whatever ModifiedFiles currently
                    // holds.
                    UpdateFileTree();
                }
                else
                {
                    _log.LogInfoMessage( e.Message );
                }

                // Errors and warnings end the scan: the command is disposed and cleared so a later
                // refresh can start a new one. Informational messages leave it running.
                if ( e.IsError || e.IsWarning )
                {
                    if ( _addChangesCommand != null )
                    {
                        _addChangesCommand.Dispose();
                        _addChangesCommand = null;
                    }
                }
            } ) );
        }

        private void addChangesCommand_ChangedFilesParsed( object sender, ChangedFilesParsedEventArgs e )
        {
            Application.Current.Dispatcher.BeginInvoke( (Action) ( () =>
                                                                   {
                                                                       // The parsed list replaces ModifiedFiles before the
                                                                       // tree is rebuilt from it. Disposing the command
                                                                       // afterwards frees UpdateChangedFiles for the next
                                                                       // scan.
                                                                       ModifiedFiles = e.Files;
                                                                       UpdateFileTree();

                                                                       if ( _addChangesCommand != null )
                                                                       {
                                                                           _addChangesCommand.Dispose();
                                                                           _addChangesCommand = null;
                                                                       }
                                                                   } ) );

        }

        /// <summary>
        /// Traverses a tree beginning from the selected node and returns all checked file nodes.
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="modifiedFiles">The destination list with selected file nodes.</param>
        private void GetSelectedFiles( ChangedFileNode parentNode, List<string> modifiedFiles )
        {
            // Add file to the container if the file node is checked and modified. 
            // Nodes with a null value should not be added.
            if ( parentNode.ItemType == ChangedFileNode.ITEM_TYPE.FILE )
            {
                if ( parentNode.IsChecked.HasValue )
                {
                    if ( parentNode.IsChecked.Value && parentNode.IsFileModified )
                    {
                        modifiedFiles.Add( parentNode.FullPath );
                    }
                }
            }

            // Recursion descends into every node's children, file nodes included. A folder with
            // two files, only one of them checked and modified, contributes exactly that one path.
            foreach ( var node in parentNode.Children )
            {
                GetSelectedFiles( node, modifiedFiles );
            }
        }

        public void ChooseLocation()
        {
            // The dialog opens at the current location. Choosing OK adds the new folder to
            // Locations, selects it and rescans.
            var fbd = new FolderBrowserDialog {Description = "Select a location of the local repository", SelectedPath = SelectedLocation};
            if ( fbd.ShowDialog() == DialogResult.OK )
            {
                Locations.Add( fbd.SelectedPath );
                SelectedLocation = fbd.SelectedPath;
                // The rescan is skipped if a previous scan's command is still alive.
                RefreshChangedFiles();
            }
        }

        #endregion Private Methods

        #region WizardStepLogic Implementation

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new AddAutoChangedFilesView();
        }

        public override Guid GetNextStepId( Guid currentStepId )
        {
            if ( !IsStepId( currentStepId ) )
            {
                return Guid.Empty;
            }

            // Changed files always lead to the local-files step, which is why Finish is hidden
            // here.
            return AddLocalFilesLogic.ID;
        }

        public override bool IsFinishVisible( Guid currentStepId )
        {
            if ( IsStepId( currentStepId ) )
            {
                return false;
            }

            return base.IsFinishVisible( currentStepId );
        }

        public override bool IsDataValid( Guid currentStepId )
        {
            if ( !IsStepId( currentStepId ) )
            {
                return true;
            }
            
            // Writes the chosen folder back so later steps use the location the user picked rather
            // than the initial one.
            ScmWizardData.LocalRepositoryPath = SelectedLocation;

            // Clear then AddRange replaces the list, so repeated validation does not duplicate
            // paths; validation never fails on this step.
            ScmWizardData.GetAutoMaterialsData().ModifyFilesList.Clear();
            ScmWizardData.GetAutoMaterialsData().ModifyFilesList.AddRange( GetModifyFilesList() );

            return true;
        }

        #endregion WizardStepLogic Implementation
    }
}
