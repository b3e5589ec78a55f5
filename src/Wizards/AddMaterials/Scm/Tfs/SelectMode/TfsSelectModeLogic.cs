/*
 * First step of the TFS add-materials path, offering four command links: changesets, shelvesets,
 * changed files and local files. A link click records its ID in _wizardMode and advances the
 * wizard. Validation stores whether local files were chosen; for any other mode it checks TFS
 * authentication, which also sets TfsData.IsVisualStudioOnline for later steps. GetNextStepId then
 * maps the recorded ID to the next step. Next and Finish are hidden here, so moving forward starts
 * from OnCommandLinkClick.
 */
#region Using

using System;
using System.Windows;
using Microsoft.TeamFoundation.Client;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK.Controls;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.ChangedFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Changesets;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Shelvesets;

#endregion

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.SelectMode
{
    internal class TfsSelectModeLogic : BaseAddMaterialsStep, WizardCommandListener
    {
		#region -------Fields-----------

		/// <summary>
		/// Takes the server URL. IsDataValid shows it when authentication fails.
		/// </summary>
		private static string TFS_SERVER_IS_UNAVAILABLE = "Server '{0}' is unavailable.";

		private static string ADD_TFS_CHANGESET_CAPTION = "Add TFS Changesets";
		private static string ADD_TFS_CHANGESET_DESCRIPTION = "Upload TFS changesets from the default SCM configuration to the review";

		private static string ADD_TFS_SHELVESETS_CAPTION = "Add TFS Shelvesets";
		private static string ADD_TFS_SHELVESETS_DESCRIPTION = "Upload TFS shelvesets from the default SCM configuration to the review";

		private static string ADD_TFS_CHANGED_FILES_CAPTION = "Add changed files (TFS)";
		private static string ADD_TFS_CHANGED_FILES_DESCRIPTION = "Upload modified files from the current solution or from another location managed by TFS.";

		private WizardModeCommand _commandLinksCommand;
        private CommandLinkData _addChangesetsCommandLinkData;
        private CommandLinkData _addShelvesetsCommandLinkData;
        private CommandLinkData _addChangedFilesCommandLinkData;
        private CommandLinkData _addLocalFilesCommandLinkData;

        /// <summary>
        /// Starts at -1, which matches none of the link IDs 0 to 3. So before any click
        /// GetNextStepId returns Guid.Empty, and IsDataValid treats the mode as not local files.
        /// </summary>
        private int _wizardMode = -1; // last command link click

		public static Guid ID = new Guid("52D5E0C6-D9E7-4920-ADDC-10A7B4756FFE");
        #endregion

		public TfsSelectModeLogic()
			: base(new WizardStepData() { Caption = Resources.c_step_caption_SelectWizardMode, Description = Resources.c_step_description_SelectWizardMode, HelpUrl = Resources.c_step_helpurl_SelectWizardMode, Id = ID, WizardId = Guid.Empty })
		{
			// All four links share one command that reports to this listener. The IDs 0 to 3 given
			// here are what GetNextStepId and IsDataValid compare with _wizardMode.
			_commandLinksCommand = new WizardModeCommand(this);

			_addChangesetsCommandLinkData = new CommandLinkData(0, ADD_TFS_CHANGESET_CAPTION, ADD_TFS_CHANGESET_DESCRIPTION, _commandLinksCommand, false, false);
			_addShelvesetsCommandLinkData = new CommandLinkData(1, ADD_TFS_SHELVESETS_CAPTION, ADD_TFS_SHELVESETS_DESCRIPTION, _commandLinksCommand, false, false);
			_addChangedFilesCommandLinkData = new CommandLinkData(2, ADD_TFS_CHANGED_FILES_CAPTION, ADD_TFS_CHANGED_FILES_DESCRIPTION, _commandLinksCommand, false, false);
			_addLocalFilesCommandLinkData = new CommandLinkData(3, Resources.c_cl_text_AddLocalFiles, Resources.c_cl_notes_AddLocalFiles, _commandLinksCommand, false, false);
		}

		protected override FrameworkElement CreateStepView()
        {
            return new TfsSelectModeView();
        }

        /// <summary>
        /// Tries Visual Studio Online first: the flag is set before FullServerUrl is checked and
        /// cleared if that check fails, then ServerUrl is tried. The flag left in TfsData decides
        /// which URL ChooseTfsChangesetLogic.GetTFSServer connects to. Returns false only when both
        /// checks fail.
        /// </summary>
        private bool ConfigureAuthentication()
        {
            var data = ScmWizardData.TfsData;

            //Is Visual Studio Online ?

            data.IsVisualStudioOnline = true;
            if (!TfsConnector.VerifyAuthentication(data.FullServerUrl))
            {
                data.IsVisualStudioOnline = false;

                if (!TfsConnector.VerifyAuthentication(data.ServerUrl))
                    return false;
            }

            return true;
        }

        #region ---- WizardStepLogic overrides ----

        /// <summary>
        /// Stores whether the local-files link was chosen. For every other mode, a failed
        /// authentication shows an error and blocks moving on.
        /// </summary>
        public override bool IsDataValid(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return true;

	        // With _wizardMode at -1 this is false, so authentication is still checked.
	        bool isLocalFiles = _wizardMode == _addLocalFilesCommandLinkData.ID;
			ScmWizardData.IsLocalFiles = isLocalFiles;

			if (!isLocalFiles && !ConfigureAuthentication())
            {
                ShowError(String.Format(TFS_SERVER_IS_UNAVAILABLE, ScmWizardData.TfsData.FullServerUrl));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the clicked link to its follow-up step. An unset or unknown mode yields Guid.Empty.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return Guid.Empty;

            if (_wizardMode == _addChangesetsCommandLinkData.ID)
                return ChooseTfsChangesetLogic.ID;

            if (_wizardMode == _addShelvesetsCommandLinkData.ID)
                return ChooseTfsShelvesetLogic.ID;

            if (_wizardMode == _addChangedFilesCommandLinkData.ID)
                return ChooseTfsChangedFilesLogic.ID;

	        if (_wizardMode == _addLocalFilesCommandLinkData.ID)
		        return AddLocalFilesLogic.ID;

            return Guid.Empty;
        }

        // navigation buttons visibility
        // ---------------------------------------------------------------------------------------------
        public override bool IsNextVisible(Guid currentStepId)
        {
            // This step has no Next or Finish button; moving on starts from OnCommandLinkClick.
            // Other steps keep the base behavior.
            return IsStepId(currentStepId) ? false : base.IsNextVisible(currentStepId);
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            return IsStepId(currentStepId) ? false : base.IsFinishVisible(currentStepId);
        }

        #endregion

        #region ---- View binding ----

        /// <summary>
        /// The view binds these four properties to show the links. The setters notify through
        /// SetProperty.
        /// </summary>
        public CommandLinkData AddChangesetsCommandLinkData
        {
            get { return _addChangesetsCommandLinkData; }
            set { SetProperty(ref _addChangesetsCommandLinkData, value, "AddChangesetsCommandLinkData"); }
        }

        public CommandLinkData AddShelvesetsCommandLinkData
        {
            get { return _addShelvesetsCommandLinkData; }
            set { SetProperty(ref _addShelvesetsCommandLinkData, value, "AddShelvesetsCommandLinkData"); }
        }

        public CommandLinkData AddChangesFilesCommandLinkData
        {
            get { return _addChangedFilesCommandLinkData; }
            set { SetProperty(ref _addChangedFilesCommandLinkData, value, "AddChangesFilesCommandLinkData"); }
        }

        public CommandLinkData AddLocalFilesCommandLinkData
        {
            get { return _addLocalFilesCommandLinkData; }
            set { SetProperty(ref _addLocalFilesCommandLinkData, value, "AddLocalFilesCommandLinkData"); }
        }

        /// <summary>
        /// The mode is stored before Next is called, because IsDataValid and GetNextStepId read
        /// _wizardMode to decide what advancing from this step does.
        /// </summary>
        public void OnCommandLinkClick(int commandLinkId)
        {
            _wizardMode = commandLinkId;
            WizardController.Next();
        }

        #endregion
    }
}
