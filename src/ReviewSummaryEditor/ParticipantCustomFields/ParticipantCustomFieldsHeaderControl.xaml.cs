/*
 * Draws the title row that sits above the participant rows of the custom-field grid. Setting
 * ParticipantCustomFieldTitles, by binding or through the setter, triggers the static callback,
 * which calls Update to clear HeaderGrid. Update then lays out a fixed "Name" column and one
 * column per title. The name pattern passed to GridViewUtils and the width choices match those in
 * ParticipantCustomFieldsControl, so the header columns line up one for one with each row's name
 * and value columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields
{
    /// <summary>
    /// Interaction logic for ParticipantCustomFieldsHeaderControl.xaml
    /// </summary>
    public partial class ParticipantCustomFieldsHeaderControl : UserControl
    {
        #region Public properties

        public static readonly DependencyProperty ParticipantCustomFieldTitlesProperty = DependencyProperty.Register("ParticipantCustomFieldTitles", typeof(List<String>), typeof(ParticipantCustomFieldsHeaderControl), new PropertyMetadata(null, ParticipantCustomFieldTitlesChanged));

        public List<string> ParticipantCustomFieldTitles
        {
            get
            {
                return (List<string>)GetValue(ParticipantCustomFieldTitlesProperty);
            }
            set
            {
                SetValue(ParticipantCustomFieldTitlesProperty, value);
                // Invoked explicitly because SetValue raises the callback only for a changed
                // value. This forces a rebuild when the same list is assigned again, for example
                // after it was modified in place.
                ParticipantCustomFieldTitlesChanged(this, new DependencyPropertyChangedEventArgs(ParticipantCustomFieldTitlesProperty, value, value));
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the ParticipantCustomFieldsHeaderControl class.
        /// </summary>
        public ParticipantCustomFieldsHeaderControl()
        {
            InitializeComponent();
        }

        #region Private methods

        /// <summary>
        /// Called on a property change event for "ParticipantCustomFieldTitles" property
        /// </summary>
        /// 
        /// <param name="obj">Dependency object</param>
        /// <param name="args">Dependency property changed event arguments</param>
        private static void ParticipantCustomFieldTitlesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger logger = new Logger(obj.GetType());

            var control = obj as ParticipantCustomFieldsHeaderControl;

            // Errors from Update, such as a null title list, are logged and not rethrown.
            try
            {
                control.Update();
            }
            catch (Exception e)
            {
                logger.LogException(e);
            }
        }

        /// <summary>
        /// Updates UI on "ParticipantCustomFieldTitles" change event
        /// </summary>
        private void Update()
        {
            HeaderGrid.Children.Clear();
            // Column definitions are cleared as well as children; otherwise each update would add
            // new columns after the old ones.
            HeaderGrid.ColumnDefinitions.Clear();

            var gridView = new GridViewUtils(this.HeaderGrid, "ParticipantCustomFields_{0}_Group");

            //Add name column for the first title
            gridView.AddTitleColumn("Name", true, GridLength.Auto);

            foreach (var titleString in ParticipantCustomFieldTitles)
            {
                gridView.AddTitleColumn(titleString, false, GridViewUtils.OneStarWidth);
            }
        }

        #endregion
    }
}
