/*
 * Lets the user pick an RTC work item and stores it, with its linked changesets, in the shared RTC
 * wizard data. Activate loads the project areas of the connected team repository and selects the
 * first one. That selection goes through the SelectedProjectArea setter, which rebuilds the query
 * tree. A tree selection in the view sets SelectedQueryItem, and the Find button runs the selected
 * leaf query to fill Workitems and preselect the first result. Validation then writes the chosen
 * work item and its changesets into ScmWizardData.RtcData. Failures of repository calls inside try
 * blocks are caught and shown to the user rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.SCM.RTC;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Changesets;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Workitems
{
    /// <summary>
    /// Wizard step for displaying rtc workitem query browser interface and find button to execute a query and display workitems.
    /// </summary>
    public class ChooseRtcWorkitemLogic : BaseAddMaterialsStep
    {
        /// <summary>
        /// Identity of this step; IsStepId and the other steps' GetNextStepId compare against this
        /// value.
        /// </summary>
        public static Guid ID = new Guid("F6BBE014-75AD-479A-8611-767A8ACCC3DD");

        private static readonly string STEP_CAPTION = "Add RTC work item Changesets";
        private static readonly string STEP_DESCRIPTION = "Choose RTC work item to upload its changesets to the review";
        private static readonly string ERROR_UNABLE_TO_LOAD_PROJECT_AREAS = "Unable to retrieve project areas from the RTC repository";
        private static readonly string ERROR_UNABLE_TO_REQUEST_WORKITEMS_BY_QUERY = "Unable to query work items from the RTC repository";
        private static readonly string WARNING_NO_WORKITEMS_SELECTED = "Please select a work item before creating a review";
        private static readonly string ERROR_UNABLE_TO_LOAD_CHAGESETS = "Unable to retrieve changesets linked to the selected work item from the RTC Repository";
        private static readonly string WARNING_NO_CHAGESETS = "There are no changesets linked to the selected work item";

        private ILogger _log;

        private string _dialogDescription = null;
        /// <summary>
        /// Backing fields for the bound properties; the three collections are created once here and
        /// then refilled in place with Clear and Add.
        /// </summary>
        private RtcProjectArea _selectedProjectArea = null;
        private RtcWorkItem _selectedWorkitem = null;        
        private QueryTreeItem _selectedQueryItem = null;
        private ObservableCollection<RtcProjectArea> _projectAreas = new ObservableCollection<RtcProjectArea>();
        private ObservableCollection<RtcWorkItem> _workitems = new ObservableCollection<RtcWorkItem>();       
        private ObservableCollection<QueryTreeItem> _queryTreeItems = new ObservableCollection<QueryTreeItem>();

        public ChooseRtcWorkitemLogic()
            : base(new WizardStepData { Caption = ChooseRtcWorkitemLogic.STEP_CAPTION, Description = ChooseRtcWorkitemLogic.STEP_DESCRIPTION, HelpUrl = "", Id = ChooseRtcWorkitemLogic.ID, WizardId = System.Guid.Empty })
        {
            _log = new Logger(GetType());
        }

        public override void Activate()
        {
            // Loading project areas comes first because selecting the first area also builds the
            // query tree; the description then shows the repository URI.
            FillProjectAreaList();
            IRtcData rtcData = ScmWizardData.RtcData;
            DialogDescription = rtcData.TeamRepositoryURI;
        }

        /// <summary>
        /// Iterate ProjectAreas in selected team repository and populate ProjectAreas
        /// </summary>
        private void FillProjectAreaList()
        {
            IRtcData rtcData = ScmWizardData.RtcData;
            // Cleared before fetching so a repeated Activate does not duplicate entries. If the
            // fetch fails, the list stays empty but SelectedProjectArea keeps its earlier value.
            _projectAreas.Clear();
            List<RtcProjectArea> projectAreas = null;
            try
            {
                // TeamRepository must already be set by an earlier step; if it is null, the
                // resulting exception falls into the catch and shows the project-area error.
                projectAreas = rtcData.TeamRepository.GetProjectAreas();
            }
            catch (Exception)
            {
                ShowError(ERROR_UNABLE_TO_LOAD_PROJECT_AREAS);
                return;
            }
            foreach (RtcProjectArea projArea in projectAreas)
            {
                _projectAreas.Add(projArea);
            }

            // select the first project area if there are any items
            if (_projectAreas.Count > 0)
            {
                SelectedProjectArea = _projectAreas[0];
            }
        }

        /// <summary>
        /// Populate multi-level available query trees under selected project area.
        /// There are 2 levels
        ///  My Queries - (Personal queries)
        ///  Shared Queries
        ///     Predefined Queries
        ///     Individually Shared Queries
        /// </summary>
        private void FillQueryTree()
        {
            // With no selected area the existing tree items are kept, not cleared.
            if (SelectedProjectArea != null)
            {
                // Cleared so that switching project areas replaces the tree instead of appending
                // to it.
                _queryTreeItems.Clear();

                // the first level is personal queries
                QueryTreeFolder personalQueryFolder = new QueryTreeFolder("My Queries");
                foreach (RtcQuery query in SelectedProjectArea.GetPersonalQueries())
                {
                    QueryTreeLeaf queryLeaf = new QueryTreeLeaf(query);
                    personalQueryFolder.ChildQueries.Add(queryLeaf);
                }
                _queryTreeItems.Add(personalQueryFolder);

                // second first level is shared queries
                QueryTreeFolder predefinedQueryFolder = new QueryTreeFolder("Predefined Queries");
                foreach (RtcQuery query in SelectedProjectArea.GetPredefinedQueries())
                {
                    QueryTreeLeaf queryLeaf = new QueryTreeLeaf(query);
                    predefinedQueryFolder.ChildQueries.Add(queryLeaf);
                }

                // second level contains predefined queries and individually shared queries
                QueryTreeFolder individuallySharedQueryFolder = new QueryTreeFolder("Individually Shared Queries");
                foreach (RtcQuery query in SelectedProjectArea.GetIndividuallySharedQueries())
                {
                    QueryTreeLeaf queryLeaf = new QueryTreeLeaf(query);
                    individuallySharedQueryFolder.ChildQueries.Add(queryLeaf);
                }

                // Nesting the predefined and individually shared folders here leaves exactly two
                // top-level nodes: My Queries and Shared Queries.
                QueryTreeFolder sharedQueryFolder = new QueryTreeFolder("Shared Queries");
                sharedQueryFolder.ChildQueries.Add(predefinedQueryFolder);
                sharedQueryFolder.ChildQueries.Add(individuallySharedQueryFolder);
                _queryTreeItems.Add(sharedQueryFolder);
            }
        }

        /// <summary>
        /// Get selected query node to find matching work items.
        /// </summary>
        public void QueryTreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Folders are stored as well as leaves; FindButton_Click acts only on leaves.
            SelectedQueryItem = (QueryTreeItem)e.NewValue;
        }

        /// <summary>
        /// Execute query and populate Workitems with querying results
        /// </summary>
        public void FindButton_Click(object sender, RoutedEventArgs e)
        {
            // Only leaf nodes carry a query. With a folder or nothing selected, Find does nothing
            // and the earlier results stay in place.
            if (SelectedQueryItem != null && SelectedQueryItem is QueryTreeLeaf)
            {
                // SelectedWorkitem is not reset here, so after a failed or empty query it still
                // holds the earlier choice, and IsDataValid would use that choice.
                _workitems.Clear();
                List<RtcWorkItem> workitems = null;
                try
                {
                    workitems = ((QueryTreeLeaf)SelectedQueryItem).ToRtcQuery().GetWorkItems();
                }
                catch (Exception)
                {
                    ShowError(ERROR_UNABLE_TO_REQUEST_WORKITEMS_BY_QUERY);
                    return;
                }
                foreach (RtcWorkItem workitem in workitems)
                {
                    _workitems.Add(workitem);
                }

                // select the first item if there are more than none in the list
                if (_workitems.Count > 0)
                {
                    // Preselecting the first result lets Next succeed without an explicit click on
                    // a row.
                    SelectedWorkitem = _workitems[0];
                }
            }
        }

        public string DialogDescription
        {
            get
            {
                return _dialogDescription;
            }
            set
            {
                SetProperty(ref _dialogDescription, value, "DialogDescription");
            }
        }

        public ObservableCollection<QueryTreeItem> QueryTreeItems 
        {
            get
            {
                return _queryTreeItems;
            }
            set
            {
                SetProperty(ref _queryTreeItems, value, "QueryTreeItems");
            }
        }

        public QueryTreeItem SelectedQueryItem
        {
            get
            {
                return _selectedQueryItem;
            }
            set
            {
                SetProperty(ref _selectedQueryItem, value, "SelectedQueryItem");
            }
        }

        public ObservableCollection<RtcProjectArea> ProjectAreas
        {
            get
            {
                return _projectAreas;
            }
            set
            {
                SetProperty(ref _projectAreas, value, "ProjectAreas");
            }
        }

        public RtcProjectArea SelectedProjectArea
        {
            get
            {
                return _selectedProjectArea;
            }
            set
            {
                SetProperty(ref _selectedProjectArea, value, "SelectedProjectArea");
                // Runs on every assignment, after the value is stored, so even setting the same
                // area again rebuilds the query tree from the repository.
                FillQueryTree();
            }
        }

        public ObservableCollection<RtcWorkItem> Workitems
        {
            get
            {
                return _workitems;
            }
            set
            {
                SetProperty(ref _workitems, value, "Workitems");
            }
        }

        public RtcWorkItem SelectedWorkitem
        {
            get
            {
                return _selectedWorkitem;
            }
            set
            {
                SetProperty(ref _selectedWorkitem, value, "SelectedWorkitem");
            }
        }

        protected override System.Windows.FrameworkElement CreateStepView()
        {
            return new ChooseRtcWorkitemView();
        }

        /// <summary>
        /// Foreign step IDs get Guid.Empty. From this step the wizard goes straight to local files,
        /// not to the changeset step, because IsDataValid already takes every changeset of the work
        /// item.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
            {
                return Guid.Empty;
            }

            return AddLocalFilesLogic.ID;
        }
        public override bool IsFinishVisible(Guid currentStepId)
        {
            // Finish is hidden while this step is current; for other steps the base class decides.
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        public override bool IsDataValid(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
            {
                return true;
            }
            // Cleared before any check, so a failed validation leaves no changesets from an
            // earlier work item. For example, picking A with 3 changesets, going back and picking
            // B with none leaves Changesets empty and Workitem set to B.
            ScmWizardData.RtcData.Changesets.Clear();

            if (SelectedWorkitem == null)
            {
                ShowWarning(WARNING_NO_WORKITEMS_SELECTED);
                return false;
            }
            // Stored before the changesets are loaded, so Workitem is updated even when the load
            // then fails or finds none.
            ScmWizardData.RtcData.Workitem = SelectedWorkitem;

            List<RtcChangeSet> changesets = null;
            try
            {
                changesets = SelectedWorkitem.GetChangeSets();
            }
            catch (Exception)
            {
                ShowError(ERROR_UNABLE_TO_LOAD_CHAGESETS);
                return false;
            }

            // A null result and an empty list are treated alike: a warning is shown and the user
            // stays on this step.
            if (changesets == null || changesets.Count == 0)
            {
                ShowWarning(WARNING_NO_CHAGESETS);
                return false;
            }
            // Added to the existing list instead of assigning a new one, so any holder of that
            // list reference sees the new contents.
            foreach (RtcChangeSet changeset in changesets)
            {
                ScmWizardData.RtcData.Changesets.Add(changeset);
            }
            return true;
        }
    }
}
