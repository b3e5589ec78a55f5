/*
 * Lets the user pick RTC changesets through the repository connection held in
 * ScmWizardData.RtcData. Activate loads the workspaces and selects the first one, and that
 * selection fills and preselects the components. The Find button fetches the last N changesets of
 * the selected component, with N taken from a fixed list of counts. IsDataValid copies the rows
 * selected in the view's table into RtcData.Changesets and refuses to continue when none are
 * selected. From this step GetNextStepId returns the local-files step. The bound collections are
 * changed in place with Clear and Add.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.SCM.RTC;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.SDK.Wizard;
namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Changesets
{
    /// <summary>
    /// Wraps a changeset count for display; Name is its decimal text, so 40 shows as "40".
    /// </summary>
    public class LastChangesetsCountItem
    {
        public LastChangesetsCountItem(int lastChangesetsCount)
		{
			LastChangesetsCount = lastChangesetsCount;
		}

        public String Name
		{
			get
			{
				return Convert.ToString(LastChangesetsCount);
			}
		}

        public int LastChangesetsCount { get; set; }
    }

	public class ChooseRtcChangesetLogic :  BaseAddMaterialsStep
	{
        public static Guid ID = new Guid("9D0532ED-4B4B-4587-BDBD-03079BF66164");
		private ILogger _log;

        private static readonly String STEP_CAPTION = "Add RTC changesets";
		private static readonly String STEP_DESCRIPTION = "Choose RTC changesets to be uploaded to the review";
		private static readonly String WARNING_NO_CHAGESETS_SELECTED = "Please select one or several changesets before creating a review";
		private static readonly String ERROR_UNABLE_TO_LOAD_WORKSPACES = "Unable to retrieve workspaces and components from RTC repository";
		private static readonly String ERROR_UNABLE_TO_LOAD_CHANGESETS = "Unable to retrieve the changesets from RTC repository";

		/// <summary>
		/// Assigned in CreateStepView. IsDataValid reads the selected rows from this view's
		/// ChangesetsTable, so the view must already have been created when validation runs.
		/// </summary>
		private ChooseRtcChangesetView _chooseRtcChangesetView;

		private String _dialogDescription;
        public String DialogDescription
		{
			get
			{
				return _dialogDescription;
			}
			set { SetProperty(ref _dialogDescription, value);}
		}

		/// <summary>
		/// The Fill and Find methods clear and refill this instance; assigning through the setter
		/// replaces the instance.
		/// </summary>
		private ObservableCollection<RtcWorkspace> _workspaces = new ObservableCollection<RtcWorkspace>();
        public ObservableCollection<RtcWorkspace> Workspaces
		{
			get
			{
				return _workspaces;
			}
			set { SetProperty(ref _workspaces, value); }
		}

		private RtcWorkspace _selectedWorkspace;
        public RtcWorkspace SelectedWorkspace
		{
			get
			{
				return _selectedWorkspace;
			}
			set
			{
				SetProperty(ref _selectedWorkspace, value);
				// Each new workspace refills the component list. A null workspace leaves the
				// previous components in place.
				FillComponents();
			}
		}

        private ObservableCollection<RtcComponent> _components = new ObservableCollection<RtcComponent>();
        public ObservableCollection<RtcComponent> Components
		{
			get
			{
				return _components;
			}
			set { SetProperty(ref _components, value); }
		}

        private RtcComponent _selectedComponent;
        public RtcComponent SelectedComponent
		{
			get
			{
				return _selectedComponent;
			}
			set { SetProperty(ref _selectedComponent,  value); }
		}

		private ObservableCollection<LastChangesetsCountItem> _lastChangesetsCountItems =
			new ObservableCollection<LastChangesetsCountItem>();
        public ObservableCollection<LastChangesetsCountItem> LastChangesetsCountItems
		{
			get
			{
				return _lastChangesetsCountItems;
			}
			set { SetProperty(ref _lastChangesetsCountItems, value); }
		}

		private LastChangesetsCountItem _selectedLastChangesetsCountItem;
        public LastChangesetsCountItem SelectedLastChangesetsCountItem
		{
			get
			{
				return _selectedLastChangesetsCountItem;
			}
			set { SetProperty(ref _selectedLastChangesetsCountItem, value); }
		}

        private ObservableCollection<RtcChangeSet> _changesets = new ObservableCollection<RtcChangeSet>();
        public ObservableCollection<RtcChangeSet> ChangeSets
		{
			get
			{
				return _changesets;
			}
            set { SetProperty(ref _changesets, value); }
		}

		public ChooseRtcChangesetLogic()
            : base(new WizardStepData
		        {
                    Caption = STEP_CAPTION, 
                    Description = STEP_DESCRIPTION, 
                    HelpUrl = "", 
		            WizardId = Guid.Empty, 
                    Id = ID
		        })
		{
			_log = new Logger(GetType());

			// Offers six counts from 5 to 200; the first, 5, is preselected so Find works without
			// a pick.
			_lastChangesetsCountItems.Add(new LastChangesetsCountItem(5));
			_lastChangesetsCountItems.Add(new LastChangesetsCountItem(10));
			_lastChangesetsCountItems.Add(new LastChangesetsCountItem(20));
			_lastChangesetsCountItems.Add(new LastChangesetsCountItem(40));
			_lastChangesetsCountItems.Add(new LastChangesetsCountItem(80));
			_lastChangesetsCountItems.Add(new LastChangesetsCountItem(200));

			SelectedLastChangesetsCountItem = _lastChangesetsCountItems[0];
		}

		public override void Activate()
		{
            // Runs on each activation, so the workspace list is reloaded from the repository each
            // time. The description then shows the repository URI.
            FillWorkspaces();

            var rtcData = ScmWizardData.RtcData;
            DialogDescription = rtcData.TeamRepositoryURI;
		}

		private void FillWorkspaces()
		{
            var rtcData = ScmWizardData.RtcData;
			// Cleared before the request, so a failed load leaves the list empty.
			_workspaces.Clear();


            System.Collections.Generic.List<RtcWorkspace> rtcWorkspaceList = null;
			try
			{
				rtcWorkspaceList = rtcData.TeamRepository.GetWorkspaces();
			}
			catch (Exception)
			{
				// Any exception from the repository is reported as a single error, and no
				// workspace is added.
				ShowError(ERROR_UNABLE_TO_LOAD_WORKSPACES);
				return;
			}

			foreach (RtcWorkspace workspace in rtcWorkspaceList)
			{
				_workspaces.Add(workspace);
			}
			
			// Through the SelectedWorkspace setter, this also fills the components and selects the
			// first one.
			if (_workspaces.Count > 0)
				SelectedWorkspace = _workspaces[0];
		}

		private void FillComponents()
		{
		    System.Collections.Generic.List<RtcComponent> rtcComponents;
			if (SelectedWorkspace != null)
			{
				rtcComponents = SelectedWorkspace.GetComponents();

				_components.Clear();
                foreach (RtcComponent component in rtcComponents)
				{
					_components.Add(component);
				}

                if (_components.Count > 0)
					SelectedComponent = _components[0];
			}
		}

        public void FindButton_Click(object sender, RoutedEventArgs e)
		{
			// Does nothing, and keeps the old rows, unless a workspace, a component and a count
			// are all selected.
			if (SelectedWorkspace == null || SelectedComponent == null || SelectedLastChangesetsCountItem == null)
				return;

			int user_input;
			// Example: the item named "20" asks for the component's last 20 changesets.
			user_input = SelectedLastChangesetsCountItem.LastChangesetsCount;

			// Cleared before fetching, so a failed request leaves the table empty rather than
			// showing the previous results.
			_changesets.Clear();

			try
			{
				System.Collections.Generic.List<RtcChangeSet> changeset_list = SelectedComponent.GetLastChangeSets(SelectedWorkspace, user_input);

				foreach (RtcChangeSet changeset in changeset_list)
				{
					_changesets.Add(changeset);
				}
			}
			catch (Exception)
			{
				ShowError(ERROR_UNABLE_TO_LOAD_CHANGESETS);
			}
		}
        
		protected override FrameworkElement CreateStepView()
		{
			_chooseRtcChangesetView = new ChooseRtcChangesetView();
			return _chooseRtcChangesetView;
		}

        public override Guid GetNextStepId(Guid currentStepId)
		{
			if (!IsStepId(currentStepId))
				return Guid.Empty;

            // For this step, every route leads to the local-files step.
            return AddLocalFilesLogic.ID;
		}

	    public override bool IsFinishVisible(Guid currentStepId)
	    {
	        // Finish is hidden here, so leaving this step goes through Next and validation.
	        if (IsStepId(currentStepId))
	            return false;

	        return base.IsFinishVisible(currentStepId);
	    }

        public override bool IsDataValid(Guid currentStepId)
		{
			if (!IsStepId(currentStepId))
				return true;
            
            // Cleared first, so repeated validation replaces the list instead of appending to it.
            // When nothing is selected, the list stays empty.
            this.ScmWizardData.RtcData.Changesets.Clear();

            IList selectedItems = _chooseRtcChangesetView.ChangesetsTable.SelectedItems;
            if (selectedItems == null || selectedItems.Count == 0)
            {
                ShowWarning(WARNING_NO_CHAGESETS_SELECTED);
                return false;
            }

            // Each selected row is cast to RtcChangeSet, so the table's items are expected to be
            // RtcChangeSet objects.
            foreach (RtcChangeSet rtcChangeSet in selectedItems)
            {
                this.ScmWizardData.RtcData.Changesets.Add(rtcChangeSet);
            }

			return true;
		}
	}
}
