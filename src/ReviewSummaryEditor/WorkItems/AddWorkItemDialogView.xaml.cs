/*
 * Dialog for entering a remote-system item reference. The OK handler sets DialogResult to true,
 * which closes the dialog, only once a reference has been typed and a remote system has been
 * picked. Disposing the view also disposes its DataContext when that object implements
 * IDisposable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    /// <summary>
    /// Interaction logic for AddWorkItemDialogView.xaml
    /// </summary>
    public partial class AddWorkItemDialogView : IDisposable
    {
        public AddWorkItemDialogView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            if (DataContext is IDisposable)
            {
                ((IDisposable)DataContext).Dispose();
            }
        }


        /// <summary>
        /// The checks run in order and stop at the first failure. That failure shows a message box
        /// and moves focus to the control at fault. Text made only of whitespace counts as empty.
        /// </summary>
        private bool IsDataValid()
        {
            if (string.IsNullOrWhiteSpace(referenceTextBox.Text))
            {
                MessageBox.Show(RalneRex.Collaborator.Resources.c_error_EnterRemoteSystemItemReference, RalneRex.Collaborator.Resources.c_title_Generic,
                    MessageBoxButton.OK);
                referenceTextBox.Focus();
                return false;
            }

            if (remoteSystemsCombobox.SelectedIndex < 0)
            {
                MessageBox.Show(RalneRex.Collaborator.Resources.c_error_SelectRemoteSystem, RalneRex.Collaborator.Resources.c_title_Generic, MessageBoxButton.OK);
                remoteSystemsCombobox.Focus();
                return false;
            }
            return true;
        }


        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsDataValid())
            {
                DialogResult = true;
            }
        }
    }
}
