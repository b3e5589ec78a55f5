/*
 * Renders one row of a changelist tree: indentation by depth, an alternating background,
 * added/changed/deleted line counts, a file or folder icon, a rework badge and an optional note.
 * Assigning ChangelistItem runs the static property callback, which calls Update; Update fills the
 * indentation, background and counts, then calls UpdateFileName, UpdateStatusImage and UpdateNotes
 * in that order. Directory rows get a plain name, empty counts and no notes area. A file's name is
 * a hyperlink whose click hands the item to VSNavigatorHelper.Navigate. Editing a note writes the
 * dialog result back onto the same ChangelistItem object and refreshes only the notes area.
 */
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.ReviewSummaryEditor;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;
using System;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.VisualStudio;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Interactivity;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ChangeListItemControl.xaml
    /// </summary>
    public partial class ChangeListItemControl : UserControl
    {
        /// <summary>
        /// Indentation in device-independent pixels per tree level, multiplied by
        /// ChangelistItem.Level in Update.
        /// </summary>
        private const int SPACER_WIDTH = 20;
        private const string IMG_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/";
        private const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        /// <summary>
        /// Registered with OnChangelistItemChanged so that setting the value through SetValue or a
        /// binding rebuilds the row.
        /// </summary>
        public static readonly DependencyProperty ChangelistItemProperty =
            DependencyProperty.Register(
            "ChangelistItem",
            typeof(ChangelistItem),
            typeof(ChangeListItemControl),
            new PropertyMetadata(null, OnChangelistItemChanged));

        public ChangeListItemControl()
        {
            this.InitializeComponent();
        }

        public ChangelistItem ChangelistItem
        {
            get
            {
                return (ChangelistItem)GetValue(ChangelistItemProperty);
            }
            set
            {
                SetValue(ChangelistItemProperty, value);
                // Besides the metadata callback that SetValue fires when the value differs, this
                // explicit call refreshes the row again, so assigning the same item still redraws
                // it; the same value is passed as both old and new.
                OnChangelistItemChanged(this, new DependencyPropertyChangedEventArgs(ChangelistItemProperty, value, value));
            }
        }

        private static void OnChangelistItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ChangeListItemControl instance = obj as ChangeListItemControl;
            // Any exception from the refresh, including one raised when obj is not this control
            // type, is logged rather than propagated.
            try
            {
                instance.Update();
            }
            catch (Exception e)
            {
                log.LogException(e);
            }
        }

        private void UpdateStatusImage()
        {
            string imgName;
            if (ChangelistItem.IsDirectory)
            {
                // Hidden rather than Collapsed, so directory rows keep the badge's space and their
                // columns line up with file rows.
                StatusImage.Visibility = Visibility.Hidden;
                imgName = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_folder_16px.png";
            }
            else
            {
                StatusImage.Visibility = Visibility.Visible;
                // Icon choice: Delete gets the delete icon, Edit or SvnPropertyModified get the
                // plain file icon, and every other change type falls through to the add icon.
                if (ChangelistItem.ChangeType == Api.Json.Client.ChangeType.Delete)
                {
                    imgName = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_file_delete_16px.png";
                }
                else if (ChangelistItem.ChangeType == Api.Json.Client.ChangeType.Edit 
                  || ChangelistItem.ChangeType == Api.Json.Client.ChangeType.SvnPropertyModified)
                {
                    imgName = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_file_16px.png";
                }
                else
                {
                    imgName = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_file_add_16px.png";
                }
            }
            Uri imgItemType = new Uri(imgName);
            ItemImage.Source = new BitmapImage(imgItemType);

            string imgReworkName = null;
            // Counts 0 to 9 map to a numbered image, for example 3 gives ReworkStatus-3.png under
            // IMG_BASE_URI; counts above 9 share the 9plus image.
            if (ChangelistItem.ReworkCount >= 0 && ChangelistItem.ReworkCount <= 9)
            {
                imgReworkName = String.Format("{0}ReworkStatus-{1}.png", IMG_BASE_URI, ChangelistItem.ReworkCount);
            }
            else if (ChangelistItem.ReworkCount > 9)
            {
                imgReworkName = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/ReworkStatus-9plus.png";
            }
            // A negative count leaves imgReworkName null, so the badge keeps whatever source and
            // tooltip it already had.
            if (!String.IsNullOrWhiteSpace(imgReworkName))
            {
                Uri imgReworkType = new Uri(imgReworkName);
                StatusImage.Source = new BitmapImage(imgReworkType);
                StatusImage.ToolTip = ChangelistItem.Status;
            }
        }

        private void EditNotes()
        {
            string notes;
            // The dialog is seeded with the current note; the model is changed only when the
            // dialog returns true.
            if (DialogHelper.ShowEditTextDialog("Add Note", "File note:", this.ChangelistItem.Notes, out notes, null))
            {
                this.ChangelistItem.Notes = notes;
                // Only the notes area is refreshed, since a note edit changes nothing else in the
                // row.
                UpdateNotes();
            }
        }

        private void UpdateNotes()
        {
            // Directories never show notes, so both the text and the add button are collapsed,
            // whatever Notes holds.
            if (this.ChangelistItem.IsDirectory)
            {
                NotesText.Visibility = System.Windows.Visibility.Collapsed;
                AddNotesButton.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            var notes = this.ChangelistItem.Notes;
            // Null, empty or whitespace-only notes count as no note, so the add button is shown in
            // place of the text.
            if (string.IsNullOrWhiteSpace(notes))
            {
                NotesText.Visibility = System.Windows.Visibility.Collapsed;
                AddNotesButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                NotesText.Visibility = System.Windows.Visibility.Visible;
                AddNotesButton.Visibility = System.Windows.Visibility.Collapsed;
                NotesTextBlock.Text = notes;
            }
        }

        private void UpdateFileName()
        {
            if (this.ChangelistItem.IsDirectory)
            {
                FileName.Text = this.ChangelistItem.Name;
            }
            else
            {
                // Files get a clickable name; directory rows set Text directly, which also
                // replaces any hyperlink from an earlier file item.
                Hyperlink link = new Hyperlink(new Run(this.ChangelistItem.Name));
                link.RequestNavigate += new RequestNavigateEventHandler(FileName_RequestNavigate);
                // Hyperlink raises RequestNavigate on click only when NavigateUri is set; the
                // handler ignores this URI.
                link.NavigateUri = new Uri("http://www.ralnerex.com");
                // Clearing first keeps a repeat update from appending a second link.
                FileName.Inlines.Clear();
                FileName.Inlines.Add(link);
            }
        }

        private void Update()
        {
            // For example, Level 3 gives a 60-pixel spacer before the file path.
            FilePathSpacer.Width = ChangelistItem.Level * SPACER_WIDTH;

            if (ChangelistItem.IsAlternate)
            {
                // The shared colour dictionary is loaded on each update of an alternate row; if
                // the key's value is missing or not a Brush, the background ends up null.
                ResourceDictionary rd = new ResourceDictionary();
                rd.Source = new Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute);
                ControlBorder.Background = rd["GridAlternateBackgroundBrush"] as Brush;
            }
            else
            {
                ControlBorder.Background = null;
            }

            // Directories show blank counts instead of numbers.
            if (ChangelistItem.IsDirectory)
            {
                AddedLines.Text = string.Empty;
                ChangedLines.Text = string.Empty;
                DeletedLines.Text = string.Empty;
            }
            else
            {
                AddedLines.Text = ChangelistItem.AddedLinesCount.ToString();
                ChangedLines.Text = ChangelistItem.ChangedLinesCount.ToString();
                DeletedLines.Text = ChangelistItem.DeletedLinesCount.ToString();
            }

            UpdateFileName();
            UpdateStatusImage();
            UpdateNotes();
        }

        /// <summary>
        /// Marks the event handled so it stops here, then navigates to the item itself.
        /// </summary>
        private void FileName_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            e.Handled = true;
            // Casting null to ConversationSummary selects the Navigate overload that takes a
            // conversation summary and passes none.
            VSNavigatorHelper.Navigate(ChangelistItem, (ConversationSummary)null);
        }

        /// <summary>
        /// Clicking the note text opens the same edit dialog as the add button.
        /// </summary>
        private void NotesTextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            EditNotes();
        }

        private void AddNotesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            EditNotes();
        }
    }
}
