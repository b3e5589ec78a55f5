/*
 * Builds the title row of the defect log grid. Assigning DefectCustomFieldTitles clears the grid
 * and rebuilds it with seven fixed titles, then one auto-width title per custom field in list
 * order. Any exception during the rebuild is logged rather than thrown, which leaves the columns
 * added before the failure. A null title list is one such case, and so is a target that is not
 * this control type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.CodeEditor;
using RalneRex.Collaborator.Api.Log;

/* C# source version corrsponding to DefectLogHeaderControl.xaml */
namespace RalneRex.Collaborator.ReviewSummaryEditor.DefectLog
{
	/// <summary>
	/// Interaction logic for DefectLogHeaderControl.xaml
	/// </summary>
	public partial class DefectLogHeaderControl : UserControl
	{
		public DefectLogHeaderControl()
		{
			InitializeComponent();
		}

		public List<string> DefectCustomFieldTitles
		{
			get { return (List<string>)GetValue(DefectCustomFieldTitlesProperty); }
			set
			{
				SetValue(DefectCustomFieldTitlesProperty, value);
				// Runs the refresh even when the same list instance is reassigned, so titles
				// changed in place are picked up; assigning a different list triggers Update
				// twice, once through the metadata callback.
				DefectCustomFieldTitlesChanged(this, new DependencyPropertyChangedEventArgs(DefectCustomFieldTitlesProperty, value, value));
			}
		}

		public static readonly DependencyProperty DefectCustomFieldTitlesProperty 
			= DependencyProperty.Register("DefectCustomFieldTitles", typeof(List<string>), typeof(DefectLogHeaderControl), new PropertyMetadata(null, DefectCustomFieldTitlesChanged));

		private static void DefectCustomFieldTitlesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ILogger logger = new Logger(obj.GetType());
			DefectLogHeaderControl view = obj as DefectLogHeaderControl;

			try
			{
				view.Update();
			}
			catch (Exception ex)
			{
				logger.LogException(ex);
			}

		}

		private void Update()
		{
			HeaderGrid.Children.Clear();
			HeaderGrid.ColumnDefinitions.Clear();
			// DefectLogItemControl uses the same group format string and the same column order, so
			// a title added or moved here needs the matching cell there.
			GridViewUtils gridViewUtils = new GridViewUtils(HeaderGrid, "DefectLogView_{0}_Group");
			gridViewUtils.OneStarMinWidth = 90;

			gridViewUtils.AddTitleColumn("State", true, GridLength.Auto);
			gridViewUtils.AddTitleColumn("Id", true, GridLength.Auto);
			gridViewUtils.AddTitleColumn("Author", true, GridLength.Auto);
			gridViewUtils.AddTitleColumn("Date", true, GridLength.Auto);
			gridViewUtils.AddTitleColumn("Location", false, GridViewUtils.OneStarWidth);
			gridViewUtils.AddTitleColumn("Origin", false, GridViewUtils.OneStarWidth);
			gridViewUtils.AddTitleColumn("Text", false, GridViewUtils.OneStarWidth);

			foreach (var customField in DefectCustomFieldTitles)
				gridViewUtils.AddTitleColumn(customField, true, GridLength.Auto);
		}
	}
}
