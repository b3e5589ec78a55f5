/*
 * Wizard step that gathers local file paths and a description, labelled as local files or
 * supporting documents according to ScmWizardData.IsLocalFiles. The user edits the list through
 * AddFiles, RemoveSelectedFile and ClearFiles. Validation and Finish copy the paths and
 * description into ScmWizardData.FilesData, replacing what was there. With a predefined review ID
 * this is the last step and Finish uploads straight to that review; otherwise the wizard moves on
 * to ChooseReviewLogic to pick one.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using RalneRex.Collaborator.VisualStudio.Utils;
using System.Collections.Generic;
using System.Collections;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles
{
    internal class AddLocalFilesLogic : BaseAddMaterialsStep
    {
        public static Guid ID = new Guid( "C3810C49-6F44-4E85-95B7-10256295F877" );
        
        #region Data 

        /// <summary>
        /// Each description string is also used as the step caption in Activate, and the matching
        /// caption string labels the file list.
        /// </summary>
        private static String LOCAL_FILES_COMMIT_DESCRIPTION = "Local Files";
        private static String LOCAL_FILES_CAPTION = "Specify description for the uploaded local files:";
        
        private static String SUPPORT_DOCUMENTS_COMMIT_DESCRIPTION = "Supporting Documents";
        private static String SUPPORT_DOCUMENTS_CAPTION = "Specify description for the uploaded supporting documents:";

        /// <summary>
        /// A collection of the local files to add.
        /// </summary>
        private ObservableCollection<string> _localFiles = new ObservableCollection<string>();
        
        /// <summary>
        /// The description of the local files.
        /// </summary>
        private string _commitMessage;

        /// <summary>
        /// A caption for the list.
        /// </summary>
        private string _localFilesCaption;

        #endregion Data 

        #region Public Interface 

        /// <summary>
        /// Creates new instance of the AddLocalFilesLogic class.
        /// </summary>
        public AddLocalFilesLogic() : base(new WizardStepData
                                                  {
                                                      Caption = Resources.c_step_caption_AddSupportingDocuments,
                                                      Description = Resources.c_step_description_AddSupportingDocuments,
                                                      HelpUrl = Resources.c_step_helpurl_AddSupportingDocuments,
                                                      Id = ID,
                                                      WizardId = Guid.Empty
                                                  } )
        {
            // These are initial labels only; Activate overwrites them according to IsLocalFiles.
            LocalFilesCaption = SUPPORT_DOCUMENTS_CAPTION;
            CommitMessage = LOCAL_FILES_COMMIT_DESCRIPTION;
            // SelectedFiles must be non-null for SelectedItems to record the selection, because
            // its setter does nothing otherwise.
            SelectedFiles = new ObservableCollection<string>();
        }

        #endregion Public Interface

        #region WizardStepLogic Implementation

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new AddLocalFilesView();
        }

        public override void Activate()
        {
            base.Activate();
            // One flag selects all three texts, so caption, list label and description describe
            // the same kind of file.
            Caption = ScmWizardData.IsLocalFiles ? LOCAL_FILES_COMMIT_DESCRIPTION : SUPPORT_DOCUMENTS_COMMIT_DESCRIPTION;
            LocalFilesCaption = ScmWizardData.IsLocalFiles ? LOCAL_FILES_CAPTION : SUPPORT_DOCUMENTS_CAPTION;
            CommitMessage = ScmWizardData.IsLocalFiles ? LOCAL_FILES_COMMIT_DESCRIPTION : SUPPORT_DOCUMENTS_COMMIT_DESCRIPTION;
        }

        public override Guid GetNextStepId( Guid currentStepId )
        {
            if ( IsStepId( currentStepId ) )
            {
                // A known predefined review skips the review choice: Guid.Empty ends the wizard
                // here, in line with IsFinishVisible below.
                return ScmWizardData.PredefinedReviewId != ScmWizardData.UNKNOWN_REVIEW_ID ? Guid.Empty : ChooseReviewLogic.ID;
            }
            return Guid.Empty;
        }

        public override bool IsFinishVisible( Guid currentStepId )
        {
            if ( IsStepId( currentStepId ) )
            {
                return ScmWizardData.PredefinedReviewId != ScmWizardData.UNKNOWN_REVIEW_ID;
            }

            return base.IsFinishVisible( currentStepId );
        }

        private bool AddLocalFiles()
        {
            var data = ScmWizardData.FilesData;
            // Clear then AddRange replaces the shared list, so validating more than once does not
            // duplicate paths. The method always returns true, so an empty list never blocks the
            // step.
            data.CommitDescription = CommitMessage;
            data.LocalFiles.Clear();
            data.LocalFiles.AddRange( LocalFiles );

            return true;
        }
        
        public override bool IsDataValid( Guid currentStepId )
        {
            if ( !IsStepId( currentStepId ) )
            {
                return true;
            } 

            // Validation is where the list is published to ScmWizardData before the wizard moves
            // on.
            return AddLocalFiles();
        }

        public override bool Finish( Guid currentStepId )
        {
            if ( !IsStepId( currentStepId ) )
            {
                return true;
            }

            // Copies the list again so the upload uses the current entries, then uploads to the
            // predefined review. For any other step this method reports success without calling
            // the base class.
            AddLocalFiles();
            var reviewMaterialsUploader = new ReviewMaterialsUploader();
            return reviewMaterialsUploader.Upload( ScmWizardData, ScmWizardData.PredefinedReviewId, false );
        }

        #endregion WizardStepLogic Implementation

        #region Public Methods

        /// <summary>
        /// A collection of the local files to add.
        /// </summary>
        public ObservableCollection<string> LocalFiles
        {
            get
            {
                return _localFiles;
            }
        }

        /// <summary>
        /// The description of the upload files.
        /// </summary>
        public string CommitMessage
        {
            get
            {
                return _commitMessage;
            }

            set
            {
                SetProperty(ref _commitMessage, value, "CommitMessage");
            }
        }

        /// <summary>
        /// A caption of the local files list.
        /// </summary>
        public string LocalFilesCaption
        {
            get 
            { 
                return _localFilesCaption;
            }

            set
            {
                SetProperty( ref _localFilesCaption, value, "LocalFilesCaption" );
            }
        }

        /// <summary>
        /// Occurs when the user clicks the Add File button. 
        /// Adds selected files to the collection.
        /// </summary>
        public void AddFiles()
        {
            var ofd = new OpenFileDialog 
            {
                Filter = "All Files (*.*)|*.*", 
                FilterIndex = 1, 
                Multiselect = true 
            };

            bool? result = ofd.ShowDialog();
            // ShowDialog returns null or false when the dialog is dismissed; only true adds files.
            if ( result != null && result.Value )
            {
                // Each name is checked against the growing list, ignoring case in the current
                // culture. C:\A.txt and c:\a.txt therefore count as one entry, even within a
                // single selection.
                foreach ( var file in ofd.FileNames )
                {
                    // The file shouldn't be added to the collection again.
                    if ( !_localFiles.Any( f => file.Equals( f, StringComparison.CurrentCultureIgnoreCase ) ) )
                    {
                        _localFiles.Add( file );
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the user clicks the Remove File button. Removes selected files.
        /// </summary>
        public void RemoveSelectedFile()
        {
            if ( SelectedFiles == null )
            {
                return;
            }
            // Iterates a snapshot so that changes to SelectedFiles while LocalFiles shrinks cannot
            // disturb the loop.
            foreach ( var file in new List<string>( SelectedFiles ) )
            {
                LocalFiles.Remove( file );
            }
        }

        /// <summary>
        /// Occurs when the user clicks the Clear Files button. Clears the collection.
        /// </summary>
        public void ClearFiles()
        {
            _localFiles.Clear();
        }

        /// <summary>
        /// The selected files.
        /// </summary>
        public ObservableCollection<string> SelectedFiles { get; set; }

        /// <summary>
        /// Non-generic view of SelectedFiles for list selection: the getter returns the same
        /// collection, and the setter copies into it instead of replacing it.
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                return SelectedFiles;
            }
            set
            {
                if ( SelectedFiles == null )
                {
                    return;
                }
                SelectedFiles.Clear();
                // foreach casts each element to string, so a non-string item throws.
                foreach ( string file in value )
                {
                    SelectedFiles.Add( file );
                }
            }
        }

        #endregion Public Methods
    } 
}
