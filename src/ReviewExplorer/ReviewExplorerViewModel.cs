/*
 * Backs the review explorer tool window. Update fetches the user's action items on the calling
 * thread and turns each into a ReviewExplorerItem, with authors taken from the review summary. It
 * then posts the merge into the bound collection to the UI dispatcher. The merge closes editors
 * for reviews that have gone, replaces changed rows in place or rebuilds the list when the count
 * differs, and restores the selection. Connection changes toggle the getting-started and retry
 * links, and two small commands run the start wizard or reconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Adapters.Interfaces;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.SDK.Controls;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.Wizards;
using Task = System.Threading.Tasks.Task;
using Action = System.Action;

namespace RalneRex.Collaborator.ReviewExplorer {
	#region Review Explorer View Model
	internal class ReviewExplorerViewModel : ReviewBaseViewModel {
		#region Constructors
		public ReviewExplorerViewModel() : base(true) {
			_gettingStartedCommand = new GettingStartedCommand(this);
			_gettingStartedCommandLinkData = new CommandLinkData(0, Resources.c_cl_text_GettingStarted,
																Resources.c_cl_notes_GettingStarted,
																_gettingStartedCommand);
			_retryConnectCommand = new RetryConnectCommand(this);
			_retryConnectCommandLinkData = new CommandLinkData(0, Resources.c_cl_text_RetryConnect,
																Resources.c_cl_notes_RetryConnect,
																_retryConnectCommand);
			IEnvironmentOptions options = OptionsManager.Instance.EnvironmentOptions;
		}
		#endregion

		#region Construct UI

		#region Construct UI methods

		/// <summary>
		/// User name and URL are copied from the session in both states, so the panel shows them
		/// even when disconnected.
		/// </summary>
		protected override void DoOnConnectionChanged(bool isConnected) {
			ISessionInfo sessionInfo = Server.SessionInfo;
			UserName = sessionInfo.UserName;
			ServerUrl = sessionInfo.ServerURL;
			if(isConnected) {
				/* Connected */
				ServerVersion = String.Format(Resources.c_label_Version,
												sessionInfo.ServerVersion);
				IsGettingStartedVisible = false;
			} else {
				/* Not connected */
				ServerVersion = Resources.c_label_Version_Disconnected;
				IsGettingStartedVisible = true;
				// The retry link is visible only when the user name is non-empty and both the
				// password and the URL are non-null; otherwise it is collapsed.
				bool showRetryConnect = !String.IsNullOrEmpty(UserName) &&
					sessionInfo.UserPassword != null &&
					ServerUrl != null;
				RetryConnectCommandLinkData.Visibility = showRetryConnect ? Visibility.Visible :
																			Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Items are built on the calling thread, and only the collection change is posted to the
		/// dispatcher, because a bound ObservableCollection must be changed on the UI thread. When
		/// BeginUpdate returns false the posted merge does nothing, and EndUpdate sits in finally
		/// so a failing merge still closes the update.
		/// </summary>
		protected override void Update() {
			ObservableCollection<ReviewExplorerItem> newList = GetReviewExplorerItems();
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
				if(BeginUpdate()) {
					try {
						UpdateReviewExplorerItems(newList);
					} finally {
						EndUpdate();
					}
				}
			}));
		}

		private String GetStatusText(int value) {
			return String.Format("({0})", value);
		}

		/// <summary>
		/// Counts include reviews hidden by the filters, so the (n) labels show totals. The finally
		/// block writes them even on the early return for a null list, which gives (0) for both.
		/// </summary>
		private ObservableCollection<ReviewExplorerItem> GetReviewExplorerItems() {
			ObservableCollection<ReviewExplorerItem> newList =
													new ObservableCollection<ReviewExplorerItem>();
			List<ActionItem> reviews = Server.UserService.GetActionItems();
			int incomingCount = 0, outgoingCount = 0;
			try {
				if(reviews == null) {
					return newList;
				}
				foreach(ActionItem review in reviews) {
					/* ActionItem `roleText` is set for incoming reviews.
					   There is not any role if ActionItem is for outgoing review. */
					if(String.IsNullOrEmpty(review.roleText) ||
						ApiUtils.GetRole(review.roleText) == Role.Author) {
						/* Outgoing */
						outgoingCount++;
						if(!IsShowOutgoingReviews) {
							continue;
						}
					} else {
						/* Incoming */
						incomingCount++;
						if(!IsShowIncomingReviews) {
							continue;
						}
					}

					ReviewExplorerItem item = new ReviewExplorerItem();
					int reviewId = review.reviewId;
					// When the summary or its participant list is null, Author stays unset rather
					// than getting the unknown-author label.
					ReviewSummary summary = DataModel.GetReviewSummary(reviewId,
																		active: false);
					if(summary != null && summary.reviewParticipants != null) {
						List<string> authors = new List<string>();
						foreach(ReviewParticipant participant in summary.reviewParticipants) {
							Role role;
							// A participant whose role system name cannot be resolved is logged
							// and skipped, so one bad entry does not drop the whole row.
							try {
								role = ApiUtils.GetRoleBySystemName(participant.role.systemName);
							} catch(Exception e) {
								Log.LogException(e);
								continue;
							}
							if(role == Role.Author) {
								authors.Add(participant.user.fullName);
							}
						}
						if(authors.Count > 0) {
							// Authors are sorted with string.Compare and joined with "; ", so
							// authors "b" and "a" become "a; b".
							authors.Sort((string x, string y) => {
								return string.Compare(x, y);
							});
							item.Author = String.Join("; ", authors);
						} else {
							item.Author = Resources.c_label_UnknownAuthor;
						}
					}
					item.MyRole = review.roleText;
					item.ReviewId = reviewId;
					item.Progress = review.nextActionText;
					item.ReviewName = review.reviewText;
					// The row needs action when the user must act or the review needs a commit;
					// the item control uses this flag to pick the _action icon.
					item.NeedUserAction = review.requiresUserAction || review.reviewNeedsCommit;
					item.StatusText = review.text;
					newList.Add(item);
				}
				return newList;
			} finally {
				IncomingReviewStatusText = GetStatusText(incomingCount);
				OutgoingReviewStatusText = GetStatusText(outgoingCount);
			}
		}

		/// <summary>
		/// Finds the ids of current rows that are absent from newList by a nested scan. It then
		/// closes each of those editors unless the window manager says to keep it open.
		/// </summary>
		private void CloseUnexistingReviewEditors(ObservableCollection<ReviewExplorerItem> newList) {
			List<int> toClose = new List<int>();
			foreach(ReviewExplorerItem item in ReviewExplorerItems) {
				bool found = false;
				foreach(ReviewExplorerItem newItem in newList) {
					if(newItem.ReviewId == item.ReviewId) {
						found = true;
						break;
					}
				}
				if(!found) {
					toClose.Add(item.ReviewId);
				}
			}
			IReviewSummaryWindowManager windowManager =
						Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
			foreach(int reviewId in toClose) {
				if(!windowManager.ShouldKeepReviewEditorOpened(reviewId)) {
					windowManager.CloseReviewEditor(reviewId);
				}
			}
		}

		/// <summary>
		/// This must run before the collection is replaced, because it compares newList against the
		/// old rows.
		/// </summary>
		private void UpdateReviewExplorerItems(ObservableCollection<ReviewExplorerItem> newList) {
			CloseUnexistingReviewEditors(newList);
			// Zero stands for no selection, so a selected review whose id is 0 is not restored.
			int selectedReviewId = 0;
			if(SelectedReview != null) {
				selectedReviewId = SelectedReview.ReviewId;
			}
			try {
				/* Check if we need to update all items */
				if(newList.Count != ReviewExplorerItems.Count) {
					// A different count clears the list and refills it; the finally block still
					// restores the selection.
					ReviewExplorerItems.Clear();
					ReviewExplorerItems.AddRange(newList);
					return;
				}

				/* Update individual items */
				int i = 0;
				// With equal counts, rows are compared only at the same index, so a reordered list
				// replaces every row that moved.
				while(i < newList.Count) {
					ReviewExplorerItem nextItem = newList[i];
					ReviewExplorerItem oldItem = ReviewExplorerItems[i];
					/* Check if items are the same */
					if(!nextItem.Equals(oldItem)) {
						/* Update item */
						ReviewExplorerItems.RemoveAt(i);
						// Remove then insert at the same index makes bound views re-read the row,
						// while rows that are equal keep their old instance.
						ReviewExplorerItems.Insert(i, nextItem);
					}
					i++;
				}
			} finally {
				// Reselects the row with the old id in the refreshed list. If no row is selected
				// afterwards and the list is not empty, the first row is chosen.
				if(selectedReviewId != 0) {
					OnOpenReviewEditor(selectedReviewId);
				}
				if(SelectedReview == null && ReviewExplorerItems.Count > 0) {
					SelectedReview = ReviewExplorerItems[0];
				}
			}
		}
		#endregion

		#region Properties
		public bool IsGettingStartedVisible {
			get { return _isGettingStartedVisible; }
			set { SetProperty(ref _isGettingStartedVisible, value); }
		}

		public CommandLinkData GettingStartedCommandLinkData {
			get { return _gettingStartedCommandLinkData; }
			set { SetProperty(ref _gettingStartedCommandLinkData, value); }
		}

		public CommandLinkData RetryConnectCommandLinkData {
			get { return _retryConnectCommandLinkData; }
			set { SetProperty(ref _retryConnectCommandLinkData, value); }
		}

		public ObservableCollection<ReviewExplorerItem> ReviewExplorerItems {
			get { return _reviewExplorerItems; }
			set { SetProperty(ref _reviewExplorerItems, value); }
		}

		public ReviewExplorerItem SelectedReview {
			get { return _selectedReview; }
			set { SetProperty(ref _selectedReview, value); }
		}

		public string UserName {
			get { return _userName; }
			set { SetProperty(ref _userName, value); }
		}

		public string ServerVersion {
			get { return _serverVersion; }
			set { SetProperty(ref _serverVersion, value); }
		}

		public string ServerUrl {
			get { return _serverUrl; }
			set { SetProperty(ref _serverUrl, value); }
		}

		/// <summary>
		/// Invalidate runs only when SetProperty reports an actual change of the filter value.
		/// </summary>
		public bool IsShowIncomingReviews {
			get { return _isShowIncomingReviews; }
			set {
				if(SetProperty(ref _isShowIncomingReviews, value)) {
					Invalidate();
				}
			}
		}

		public bool IsShowOutgoingReviews {
			get { return _isShowOutgoingReviews; }
			set {
				if(SetProperty(ref _isShowOutgoingReviews, value)) {
					Invalidate();
				}
			}
		}

		public string IncomingReviewStatusText {
			get { return _incomingReviewStatusText; }
			set {
				if(SetProperty(ref _incomingReviewStatusText, value)) {
					Invalidate();
				}
			}
		}

		public string OutgoingReviewStatusText {
			get { return _outgoingReviewStatusText; }
			set { SetProperty(ref _outgoingReviewStatusText, value); }
		}
		#endregion
		#endregion

		#region Event Handlers
		public void OnUploadFilesToReviewButtonClick() {
			WizardsManager.RunUploadMaterialsWizard();
		}

		public void OnSelectedReviewDoubleClick() {
			if(SelectedReview == null) {
				return;
			}
			ReviewHelper.OpenReviewEditor(SelectedReview.ReviewId);
		}

		public void OnOptionsButtonClick() {
			CollaboratorPackage.Instance.ShowOptionPage(typeof(OptionsConnectionPage));
		}

		/// <summary>
		/// Blank URLs are ignored; any other URL is passed to Process.Start.
		/// </summary>
		public void OnServerURLLabelClick() {
			if(!string.IsNullOrWhiteSpace(ServerUrl)) {
				Process.Start(ServerUrl);
			}
		}

		/// <summary>
		/// Nothing changes when no row has the id; the merge also uses this method to restore the
		/// selection.
		/// </summary>
		public void OnOpenReviewEditor(int reviewId) {
			foreach(ReviewExplorerItem item in ReviewExplorerItems) {
				if(item.ReviewId == reviewId) {
					SelectedReview = item;
					return;
				}
			}
		}
		#endregion

		#region Private fields
		private ILogger _log = new Logger(typeof(ReviewExplorerViewModel));
		private ObservableCollection<ReviewExplorerItem> _reviewExplorerItems =
											new ObservableCollection<ReviewExplorerItem>();
		private ReviewExplorerItem _selectedReview;
		private string _userName;
		private string _serverVersion;
		private string _serverUrl;
		/// <summary>
		/// Both labels use the format GetStatusText gives for zero, so they read (0) before the
		/// first update.
		/// </summary>
		private string _incomingReviewStatusText = "(0)";
		private string _outgoingReviewStatusText = "(0)";
		/// <summary>
		/// Incoming and outgoing reviews are both shown by default.
		/// </summary>
		private bool _isShowIncomingReviews = true;
		private bool _isShowOutgoingReviews = true;
		private bool _isGettingStartedVisible;
		private CommandLinkData _gettingStartedCommandLinkData;
		private ICommand _gettingStartedCommand;
		private CommandLinkData _retryConnectCommandLinkData;
		private ICommand _retryConnectCommand;
		#endregion
	}
	#endregion

	#region Review Explorer Item
	public class ReviewExplorerItem {
		public int ReviewId {
			get;
			set;
		}

		public string ReviewName {
			get;
			set;
		}

		public string Status {
			get;
			set;
		}

		public string StatusText {
			get;
			set;
		}

		public string Progress {
			get;
			set;
		}

		public string Author {
			get;
			set;
		}

		public string MyRole {
			get;
			set;
		}

		public bool NeedUserAction {
			get;
			set;
		}

		/// <summary>
		/// The window manager is looked up as a global service, and the call does nothing when that
		/// lookup gives null.
		/// </summary>
		public void OpenReview() {
			IReviewSummaryWindowManager windowManager = Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
			if(windowManager != null) {
				windowManager.OpenReviewEditor(ReviewId);
			}
		}

		/// <summary>
		/// Gets the review URL from ApiUtils and passes it to Process.Start, skipping blank URLs.
		/// </summary>
		public void OpenReviewInBrowser() {
			string url = ApiUtils.GetReviewUrl(ReviewId);
			if(!string.IsNullOrWhiteSpace(url)) {
				Process.Start(url);
			}
		}

		/// <summary>
		/// Value equality over ReviewName, Status, Progress, Author, MyRole, ReviewId and
		/// NeedUserAction, and both objects must have the same runtime type. The merge uses it to
		/// decide whether a row has to be replaced.
		/// </summary>
		public override bool Equals(object obj) {
			if(obj == null || GetType() != obj.GetType()) {
				return false;
			}
			ReviewExplorerItem other = (ReviewExplorerItem) obj;
			if(!string.Equals(ReviewName, other.ReviewName)) {
				return false;
			}
			if(!string.Equals(Status, other.Status)) {
				return false;
			}
			if(!string.Equals(Progress, other.Progress)) {
				return false;
			}
			if(Author != other.Author) {
				return false;
			}
			if(!string.Equals(MyRole, other.MyRole)) {
				return false;
			}
			if(ReviewId != other.ReviewId) {
				return false;
			}
			if(NeedUserAction != other.NeedUserAction) {
				return false;
			}
			return true;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
	#endregion

	#region Commands
	/// <summary>
	/// CanExecute always returns true and CanExecuteChanged has empty accessors, so the command's
	/// enabled state never changes.
	/// </summary>
	class GettingStartedCommand : ICommand {
		public GettingStartedCommand(ReviewExplorerViewModel model) {
			this.model = model;
		}

		public event EventHandler CanExecuteChanged {
			add { }
			remove { }
		}

		public bool CanExecute(object parameter) {
			return true;
		}

		public void Execute(object parameter) {
			WizardsManager.RunGetStartedWizard(false);
		}

		private readonly ReviewExplorerViewModel model;
	}
	class RetryConnectCommand : ICommand {
		public RetryConnectCommand(ReviewExplorerViewModel model) {
			this.model = model;
		}

		public event EventHandler CanExecuteChanged {
			add { }
			remove { }
		}

		public bool CanExecute(object parameter) {
			return true;
		}

		/// <summary>
		/// Switches IsShowErrorMessage on for the reconnect attempt and restores the earlier value
		/// in finally, even if setting Connected throws.
		/// </summary>
		public void Execute(object parameter) {
			ILogger log = model.Server.SessionService.Log;
			bool isShowErrorMessage = log.IsShowErrorMessage;
			log.IsShowErrorMessage = true;
			try {
				model.Server.Connected = true;
			} finally {
				log.IsShowErrorMessage = isShowErrorMessage;
			}
		}

		private readonly ReviewExplorerViewModel model;
	}
	#endregion
}
