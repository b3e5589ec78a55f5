/*
 * Shows a review's participants as a sorted table with alternating row shading, and lists
 * violations of the review template's per-role minimum and maximum counts. Update queues work on
 * the UI dispatcher. Between BeginUpdate and EndUpdate it rebuilds the rows from
 * DataModel.ReviewParticipants and the server user list, merges them into the bound collection,
 * then recounts roles from that collection. Each row carries a ParticipantActionsDescription that
 * decides which email, poke, take and remove actions are offered and with what tooltip. Row
 * actions and the add commands call the review service and then Invalidate the owning view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using System.Diagnostics;
using RalneRex.Collaborator.Api.Json.SystemAdmin;
using System.Windows;
using RalneRex.Collaborator.Dialogs;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.Group;
using Action = System.Action;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Participants
{
	/// <summary>
	/// Owns the participant rows and the error list; rows hold a reference back to this view model
	/// so their actions can reach Server, DataModel and Invalidate.
	/// </summary>
	public class ParticipantsViewModel : ReviewBaseViewModel
	{
		/// <summary>
		/// Bound row collection; UpdateParticipantsList edits it in place instead of assigning a
		/// new collection, so existing bindings and unchanged row instances survive a refresh.
		/// </summary>
		ObservableCollection<ParticipantTableItem> _participantList = new ObservableCollection<ParticipantTableItem>();
		/// <summary>
		/// Rebuilt from scratch on every UpdateErrors call, so messages never accumulate across
		/// refreshes.
		/// </summary>
		ObservableCollection<string> _errorList = new ObservableCollection<string>();

		string _participantFilterMode;
		List<string> _participantFilterModes;

		#region Constructors

		public ParticipantsViewModel()
			: base(true)
		{
			// Fills the grouping choices and selects the first one, so ParticipantFilterMode is
			// never null after construction.
			InitFilterModes();
		}

		#endregion Constructors

        /// <summary>
        /// {0} receives the role text of the row matched by IsParticipateAlready.
        /// </summary>
        const string c_error_ParticipateAlready = "You are participating in this review already. Your role is {0}.";
        const string c_tooltip_MailTo = "Send e-mail to {0}";
        const string c_tooltip_NoEmailAvailable = "No email address is available";
        const string c_tooltip_Poke = "Poke {0}";
        const string c_tooltip_Remove = "Remove {0}";
        const string c_tooltip_Take = "Take this Review Pool selection";

        #region Methods
        public ObservableCollection<string> ErrorList
        {
            get { return _errorList; }
            set { SetProperty(ref _errorList, value, "ErrorList"); }
        }

        public ObservableCollection<ParticipantTableItem> ParticipantList
        {
            get { return _participantList; }
            set { SetProperty(ref _participantList, value, "ParticipantList"); }
        }

        public string ParticipantFilterMode
        {
            get { return _participantFilterMode; }
            set { SetProperty(ref _participantFilterMode, value, "ParticipantFilterMode"); }
        }

        public List<string> ParticipantFilterModes
        {
            get { return _participantFilterModes; }
            set { SetProperty(ref _participantFilterModes, value, "ParticipantFilterModes"); }
        }

        /// <summary>
        /// BeginInvoke queues the refresh on the UI dispatcher, because both bound collections must
        /// be changed on that thread. When BeginUpdate returns false nothing is refreshed. The
        /// finally block guarantees EndUpdate even if a server call throws. Participants are
        /// rebuilt before errors because UpdateErrors counts roles from ParticipantList.
        /// </summary>
        protected override void Update()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (BeginUpdate())
                {
                    try
                    {
                        UpdateParticipantsList();
                        UpdateErrors();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }));
        }

        void InitFilterModes()
        {
            // Assigned to the field directly, bypassing SetProperty, which is enough during
            // construction since nothing is bound yet.
            _participantFilterModes = new List<string>
				{
					"Group by None",
					"Group by Role",
					"Group by State",
				};

            ParticipantFilterMode = _participantFilterModes[0];
        }

		/// <summary>
		/// Picks the Take tooltip in priority order: an existing participation by the current user
		/// wins, then the generic Take text when the server gives no refusal reason, otherwise the
		/// server's reason itself.
		/// </summary>
		private string GetTakeTooltip(ReviewParticipant participantInfo)
		{
			string tooltip = string.Empty;
			string participantRole = string.Empty;
			// Called while GetParticipantsList is still building the new rows, so
			// IsParticipateAlready sees the previously merged ParticipantList; on the first
			// refresh that list is empty and this branch is not taken.
			if (IsParticipateAlready(out participantRole))
			{
				tooltip = string.Format(c_error_ParticipateAlready, participantRole);
			}
			else if (string.IsNullOrEmpty(participantInfo.whyNotAllowedToTake))
			{
				tooltip = c_tooltip_Take;
			}
			else
			{
				tooltip = participantInfo.whyNotAllowedToTake;
			}
			return tooltip;
		}

		/// <summary>
		/// Builds a participants list from DataModel.ReviewParticipants
		/// </summary>
		/// <returns>ObservableCollection</returns>
        private ObservableCollection<ParticipantTableItem> GetParticipantsList()
        {
			// Fetched once per rebuild; when it is null, or the user is absent from it, the email
			// falls back to the participant's own user object.
			var userList = Server.UserService.GetUserList(false);

            var allParticipants = new ObservableCollection<ParticipantTableItem>();
            foreach (var participantInfo in DataModel.ReviewParticipants)
            {
				UserInfo userInfo = null;

				// Obtain full user information if it is available
				if (userList != null && participantInfo.user != null)
				{
					// Matches by user id; Find yields null when no entry matches, which leaves
					// userInfo null.
					userInfo = userList.Find(ui => ui.id == ((UserInfo)participantInfo.user).id);
				}

                // Role is set in the initializer while _role is still null, so the Role setter
                // sends nothing to the server for a new row.
                var participant = new ParticipantTableItem(this)
				{
					// user id & review pool group

					UserId = participantInfo.user == null ? 0 : ((UserInfo)participantInfo.user).id,

					// role

					Role = participantInfo.role != null ? participantInfo.role.name : string.Empty,

					// state

					State = ApiUtils.GetAssignmentShortStateFriendlyName(ApiUtils.GetAssignmentShortState(ApiUtils.GetAssignmentState(participantInfo.assignmentState))),
				};

                // name

                if (participantInfo.poolGroup != null)
                {
                    // Pool rows take the group title and guid and are named by the assigned user's
                    // full name, or by the unassigned label when UserId is 0. Non-pool rows with a
                    // user use displayName, and rows with neither keep a null Name.
                    participant.ReviewPoolGroup = ((CreateGroupRequest)participantInfo.poolGroup).title;
                    participant.ReviewPoolGroupId = ((CreateGroupRequest)participantInfo.poolGroup).guid;
                    if (participant.UserId == 0)
                    {
                        participant.Name = Resources.c_label_UnassignedParticipant;
                    }
                    else
                    {
                        participant.Name = ((UserInfo)participantInfo.user).fullName;
                    }
                }
                else if (participantInfo.user != null)
                {
                    participant.Name = participantInfo.displayName;
                }

				// make sure each participants gets an action block
				var actionsDescription = new ParticipantActionsDescription(this)
				{
					Participant = participant,
					ParticipantInfo = participantInfo,

					// email settings

					ParticipantName = participantInfo.displayName,
					Email = userInfo == null ? ((UserInfo)participantInfo.user)?.email : userInfo.email,
				};

				// email button

				actionsDescription.EmailEnabled = !string.IsNullOrWhiteSpace(actionsDescription.Email);
				// Email is enabled only for a non-blank address; a participant without a user
				// object gets a null Email through the ?. access and the no-email tooltip.
				actionsDescription.EmailTooltip = actionsDescription.EmailEnabled ?
					string.Format(c_tooltip_MailTo, actionsDescription.ParticipantName) :
					c_tooltip_NoEmailAvailable;

				// poke

				actionsDescription.PokeEnabled = string.IsNullOrWhiteSpace(participantInfo.whyNotAllowedToPoke);
				// Poke is offered only when the server supplies no whyNotAllowedToPoke; otherwise
				// that reason becomes the tooltip explaining the disabled button.
				actionsDescription.PokeTooltip = actionsDescription.PokeEnabled ?
					string.Format(c_tooltip_Poke, actionsDescription.ParticipantName) :
					participantInfo.whyNotAllowedToPoke;

				// take

				actionsDescription.TakeVisible = !string.IsNullOrWhiteSpace(participant.ReviewPoolGroup);
				// Take is visible only on pool rows, because ReviewPoolGroup is set only in the
				// poolGroup branch above; it is enabled when the server gives no
				// whyNotAllowedToTake.
				actionsDescription.TakeEnabled = string.IsNullOrWhiteSpace(participantInfo.whyNotAllowedToTake);
				actionsDescription.TakeTooltip = GetTakeTooltip(participantInfo);

				// remove

				actionsDescription.RemoveEnabled = true;
				actionsDescription.RemoveVisible = true;
				// RemoveEnabled is set to true just above, so the tooltip here takes the Remove
				// format with the participant's name.
				actionsDescription.RemoveTooltip = actionsDescription.RemoveEnabled ?
					string.Format(c_tooltip_Remove, actionsDescription.ParticipantName) :
					participantInfo.whyNotAllowedToRemove;

				// save

				participant.Actions = actionsDescription;

                allParticipants.Add(participant);
            }

			// Sorts on Name and Role concatenated into one string, e.g. "Ann"+"Author" before
			// "Ann"+"Reviewer"; a null Name concatenates as empty, so such rows sort by role
			// alone.
			var sortedParticipants = new ObservableCollection<ParticipantTableItem>(allParticipants.OrderBy(pti => pti.Name + pti.Role));
            
			// configures the colors for each row

			bool isAlternate = false;
            // Shading is assigned after sorting so stripes follow display order; the first row
            // gets false, the second true, and so on.
            foreach (var participant in sortedParticipants)
            {
                participant.IsAlternate = isAlternate;
				isAlternate = !isAlternate;
            }

            return sortedParticipants;
        }

        private void UpdateParticipantsList()
        {
            // Builds a complete new row set first; the bound collection is then reconciled against
            // it.
            var allParticipants = GetParticipantsList();

            // Clear the whole list if new one doesn't match by size.
            // Otherwise iterate the items and change them only if they don't match.
            // This prevents users from re-opening their dropdown boxes.

            if (allParticipants.Count != ParticipantList.Count)
            {
                // A different row count means positions no longer line up, so the whole collection
                // is replaced.
                _participantList.Clear();
                _participantList.AddRange(allParticipants);
            }
            else
            {
                // With equal counts, rows are compared by position using
                // ParticipantTableItem.Equals and only differing ones are swapped. For example,
                // with three rows where only the second changed state, just index 1 is replaced
                // and the other two instances stay bound.
                for (int i = 0; i < allParticipants.Count; i++) 
                {
                    var newParticipant = allParticipants[i];
                    var existingParticipant = _participantList[i];

                    if (!newParticipant.Equals(existingParticipant))
                    {
                        _participantList.RemoveAt(i);
                        _participantList.Insert(i, newParticipant);
                    }
                }
            }
        }
        #endregion Methods

		#region Error logic

        /// <summary>
        /// Tally for one template role: MinCount and MaxCount come from the template, Count starts
        /// at 0 and is raised by UpdateErrors, and a MaxCount of 0 disables the upper-limit check.
        /// </summary>
        private class RoleInfo
        {
			public Role Role { get; set; }
            public string RoleDisplayName { get; set; }
            public string RoleSystemName { get; set; }
            public int MinCount { get; set; }
            public int MaxCount { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Returns a fresh list on each call, so counts start at zero. The list is empty when there
        /// is no review summary. A template role whose system name makes GetRoleBySystemName throw
        /// is logged and left out.
        /// </summary>
        private List<RoleInfo> GetRoles()
        {
            var list = new List<RoleInfo>();
            //участники из шаблона
            var summary = DataModel.ReviewSummary;
            if (summary == null)
            {
                return list;
            }

            foreach (var role in summary.generalInfo.reviewTemplate.roles)
            {
                var info = new RoleInfo();
                try
                {
                    info.Role = ApiUtils.GetRoleBySystemName(role.systemName);
                }
                catch (Exception ex)
                {
                    Log.LogException(ex);
                    continue;
                }

                info.MinCount = role.minimumRequiredInReview;
                info.MaxCount = role.maximumAllowedInReview;
                info.RoleSystemName = role.systemName;
                info.RoleDisplayName = role.name;

                list.Add(info);
            }

            return list;
        }

        /// <summary>
        /// Recomputes the violation messages from the rows currently in ParticipantList, so it must
        /// run after UpdateParticipantsList.
        /// </summary>
        private void UpdateErrors()
        {
            _errorList.Clear();

            var rolesAll = GetRoles();

            foreach (var participant in ParticipantList)
            {
				// Maps the row's displayed role text back to a Role and tallies it only when that
				// role is among the template roles in rolesAll; a RoleInfo created in the else
				// branch is not added to rolesAll.
				var participantRole = ApiUtils.GetRole(participant.Role);
                var info = rolesAll.Find(ri => ri.Role == participantRole);
				if (info != null)
				{
					info.Count++;
				}
				else
				{
                    info = new RoleInfo();
                    info.Role = participantRole;
					info.Count = 1;
				}

            }

            // Example: MinCount 2 with Count 1 adds an insufficient-participants message formatted
            // with (2, name, 1); MaxCount 3 with Count 4 adds a too-many message, and MaxCount 0
            // skips that check.
            foreach (var role in rolesAll)
            {
                if (role.Count < role.MinCount)
                {
                    _errorList.Add(string.Format(Resources.c_error_InsufficientParticipants, role.MinCount, role.RoleDisplayName, role.Count));
                }
                if (role.MaxCount > 0 && role.Count > role.MaxCount)
                {
                    _errorList.Add(string.Format(Resources.c_error_TooManyParticipants, role.MaxCount, role.RoleDisplayName, role.Count));
                }
            }
        }

		#endregion Error logic

        /// <summary>
        /// Finds the current user by comparing each row's Name with the user's fullName using
        /// case-sensitive string equality, and returns the first matching row's role text.
        /// </summary>
        private bool IsParticipateAlready(out string participantRole)
        {
            participantRole = string.Empty;
            var currentUser = Server.UserService.GetUserInfo();
            foreach (var participant in ParticipantList)
            {
                if (participant.Name.Equals(currentUser.fullName))
                {
                    participantRole = participant.Role;
                    return true;
                }
            }
            return false;
        }
        #region Helper methods

        /// <summary>
        /// Shows a modal dialog owned by the main window; only an OK result sends the dialog's
        /// single Assignment to the server, followed by Invalidate.
        /// </summary>
        public void AddParticipant()
        {
            using (var dialog = new AddParticipantDialog())
            {
                var viewModel = new AddParticipantDialogViewModel();
                dialog.DataContext = viewModel;
                viewModel.DataModel = this.DataModel;
                dialog.Owner = Application.Current.MainWindow;
                if (dialog.ShowDialog() == true)
                {
                    var assignments = new List<Assignment>();
                    assignments.Add(viewModel.Result);
                    Server.ReviewService.UpdateAssignments(DataModel.ReviewId, assignments);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The suggested role is the template's reviewer role, else the first template role; when
        /// the template has no usable roles, the method returns without any message.
        /// </summary>
        public void AddSelfAs()
        {
            var rolesAll = GetRoles();
            var reviewer = rolesAll.Find(ri => ri.Role == Role.reviewer);
            if (reviewer == null && rolesAll.Count > 0)
            {
                reviewer = rolesAll[0];
            }
            if (reviewer == null)
                return;

            string participantRole = string.Empty;
			// Checked before the dialog opens, so a user who already participates sees an
			// information box and no role dialog.
			if (IsParticipateAlready(out participantRole) == true)
			{
				var s = string.Format(c_error_ParticipateAlready, participantRole);
				MessageBox.Show(s, Resources.c_title_Generic, MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}

			string roleName;
			using (var dialog = new SelectRoleDialog())
			{
				var viewModel = new SelectRoleDialogViewModel(reviewer.RoleDisplayName);
				viewModel.DialogTitle = Resources.c_title_AddSelfAs;
				viewModel.RolesDescription = Resources.c_label_AddSelfAs_RolesDescription;
				viewModel.DataModel = this.DataModel;
				dialog.DataContext = viewModel;
				dialog.Owner = Application.Current.MainWindow;
				// Only an explicit false result cancels the operation.
				if (dialog.ShowDialog() == false)
				{
					return;
				}
				roleName = viewModel.Result;
			}
			var userInfo = Server.UserService.GetUserInfo();
			var assignment = new Assignment();
			// The role comes from the name chosen in the dialog; the user is sent as the current
			// user's id in string form.
			assignment.role = ApiUtils.GetRole(roleName);
			assignment.user = userInfo.id.ToString();
			var assignments = new List<Assignment>();
			assignments.Add(assignment);
			Server.ReviewService.UpdateAssignments(DataModel.ReviewId, assignments);
			Invalidate();
        }

		#endregion Helper methods
    }

	/// <summary>
	/// One table row; it holds the owning view model so that Role changes, Remove and ChangeRole
	/// can call the review service and Invalidate.
	/// </summary>
	public class ParticipantTableItem
	{
		#region Private data

		private string _role;

        SDK.ReviewBaseViewModel _viewModel;

		#endregion Private data

		#region Constructor

		public ParticipantTableItem(SDK.ReviewBaseViewModel viewModel)
		{
			_viewModel = viewModel;
		}

		#endregion Constructor

		#region Public data

		public bool IsAlternate { get; set; }

		public string Name { get; set; }

		public string ReviewPoolGroup { get; set; }

        /// <summary>
        /// A changed role is sent to the server only when the row already had a role and the view
        /// model is not updating, so initial assignment and refresh rebuilds send nothing. For an
        /// unassigned pool slot, Remove runs first and reads the old role, because _role is
        /// overwritten only at the end.
        /// </summary>
        public string Role 
		{ 
			set
			{
				if ((_role != value) && (_role != null) && (_viewModel.IsUpdating == false))
				{
					// If there is ReviewPoolGroup -- reuse removing assignment logic by 
					// using temporarily set _role value.
					//
					if (string.IsNullOrEmpty(ReviewPoolGroupId) == false && 
						UserId == 0)
					{
						Remove();
					}
					// Update the changed role
					UpdateRole(value);
				}
				_role = value;
			} 
			get { return _role; } 
		}

		/// <summary>
		/// Sends a single assignment carrying the pool guid, which is null for non-pool rows, and
		/// the user id only when one exists, then invalidates the view model.
		/// </summary>
		private void UpdateRole(string newRole)
		{
			var assignments = new List<Assignment>();
			var assignment = new Assignment();

			assignment.poolGuid = ReviewPoolGroupId;
			if (UserId != 0)
			{
				assignment.user = UserId.ToString();
			}
			assignment.role = ApiUtils.GetRole(newRole);
			assignments.Add(assignment);

			_viewModel.Server.ReviewService.UpdateAssignments(_viewModel.DataModel.ReviewId, assignments);
			_viewModel.Invalidate();
		}

        public string State { get; set; }

		public int UserId { get; set; }

        public string ReviewPoolGroupId { get; set; }
        #endregion Public data

		#region Public methods

		/// <summary>
		/// An unassigned pool slot has no user to name, so it is identified by pool guid plus role;
		/// a user row is identified by user id alone.
		/// </summary>
		public void Remove()
		{
			var assignment = new Assignment();
			if (UserId == 0)
			{
				assignment.poolGuid = this.ReviewPoolGroupId;
				assignment.role = ApiUtils.GetRole(this.Role);
			}
			else
			{
				assignment.user = UserId.ToString();
			}

			var assignments = new List<Assignment>();
			assignments.Add(assignment);

            _viewModel.Server.ReviewService.RemoveAssignments(_viewModel.DataModel.ReviewId, assignments);
            _viewModel.Invalidate();
		}

        /// <summary>
        /// Assigning Role from the dialog result goes through the Role setter, which sends the
        /// change to the server.
        /// </summary>
        public void ChangeRole()
        {
            using (var dialog = new SelectRoleDialog())
            {
                var viewModel = new SelectRoleDialogViewModel(this.Role);
                viewModel.DataModel = _viewModel.DataModel;
                dialog.DataContext = viewModel;
                dialog.Owner = Application.Current.MainWindow;
                if (dialog.ShowDialog() == true)
                {
                    this.Role = viewModel.Result;
                }
            }
        }

		public ParticipantActionsDescription Actions { get; set; }

		#endregion Public methods

		#region Public methods (Overridden)

		#region Equals and GetHashCode
		/// <summary>
		/// Compares by value for UpdateParticipantsList. UserId, Name, ReviewPoolGroup, Role, State
		/// and Actions are compared; IsAlternate and ReviewPoolGroupId are not.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			var other = (ParticipantTableItem)obj;

			if (UserId != other.UserId)
			{
				return false;
			}
			if (string.Equals(Name, other.Name) == false)
			{
				return false;
			}
			if (string.Equals(ReviewPoolGroup, other.ReviewPoolGroup) == false)
			{
				return false;
			}
			if (string.Equals(Role, other.Role) == false)
			{
				return false;
			}
			if (string.Equals(State, other.State) == false)
			{
				return false;
			}
			if (Actions.Equals(other.Actions) == false)
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return (base.GetHashCode());
		}
		#endregion Equals and GetHashCode

		#endregion Public methods (Overridden)
	}

	/// <summary>
	/// Per-row action state and commands; it keeps the raw ReviewParticipant for the server calls
	/// and the row for Remove.
	/// </summary>
	public class ParticipantActionsDescription : INotifyPropertyChanged
	{
		#region Private data

		SDK.ReviewBaseViewModel _viewModel;

		#endregion Private data

		#region Constructors

		public ParticipantActionsDescription(SDK.ReviewBaseViewModel viewModel)
		{
			_viewModel = viewModel;
		}

		#endregion Constructors

		#region Data

		public ParticipantTableItem Participant { get; set; }

		public ReviewParticipant ParticipantInfo { get; set; }

		public string ParticipantName { get; set; }

		public string Email { get; set; }

		public bool EmailEnabled { get; set; }

		public string EmailTooltip { get; set; }


		public bool PokeEnabled { get; set; }

		public string PokeTooltip { get; set; }


		public bool TakeVisible { get; set; }

		public bool TakeEnabled { get; set; }

		public string TakeTooltip { get; set; }

		/// <summary>
		/// Only RemoveVisible raises PropertyChanged; the other properties are plain
		/// auto-properties that are set before the row is added.
		/// </summary>
		bool _removeVisible = true;
		public bool RemoveVisible
		{
			get { return _removeVisible; }
			set 
			{ 
				if (_removeVisible != value)
				{
					_removeVisible = value;
					NotifyPropertyChanged("RemoveVisible");
				}
			}
		}

		public bool RemoveEnabled { get; set; }

		public string RemoveTooltip { get; set; }
		#endregion Data

		#region Methods

		/// <summary>
		/// Builds a mail URL with a subject made from the review id and title and a body containing
		/// the review link, then hands the URL to Process.Start.
		/// </summary>
		public void SendEmailToParticipant()
		{
			if (EmailEnabled == false)
				return;

			// Without an address there is nobody to mail: the user is told and nothing is opened.
			if (string.IsNullOrEmpty(Email))
			{
				MessageBox.Show(string.Format(Resources.c_error_UnableToSendEmail, ParticipantName),
					Resources.c_title_Generic,
					MessageBoxButton.OK,
					MessageBoxImage.Error);
				return;
			}

			var mailer = new MailToURLBuilder(Email);
			mailer.SetSubject(string.Format(Resources.c_label_EmailSubject, _viewModel.DataModel.ReviewId, _viewModel.DataModel.ReviewSummary.generalInfo.title));
            var reviewLink = ApiUtils.GetReviewUrl(_viewModel.DataModel.ReviewId, _viewModel.Server);
			mailer.SetBody(string.Format(Resources.c_label_EmailBody, reviewLink));
			Process.Start(mailer.ToUrl());
		}

		/// <summary>
		/// A user row pokes the user by id, a pool row pokes the group guid; the other list stays
		/// empty.
		/// </summary>
		public void PokeParticipant()
		{
			if (PokeEnabled == false)
				return;

			var users = new List<string>();
			var groups = new List<string>();
			if (ParticipantInfo.poolGroup == null)
			{
				users.Add(((UserInfo)ParticipantInfo.user).id.ToString());
			}
			else
			{
				groups.Add(((CreateGroupRequest)ParticipantInfo.poolGroup).guid);
			}

			_viewModel.Server.ReviewService.PokeParticipants(_viewModel.DataModel.ReviewId, users, groups);
		}

		/// <summary>
		/// Converts a pool selection into an assignment for the pool guid and the participant's
		/// role.
		/// </summary>
		public void TakeAssignement()
		{
			if (TakeEnabled == false)
				return;

			var assignment = new Assignment();
			assignment.poolGuid = ((CreateGroupRequest)ParticipantInfo.poolGroup).guid;
			assignment.role = ApiUtils.GetRole(ParticipantInfo.role.name);

			// Show error messages if failed.
			IReviewService reviewService = _viewModel.Server.ReviewService;
			// Error display is enabled only for this call and is reset in finally even if
			// AssignReviewPool throws; Invalidate runs only when the call returns normally.
			reviewService.Log.IsShowErrorMessage = true;
			try
			{
				reviewService.AssignReviewPool(_viewModel.DataModel.ReviewId, assignment);
			}
			finally
			{
				reviewService.Log.IsShowErrorMessage = false;
			}
			_viewModel.Invalidate();
		}

		public void RemoveParticipant()
		{
			if (RemoveEnabled == false)
				return;

			// An unassigned slot has no user name, so the confirmation names the pool group
			// instead.
			string name = this.Participant.UserId == 0 ? this.Participant.ReviewPoolGroup : this.Participant.Name;

            // Only a No answer cancels; any other result proceeds with the removal.
            if (MessageBox.Show(string.Format(Resources.c_ask_RemoveParticipant, name),
					string.Format(Resources.c_title_RemoveParticipant, Participant.Role),
					MessageBoxButton.YesNo) == MessageBoxResult.No)
				return;

			this.Participant.Remove();
			_viewModel.Invalidate();
		}
		#endregion Methods

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// CallerMemberName supplies the caller's name when no argument is given; RemoveVisible
		/// passes its name explicitly.
		/// </summary>
		protected void NotifyPropertyChanged(
			[System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this,
					new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion INotifyPropertyChanged

		#region Public methods (Overridden)

		#region Equals and GetHashCode
		/// <summary>
		/// Compares names, email, tooltips and TakeVisible; the enabled flags are not compared
		/// directly, but the Email and Poke enabled states are reflected in their tooltips.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			var other = (ParticipantActionsDescription)obj;

			if (string.Equals(ParticipantName, other.ParticipantName) == false)
			{
				return false;
			}
			if (string.Equals(Email, other.Email) == false)
			{
				return false;
			}
			if (string.Equals(EmailTooltip, other.EmailTooltip) == false)
			{
				return false;
			}
			if (string.Equals(PokeTooltip, other.PokeTooltip) == false)
			{
				return false;
			}
			if (TakeVisible != other.TakeVisible)
			{
				return false;
			}
			if (string.Equals(TakeTooltip, other.TakeTooltip) == false)
			{
				return false;
			}
			if (string.Equals(RemoveTooltip, other.RemoveTooltip) == false)
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return (base.GetHashCode());
		}
		#endregion Equals and GetHashCode

		#endregion Public methods
	}
}
