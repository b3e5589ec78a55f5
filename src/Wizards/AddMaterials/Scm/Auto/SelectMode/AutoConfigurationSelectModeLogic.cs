/*
 * A wizard step that shows three command links and routes the wizard by which one the user clicks.
 * Each link carries a numeric ID (0, 1 or 2) and shares one command object that is given this step
 * as its listener. A click stores that ID in the mode field and asks the controller to advance.
 * The stored mode is then read by IsDataValid, which records whether local files were chosen, and
 * by GetNextStepId, which maps it to the next step. Next and Finish are hidden on this step, so
 * the links are the way forward.
 */
using System;
using System.Windows;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.SDK.Controls;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.Changelists;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto.SelectMode {
    /// <summary>
    /// Step which allows the user to select if they want to add changelists or a changed files.
    /// </summary>
    class AutoConfigurationSelectModeLogic : BaseAddMaterialsStep, WizardCommandListener {        
        private WizardModeCommand _commandLinksCommand;
        private CommandLinkData _addChangesCommandLinkData;
        private CommandLinkData _addChangeListCommandLinkData;
        private CommandLinkData _addLocalFilesCommandLinkData;        

        /// <summary>
        /// -1 matches no link ID, so until a link is clicked GetNextStepId returns Guid.Empty and
        /// IsDataValid sets IsLocalFiles to false.
        /// </summary>
        private int _wizardMode = -1;      

        /// <summary>
        /// Step which allows the user to select if they want to add changelists or a changed files.
        /// </summary>
        public AutoConfigurationSelectModeLogic()
            : base(new SDK.Wizard.WizardStepData {
                Caption = Resources.c_step_caption_SelectWizardMode,
                Id = ID,
                Description = Resources.c_step_description_SelectWizardMode,
                HelpUrl = Resources.c_step_helpurl_SelectWizardMode
            }) {    
            
            // One command instance serves all three links, and it is handed this step as its
            // WizardCommandListener, the interface that declares OnCommandLinkClick.
            _commandLinksCommand = new WizardModeCommand(this);

                // The IDs given here are the values compared against _wizardMode later, so they
                // must stay distinct or GetNextStepId would take the first matching branch.
                _addChangesCommandLinkData = new CommandLinkData(
                    ID: 0,
                    Title: Resources.c_cl_text_AddChangedFiles,
                    Notes: Resources.c_cl_notes_AddChangedFiles,
                    WizardCommand: _commandLinksCommand,
                    ShowArrow: false,
                    IsVisible: false);

                _addChangeListCommandLinkData = new CommandLinkData(
                    ID: 1,
                    Title: Resources.c_cl_text_AddChangelists,
                    Notes: Resources.c_cl_notes_AddChangelists,
                    WizardCommand: _commandLinksCommand,
                    ShowArrow: false,
                    IsVisible: false);

                _addLocalFilesCommandLinkData = new CommandLinkData(
                  ID: 2,
                  Title: Resources.c_cl_text_AddLocalFiles,
                  Notes: Resources.c_cl_notes_AddLocalFiles,
                  WizardCommand: _commandLinksCommand,
                  ShowArrow: false,
                  IsVisible: false);
            }

        /// <summary>
        /// Creates the View for this Wizard Step.
        /// </summary>
        protected override FrameworkElement CreateStepView() {
            return new AutoConfigurationSelectModeView();
        }

        /// <summary>
        /// Check if the data for the current step is valid for this step.
        /// </summary>
        public override bool IsDataValid(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return true;
            // Only ID 2 makes IsLocalFiles true; choosing changed files or changelists, or no link
            // at all, sets it false and overwrites any value from an earlier pass.
            ScmWizardData.IsLocalFiles = _wizardMode == _addLocalFilesCommandLinkData.ID;
            return true;
        }

        /// <summary>
        /// Get the ID of the step that should be used when user presses 'Next' button.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId) {
            if (!IsStepId(currentStepId))
                return Guid.Empty;

            // Example: clicking the link with ID 1 stores 1, which matches the changelist link and
            // returns AddAutoChangelistLogic.ID.
            if (_wizardMode == _addChangeListCommandLinkData.ID)
                return AddAutoChangelistLogic.ID;
            else if (_wizardMode == _addChangesCommandLinkData.ID)
                return AddAutoChangedFilesLogic.ID;
            else if (_wizardMode == _addLocalFilesCommandLinkData.ID)
                return AddMaterials.Common.LocalFiles.AddLocalFilesLogic.ID;

            // Reached when no link has been clicked yet (mode is still -1) or the stored ID
            // matches none of the links.
            return Guid.Empty;
        }

        /// <summary>
        /// Hiding Next on this step leaves the command links as the only way to move on; other step
        /// IDs fall back to the base rule.
        /// </summary>
        public override bool IsNextVisible(Guid currentStepId) {
            if (IsStepId(currentStepId))
                return false;

            return base.IsNextVisible(currentStepId);
        }

        /// <summary>
        /// Finish is hidden as well, so the wizard cannot be finished from this step before a mode
        /// is chosen.
        /// </summary>
        public override bool IsFinishVisible(Guid currentStepId) {
            if (IsStepId(currentStepId))
                return false;

            return base.IsFinishVisible(currentStepId);
        }       

        /// <summary>
        /// The constructor passes this as the step's Id, and the provider's StartStepId returns it,
        /// so the wizard opens on this step.
        /// </summary>
        public static Guid ID = new Guid("FDA25AB3-9416-418C-B879-10DCFD5C5363");
        
        /// <summary>
        /// Each link's data is exposed for binding through SetProperty; a replaced object also
        /// replaces the field, so its ID is the one the mode comparisons use.
        /// </summary>
        public CommandLinkData AddChangesCommandLinkData {
            get { return _addChangesCommandLinkData; }
            set { SetProperty(ref _addChangesCommandLinkData, value); }
        }

        public CommandLinkData AddChangeListCommandLinkData {
            get { return _addChangeListCommandLinkData; }
            set { SetProperty(ref _addChangeListCommandLinkData, value); }
        }

        public CommandLinkData AddLocalFilesCommandLinkData {
            get { return _addLocalFilesCommandLinkData; }
            set { SetProperty(ref _addLocalFilesCommandLinkData, value); }
        }

        /// <summary>
        /// The mode must be stored before Next() is called, because the step routing reads it
        /// through IsDataValid and GetNextStepId.
        /// </summary>
        public void OnCommandLinkClick(int commandLinkId) {
            _wizardMode = commandLinkId;
            WizardController.Next();
        }     

    }
}
