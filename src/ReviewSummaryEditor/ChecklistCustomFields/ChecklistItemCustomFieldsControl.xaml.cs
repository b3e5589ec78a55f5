/*
 * Draws one checklist row's custom field values as grid columns. Whenever the
 * ChecklistItemCustomFields dependency property is set, existing columns are cleared, and one
 * equal-width text column is added per entry of the row's CustomFieldValues. It uses the same
 * column group name pattern as ChecklistCustomFieldsHeaderControl. The values appear in the order
 * UpdateItems stored them, which follows CustomFieldTitles.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields
{
    public partial class ChecklistItemCustomFieldsControl : UserControl
    {
        #region Properties

        const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        /// <summary>
        /// The change callback rebuilds the columns when a binding sets the value; the default is
        /// null.
        /// </summary>
        public static readonly DependencyProperty ChecklistItemCustomFieldsProperty = DependencyProperty.Register(
                "ChecklistItemCustomFields", typeof(ChecklistItemCustomFields), typeof(ChecklistItemCustomFieldsControl),
                new PropertyMetadata(null, ChecklistItemCustomFieldsChanged));

        public ChecklistItemCustomFields ChecklistItemCustomFields
        {
            get
            {
                return (ChecklistItemCustomFields)GetValue(ChecklistItemCustomFieldsProperty);
            }
            set
            {
                SetValue(ChecklistItemCustomFieldsProperty, value);
                // The direct call rebuilds the columns even when the same row is assigned again, a
                // case where SetValue raises no change callback.
                ChecklistItemCustomFieldsChanged(this, new DependencyPropertyChangedEventArgs(ChecklistItemCustomFieldsProperty, value, value));
            }
        }

        #endregion
        #region Constructors

        public ChecklistItemCustomFieldsControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// A rebuild error is logged against the control's type and not thrown out of the property
        /// system.
        /// </summary>
        private static void ChecklistItemCustomFieldsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ChecklistItemCustomFieldsControl ccfCtrl = obj as ChecklistItemCustomFieldsControl;
            try
            {
                ccfCtrl.Update();
            }
            catch (Exception e)
            {
                log.LogException(e);
            }
        }

        private void Update()
        {
            // Old children and column definitions are cleared first, so a new row replaces the
            // previous columns and does not append to them.
            ItemsGrid.Children.Clear();
            ItemsGrid.ColumnDefinitions.Clear();

            GridViewUtils utils = new GridViewUtils(ItemsGrid, "ChecklistCustomFields_{0}_Group");
            foreach (var customFieldValue in ChecklistItemCustomFields.CustomFieldValues)
            {
                utils.AddTextBlockColumn(customFieldValue, true, false, GridViewUtils.OneStarWidth, true);
            }
        }
        #endregion
    }
}
