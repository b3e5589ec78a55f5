using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using RalneRex.Collaborator.ReviewSummaryEditor.Controls;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.Dialogs
{
    /// <summary>
    /// Interaction logic for AddDefectDialog.xaml
    /// </summary>
    public partial class AddDefectDialog : Window, IDisposable
    {
        public int DefectId { get; protected set; }
        public string DefectDescription { get; protected set; }

       /// <summary>
       /// Owner is taken from the application's main window, so this dialog must be created on the
       /// UI thread after that window exists.
       /// </summary>
       public AddDefectDialog()
        {
            InitializeComponent();
            CommentText.Focus();
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            this.Owner = Application.Current.MainWindow;
            CreateDefectSection.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Because we're using ChatViewModel in the XAML, and it's based on an interface that requires IDisposable,
        /// we're going to implement that interface here in the CodeBehind so we can be sure that all disposable objects
        /// in the ChatViewModel are really disposed of.
        /// 
        /// This is unnecessary when using StaticResource references in XAML because these references are placed in the 
        /// window's resource manager, which gets automatically disposed when the window is disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.DataContext is IDisposable)
                ((IDisposable)this.DataContext).Dispose();
        }
        private void AddDefectButton_Click(object sender, RoutedEventArgs e)
        {
            // DataContext must implement IChatViewModel, because vm is used without a null check.
            IChatViewModel vm = DataContext as IChatViewModel;

            // The comment text is stored only when defect creation is allowed, and the dialog
            // stays open otherwise.
            if (vm.CanCreateDefect(CommentText.Text, true))
            {
                DefectDescription = CommentText.Text;
                DefectId = vm.CreateDefect(CommentText.Text);
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Item containers exist only after rendering, so defaults are applied in ContentRendered
        /// rather than in the constructor. A list field with no selection (-1) defaults to its
        /// first item, while empty lists are skipped.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            for (int i = 0; i < this.CustomControlsPanel.Items.Count; i++)
            {
                CustomFieldControl fieldControl = VSHelperUtils.FindVisualChild<CustomFieldControl>(this.CustomControlsPanel.ItemContainerGenerator.ContainerFromIndex(i));
                if (fieldControl.CustomField.items.Count > 0)
                {
                    int selectedItemIndex;
                    if (fieldControl.GetSelectedItemIndex(out selectedItemIndex) && (selectedItemIndex == -1))
                        fieldControl.SetSelectedItemIndex(0);
                }
            }
        }
    }
}
