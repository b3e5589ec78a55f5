/*
 * Draws the header row of the checklist custom fields grid. Whenever the
 * ChecklistCustomFieldTitles dependency property is set, all existing columns are removed, and
 * GridViewUtils adds one equal-width title column per title, in list order.
 * ChecklistItemCustomFieldsControl builds its value columns with the same group name pattern.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ChecklistCustomFields
{
    public partial class ChecklistCustomFieldsHeaderControl : UserControl
    {
        #region Properties

        /// <summary>
        /// The change callback rebuilds the header when a binding sets the value; the default is
        /// null.
        /// </summary>
        public static readonly DependencyProperty ChecklistCustomFieldTitlesProperty = DependencyProperty.Register(
                "ChecklistCustomFieldTitles", typeof(List<string>), typeof(ChecklistCustomFieldsHeaderControl),
                new PropertyMetadata(null, ChecklistCustomFieldTitlesChanged));

        public List<string> ChecklistCustomFieldTitles
        {
            get
            {
                return (List<string>)GetValue(ChecklistCustomFieldTitlesProperty);
            }
            set
            {
                SetValue(ChecklistCustomFieldTitlesProperty, value);
                // The direct call rebuilds the header even when the same list instance is assigned
                // again, a case where SetValue raises no change callback.
                ChecklistCustomFieldTitlesChanged(this, new DependencyPropertyChangedEventArgs(ChecklistCustomFieldTitlesProperty, value, value));
            }
        }

        #endregion

        #region Constructors

        public ChecklistCustomFieldsHeaderControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Static callback: a failure while rebuilding is logged with a logger for the control's
        /// type and does not propagate into the WPF property system.
        /// </summary>
        private static void ChecklistCustomFieldTitlesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ChecklistCustomFieldsHeaderControl ccfCtrl = obj as ChecklistCustomFieldsHeaderControl;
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
            // Children and column definitions are both cleared before columns are added, so
            // repeated calls do not pile up columns.
            HeaderGrid.Children.Clear();
            HeaderGrid.ColumnDefinitions.Clear();

            GridViewUtils utils = new GridViewUtils(HeaderGrid, "ChecklistCustomFields_{0}_Group");
            foreach (var customFieldTitle in ChecklistCustomFieldTitles)
            {
                utils.AddTitleColumn(customFieldTitle, false, GridViewUtils.OneStarWidth);
            }
        }

        #endregion
    }
}
