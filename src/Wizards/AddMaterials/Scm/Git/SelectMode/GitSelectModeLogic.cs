/*
 * Presents the first step of the Git add-materials wizard as three command links: add changed
 * files, add changelists, or add local files. All three links share one WizardModeCommand that
 * reports clicks back to this class. OnCommandLinkClick stores the clicked link's ID in
 * _wizardMode and asks the controller to go to the next step. IsDataValid then records whether
 * local files were chosen, and GetNextStepId maps the stored ID to the matching step. The regular
 * Next and Finish buttons are hidden on this step, so the links are the way forward.
 */
using System;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.Changelists;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Controls;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git.SelectMode
{
    internal class GitSelectModeLogic : BaseAddMaterialsStep, WizardCommandListener
    {
        #region ctors

        public GitSelectModeLogic() : 
            base(new WizardStepData()
        {
            Caption = Resources.c_step_caption_SelectWizardMode,
            Description = Resources.c_step_description_SelectWizardMode,
            HelpUrl = Resources.c_step_helpurl_SelectWizardMode,
            Id = ID,
            WizardId = Guid.Empty
        })
        {
            // One command object serves every link, with this class as its listener; the ID
            // carried by each link's data tells the clicks apart.
            _commandLinksCommand = new WizardModeCommand(this);
            _addChangesCommandLinkData = new CommandLinkData(
                (int)CommandLinkTypes.AddChanges, 
                Resources.c_cl_text_AddChangedFiles, 
                Resources.c_cl_notes_AddChangedFiles,
                _commandLinksCommand, 
                false, 
                false);   
                            
            _addChangeListCommandLinkData = new CommandLinkData(
                (int)CommandLinkTypes.AddChangelists, 
                Resources.c_cl_text_AddChangelists, 
                Resources.c_cl_notes_AddChangelists,
                _commandLinksCommand, 
                false, 
                false);   
                            
            _addLocalFilesCommandLinkData = new CommandLinkData(
                (int)CommandLinkTypes.AddLocalFiles,
                Resources.c_cl_text_AddLocalFiles, 
                Resources.c_cl_notes_AddLocalFiles,
                _commandLinksCommand, 
                false, 
                false); 
        }

        #endregion

        #region Private members
        
        /// <summary>
        /// Start step ID; GitMaterialsProvider returns it as StartStepId.
        /// </summary>
        public static Guid ID = new Guid("91A3D613-1351-4A92-B97B-E9BA2F253F81");

        private WizardModeCommand _commandLinksCommand;
        private CommandLinkData _addChangesCommandLinkData;
        private CommandLinkData _addChangeListCommandLinkData;
        private CommandLinkData _addLocalFilesCommandLinkData;

        /// <summary>
        /// -1 means no link has been clicked yet, in which case GetNextStepId returns Guid.Empty.
        /// </summary>
        private int _wizardMode = -1;
        #endregion

        #region IWizardStepLogic Overrides

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new GitSelectModeView();
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            if (IsStepId(currentStepId))
            {
                // True only when the local files link was the last one clicked; any other choice
                // resets the flag to false.
                ScmWizardData.IsLocalFiles = _wizardMode == _addLocalFilesCommandLinkData.ID;
                return true;
            }

            return true;
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return Guid.Empty;

            // Each branch compares the stored click ID with one link's ID; clicking the
            // changelists link, for example, leads to ChooseGitChangelistLogic.
            if (_wizardMode == _addChangeListCommandLinkData.ID)
            {
                return ChooseGitChangelistLogic.ID;
            }
            if (_wizardMode == _addChangesCommandLinkData.ID)
            {
                return ChooseGitChangedFilesLogic.ID;
            }
            if (_wizardMode == _addLocalFilesCommandLinkData.ID)
            {
                return AddLocalFilesLogic.ID;
            }

            return Guid.Empty;
        }

        public override bool IsNextVisible(Guid currentStepId)
        {
            // Next is hidden on this step because clicking a link already advances the wizard.
            return !IsStepId(currentStepId) && base.IsNextVisible(currentStepId);
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        #endregion

        #region Data bindings
        public CommandLinkData AddChangesCommandLinkData
        {
            get
            {
                return _addChangesCommandLinkData;
            }

            set
            {
                // Each setter passes its own property name as a string, so renaming a property
                // needs that string updated too.
                SetProperty(ref _addChangesCommandLinkData, value, "AddChangesCommandLinkData");
            }
        }

        public CommandLinkData AddChangeListCommandLinkData
        {
            get
            {
                return _addChangeListCommandLinkData;
            }

            set
            {
                SetProperty(ref _addChangeListCommandLinkData, value, "AddChangeListCommandLinkData");
            }
        }

        public CommandLinkData AddLocalFilesCommandLinkData
        {
            get
            {
                return _addLocalFilesCommandLinkData;
            }

            set
            {
                SetProperty(ref _addLocalFilesCommandLinkData, value, "AddLocalFilesCommandLinkData");
            }
        }
        #endregion

        #region WizardCommandListener Implementation
        public void OnCommandLinkClick(int commandLinkId)
        {
            // The ID is stored before Next is called so that IsDataValid and GetNextStepId read
            // the new choice when the wizard moves on.
            _wizardMode = commandLinkId;
            WizardController.Next();
        }

        #endregion
    }
}
