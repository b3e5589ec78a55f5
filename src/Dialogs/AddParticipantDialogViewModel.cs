/*
 * Supplies the choices and the result for the add-participant dialog. Assigning DataModel fills
 * the filter list from the review's groups and the role list from the review template.
 * InitFilterByItems then selects the first filter, and the FilterBy setter rebuilds the
 * participant list: groups first, then users, each sorted by name. Result turns the chosen
 * participant and role into an Assignment. It uses the group guid when the participant name
 * matches a group, and the user id otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using RalneRex.Collaborator;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.Group;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.Dialogs
{
    public class AddParticipantDialogViewModel : ReviewBaseViewModel
    {
        /// <summary>
        /// Login checked by IsUserDefaultAdmin when the server disallows admin reviews.
        /// </summary>
        private const string DEFAULT_ADMIN_LOGIN = "admin";
        private List<GroupDescription> _groups = new List<GroupDescription>();
        /// <summary>
        /// Filled lazily through AllUsers.
        /// </summary>
        private List<UserInfo> _allUsers;

        private ObservableCollection<string> _filterByItems = new ObservableCollection<string>();
        private string _filterBy;
        private ObservableCollection<ParticipantItem> _participantItems = new ObservableCollection<ParticipantItem>();
        private ParticipantItem _participant;
        private ObservableCollection<string> _roleItems = new ObservableCollection<string>();
        private string _role;

        public AddParticipantDialogViewModel()
            : base(false)
        {
        }

        public override ReviewDataModel DataModel
        {
            set
            {
                // The base value is stored first, so InitItems reads the new model's ReviewId and
                // template.
                base.DataModel = value;
                InitItems();
            }
        }

        private void InitItems()
        {
            InitFilterByItems();
            InitRoleItems();
        }

        private bool CanGroupParticipate(GroupDescription group)
        {
            // A group is offered only if it is non-null, enabled and marked as a review pool.
            if ((group == null) || !group.reviewPool || !group.enabled)
                return false;
            return true;
        }

        private bool IsUserDefaultAdmin(UserInfo user)
        {
            return String.Equals(DEFAULT_ADMIN_LOGIN, user.login);
        }

        private bool CanUserParticipate(UserInfo user)
        {
            if ((user == null) || !user.enabled)
                return false;
            // The default admin login is kept only if its admin flag is false, and only when the
            // server disallows admin reviews. Otherwise it passes like any enabled user.
            if (IsUserDefaultAdmin(user) && !Server.ServerInfoService.GetAllowAdminReviews())
                return !user.admin;
            return true;
        }

        private List<UserInfo> AllUsers
        {
            get
            {
                // An empty list also causes a refetch, so an empty server result leads to a new
                // request on every access.
                if ((_allUsers == null) || (_allUsers.Count == 0))
                {
                    IUserService userService = Server.UserService;
                    _allUsers = userService.GetUserList(false);
                    if (_allUsers == null)
                        _allUsers = new List<UserInfo>();
                }
                return _allUsers;
            }
        }

        private void InitFilterByItems()
        {
            // The no-filter entry is always added first, so FilterByItems[0] below selects it.
            _filterByItems.Add(Resources.c_title_NoFilter);
            IGroupService groupService = Server.GroupService;
            _groups = groupService.GetGroupList(DataModel.ReviewId);
            if (_groups != null)
            {
                foreach (GroupDescription group in _groups)
                {
                    // A group appears as a filter if it allows association with reviews; whether
                    // it is itself offered as a participant depends on reviewPool instead.
                    if (group.enabled && group.allowAssociateWithReviews)
                        _filterByItems.Add(group.title);
                }
            }

            // Going through the property means the setter calls InitParticipantItems when
            // SetProperty returns true, which fills the participant list for the first time.
            this.FilterBy = FilterByItems[0];
        }

        private string GetUserName(UserInfo user)
        {
            // Display name falls back from full name to login to a generic unknown-user title.
            string userName = user.fullName;
            if (string.IsNullOrEmpty(userName))
                userName = user.login;
            if (string.IsNullOrEmpty(userName))
                userName = Resources.c_title_UnknownUser;
            return userName;
        }

        private void InitParticipantItems()
        {
            List<ParticipantItem> groups = new List<ParticipantItem>();
            List<ParticipantItem> users = new List<ParticipantItem>();
            _participantItems.Clear();
            // Holds the guids already added, so each user is listed once.
            List<string> userGuids = new List<string>();

            const bool isGroup = true;
            // With no filter, every eligible group and every eligible user is listed.
            if (Resources.c_title_NoFilter.Equals(FilterBy))
            {
                foreach (GroupDescription group in _groups ?? new List<GroupDescription>())
                {
                    if (CanGroupParticipate(group))
                        groups.Add(new ParticipantItem(group.guid, group.title, isGroup));
                }
                foreach (UserInfo user in AllUsers)
                {
                    if (CanUserParticipate(user))
                    {
                        if (!userGuids.Contains(user.guid))
                        {
                            users.Add(new ParticipantItem(user.guid, GetUserName(user), !isGroup));
                            userGuids.Add(user.guid);
                        }
                    }
                }
            }
            else
            {
                // With a filter, the list holds only the selected group (if it is a review pool)
                // and its eligible members.
                GroupDescription filteredGroup = ApiUtils.GetGroupDescription(FilterBy, _groups);
                if ((filteredGroup != null) && filteredGroup.reviewPool)
                    groups.Add(new ParticipantItem(filteredGroup.guid, filteredGroup.title, isGroup));

                string groupGuid = ApiUtils.GetGroupGuid(FilterBy, _groups);
                IGroupService groupService = Server.GroupService;
                foreach (GroupMemberDescription member in groupService.GetMemberList(groupGuid))
                {
                    // Find returns null for a member that is missing from the user list;
                    // CanUserParticipate then returns false and the member is skipped.
                    UserInfo user = AllUsers.Find(ui => ui.guid.Equals(member.guid));
                    if (CanUserParticipate(user))
                    {
                        if (!userGuids.Contains(member.guid))
                        {
                            users.Add(new ParticipantItem(user.guid, GetUserName(user), !isGroup));
                            userGuids.Add(member.guid);
                        }
                    }
                }
            }
            // Each list is sorted by display name on its own, and then all groups are added before
            // all users.
            groups = new List<ParticipantItem>(groups.OrderBy(pi => pi.ParticipantName));
            users = new List<ParticipantItem>(users.OrderBy(pi => pi.ParticipantName));
            foreach (ParticipantItem item in groups)
                _participantItems.Add(item);
            foreach (ParticipantItem item in users)
                _participantItems.Add(item);
        }

        private void InitRoleItems()
        {
            // One entry per template role, in template order.
            foreach (RoleSettings roleSetting in DataModel.ReviewSummary.generalInfo.reviewTemplate.roles)
            {
                _roleItems.Add(roleSetting.name);
            }
        }

        #region Properties

        public string FilterBy
        {
            get
            {
                return _filterBy;
            }
            set
            {
                if (SetProperty(ref _filterBy, value))
                    InitParticipantItems();
            }
        }

        public ObservableCollection<string> FilterByItems
        {
            get
            {
                return _filterByItems;
            }
            set
            {
                SetProperty(ref _filterByItems, value);
            }
        }

        public ParticipantItem Participant
        {
            get
            {
                return _participant;
            }
            set
            {
                SetProperty(ref _participant, value);
            }
        }

        public ObservableCollection<ParticipantItem> ParticipantItems
        {
            get
            {
                return _participantItems;
            }
            set
            {
                SetProperty(ref _participantItems, value);
            }
        }

        public string Role
        {
            get
            {
                return _role;
            }
            set
            {
                SetProperty(ref _role, value);
            }
        }

        public ObservableCollection<string> RoleItems
        {
            get
            {
                return _roleItems;
            }
            set
            {
                SetProperty(ref _roleItems, value);
            }
        }

        public Assignment Result
        {
            get
            {
                Assignment assignment = new Assignment();
                // Participant must be set before Result is read. The group guid is looked up by
                // display name; if it is blank, the user's numeric id is found by guid instead. If
                // neither matches, the assignment has no participant.
                assignment.poolGuid = ApiUtils.GetGroupGuid(Participant.ParticipantName, _groups);
                if (string.IsNullOrWhiteSpace(assignment.poolGuid))
                {
                    UserInfo user = AllUsers.Find(ui => ui.guid.Equals(Participant.ParticipantGuid));
                    if (user != null)
                        assignment.user = user.id.ToString();
                }
                // Converts the selected role name into the API role value.
                assignment.role = ApiUtils.GetRole(Role);
                return assignment;
            }
        }
        #endregion
    }

    /// <summary>
    /// An immutable display entry for one group or user. ToString returns the name, so a list
    /// without an item template shows the name.
    /// </summary>
    public class ParticipantItem
    {
        public ParticipantItem(string participantGuid, string participantName, bool isGroup)
        {
            ParticipantGuid = participantGuid;
            ParticipantName = participantName;
            IsGroup = isGroup;
        }

        public string ParticipantGuid { get; private set; }
        public string ParticipantName { get; private set; }
        public bool IsGroup { get; private set; }
        public override string ToString()
        {
            return this.ParticipantName;
        }
    }
}
