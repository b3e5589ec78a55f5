/*
 * Loads a review's checklist from the server into an observable collection for the UI, and sends
 * check/uncheck changes back to the server. Update fetches the items first, then hands the merge
 * to the WPF dispatcher, inside the base class's BeginUpdate/EndUpdate pair. The merge either
 * rebuilds the collection or replaces only the positions whose items differ, and then re-sorts it
 * by Id. Each ChecklistItem keeps the review data model, so setting IsChecked to a new value posts
 * that item's status and recolors its background.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    /// <summary>
    /// Checklist view model.
    /// </summary>
    public class ChecklistViewModel : ReviewBaseViewModel
    {
        // -------------------------------------------------------------------------------------------------------------

        #region Members

        // Review checklist
        private ObservableCollection<ChecklistItem> _checklist = new ObservableCollection<ChecklistItem>();

        #endregion /Members

        // -------------------------------------------------------------------------------------------------------------

        #region Consturctor and events

        /// <summary>
        /// Constructor.
        /// </summary>
        public ChecklistViewModel()
            : base(true)
        {
        }

        #endregion /Consturctor and events

        // -------------------------------------------------------------------------------------------------------------

        #region Overrides

        #region ViewModel actions

        /// <summary>
        /// Update function.
        /// </summary>
        protected override void Update()
        {
            // The server call runs on the thread that calls Update. Only the collection change is
            // queued to the UI dispatcher, which is where the bound collection is changed.
            var newChecklist = GetReviewChecklist();

            System.Windows.Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                // When BeginUpdate returns false, the fetched list is dropped. The finally block
                // makes sure EndUpdate runs even if the merge throws.
                if (BeginUpdate())
                {
                    try
                    {
                        UpdateReviewChecklist(newChecklist);
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }));
        }

        #endregion /ViewModel actions

        #endregion /Overrides

        // -------------------------------------------------------------------------------------------------------------

        #region Private methods

        #region Checklist

        /// <summary>
        /// Get review checklist
        /// </summary>
        private List<ChecklistItem> GetReviewChecklist()
        {
            var newChecklist = new List<ChecklistItem>();

            // A null result leaves the list empty, and the merge then clears any items already
            // shown.
            var reviewChecklist = Server.ReviewService.GetReviewChecklistItems(DataModel.ReviewId);
            if (reviewChecklist != null)
            {
                foreach (var checklistItem in reviewChecklist)
                {
                    var item = new ChecklistItem(checklistItem.id, checklistItem.@checked, DataModel)
                    {
                        Title = checklistItem.title
                    };

                    // Only checked items get a user and a modification time. Unchecked items show
                    // "--" in both columns.
                    if (checklistItem.@checked)
                    {
                        item.User = checklistItem.userInfo.fullName;
                        // DateTime.Parse uses the current culture, and the result is shown as the
                        // short date and short time joined by a comma.
                        var date = System.DateTime.Parse(checklistItem.dateModified);
                        item.Date = string.Format("{0}, {1}", date.ToShortDateString(), date.ToShortTimeString());
                    }
                    else
                    {
                        item.User = "--";
                        item.Date = "--";
                    }

                    newChecklist.Add(item);
                }
            }

            return newChecklist;
        }

        /// <summary>
        /// Update review checklist
        /// </summary>
        private void UpdateReviewChecklist(List<ChecklistItem> newChecklist)
        {
            // If the count differs, the collection is rebuilt. If it is the same, items are
            // compared by position. For example, old [A checked, B unchecked] against new [A
            // unchecked, B unchecked] replaces index 0 only, because Equals reports the two B
            // items as equal.
            if (newChecklist.Count != _checklist.Count)
            {
                _checklist.Clear();
                _checklist.AddRange(newChecklist);
            }
            else
            {
                for (int i = 0; i < newChecklist.Count; i++)
                {
                    ChecklistItem newItem = newChecklist[i];
                    // Equals ignores Id, so two items with the same text and state at one index
                    // are treated as unchanged even if their Ids differ.
                    if (!newItem.Equals(_checklist[i]))
                    {
                        _checklist.RemoveAt(i);
                        _checklist.Insert(i, newItem);
                    }
                }
            }

            // Sorting clears and refills the collection after every merge that has items, so
            // listeners see it repopulated even when the positional pass changed nothing.
            SortReviewChecklist();
        }

        /// <summary>
        /// Sort the review checklist
        /// </summary>
        private void SortReviewChecklist()
        {
            if (_checklist.Count == 0)
            {
                return;
            }

            // The ordered copy is built before Clear. OrderBy is deferred over _checklist, and
            // clearing first would leave nothing to enumerate.
            List<ChecklistItem> checklistItems = new List<ChecklistItem>(_checklist.OrderBy((ci) => ci.Id));
            _checklist.Clear();
            _checklist.AddRange(checklistItems);
        }

        #endregion /Checklist

        #endregion /Private methods

        // -------------------------------------------------------------------------------------------------------------

        #region Properties

        /// <summary>
        /// Get Set Checklist
        /// </summary>
        public ObservableCollection<ChecklistItem> Checklist
        {
            get { return _checklist; }
            set { SetProperty(ref _checklist, value); }
        }
        #endregion /Properties
    }

    /// <summary>
    /// Model describing the checklist items.
    /// </summary>
    public class ChecklistItem
    {
        private readonly ReviewDataModel _dataModel;   // Review data
        private bool _isChecked;                       // Is checked

        /// <summary>
        /// IsChecked is assigned through its setter, so Background is always set during
        /// construction.
        /// </summary>
        public ChecklistItem(int itemId, bool isChecked, ReviewDataModel dataModel)
        {
            Id = itemId;
            IsChecked = isChecked;
            _dataModel = dataModel;
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Only a real change of state reaches the server. Setting the same value again
                // just reassigns the brush.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    
                    // Without a data model the item changes locally only.
                    if (_dataModel != null)
                    {
                        var reviewService = _dataModel.Server.ReviewService;
                        var item = new ReviewChecklistItem();

                        item.reviewId = _dataModel.ReviewId;
                        item.id = Id;
                        item.@checked = _isChecked;
                        item.title = Title;

                        // A UserInfo object is always attached, and fullName stays unset when
                        // GetUserInfo returns null.
                        item.userInfo = new Api.Json.User.UserInfo();
                        var userInfo = _dataModel.Server.UserService.GetUserInfo();
                        if (userInfo != null)
                        {
                            item.userInfo.fullName = userInfo.fullName;
                        }

                        reviewService.SetChecklistItemStatus(_dataModel.ReviewId, item);
                    }
                }

                // Green marks checked items and pink marks unchecked ones. The brush is set on
                // every assignment, including repeated ones.
                Background = _isChecked ? Brushes.LightGreen : Brushes.LightPink;
            }
        }

        public string Title { get; set; }
        public string User { get; set; }
        public string Date { get; set; }
        public Brush Background { get; set; }

        public int Id { get; private set; }

        public override bool Equals(object obj)
        {
            // The exact type must match, so an instance of a derived type never equals a base
            // ChecklistItem.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            ChecklistItem other = (ChecklistItem)obj;

            // Equality covers the displayed state and text only. Id and Background are not
            // compared.
            if (IsChecked != other.IsChecked) { return false; }
            if (!string.Equals(Title, other.Title)) { return false; }
            if (!string.Equals(User, other.User)) { return false; }
            if (!string.Equals(Date, other.Date)) { return false; }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
