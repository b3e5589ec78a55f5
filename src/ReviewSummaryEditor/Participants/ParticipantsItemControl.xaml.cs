/*
 * Renders one participant row for a ParticipantTableItem. Setting ParticipantsItem triggers
 * Update, which shades alternate rows and rebuilds the role cell as a hyperlink. Clicking that
 * link calls ChangeRole on the item and then rebuilds the cell, so it shows the role the item now
 * holds.
 */
using System;
using System.Windows;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Participants
{
    public partial class ParticipantsItemControl : System.Windows.Controls.UserControl
    {
        // Color Resource Dictionary
        private const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        public ParticipantsItemControl()
        {
            this.InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// The change callback refreshes the row when the value comes from a binding, which skips
        /// the CLR setter.
        /// </summary>
        public static readonly DependencyProperty ParticipantsItemProperty = DependencyProperty.Register("ParticipantsItem",
                                                                                                        typeof(ParticipantTableItem),
                                                                                                        typeof(ParticipantsItemControl),
                                                                                                        new PropertyMetadata(null, new PropertyChangedCallback(ParticipantsItemChanged)));

        public ParticipantTableItem ParticipantsItem
        {
            get
            {
                return (ParticipantTableItem)GetValue(ParticipantsItemProperty);
            }
            set
            {
                SetValue(ParticipantsItemProperty, value);
                // This call forces a refresh even when SetValue sees an unchanged value and raises
                // no callback.
                ParticipantsItemChanged(this, new DependencyPropertyChangedEventArgs(ParticipantsItemProperty, value, value));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Event handler called when Property ParticipantsItem changes.
        /// </summary>
        private static void ParticipantsItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Errors while updating are logged instead of being thrown out of the property system.
            Api.Log.ILogger log = new Api.Log.Logger(obj.GetType());
            ParticipantsItemControl control = obj as ParticipantsItemControl;
            try
            {
                control.Update();
            }
            catch (Exception ex)
            {
                log.LogException(ex);
            }
        }
        
        /// <summary>
        /// Updates visual layout
        /// </summary>
        private void Update()
        {
            // Set control background to alternate color
            if (ParticipantsItem.IsAlternate)
            {
                // A new ResourceDictionary is loaded from the shared color file on each
                // alternate-row update to look up GridAlternateBackgroundBrush. The as-cast leaves
                // the background null if that key is absent or holds no Brush.
                ResourceDictionary commonColors = new ResourceDictionary();
                commonColors.Source = new System.Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute);
                ControlBorder.Background = commonColors["GridAlternateBackgroundBrush"] as System.Windows.Media.Brush;
            }
            else
            {
                // The background is reset so a control that earlier showed an alternate item loses
                // its shading.
                ControlBorder.Background = null;
            }

            UpdateRoleCell();
        }

        private void UpdateRoleCell() {
            
            // The role text goes inside a Hyperlink to make it clickable. A NavigateUri is
            // assigned so the link raises RequestNavigate, and the handler uses that event to
            // change the role instead of following the address.
            System.Windows.Documents.Hyperlink hyperlink = new System.Windows.Documents.Hyperlink(new System.Windows.Documents.Run(ParticipantsItem.Role));
            hyperlink.RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(Role_RequestNavigate);
            hyperlink.NavigateUri = new Uri("http://www.vendor.example");
            // Clearing first makes each rebuild replace the existing link instead of adding a
            // second one.
            RoleTextBlock.Inlines.Clear();
            RoleTextBlock.Inlines.Add(hyperlink);
        }

        private void Role_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The cell is rebuilt after ChangeRole so the link text matches the item's new role.
            ParticipantsItem.ChangeRole();
            UpdateRoleCell();
        }
        
        #endregion

    }
}
