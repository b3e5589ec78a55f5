/*
 * Renders one participant's row of the custom-field grid from a ParticipantCustomFields value.
 * Assigning the dependency property, by binding or through the setter, runs the static change
 * callback, which calls Update. Update clears the grid and rebuilds it with a name column followed
 * by one column per custom field value. The values must be in the same order as the titles the
 * header control draws, since both controls lay out their columns in sequence.
 */
using System.Windows;
using System.Windows.Controls;

using RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ParticipantCustomFieldsControl.xaml
	/// </summary>
	public partial class ParticipantCustomFieldsControl : UserControl
	{
		#region Public properties

		public static readonly DependencyProperty ParticipantCustomFieldsProperty = DependencyProperty.Register("ParticipantCustomFields", typeof(ParticipantCustomFields), typeof(ParticipantCustomFieldsControl), new PropertyMetadata(null, ParticipantCustomFieldsChanged));

		public ParticipantCustomFields ParticipantCustomFields
		{
			get
			{
				return (ParticipantCustomFields)GetValue(ParticipantCustomFieldsProperty);
			}
			set
			{
				SetValue(ParticipantCustomFieldsProperty, value);
				// Called directly after SetValue because WPF raises the change callback only when
				// the new value differs from the old one, so reassigning the same instance still
				// rebuilds the grid.
				ParticipantCustomFieldsChanged(this, new DependencyPropertyChangedEventArgs(ParticipantCustomFieldsProperty, value, value));
			}
		}

		#endregion

		private const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

		/// <summary>
		/// Initializes a new instance of the ParticipantCustomFieldsControl class.
		/// </summary>
		public ParticipantCustomFieldsControl()
        {
            InitializeComponent();
        }

        #region Private methods

        /// <summary>
        /// Called on a property change event for "ParticipantCustomFields" property
        /// </summary>
        /// 
        /// <param name="obj">Dependency object</param>
        /// <param name="args">Dependency property changed event arguments</param>
        private static void ParticipantCustomFieldsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger logger = new Logger(obj.GetType());
            var control = obj as ParticipantCustomFieldsControl;

            // Any exception from Update, including one caused by a null value or a null value
            // list, is logged here rather than rethrown.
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
        /// Updates UI on "ParticipantCustomFields" change event
        /// </summary>
        private void Update()
        {
            // Both children and column definitions are cleared so that repeated updates don't
            // append columns to the previous layout.
            ItemsGrid.Children.Clear();
            ItemsGrid.ColumnDefinitions.Clear();

            var gridView = new GridViewUtils(this.ItemsGrid, "ParticipantCustomFields_{0}_Group");

            //Add user name column
            gridView.AddTextBlockColumn(ParticipantCustomFields.ParticipantFullName, false, true, GridLength.Auto);

            foreach (var customFieldValue in this.ParticipantCustomFields.CustomFieldValues)
            {
                gridView.AddTextBlockColumn(customFieldValue, true, false, GridViewUtils.OneStarWidth, true);
            }
        }

        #endregion
    }
}
