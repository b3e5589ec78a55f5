/*
 * Shows the refresh and remove buttons for one work item according to a
 * WorkItemActionsDescription, and forwards their clicks to that description. Setting Actions runs
 * OnActionsChanged, which applies the visibility flags and logs any exception instead of letting
 * it escape. The click handlers call RefreshItem or RemoveItem on whatever Actions currently
 * holds.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    /// <summary>
    /// Interaction logic for WorkItemActionsControl.xaml
    /// </summary>
    public partial class WorkItemActionsControl : UserControl
    {
        public static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof (WorkItemActionsDescription), typeof (WorkItemActionsControl),
                new PropertyMetadata(null, OnActionsChanged));

        public WorkItemActionsControl()
        {
            InitializeComponent();
        }

        public WorkItemActionsDescription Actions
        {
            get { return (WorkItemActionsDescription)GetValue(ActionsProperty); }
            set
            {
                SetValue(ActionsProperty, value);
                // Calling the update from the CLR setter means the flags are read again even when
                // the same description object is assigned a second time.
                OnActionsChanged(this, new DependencyPropertyChangedEventArgs(ActionsProperty, value, value));
            }
        }

        private void UpdateActions(WorkItemActionsDescription actions)
        {
            // A null description leaves both buttons exactly as they were.
            if (actions == null)
            {
                return;
            }

            //Update item's buttons
            RefreshButton.Visibility = Convert.ToBoolean(actions.RefreshVisible) ? Visibility.Visible : Visibility.Hidden;
            // Hidden, unlike Collapsed, keeps each button's layout space, so the other button does
            // not move when one of them is hidden.
            RemoveButton.Visibility = Convert.ToBoolean(actions.RemoveVisible) ? Visibility.Visible : Visibility.Hidden;
        }


        /*
         * Event handlers.
         */

        private static void OnActionsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            var control = obj as WorkItemActionsControl;
            try
            {
                // A value that is not a WorkItemActionsDescription makes this cast throw; the
                // exception is caught below and logged.
                var actions = ((WorkItemActionsDescription)args.NewValue);
                control.UpdateActions(actions);
            }
            catch (Exception exc)
            {
                log.LogException(exc);
            }
        }


        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            Actions.RefreshItem();
        }


        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            Actions.RemoveItem();
        }
    }
}
