/*
 * Keeps view-model properties for the review summary screen: a long title and the visibility of
 * the checklist, custom field, work item and defect log sections. Update queues a refresh on the
 * application dispatcher, and UpdateData reads the review summary and review info from DataModel
 * and sets each property from them. Each setter passes its own property name to SetProperty.
 */
using System;
using System.Windows;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    public class ReviewSummaryViewModel : ReviewBaseViewModel
    {
        public ReviewSummaryViewModel() : base(true)
        {
        }

        /// <summary>
        /// Returns before the refresh runs, because BeginInvoke only queues the delegate for the UI
        /// thread. The properties change later, on that thread.
        /// </summary>
        protected override void Update()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // When BeginUpdate returns false, this call skips the refresh entirely.
                if (BeginUpdate())
                {
                    try
                    {
                        // Update the data
                        UpdateData();
                    }
                    finally
                    {
                        // Sits in finally so that EndUpdate runs even when UpdateData throws,
                        // pairing every successful BeginUpdate.
                        EndUpdate();
                    }
                }
            }));
        }

        protected void UpdateData()
        {
            var review = DataModel.ReviewSummary;
            var info = DataModel.ReviewInfo;

            // When either object is missing, every property keeps its previous value instead of
            // being reset.
            if (review == null || info == null)
            {
                return;
            }

            // Example: name "R7" with title "Login fix" gives "R7: Login fix".
            ReviewTitleLong = review.name + ": " + review.generalInfo.title;

            // Null and empty are treated alike, so the checklist section shows only when there is
            // at least one item. The same rule applies below to the custom fields and the defect
            // log entries.
            if (review.reviewChecklistItems == null || review.reviewChecklistItems.Count == 0)
            {
                ChecklistVisibility = Visibility.Collapsed;
            }
            else
            {
                ChecklistVisibility = Visibility.Visible;
            }

            if (info.checklistItemCustomFields == null || info.checklistItemCustomFields.Count == 0)
            {
                ChecklistCustomFieldsVisibility = Visibility.Collapsed;
            }
            else
            {
                ChecklistCustomFieldsVisibility = Visibility.Visible;
            }

            if (info.participantCustomFields == null || info.participantCustomFields.Count == 0)
            {
                ParticipantCustomFieldsVisibility = Visibility.Collapsed;
            }
            else
            {
                ParticipantCustomFieldsVisibility = Visibility.Visible;
            }

            // Unlike the other sections, this one follows a flag on the review template, not
            // whether a collection has entries.
            if (review.generalInfo.reviewTemplate.remoteSystemLinksEnabled)
            {
                WorkItemsVisibility = Visibility.Visible;
            }
            else
            {
                WorkItemsVisibility = Visibility.Collapsed;
            }

            if (review.defectLogEntrys == null || review.defectLogEntrys.Count == 0)
            {
                DefectLogVisibility = Visibility.Collapsed;
            }
            else
            {
                DefectLogVisibility = Visibility.Visible;
            }
        }

        #region Observable Properties

        private string _reviewTitleLong;
        public string ReviewTitleLong
        {
            get { return _reviewTitleLong; }
            set { SetProperty(ref _reviewTitleLong, value, "ReviewTitleLong"); }
        }

        private Visibility _checklistVisibility;
        public Visibility ChecklistVisibility
        {
            get { return _checklistVisibility; }
            set { SetProperty(ref _checklistVisibility, value, "ChecklistVisibility"); }
        }

        private Visibility _checklistCustomFieldsVisibility;
        public Visibility ChecklistCustomFieldsVisibility
        {
            get { return _checklistCustomFieldsVisibility; }
            set { SetProperty(ref _checklistCustomFieldsVisibility, value, "ChecklistCustomFieldsVisibility"); }
        }

        private Visibility _participantCustomFieldsVisibility;
        public Visibility ParticipantCustomFieldsVisibility
        {
            get { return _participantCustomFieldsVisibility; }
            set { SetProperty(ref _participantCustomFieldsVisibility, value, "ParticipantCustomFieldsVisibility"); }
        }

        private Visibility _workItemsVisibility;
        public Visibility WorkItemsVisibility
        {
            get { return _workItemsVisibility; }
            set { SetProperty(ref _workItemsVisibility, value, "WorkItemsVisibility"); }
        }

        private Visibility _defectLogVisibility;
        public Visibility DefectLogVisibility
        {
            get { return _defectLogVisibility; }
            set { SetProperty(ref _defectLogVisibility, value, "DefectLogVisibility"); }
        }
        #endregion
    }
}
