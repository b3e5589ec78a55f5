/*
 * Drives the wizard step where the user picks TFS changesets to add to a review. Activate checks
 * authentication, connects through GetTFSServer, which caches one VersionControlServer, and fills
 * the project list. FindButton_Click then runs GetCommitsList, which queries history with the
 * filter of the selected tab and shows the results as ChangesetInfo rows. When the step is
 * validated, IsDataValid copies the rows selected in the view's table into
 * ScmWizardData.TfsData.ChangesetsInfo and loads file changes for rows that have none.
 * GetTFSServer chooses its URL from the IsVisualStudioOnline flag that TfsSelectModeLogic stores
 * during its authentication check.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.TeamFoundation.VersionControl.Client;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;

#endregion

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs.Changesets
{
    /// <summary>
    /// Pairs a team project's display name with its server path. ToString returns the display name,
    /// so a list control with no template shows FriendlyName, while GetProjectName uses ServerName
    /// as the query root.
    /// </summary>
    public class ProjectName
    {
        #region Constructor

        public ProjectName(string friendlyName, string serverName)
        {
            FriendlyName = friendlyName;
            ServerName = serverName;
        }

        #endregion

        public string FriendlyName { get; set; }
        public string ServerName { get; set; }

        public override string ToString()
        {
            return FriendlyName;
        }
    }

    /// <summary>
    /// One entry of the latest-changesets count list. Name holds the count as text, and the latest
    /// filter parses it with Int32.Parse, so each entry must be an integer string.
    /// </summary>
    public class NumberItem
    {
        #region Constructor
        public NumberItem(string item)
        {
            Name = item;
        }
        #endregion

        public string Name { set; get; }
    }

    public class ChooseTfsChangesetLogic : BaseAddMaterialsStep
    {
        /// <summary>
        /// Step identifier, returned by TfsSelectModeLogic.GetNextStepId when the changesets link
        /// was clicked.
        /// </summary>
        public static Guid ID = new Guid("51560757-FFFB-4970-9DC8-AE5DAF29CAD3");

        /// <summary>
        /// Takes the server URL as {0} and the collection name as {1}, and is logged when
        /// GetTFSServer cannot connect.
        /// </summary>
        private static string CANNOT_CONNECT_TO_SERVER = "Cannot connect to TFS server. Server name = {0}, Collection name = {1}";

        // filter indexes
        private const int FIND_ALL_FILTER = 0;
        /// <summary>
        /// Each value is matched against SelectedTabIndex in GetCommitsList. An index outside 0 to
        /// 4 matches no case, and the search returns an empty list.
        /// </summary>
        private const int FIND_BY_IDS_FILTER = 1;
        private const int FIND_BY_RANGE_IDS_FILTER = 2;
        private const int FIND_BY_RANGE_DATE_FILTER = 3;
        private const int FIND_LATEST_FILTER = 4;

        #region Fields

        private ChooseTfsChangesetView _chooseTfsChangesetView;
        private readonly ILogger _log;

        private ObservableCollection<ProjectName> _projects = new ObservableCollection<ProjectName>();
        private ObservableCollection<ChangesetInfo> _changesets = new ObservableCollection<ChangesetInfo>();

        private string _dialogDescription;

        private ChangesetInfo _selectedChangeset;
        /// <summary>
        /// Set by the first successful GetTFSServer call and reused after that. It stays null while
        /// connecting fails, so each call tries again.
        /// </summary>
        private VersionControlServer _versionControlServer;

        /// <summary>
        /// The constructor fills the count list with 5, 10, 20, 40, 80 and 200, and selects 5.
        /// </summary>
        private NumberItem _selectedChangesetsCounter;
        private ObservableCollection<NumberItem> _itemsList = new ObservableCollection<NumberItem>();
        private int _tabIndex;
        private string _byIdsValue;
        private string _rangeIdFrom;
        private string _rangeIdTo;
        /// <summary>
        /// Bounds for the date-range filter. Activate sets both to the current time.
        /// </summary>
        private DateTime _fromDate;
        private DateTime _toDate;

        /// <summary>
        /// Separator for the comma-delimited ID list that getIdList parses.
        /// </summary>
        private static char _separatorSymbol = ',';
        #endregion


        #region Constructor

        public ChooseTfsChangesetLogic() : base(
            new WizardStepData
            {
                Caption = Resources.c_step_caption_add_tfs_changesets,
                Description = Resources.c_step_description_add_tfs_changesets,
                HelpUrl = "",
                Id = ID,
                WizardId = Guid.Empty
            })
        {
            _log = new Logger(GetType());
            LatestChansetsCounter.Add(new NumberItem("5") );
            // The first entry is selected right after it is added, so the latest filter has a
            // count from construction on.
            SelectedChangesetsCounterItem = LatestChansetsCounter[0];
            LatestChansetsCounter.Add(new NumberItem("10") );
            LatestChansetsCounter.Add(new NumberItem("20") );
            LatestChansetsCounter.Add(new NumberItem("40") );
            LatestChansetsCounter.Add(new NumberItem("80") );
            LatestChansetsCounter.Add(new NumberItem("200"));
            // The IDs box starts empty rather than null. An empty value still fails parsing in
            // getIdList and yields no IDs.
            ByIdsValue = String.Empty;
        }

        #endregion

        #region Public methods

        public int SelectedTabIndex
        {
            get { return _tabIndex; }
            set { SetProperty(ref _tabIndex, value, "SelectedTabIndex"); }
        }

        /// <summary>
        /// Rebuilds Projects from the server: first an "&lt;All Projects&gt;" entry rooted at "$/",
        /// then one entry per team project with its server path, and selects the first. Returns
        /// false without touching the list when no connection can be made.
        /// </summary>
        private bool FillinProjectsList()
        {
            VersionControlServer versionControlServer = GetTFSServer();
            if (versionControlServer == null)
                return false;
                
            TeamProject[] projectsList = versionControlServer.GetAllTeamProjects(true);

            _projects.Clear();
            _projects.Add(new ProjectName("<All Projects>", "$/"));

            // put the TeamProjects into the tree
            foreach (TeamProject project in projectsList)
                _projects.Add(new ProjectName(project.Name, project.ServerItem));

            SelectedProject = _projects[0];
            return true;
        }

        /// <summary>
        /// Sets the header text to the server URL and collection. It returns early, leaving the
        /// dates unchanged, if authentication fails against both ServerUrl and FullServerUrl or if
        /// the projects cannot be loaded.
        /// </summary>
        public override void Activate()
        {
            ITfsData data = ScmWizardData.TfsData;
            DialogDescription = data.ServerUrl + "/" + data.CollectionName;

            if (!TfsConnector.VerifyAuthentication(data.ServerUrl) && !TfsConnector.VerifyAuthentication(data.FullServerUrl))
                return;
            
            if (!FillinProjectsList())
                return;

            FromDate = DateTime.Now;
            ToDate = DateTime.Now;
        }

        public ObservableCollection<NumberItem> LatestChansetsCounter
        {
            get { return _itemsList; }
            set
            {
                _itemsList = value;
                SetProperty(ref _itemsList, value, "LatestChansetsCounter");
            }
        }

        public NumberItem SelectedChangesetsCounterItem
        {
            get { return _selectedChangesetsCounter; }
            set
            {
                SetProperty(ref _selectedChangesetsCounter, value, "SelectedChangesetsCounterItem");
            }
        }

        /// <summary>
        /// Gives the query root for history searches: the selected project's server path, or the
        /// collection root "$/" when nothing is selected.
        /// </summary>
        private string GetProjectName()
        {
            if (SelectedProject != null)
                return SelectedProject.ServerName;
            return "$/";
        }

        /// <summary>
        /// Parses "12,15,40" into 12, 15 and 40. Any part that int.Parse rejects makes the whole
        /// result empty, such as the empty string from "12,,15" or from empty input: the partial
        /// list is cleared and the error is logged. The result is all IDs or none.
        /// </summary>
        private List<int> getIdList(string isListString)
        {
            string[] ids = isListString.Split(_separatorSymbol);
            var result = new List<int>();
            try
            {
                for (int i = 0; i < ids.Length; i++)
                {
                    result.Add(int.Parse(ids[i]));
                }
            }
            catch (Exception exception)
            {
                result.Clear();
                _log.LogError(string.Format("Cannot convert string with ids '{0}' into list of int values.", isListString));
                _log.LogException(exception);
            }
            return result;
        }

        /// <summary>
        /// Returns an empty list when there is no connection. A query that fails is logged, and the
        /// method returns whatever was gathered before the failure.
        /// </summary>
        private List<Changeset> GetCommitsList()
        {
            string projectName = GetProjectName();
            var changesets = new List<Changeset>();

            VersionControlServer vcServer = GetTFSServer();
            if (vcServer == null)
                return changesets;

            string author = null;
            // When the option is on, author is the signed-in identity's unique name and is passed
            // as the user filter to each history query. When it is off, author stays null and no
            // user filter applies.
            bool needShowOnlyCurrentUserChanges = OptionsManager.Instance.TfsScmOptions.ShowOnlyCurrentUserData;
            if (needShowOnlyCurrentUserChanges)
            {
                author = vcServer.AuthorizedIdentity.UniqueName;
            }

            switch (SelectedTabIndex)
            {
                case FIND_ALL_FILTER:
                    try
                    {
                        // Arguments in order: path, version Latest, deletion ID 0, full recursion,
                        // user, no lower or upper bound, no count limit, include changes (true),
                        // and slot mode (false).
                        foreach (Changeset changeset in vcServer.QueryHistory(
                                    projectName,
                                    VersionSpec.Latest,
                                    0,
                                    RecursionType.Full,
                                    author,
                                    null,
                                    null,
                                    Int32.MaxValue,
                                    true /* slotmode*/,
                                    false).Cast<Changeset>())
                        {
                            changesets.Add(changeset);
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.LogException(exception);
                    }

                    break;

                case FIND_BY_IDS_FILTER:

                    // getIdList returns every ID or none, so one bad entry empties the whole
                    // search.
                    var ids = getIdList(ByIdsValue);

                    // Each GetChangeset call is guarded, so a missing ID is logged and skipped.
                    foreach (var id in ids)
                    {
                        try
                        {
                            var changeset = vcServer.GetChangeset(id);
                            // A single-changeset lookup takes no user filter, so the owner is
                            // compared here, ignoring case. With the option off, every changeset
                            // found is kept.
                            if (!needShowOnlyCurrentUserChanges || string.Equals(changeset.Owner, author, StringComparison.CurrentCultureIgnoreCase))
                                changesets.Add(changeset);
                        }
                        catch (Exception exception)
                        {
                            _log.LogException(exception);
                        }
                    }
                    
                    break;

                case FIND_BY_RANGE_IDS_FILTER:

                    string idFrom = RangeIdFrom;
                    string idTo = RangeIdTo;

                    try
                    {
                        // If either box fails to parse, for example an empty RangeIdTo, control
                        // goes to the catch below and the list stays empty.
                        int from = Int32.Parse(idFrom);
                        int to = Int32.Parse(idTo);

                        // "C" followed by a number is the changeset version spec, so 120 becomes
                        // "C120". The two specs become the from and to bounds of the history
                        // query.
                        VersionSpec versionFrom = VersionSpec.ParseSingleSpec(string.Format("C{0}",from), null);
                        VersionSpec versionTo = VersionSpec.ParseSingleSpec(string.Format("C{0}", to), null);

                        IEnumerable<Changeset> changesetIds = vcServer.QueryHistory(
                            projectName,
                            VersionSpec.Latest,
                            0,
                            RecursionType.Full,
                            author,
                            versionFrom,
                            versionTo,
                            Int32.MaxValue,
                            true /* slotmode*/,
                            false).Cast<Changeset>();
                        
                        changesets.AddRange(changesetIds);
                    }
                    catch (Exception exception)
                    {
                        _log.LogException(exception);
                    }

                    break;

                case FIND_BY_RANGE_DATE_FILTER:

                    // The dates are wrapped as date version specs and passed as the from and to
                    // bounds. Otherwise the query has the same form as the find-all case.
                    VersionSpec fromDate = new DateVersionSpec(FromDate);
                    VersionSpec toDate = new DateVersionSpec(ToDate);

                    try
                    {
                        foreach (Changeset changeset in vcServer.QueryHistory(
                            projectName,
                            VersionSpec.Latest,
                            0,
                            RecursionType.Full,
                            author,
                            fromDate,
                            toDate,
                            Int32.MaxValue,
                            true /* slotmode*/,
                            false).Cast<Changeset>())
                        {
                            changesets.Add(changeset);
                        }
                    }
                    catch (Exception exception)
                    {
                        _log.LogException(exception);
                    }


                    break;

                case FIND_LATEST_FILTER:

                    int lastestChangesetIndex = vcServer.GetLatestChangesetId();
                    int counter = Int32.Parse(SelectedChangesetsCounterItem.Name);

                    // The range starts counter changesets below the newest ID, clamped to 1. With
                    // latest 100 and count 20 the range is C80 to Latest; with latest 3 and count
                    // 5, max(-2, 1) gives C1.
                    int from2 = Math.Max(lastestChangesetIndex - counter, 1);

                    VersionSpec latestFirst = VersionSpec.ParseSingleSpec(string.Format("C{0}", from2), null);
                    VersionSpec latestSecond = VersionSpec.Latest;

                    try
                    {
                        IEnumerable<Changeset> changesetIds = vcServer.QueryHistory(
                            projectName,
                            VersionSpec.Latest,
                            0,
                            RecursionType.Full,
                            author,
                            latestFirst,
                            latestSecond,
                            Int32.MaxValue,
                            true /* slotmode*/,
                            false).Cast<Changeset>();

                        changesets.AddRange(changesetIds);
                    }
                    catch (Exception exception)
                    {
                        _log.LogException(exception);
                    }
                    break;
            }

            return changesets;
        }

        #endregion

        #region Properties

        public string DialogDescription
        {
            get { return _dialogDescription; }
            set { SetProperty(ref _dialogDescription, value, "DialogDescription"); }
        }

        public ObservableCollection<ProjectName> Projects
        {
            get { return _projects; }
            set { SetProperty(ref _projects, value, "Projects"); }
        }

        /// <summary>
        /// A plain auto-property: unlike the properties around it, it raises no change notification
        /// through SetProperty.
        /// </summary>
        public ProjectName SelectedProject { set; get; }
 
        public ObservableCollection<ChangesetInfo> Changesets
        {
            get { return _changesets; }
            set { SetProperty(ref _changesets, value, "Changesets"); }
        }

        public ChangesetInfo SelectedChangeset
        {
            get { return _selectedChangeset; }
            set { SetProperty(ref _selectedChangeset, value, "SelectedChangeset"); }
        }

        public string ByIdsValue
        {
            get { return _byIdsValue; }
            set { SetProperty(ref _byIdsValue, value, "ByIdsValue"); }
        }

        public string RangeIdFrom
        {
            get { return _rangeIdFrom; }
            set { SetProperty(ref _rangeIdFrom, value, "RangeIdFrom"); }
        }

        public string RangeIdTo
        {
            get { return _rangeIdTo; }
            set { SetProperty(ref _rangeIdTo, value, "RangeIdTo"); }
        }

        public DateTime FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, "FromDate"); }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value, "ToDate"); }
        }

        /// <summary>
        /// Connects lazily. On first use it picks FullServerUrl when IsVisualStudioOnline is set
        /// and ServerUrl otherwise, then caches the result for later calls. A null result is logged
        /// and returned; FillinProjectsList and GetCommitsList treat null as no connection and
        /// return early.
        /// </summary>
        public VersionControlServer GetTFSServer()
        {
            ITfsData data = ScmWizardData.TfsData;
            if (_versionControlServer == null)
            {
                if (data.IsVisualStudioOnline)
                    _versionControlServer = TfsConnector.GetCollectionVersionControlServer(data.FullServerUrl, data.CollectionName, true);
                else
                    _versionControlServer = TfsConnector.GetCollectionVersionControlServer(data.ServerUrl, data.CollectionName, false);
                if (_versionControlServer == null)
                {
                    _log.LogError(String.Format(CANNOT_CONNECT_TO_SERVER, data.FullServerUrl, data.CollectionName));
                }
            }
            return _versionControlServer;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Refills the bound collection in place: it clears it and adds one ChangesetInfo per
        /// result, so the view keeps the same instance.
        /// </summary>
        public void FindButton_Click(object sender, RoutedEventArgs e)
        {
	        _changesets.Clear();

			foreach (Changeset changeset in GetCommitsList())
                _changesets.Add((new ChangesetInfo(changeset)));
        }

        #endregion

        protected override FrameworkElement CreateStepView()
        {
            _chooseTfsChangesetView = new ChooseTfsChangesetView();
            return _chooseTfsChangesetView;
        }

        /// <summary>
        /// From this step the wizard moves on to the local-files step. For any other step ID it
        /// returns Guid.Empty.
        /// </summary>
        public override Guid GetNextStepId(Guid currentStepId)
        {
            if (!IsStepId(currentStepId))
                return Guid.Empty;
            return AddLocalFilesLogic.ID;
        }

        /// <summary>
        /// Finish stays hidden on this step. For other steps the base decision applies.
        /// </summary>
        public override bool IsFinishVisible(Guid currentStepId)
        {
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }

        #region Overrides of WizardStepLogic

        /// <summary>
        /// Rebuilds TfsData.ChangesetsInfo from the rows selected in the view's table on each call,
        /// and returns true on every path. With no selection the list ends up empty.
        /// </summary>
        public override bool IsDataValid(Guid currentStepId)
        {
            if(!IsStepId(currentStepId))
                return true;

            ScmWizardData.TfsData.ChangesetsInfo.Clear();

            // Reads the table of the view created in CreateStepView, so that view must exist
            // before validation.
            IList items = _chooseTfsChangesetView._commitsTable.SelectedItems;

            if (items == null || items.Count == 0)
                return true;

			for (int i = 0; i < items.Count; i++)
			{
			    var current = items[i] as ChangesetInfo;

			    // Rows whose files are not loaded yet get their changes fetched, using the row's
			    // Name as the changeset ID. Rows that already have files are added as they are.
			    if(current.GetFiles().Count() == 0)
                {
                    var id = int.Parse(current.Name);
                    // Asks for up to Int32.MaxValue changes in one call.
                    var changes = GetTFSServer().GetChangesForChangeset(id, true, Int32.MaxValue, null);
                    current.setChanges(changes);
                }

			    ScmWizardData.TfsData.ChangesetsInfo.Add(current);
            }
            return true;
        }

        #endregion
    }
}
