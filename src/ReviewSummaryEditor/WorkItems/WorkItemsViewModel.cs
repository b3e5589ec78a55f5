/*
 * Loads the review's remote-system items from the server and wraps each one in a WorkItem with its
 * own actions description. It then sorts them by remote system name and marks every second row as
 * alternate. Update fetches that list first and afterwards posts the collection change to the UI
 * dispatcher. AddWorkItem shows the add dialog and, when the user confirms, sends the new link to
 * the server and calls Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using Action = System.Action;

namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    internal class WorkItemsViewModel : ReviewBaseViewModel
    {
        private Visibility _topToolbarVisibility;
        private ObservableCollection<WorkItem> _workItems = new ObservableCollection<WorkItem>();

        public WorkItemsViewModel()
            : base(true)
        {
        }


        protected override void Update()
        {
            // Do necessary background operations here
            // get all the remote system items by workload
            var newItems = GetWorkItems();

            // Update data model and UI
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The fetch above has already run on the thread that called Update; only the
                // collection change is posted here, because collections bound to WPF controls must
                // be changed on the UI thread. If BeginUpdate returns false, the fetched items are
                // dropped. EndUpdate runs only after a successful BeginUpdate, even if
                // UpdateWorkItems throws.
                if (BeginUpdate())
                {
                    try
                    {
                        UpdateWorkItems(newItems);
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }));
        }


        private List<WorkItem> GetWorkItems()
        {
            var newItems = new List<WorkItem>();

            var remoteSystemItems = Server.ReviewService.GetRemoteSystemItems(DataModel.ReviewId);
            if (remoteSystemItems != null)
            {
                foreach (var remoteSystemItem in remoteSystemItems)
                {
                    // Each WorkItem and its actions description reference each other before the
                    // item is added to the list.
                    var workItem = new WorkItem(remoteSystemItem, this);
                    var actions = new WorkItemActionsDescription();
                    actions.WorkItem = workItem;
                    workItem.Actions = actions;

                    newItems.Add(workItem);
                }
            }

            // Sort workitems by remote system name
            newItems.Sort((a, b) =>
            {
                // Null names sort first: (null, "B") returns -1 and ("B", null) returns 1. Two
                // non-null names are compared with CompareTo, so "A" comes before "B".
                if (a.RemoteSystemName == null && b.RemoteSystemName == null)
                    return 0;
                if (a.RemoteSystemName != null)
                    if (b.RemoteSystemName != null)
                        return a.RemoteSystemName.CompareTo(b.RemoteSystemName);

                    else
                        return 1;
                else
                    return -1;
            });


            // Update is alternate flag
            var isAlternate = false;
            foreach (var workItem in newItems)
            {
                // Starting from false, the sorted items alternate; for example, four items get
                // false, true, false, true.
                workItem.IsAlternate = isAlternate;
                isAlternate = !isAlternate;
            }


            return newItems;
        }


        private void UpdateWorkItems(List<WorkItem> newWorkItems)
        {
            // A different count rebuilds the whole collection. Equal counts replace only the
            // positions whose items differ by Equals. For example, with three old and three new
            // items where only index 1 differs, index 1 is removed and the new item is inserted
            // there, while indices 0 and 2 keep their existing objects.
            if (newWorkItems.Count != _workItems.Count)
            {
                // List length was changed, re-create list.
                WorkItems.Clear();
                CollectionsHelper.AddRange(WorkItems, newWorkItems);
            }
            else
            {
                // Only elements of list were changed, update existing elements in list so UI/UX wasn't affected.
                for (var i = 0; i < newWorkItems.Count; i++)
                {
                    var workItem = newWorkItems[i];
                    if (!workItem.Equals(_workItems[i]))
                    {
                        _workItems.RemoveAt(i);
                        _workItems.Insert(i, workItem);
                    }
                }
            }

            // The top toolbar is collapsed when ApiUtils reports the review phase as terminal, and
            // is shown otherwise.
            TopToolbarVisibility = !ApiUtils.IsReviewPhaseTerminal(DataModel.ReviewPhase)
                ? Visibility.Visible
                : Visibility.Collapsed;

            // This runs after the list change, so every item now in WorkItems, whether new or
            // kept, refreshes its actions.
            UpdateWorkItemActions();
        }


        private void UpdateWorkItemActions()
        {
            // Update visibility
            foreach (var workItem in WorkItems)
            {
                workItem.UpdateActions();
            }
        }


        /*
         * Public properties for bindings
         */
        public ObservableCollection<WorkItem> WorkItems
        {
            get { return _workItems; }
            set { SetProperty(ref _workItems, value, "WorkItems"); }
        }


        public Visibility TopToolbarVisibility
        {
            get { return _topToolbarVisibility; }
            set { SetProperty(ref _topToolbarVisibility, value, "TopToolbarVisibility"); }
        }


        /*
         * Event handlers
         */

        public void AddWorkItem()
        {
            using (var dialog = new AddWorkItemDialogView())
            {
                // DataContext is set before DataModel, so the view model fills its remote-system
                // list while already bound to the dialog. The end of the using block disposes the
                // dialog, which in turn disposes this view model if it implements IDisposable.
                var viewModel = new AddWorkItemDialogViewModel();
                dialog.DataContext = viewModel;
                viewModel.DataModel = DataModel;
                dialog.Owner = Application.Current.MainWindow;
                var dialogResult = dialog.ShowDialog();
                // Make sure we don't wrongly assume the user pressed OK
                if (dialogResult == true)
                {
                    var reviewService = Server.ReviewService;
                    // Error display is switched on for the link call and restored in finally,
                    // whether or not AddRemoteSystemLink throws.
                    var showErrorMessage = reviewService.Log.IsShowErrorMessage;
                    reviewService.Log.IsShowErrorMessage = true;
                    try
                    {
                        reviewService.AddRemoteSystemLink(DataModel.ReviewId, viewModel.Result.remoteSystem.id,
                            viewModel.Result.url);
                        // Invalidate runs only when the link call returns without throwing.
                        Invalidate();
                    }
                    finally
                    {
                        reviewService.Log.IsShowErrorMessage = showErrorMessage;
                    }
                }
            }
        }
    }
}
