/*
 * Wraps one review link to an external system for display, along with the visibility state of its
 * refresh and remove buttons. The constructor takes the title and URL from the link record or,
 * when the URL is empty, extracts both from an HTML anchor in the title. Refresh and Remove call
 * the review service and then invalidate the owning view model, and UpdateActions hides removal
 * once the review phase is terminal. WorkItemActionsDescription needs its WorkItem set before its
 * commands run, just as a WorkItem needs Actions set before UpdateActions.
 */
namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;

    using RalneRex.Collaborator.Api;
    using RalneRex.Collaborator.Api.Json.Review;
    using RalneRex.Collaborator.Api.Adapters.Interfaces;
    using RalneRex.Collaborator.SDK;

    /// <summary>
    /// Represents a remote system review workitem (link to external system)
    /// </summary>
    public class WorkItem
    {
        public WorkItem(ReviewRemoteSystemItem remoteSystemItem, ReviewBaseViewModel viewModel)
        {
            _remoteSystemItem = remoteSystemItem;
            _viewModel = viewModel;

            if (string.IsNullOrEmpty(_remoteSystemItem.url))
            {
                // Only the first anchor is used: for a title such as <a class="x"
                // href="/items/7">Fix login</a>, ItemUrl becomes "/items/7" and ItemTitle becomes
                // "Fix login". Without a match, both stay null.
                Match urlMatch = Regex.Match(_remoteSystemItem.title, "<a\\b[^>]*?\\bhref=\"([^\"]*?)\"[^>]*?>(.*?)<\\/a>", RegexOptions.IgnoreCase);
                if (urlMatch.Success)
                {
                    Group group1 = urlMatch.Groups[1];
                    Group group2 = urlMatch.Groups[2];

                    ItemTitle = group2.Value;
                    ItemUrl = group1.Value;
                }
            }
            else
            {
                ItemTitle = _remoteSystemItem.title;
                ItemUrl = _remoteSystemItem.url;
            }
        }

        /// <summary>
        /// Refresh all actions visibility state
        /// </summary>
        internal void UpdateActions()
        {
            // Requires Actions to be set. The remove button stays visible only while the review
            // phase is not terminal.
            Actions.RemoveVisible = !RalneRex.Collaborator.Api.ApiUtils.IsReviewPhaseTerminal(_viewModel.DataModel.ReviewPhase);
        }

        public bool IsAlternate { get; set; }

        public int Id
        {
            get { return _remoteSystemItem.id; }
        }

        public string RemoteSystemName
        {
            get
            {
                if (_remoteSystemItem.remoteSystem == null)
                {
                    // A link without a remote system record is shown under a fixed placeholder
                    // name.
                    return "[UNKNOWN]";
                }

                return _remoteSystemItem.remoteSystem.title;
            }
        }

        public string ItemTitle { get; set; }
        public string ItemUrl { get; set; }

        public string ItemStatus
        {
            get
            {
                // A null or empty status becomes an empty string; otherwise the status is
                // upper-cased using the current culture.
                if (!string.IsNullOrEmpty(_remoteSystemItem.status))
                {
                    return _remoteSystemItem.status.ToUpper();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Represents commands and their visibility level
        /// </summary>
        public WorkItemActionsDescription Actions { get; set; }

        /// <summary>
        /// Refreshes the remote state of the connection.
        /// </summary>
        public void Refresh()
        {
            var reviewService = _viewModel.Server.ReviewService;

            // Error display is forced on for this one call and restored in finally, even if the
            // call throws. If the call throws, Invalidate is not reached.
            bool errorMessageEnabled = reviewService.Log.IsShowErrorMessage;
            reviewService.Log.IsShowErrorMessage = true;

            try
            {
                reviewService.RefreshRemoteSystemLink(Id);
            }
            finally
            {
                reviewService.Log.IsShowErrorMessage = errorMessageEnabled;
            }

            _viewModel.Invalidate();
        }

        /// <summary>
        /// Removes the remote system link
        /// </summary>
        public void Remove()
        {
            var reviewService = _viewModel.Server.ReviewService;

            // Same error-display handling as Refresh.
            bool errorMessageEnabled = reviewService.Log.IsShowErrorMessage;
            reviewService.Log.IsShowErrorMessage = true;

            try
            {
                reviewService.RemoveRemoteSystemLink(Id);
            }
            finally
            {
                reviewService.Log.IsShowErrorMessage = errorMessageEnabled;
            }

            _viewModel.Invalidate();
        }

        public override bool Equals(object obj)
        {
            // Two items are equal only when id, system name, URL, title and status all match.
            // Static string.Equals is used for URL and title because both can be null when the
            // anchor parse failed.
            if (obj == null || GetType() != obj.GetType())
                return false;

            WorkItem workItem = (WorkItem)obj;

            if (Id != workItem.Id)
            {
                return false;
            }

            if (!RemoteSystemName.Equals(workItem.RemoteSystemName))
            {
                return false;
            }

            if (!string.Equals(ItemUrl, workItem.ItemUrl))
            {
                return false;
            }

            if (!string.Equals(ItemTitle, workItem.ItemTitle))
            {
                return false;
            }

            if (!ItemStatus.Equals(workItem.ItemStatus))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Set only in the constructor: _viewModel supplies the server and the review phase, and
        /// _remoteSystemItem supplies the link data read by the properties.
        /// </summary>
        private ReviewBaseViewModel _viewModel;
        private ReviewRemoteSystemItem _remoteSystemItem;
    }

    /// <summary>
    /// Defines visibility states for all commands for work item
    /// </summary>
    public class WorkItemActionsDescription : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public WorkItemActionsDescription()
        {
        }

        /// <summary>
        /// Raises PropertyChanged with the given name; when there are no subscribers, nothing
        /// happens.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Command to refresh the remote state of the connection.
        /// </summary>
        public void RefreshItem()
        {
            WorkItem.Refresh();
        }

        /// <summary>
        /// Removes the remote system link
        /// </summary>
        public void RemoveItem()
        {
            // Answering No cancels; Yes goes on to remove the link.
            if (MessageBox.Show(string.Format(Resources.c_ask_RemoveWorkItem, WorkItem.ItemTitle), Resources.c_title_RemoveWorkItem, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            WorkItem.Remove();
        }

        public WorkItem WorkItem { get; set; }

        /// <summary>
        /// Represents visibility state of "Refresh" button.
        /// </summary>
        public bool RefreshVisible
        {
            get { return _refreshVisible; }
            set
            {
                // Notifies only on an actual change, so setting the same value raises nothing.
                if (_refreshVisible != value)
                {
                    _refreshVisible = value;
                    this.NotifyPropertyChanged("RefreshVisible");
                }
            }
        }

        /// <summary>
        /// Represents visibility state of "Remove" button.
        /// </summary>
        public bool RemoveVisible
        {
            get { return _removeVisible; }
            set
            {
                if (_removeVisible != value)
                {
                    _removeVisible = value;
                    this.NotifyPropertyChanged("RemoveVisible");
                }
            }
        }

        /// <summary>
        /// Both buttons start visible until UpdateActions or a caller changes them.
        /// </summary>
        private bool _refreshVisible = true;
        private bool _removeVisible = true;
    }
}
