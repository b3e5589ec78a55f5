/*
 * Drives the first RTC step, where three command links choose between work-item changesets,
 * changesets and local files. Each click stores its link ID and calls Next. IsDataValid records in
 * the shared data whether local files were chosen. For either changeset mode, it connects to the
 * team repository and stores the connection in RtcData for later steps, and a failed connection
 * blocks the move. GetNextStepId maps the stored ID to the matching step, and Cancel disconnects
 * any stored repository.
 */
using System;
using System.ComponentModel;
using System.Windows;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.SCM.RTC;
using RalneRex.Collaborator.SDK.Controls;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Changesets;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Workitems;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.SelectMode
{
	#region Step Logic
	internal class RtcSelectModeLogic   :  BaseAddMaterialsStep,  WizardCommandListener
	{
		public static Guid ID = new Guid("EBDA6063-8A68-48E0-9018-378BFFC9A020");
		/// <summary>
		/// The {0} placeholder receives the repository URI from RtcData.
		/// </summary>
		private static readonly string RTC_TEAM_REPOSITORY_IS_UNAVAILABLE_FORMAT = "RTC Team Repository '{0}' is not available.";
        private static readonly string ADD_RTC_WORKITEM_CHANGESETS_CAPTION = "Add RTC work item changesets";
        private static readonly string ADD_RTC_WORKITEM_CHANGESETS_DESCRIPTION = "Upload RTC changesets linked to work item from the default SCM configuration to the review";
        private static readonly string ADD_RTC_CHANGESETS_CAPTION = "Add RTC Changesets";
        private static readonly string ADD_RTC_CHANGESETS_DESCRIPTION = "Upload RTC changesets from the default SCM configuration to the review";

		#region Command Links Logic
		private  WizardModeCommand _commandLinksCommand;
		private CommandLinkData _addWorkitemChangesetsCommandLinkData;
        private CommandLinkData _addChangesetsCommandLinkData;
		private CommandLinkData _addLocalFilesCommandLinkData;
		/// <summary>
		/// -1 matches none of the link IDs 0, 1 and 2, so GetNextStepId returns Guid.Empty before
		/// any click.
		/// </summary>
		private int _wizardMode = -1;
		#endregion

		public RtcSelectModeLogic(): base(new WizardStepData
	        {
	            Caption = Resources.c_step_caption_SelectWizardMode,
                Description = Resources.c_step_description_SelectWizardMode,
                HelpUrl = Resources.c_step_helpurl_SelectWizardMode,
	            WizardId = Guid.Empty,
	            Id = ID
	        })
		{
			_commandLinksCommand = new WizardModeCommand(this);
			
			_addWorkitemChangesetsCommandLinkData = new CommandLinkData(0, ADD_RTC_WORKITEM_CHANGESETS_CAPTION, ADD_RTC_WORKITEM_CHANGESETS_DESCRIPTION,
                                                                        _commandLinksCommand, false, false);

            _addChangesetsCommandLinkData = new CommandLinkData(1, ADD_RTC_CHANGESETS_CAPTION, ADD_RTC_CHANGESETS_DESCRIPTION,
																_commandLinksCommand, false, false);

            _addLocalFilesCommandLinkData = new CommandLinkData(2, Resources.c_cl_text_AddLocalFiles, Resources.c_cl_notes_AddLocalFiles,
																_commandLinksCommand, false, false);
		}
        

		protected override FrameworkElement CreateStepView()
		{
			return new RtcSelectModeView();
		}

		/// <summary>
		/// Creates a connection from the RTC settings and keeps it in RtcData only when Connect
		/// succeeds. On failure the user sees the URI-based error, and the method returns false.
		/// </summary>
		private bool ConnectTeamRepository()
		{
            IRtcData rtcData = ScmWizardData.RtcData;

            ITeamRepository teamRepository = RtcTeamRepository.CreateConnection(rtcData);
            string errorMessage;
			bool isConnected = teamRepository.Connect(out errorMessage);

			if (isConnected)
			{
                // Later steps, such as the changeset step that loads workspaces, reach the
                // repository through this property.
                rtcData.TeamRepository = teamRepository;
                return isConnected;
			}

            string message = string.Format(RTC_TEAM_REPOSITORY_IS_UNAVAILABLE_FORMAT, rtcData.TeamRepositoryURI);
            ShowError(message);

			return isConnected;
		}

        public override bool IsDataValid(Guid currentStepId)
		{
			if (!IsStepId(currentStepId))
				return true;

		    bool isLocalFiles = _wizardMode == _addLocalFilesCommandLinkData.ID;
            ScmWizardData.IsLocalFiles = isLocalFiles;

            // Short-circuits, so local files (ID 2) never connect. IDs 0 and 1 build a new
            // connection on each validation, and a failed connection blocks the move.
            return isLocalFiles || ConnectTeamRepository();
         }

        public override Guid GetNextStepId(Guid currentStepId)
		{
			if (!IsStepId(currentStepId))
				return Guid.Empty;

			// Work-item changesets (0) lead to the work-item step, and plain changesets (1) lead
			// to the changeset step.
			if (_wizardMode == _addWorkitemChangesetsCommandLinkData.ID)
				return ChooseRtcWorkitemLogic.ID;

		    if (_wizardMode == _addChangesetsCommandLinkData.ID)
                return ChooseRtcChangesetLogic.ID;

			if (_wizardMode == _addLocalFilesCommandLinkData.ID)
                return AddLocalFilesLogic.ID;

			return Guid.Empty;
		} 

		public override bool IsNextVisible(Guid currentStepId)
		{
			// Next and Finish are hidden here, so only a command link moves the wizard on.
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

		public override void Cancel()
		{
			// Runs the base cancel first, then disconnects only if a connection was stored by a
			// successful ConnectTeamRepository.
			base.Cancel();

		    var rtcData = ScmWizardData.RtcData;
            if (rtcData.TeamRepository != null)
                rtcData.TeamRepository.Disconnect();
        }
		#region Binding Properties

			
		public CommandLinkData AddWorkitemChangesetsCommandLinkData
		{
			get
			{
				return _addWorkitemChangesetsCommandLinkData;
			}
			set { SetProperty(ref _addWorkitemChangesetsCommandLinkData,  value); }
		}

        public CommandLinkData AddChangesetsCommandLinkData
        {
            get
            {
                return _addChangesetsCommandLinkData;
            }
            set { SetProperty(ref _addChangesetsCommandLinkData, value); }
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
	#endregion
}
