/*
 * Tracks the reviews that currently have action items for the user and keeps a per-review file
 * tracker for each one. Update fetches review ids from the server on the calling thread. It then
 * applies them on the WPF dispatcher inside the base class's BeginUpdate/EndUpdate guard. New ids
 * get a ReviewFilesForDeveloper, known ids refresh their files, and ids no longer listed are
 * dropped. Each change asks the shared panel view model to rebuild.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Threading;
    using RalneRex.Collaborator.Api.Json.Review;
    using RalneRex.Collaborator.Api.Json.User;
    using RalneRex.Collaborator.Api.Log;
    using RalneRex.Collaborator.Api.Utils;
    using RalneRex.Collaborator.SDK;
    using ReviewSummary = Api.Json.Review.ReviewSummary;
    using Action = System.Action;

    internal class ReviewDeveloperModel : ReviewBaseViewModel
    {
        private Logger _log = new Logger(typeof(ReviewDeveloperModel));
        private SortedDictionary<int, ReviewFilesForDeveloper> _reviewDeveloperItems = new SortedDictionary<int, ReviewFilesForDeveloper>();

        public ReviewDeveloperModel() : base(true)
        {
        }

        protected override void Update()
        {
            // The server call happens here, before dispatching, so the UI thread only does the
            // reconciliation.
            ObservableCollection<int> newList = GetReviewDeveloperItems();

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // When BeginUpdate refuses, this batch of ids is discarded.
                if (BeginUpdate())
                {
                    try
                    {
                        UpdateReviewDeveloperItems(newList);
                    }
                    finally
                    {
                        // Running EndUpdate in finally keeps it paired with a successful
                        // BeginUpdate even if reconciliation throws.
                        EndUpdate();
                    }
                }
            }));
        }

        private ObservableCollection<int> GetReviewDeveloperItems()
        {
            ObservableCollection<int> newList = new ObservableCollection<int>();
            List<ActionItem> actionItems = Server.UserService.GetActionItems();

            // A null answer yields an empty list, and that empty list makes the reconciliation
            // drop every tracked review.
            if (actionItems == null)
            {
                return newList;
            }

            foreach (var actionItem in actionItems)
            {
                newList.Add(actionItem.reviewId);
            }

            return newList;
        }

        private bool FindReviewId(int reviewId)
        {
            return _reviewDeveloperItems.ContainsKey(reviewId);
        }

        private void UpdateReviewDeveloperItems(ObservableCollection<int> newList)
        {
            SortedDictionary<int, int> existingReviews = new SortedDictionary<int, int>();

            foreach (int newReviewId in newList)
            {
                // existingReviews serves as the set of this round's ids. A review id listed twice
                // makes Add throw ArgumentException.
                existingReviews.Add(newReviewId, 0);
                if (!FindReviewId(newReviewId))
                {
                    // The tracker's constructor fetches the review summary and registers its files
                    // with ReviewFilesManager before the rebuild runs.
                    _reviewDeveloperItems.Add(newReviewId, new ReviewFilesForDeveloper(newReviewId));
                    DeveloperPanelViewModel.Instance.UpdateReviewItems();
                }
                else
                {
                    if (_reviewDeveloperItems[newReviewId].UpdateFiles())
                    {
                        DeveloperPanelViewModel.Instance.UpdateReviewItems();
                    }
                }
            }

            var collection = _reviewDeveloperItems.Keys;
            if (collection.Count > 0)
            {
                int[] reviewIds = new int[collection.Count];
                // Keys are copied first because removing from the dictionary while enumerating its
                // key collection would throw InvalidOperationException.
                collection.CopyTo(reviewIds, 0);
                foreach (int reviewId in reviewIds)
                {
                    if (!existingReviews.ContainsKey(reviewId))
                    {
                        _reviewDeveloperItems.Remove(reviewId);
                        DeveloperPanelViewModel.Instance.UpdateReviewItems();
                    }
                }
            }
        }
    }
}
