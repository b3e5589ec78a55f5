/*
 * Drives the first Mercurial step, where three command links replace the Next and Finish buttons.
 * All three links share one command, which reports the clicked link's ID to OnCommandLinkClick.
 * That method stores the ID in _wizardMode and asks the controller to move on. IsDataValid writes
 * to the shared SCM wizard data whether local files were chosen, and GetNextStepId maps the stored
 * ID to the changed-files, changelist or local-files step.
 */
using System;
using System.Windows;
using RalneRex.Collaborator.SDK.Controls;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.Changelists;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial.SelectMode
{
    /// <summary>
    /// First Mercurial step: the user picks changed files, changelists or local files, and a click on
    /// a command link moves straight on.
    /// </summary>
    internal class MercurialSelectModeLogic : BaseAddMaterialsStep, WizardCommandListener
    {
        public static Guid ID = new Guid("28D9E111-B8A1-4AE8-B254-B73862CBF171");

        #region Command Links Logic

        private WizardModeCommand _commandLinksCommand;
        private CommandLinkData _addChangesCommandLinkData;
        private CommandLinkData _addChangeListCommandLinkData;
        private CommandLinkData _addLocalFilesCommandLinkData;
        /// <summary>
        /// -1 matches no link ID, so before a click no next step is found.
        /// </summary>
        private int _wizardMode = -1;

        #endregion

        public MercurialSelectModeLogic()
            : base(new WizardStepData
            {
                Caption = Resources.c_step_caption_SelectWizardMode,
                Description = Resources.c_step_description_SelectWizardMode,
				HelpUrl = Resources.c_step_helpurl_SelectWizardMode,
                WizardId = Guid.Empty,
                Id = ID
            })
        {
            // One command serves all three links and takes this step as its listener; the ID of
            // each link's CommandLinkData is what reaches OnCommandLinkClick.
            _commandLinksCommand = new WizardModeCommand(this);
            // The IDs 0, 1 and 2 are stored in _wizardMode on click and compared in GetNextStepId.
            _addChangesCommandLinkData = new CommandLinkData(0, Resources.c_cl_text_AddChangedFiles, Resources.c_cl_notes_AddChangedFiles, _commandLinksCommand, false, false);
            // Changelists get ID 2 and local files get ID 1. Every comparison reads .ID from these
            // objects rather than a literal, so only distinct IDs matter, not their order.
            _addChangeListCommandLinkData = new CommandLinkData(2, Resources.c_cl_text_AddChangelists, Resources.c_cl_notes_AddChangelists, _commandLinksCommand, false, false);
            _addLocalFilesCommandLinkData = new CommandLinkData(1, Resources.c_cl_text_AddLocalFiles, Resources.c_cl_notes_AddLocalFiles, _commandLinksCommand, false, false);
        }

        protected override FrameworkElement CreateStepView()
        {
            return new MercurialSelectModeView();
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            // Calls for other steps' IDs pass as valid, so this step never blocks them.
            if (!IsStepId(currentStepId))
                return true;

            // The flag is overwritten on every validation, so choosing changed files or
            // changelists after local files resets it to false. The method never rejects.
            this.ScmWizardData.IsLocalFiles = _wizardMode == _addLocalFilesCommandLinkData.ID;
            return true;
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return Guid.Empty;

            // Example: a click on the changelist link stores 2, this test fails on 0, and the next
            // test matches 2, which routes to the changelist step.
            if (_wizardMode == _addChangesCommandLinkData.ID)
                return ChooseMercurialChangedFilesLogic.ID;

            if (_wizardMode == _addChangeListCommandLinkData.ID)
                return ChooseMercurialChangelistLogic.ID;

            if (_wizardMode == _addLocalFilesCommandLinkData.ID)
                return AddLocalFilesLogic.ID;


            // Reached before any click, while the mode is still -1, or for an ID no link owns.
            return Guid.Empty;
        }

        public override bool IsNextVisible(Guid currentStepId)
        {
            // Next and Finish are hidden here, so clicking a command link is the only way forward
            // from this step.
            if (IsStepId(currentStepId))
                return false;

            return base.IsNextVisible(currentStepId);
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            if (IsStepId(currentStepId))
                return false;

            return base.IsFinishVisible(currentStepId);
        }

        #region Binding Properties

        /// <summary>
        /// Each comparison in GetNextStepId reads the ID through these fields, so assigning a new
        /// CommandLinkData through a setter also changes the routing.
        /// </summary>
        public CommandLinkData AddChangesCommandLinkData
        {
            get
            {
                return _addChangesCommandLinkData;
            }
            set { SetProperty(ref _addChangesCommandLinkData, value); }
        }

        public CommandLinkData AddChangeListCommandLinkData
        {
            get
            {
                return _addChangeListCommandLinkData;
            }
            set { SetProperty(ref _addChangeListCommandLinkData, value); }
        }

        public CommandLinkData AddLocalFilesCommandLinkData
        {
            get
            {
                return _addLocalFilesCommandLinkData;
            }
            set { SetProperty(ref _addLocalFilesCommandLinkData, value); }
        }

        public void OnCommandLinkClick(int commandLinkId)
        {
            // The mode is stored before Next() so it is already set whenever IsDataValid or
            // GetNextStepId run after this click.
            _wizardMode = commandLinkId;
            WizardController.Next();
        }
        #endregion
    }

}
