/*
 * Displays one review defect as a WPF card that switches between a read-only view and an edit
 * form. Assigning the Defect dependency property, or calling FinishEditing, runs Update, which
 * picks the caption, bug icon, border style and button group from the defect's state. Button
 * handlers call methods on the DefectTableItem and then either refresh the card or raise
 * MarkFixedDefectEvent or ReopenDefectEvent for the host. StartEditing and FinishEditing are meant
 * to be paired, and the track-externally expander swaps which button row is visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;

using Strings = RalneRex.Collaborator.Resources;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ChatDefectControl.xaml
    /// </summary>
    public partial class ChatDefectControl : UserControl
    {
        #region Constants

        /// <summary>
        /// Base pack URI for the bug icons; the constructor appends a file name to it.
        /// </summary>
        const string IMG_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/";

        #endregion

        #region Fields

        private BitmapImage _redBugImage;
        private BitmapImage _greenBugImage;
        private BitmapImage _blueBugImage;

        #endregion

        #region Dependency properties

        /// <summary>
        /// The registered callback runs Update whenever WPF sees a changed value, including values
        /// set by bindings that never go through the CLR setter below.
        /// </summary>
        public static readonly DependencyProperty DefectProperty = DependencyProperty.Register("Defect", typeof(DefectTableItem), typeof(ChatDefectControl), new PropertyMetadata(null, OnDefectChanged));

        public DefectTableItem Defect
        {
            get { return (DefectTableItem)GetValue(DefectProperty); }
            set { 
                // Setting DataContext lets the XAML bindings read the defect directly. This only
                // happens when code assigns the property through this setter.
                DataContext = value;
                SetValue(DefectProperty, value);
                // SetValue skips the callback when the same instance is assigned again, so this
                // explicit call forces a refresh. For a new value, Update therefore runs twice.
                ChatDefectControl.OnDefectChanged(this, new DependencyPropertyChangedEventArgs(ChatDefectControl.DefectProperty, value, value));
            }
        }

        /// <summary>
        /// Exceptions from Update are logged and swallowed here rather than propagated. For
        /// example, a null Defect makes Update throw when it reads Text, and the exception ends up
        /// in the log.
        /// </summary>
        private static void OnDefectChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ChatDefectControl defectCtrl = obj as ChatDefectControl;
            try
            {
                defectCtrl.Update();
            }
            catch (Exception ex)
            {
                log.LogException(ex);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with EventArgs.Empty after the defect is marked fixed. Subscribers receive this
        /// control as the sender.
        /// </summary>
        public event EventHandler MarkFixedDefectEvent;
        public event EventHandler ReopenDefectEvent;

        #endregion

        #region Public Methods

        public ChatDefectControl()
        {
            InitializeComponent();
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/ResourceDictionary.xaml", UriKind.RelativeOrAbsolute);
            // Replaces the control's Resources with the shared dictionary. Update's FindResource
            // calls search here first, then ancestors and the application, and throw if the key is
            // missing.
            Resources = rd;

            // Initial layout: the info section is shown, while the edit form and the
            // external-tracking buttons stay hidden until the user asks for them.
            DefectInfoSection.Visibility = Visibility.Visible;
            EditDefectSection.Visibility = Visibility.Collapsed;
            TrackExternallyButtons.Visibility = Visibility.Collapsed;

            // The three icons are loaded once per control, and Update chooses among them by state.
            _redBugImage = new BitmapImage(new Uri(IMG_BASE_URI + "icon_bug_red_16px.png"));
            _greenBugImage = new BitmapImage(new Uri(IMG_BASE_URI + "icon_bug_green_16px.png"));
            _blueBugImage = new BitmapImage(new Uri(IMG_BASE_URI + "icon_bug_blue_16px.png"));
        }

        #endregion

        #region Private Methods

        private void StartEditing ()
        {
            DefectInfoSection.Visibility = Visibility.Collapsed;
            EditDefectSection.Visibility = Visibility.Visible;

            // This caption overwrites the defect text; the Update call in FinishEditing restores
            // it.
            DefectCaption.Text = string.Format("Edit Defect {0}", Defect.Id);

            // Pairs with CancelEditing in FinishEditing(true), which lets a cancelled edit be
            // undone.
            Defect.BeginEditing();
        }

        /// <summary>
        /// Only the Cancel button passes true. Save and TrackExternally pass false because they
        /// have already applied their change.
        /// </summary>
        private void FinishEditing(bool cancel)
        {
            DefectInfoSection.Visibility = Visibility.Visible;
            EditDefectSection.Visibility = Visibility.Collapsed;

            if (cancel)
            {
                Defect.CancelEditing();
            }

            Update();
        }

        /// <summary>
        /// While the track-externally expander is open, the edit buttons are hidden and the
        /// tracking buttons take their place.
        /// </summary>
        private void StartExternalize()
        {
            EditDefectButtons.Visibility = Visibility.Collapsed;
            TrackExternallyButtons.Visibility = Visibility.Visible;
        }

        private void FinishExternalize()
        {
            EditDefectButtons.Visibility = Visibility.Visible;
            TrackExternallyButtons.Visibility = Visibility.Collapsed;
        }

        private void Update()
        {
            string prologue = "";
            if (!string.IsNullOrWhiteSpace(Defect.Text))
            {
                // Splitting on each of '\r' and '\n' separately still leaves the first line first.
                // For example, "Null check\r\nin Parse" gives "Null check" as the prologue.
                string[] lines = Defect.Text.Split(new[] { '\r', '\n' });
                prologue = lines.FirstOrDefault();
            }
            // A state not listed here leaves the card as it was drawn before.
            switch (Defect.State)
            {
                case DefectState.DefectStateUnfixed:
                    // An unfixed defect shows its full text, whereas the other states show only
                    // the first line.
                    DefectCaption.Text = Defect.Text;
                    DefectCaptionImage.Source = _redBugImage;
                    DefectInfoSection.Style = this.FindResource("PinkBorder") as Style;
                    OpenDefectButtons.Visibility = Visibility.Visible;
                    FixedDefectButtons.Visibility = Visibility.Collapsed;
                    break;

                case DefectState.DefectStateFixed:
                    DefectCaption.Text = prologue;
                    DefectCaptionImage.Source = _greenBugImage;
                    DefectInfoSection.Style = this.FindResource("GreenBorder") as Style;
                    OpenDefectButtons.Visibility = Visibility.Collapsed;
                    FixedDefectButtons.Visibility = Visibility.Visible;
                    break;

                case DefectState.DefectStateExternalTrack:
                    DefectCaptionImage.Source = _blueBugImage;
                    DefectInfoSection.Style = this.FindResource("BlueBorder") as Style;
                    OpenDefectButtons.Visibility = Visibility.Collapsed;
                    FixedDefectButtons.Visibility = Visibility.Visible;
                    // The prologue and ExternalId are passed as the first and second format
                    // arguments.
                    DefectCaption.Text = string.Format(Strings.c_label_DefectTrackedExternally, prologue, Defect.ExternalId);
                    break;
            }
        }

        #endregion

        #region Event Handlers

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            StartEditing();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            FinishEditing(true);
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // If CanEdit rejects the text, the form stays open so the user can correct it.
            if (Defect.CanEdit(DefectText.Text, true))
            {
                Defect.Edit(DefectText.Text);
                FinishEditing(false);
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The defect is deleted only on Yes. This control does not redraw itself afterwards.
            if (MessageBox.Show(Strings.c_ask_DeleteDefect, Strings.c_title_Generic, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Defect.Delete();
            }
        }

        private void ReopenButton_Click(object sender, RoutedEventArgs e)
        {
            if (Defect != null)
            {
                Defect.Reopen();
            }

            // The event is raised even when Defect is null.
            if (this.ReopenDefectEvent != null)
            {
                this.ReopenDefectEvent(this, EventArgs.Empty);
            }
        }

        private void FixButton_Click(object sender, RoutedEventArgs e)
        {
            if (Defect != null)
            {
                Defect.MarkFixed();
            }

            if (this.MarkFixedDefectEvent != null)
            {
                this.MarkFixedDefectEvent(this, EventArgs.Empty);
            }
        }

        private void TrackExternallyExpander_Expanded(object sender, RoutedEventArgs e)
        {
            StartExternalize();
        }

        private void TrackExternallyExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            FinishExternalize();
        }

        private void TrackExternallyButton_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only name shows an error and keeps the form open.
            if (string.IsNullOrWhiteSpace(ExternalName.Text))
            {
                MessageBox.Show(Strings.c_error_ExtenalNameEmpty, Strings.c_title_Generic, MessageBoxButton.OK);
            } 
            else 
            {
                Defect.TrackExternally(ExternalName.Text);
                // Returns the card to the info view and redraws it with the new state.
                FinishEditing(false);
            }
        }
        #endregion
    }
}
