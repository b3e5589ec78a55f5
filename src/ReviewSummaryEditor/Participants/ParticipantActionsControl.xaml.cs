/*
 * Shows a participant's email, poke, take and remove buttons and keeps them in step with the
 * ParticipantActionsDescription held in the Actions property. The constructor loads an enabled and
 * a disabled icon for email, poke and take once. Whenever Actions changes, OnActionsChanged passes
 * the new value to UpdateActions, which swaps icons, tooltips and visibility. Each button click
 * forwards to the matching method on the current Actions object, so the description both drives
 * the display and carries out the actions.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Participants
{
    /// <summary>
    /// Interaction logic for ParticipantActionsControl.xaml
    /// </summary>
    public partial class ParticipantActionsControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Icon pairs are kept for the control's lifetime, so UpdateActions only swaps image
        /// references instead of reloading files on each change.
        /// </summary>
        private BitmapImage bmpEmailEnabled;
        private BitmapImage bmpEmailDisabled;
        private BitmapImage bmpPokeEnabled;
        private BitmapImage bmpPokeDisabled;
        private BitmapImage bmpTakeEnabled;
        private BitmapImage bmpTakeDisabled;

        public ParticipantActionsControl()
        {
            InitializeComponent();

            // Load icons
            string iconBaseName = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Participants/{0}.png";
            // The pack URI points into the CollaboratorVSExtension assembly, and {0} takes the
            // icon file name; for example, icon_email_16px becomes
            // .../Resources/Participants/icon_email_16px.png.
            bmpEmailEnabled = new BitmapImage(new Uri(string.Format(iconBaseName, "icon_email_16px")));
            bmpEmailDisabled = new BitmapImage(new Uri(string.Format(iconBaseName, "icon_email-disabled_16px")));
            bmpPokeEnabled = new BitmapImage(new Uri(string.Format(iconBaseName, "icon_poke_16px")));
            bmpPokeDisabled = new BitmapImage(new Uri(string.Format(iconBaseName, "icon_poke-disabled_16px")));
            bmpTakeEnabled = new BitmapImage(new Uri(string.Format(iconBaseName, "icon_take_16px")));
            bmpTakeDisabled = new BitmapImage(new Uri(string.Format(iconBaseName, "icon_take-disabled_16px")));
        }

        #region Dependency Properties

        /// <summary>
        /// The change callback makes values set through a binding refresh the buttons too, because
        /// bindings write the dependency property directly and skip the CLR setter.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ActionsProperty = System.Windows.DependencyProperty.Register("Actions",
                                                                                                                               typeof(ParticipantActionsDescription),
                                                                                                                               typeof(ParticipantActionsControl),
                                                                                                                               new System.Windows.PropertyMetadata(null,
                                                                                                                                                                   new System.Windows.PropertyChangedCallback(OnActionsChanged)));

        public ParticipantActionsDescription Actions
        {
            get
            {
                return (ParticipantActionsDescription)GetValue(ActionsProperty);
            }

            set
            {
                SetValue(ActionsProperty, value);
                // WPF raises no property-changed callback when the new value equals the old one,
                // so the setter calls it directly; this refreshes the buttons even when the same
                // description is assigned again.
                OnActionsChanged(this, new System.Windows.DependencyPropertyChangedEventArgs(ActionsProperty, value, value));
            }
        }

        #endregion

        #region Controls Event Handlers

        /// <summary>
        /// A null description leaves the icons, tooltips and visibility as they were.
        /// </summary>
        private void UpdateActions(ParticipantActionsDescription actions)
        {
            if (actions == null) {
                return;
            }

            // The enabled flags choose only the image shown; this method does not touch the
            // buttons' IsEnabled.
            imgEmail.Source = actions.EmailEnabled ? bmpEmailEnabled :
                                                     bmpEmailDisabled;

            EmailButton.ToolTip = actions.EmailTooltip;

            imgPoke.Source = actions.PokeEnabled ? bmpPokeEnabled :
                                                   bmpPokeDisabled;

            PokeButton.ToolTip = actions.PokeTooltip;

            bool takeEnabled = actions.TakeEnabled;
            imgTake.Source = takeEnabled ? bmpTakeEnabled :
                                           bmpTakeDisabled;

            // Take and its separator are collapsed together, so hiding Take frees its space, while
            // Remove below uses Hidden and keeps its slot in the layout.
            TakeButtonSeparator.Visibility = actions.TakeVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            TakeButton.Visibility = actions.TakeVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            TakeButton.ToolTip = actions.TakeTooltip;

            RemoveButton.Visibility = actions.RemoveVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            RemoveButton.ToolTip = actions.RemoveTooltip;
        }

        /// <summary>
        /// This method is static because property metadata requires it, and it casts the sender
        /// back to the control. Any exception during the update is logged and swallowed, so none
        /// escapes into the property system.
        /// </summary>
        private static void OnActionsChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            Api.Log.ILogger log = new Api.Log.Logger(obj.GetType());
            ParticipantActionsControl pac = (obj as ParticipantActionsControl);
            try
            {
                ParticipantActionsDescription actions = (ParticipantActionsDescription)args.NewValue;
                pac.UpdateActions(actions);
            }
            catch (Exception ex)
            {
                log.LogException(ex);
            }
        }

        /// <summary>
        /// Each click handler hands the action to the description currently stored in Actions.
        /// </summary>
        private void EmailButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Actions.SendEmailToParticipant();
        }

        private void PokeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Actions.PokeParticipant();
        }

        private void TakeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Actions.TakeAssignement();
        }

        private void RemoveButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Actions.RemoveParticipant();
        }

        #endregion

    }
}
