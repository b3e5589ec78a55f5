using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    public partial class ReviewChatView : IDisposable
    {
        public ReviewChatView()
        {
            InitializeComponent();
            // Start in plain comment mode: "Add" and "Add as defect" are shown and the defect
            // section stays hidden until "Add as defect" is clicked.
            AddButtons.Visibility = Visibility.Visible;
            CreateDefectSection.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Accessor method to ensure that the type of the
        /// data context is correct.
        /// </summary>
        private IChatViewModel ViewModel
        {
            get { return DataContext as IChatViewModel; }
        }

        public void Dispose()
        {
            // The view owns its data context's lifetime; a context that is not IDisposable is left
            // alone.
            if (DataContext is IDisposable)
                (DataContext as IDisposable).Dispose();
        }

        /// <summary>
        /// "Add as defect" click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAsDefectButton_Click(object sender, RoutedEventArgs e)
        {
            // Only switches the panel to defect mode; nothing is sent until "Add defect" is
            // clicked, and the typed text is kept.
            AddButtons.Visibility = Visibility.Collapsed;
            CreateDefectSection.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// "Add" click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // Text is cleared only when the view model accepts it, so rejected input stays in the
            // box for editing.
            if (ViewModel.CanCreateComment(CommentText.Text, true))
            {
                ViewModel.CreateComment(CommentText.Text);
                CommentText.Text = "";
            }
        }

        /// <summary>
        /// "AddDefect" button click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddDefectButton_Click(object sender, RoutedEventArgs e)
        {
            // Create defect
            if (ViewModel.CanCreateDefect(CommentText.Text, true))
            {
                // The panel returns to comment mode only after a successful create; on rejection
                // the defect section stays open.
                ViewModel.CreateDefect(CommentText.Text);
                CommentText.Text = "";
                // Show "Add" & "Add as defect"
                AddButtons.Visibility = Visibility.Visible;
                CreateDefectSection.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// "CancelAddDefect" button click handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelAddDefectButton_Click(object sender, RoutedEventArgs e)
        {
            // Show "Add" & "Add as defect"
            AddButtons.Visibility = Visibility.Visible;
            // Cancel keeps the typed text so it can still be posted as a plain comment.
            CreateDefectSection.Visibility = Visibility.Collapsed;
        }
    }
}
