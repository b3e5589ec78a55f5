using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace RalneRex.Collaborator.Dialogs
{
    public partial class AddParticipantDialog : Window, IDisposable
    {
        public AddParticipantDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because we're using AddParticipantDialogViewModel in the XAML, and it's based on an interface that 
        /// requires IDisposable, we're going to implement that interface here in the CodeBehind so we can be sure that 
        /// all disposable objects are really disposed of.
        /// 
        /// This is unnecessary when using StaticResource references in XAML because these references are placed in the 
        /// window's resource manager, which gets automatically disposed when the window is disposed.
        /// </summary>
        public void Dispose()
        {
            // The view model is created by the XAML DataContext, so the window disposes it here if
            // it implements IDisposable.
            if (this.DataContext is IDisposable)
                ((IDisposable)this.DataContext).Dispose();
        }

        /// <summary>
        /// A negative SelectedIndex means nothing is selected. The dialog shows a message and
        /// focuses the empty box instead of closing.
        /// </summary>
        private bool IsDataValid()
        {
            if (participantCombobox.SelectedIndex < 0)
            {
                MessageBox.Show(RalneRex.Collaborator.Resources.c_error_SelectParticipant, RalneRex.Collaborator.Resources.c_title_Generic, MessageBoxButton.OK);
                participantCombobox.Focus();
                return false;
            }
            if (roleCombobox.SelectedIndex < 0)
            {
                MessageBox.Show(RalneRex.Collaborator.Resources.c_error_SelectRole, RalneRex.Collaborator.Resources.c_title_Generic, MessageBoxButton.OK);
                roleCombobox.Focus();
                return false;
            }
            return true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set only when the data is valid, so a failed check keeps the dialog
            // open.
            if (IsDataValid())
                this.DialogResult = true;
        }

    }
}
