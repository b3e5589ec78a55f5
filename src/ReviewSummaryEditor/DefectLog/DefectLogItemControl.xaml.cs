/*
 * Renders one defect as a grid row matching the defect log header. Assigning DefectLogItem
 * rebuilds the row: it picks the background for alternate rows and adds cells for state image, id,
 * author, date, location, origin and text. It then adds one cell per custom field and finally
 * turns the location and origin cells into links unless they name the overall locator. Clicking
 * either link opens the defect in the editor, and exceptions during the rebuild are logged, not
 * thrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.CodeEditor;
using RalneRex.Collaborator.Api.Log;
using System.Windows.Navigation;

/* C# source version corrsponding to DefectLogItemControl.xaml */
namespace RalneRex.Collaborator.ReviewSummaryEditor.DefectLog
{
	/// <summary>
	/// Interaction logic for DefectLogItemControl.xaml
	/// </summary>
	public partial class DefectLogItemControl : UserControl
	{
		public DefectLogItemControl()
		{
			InitializeComponent();
		}

		#region Public Properties
		public DefectTableItem DefectLogItem
		{
			get { return (DefectTableItem) GetValue(DefectLogItemProperty); }
			set
			{
				SetValue(DefectLogItemProperty, value);
				DefectLogItemChanged(this, new DependencyPropertyChangedEventArgs(DefectLogItemProperty, value, value));
			}
		}
		#endregion Public Properties

		#region Implementation
		/// <summary>
		/// Pack URI of the shared color dictionary; it is loaded again on each update of an
		/// alternate row to read GridAlternateBackgroundBrush.
		/// </summary>
		private const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

		public static readonly DependencyProperty DefectLogItemProperty 
			= DependencyProperty.Register("DefectLogItem", typeof(DefectTableItem), typeof(DefectLogItemControl), new PropertyMetadata(null, DefectLogItemChanged));

		/// <summary>
		/// Kept from the last Update so UpdateLocationCells can replace their contents once the
		/// columns exist.
		/// </summary>
		private TextBlock _locationTextBlock;
		private TextBlock _originTextBlock;

		private static void DefectLogItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ILogger logger = new Logger(obj.GetType());
			DefectLogItemControl view = obj as DefectLogItemControl;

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
			if (DefectLogItem.IsAlternate)
			{
				var commonColors = new ResourceDictionary();
				commonColors.Source = new Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute);
				// The as cast leaves the background null if the key is missing or is not a Brush,
				// the same as a non-alternate row.
				ControlBorder.Background = commonColors["GridAlternateBackgroundBrush"] as Brush;
			}
			else
			{
				ControlBorder.Background = null;
			}

			// Clearing children and column definitions first lets the row be rebuilt from scratch
			// on every assignment instead of accumulating columns.
			ItemsGrid.Children.Clear();
			ItemsGrid.ColumnDefinitions.Clear();
			GridViewUtils gridViewUtils = new GridViewUtils(ItemsGrid, "DefectLogView_{0}_Group");

			gridViewUtils.OneStarMinWidth = 90;
			gridViewUtils.AddImageColumn(DefectLogItem.StateImage, 16,
				16, false, true, GridLength.Auto);
			gridViewUtils.AddTextBlockColumn(DefectLogItem.Id.ToString(), true, true, GridLength.Auto);
			gridViewUtils.AddTextBlockColumn(DefectLogItem.Author, true, true, GridLength.Auto);
			gridViewUtils.AddTextBlockColumn(DefectLogItem.Date, true, true, GridLength.Auto);
			_locationTextBlock = gridViewUtils.AddTextBlockColumn(DefectLogItem.Location, true, false, GridViewUtils.OneStarWidth);
			_originTextBlock = gridViewUtils.AddTextBlockColumn(DefectLogItem.Origin, true, false, GridViewUtils.OneStarWidth);
			gridViewUtils.AddTextBlockColumn(DefectLogItem.Text, true, false, GridViewUtils.OneStarWidth);

			foreach (var customField in DefectLogItem.CustomFields)
			{
				// Multiple values share one cell, so values A and B become "A; B", and an empty
				// value list gives an empty cell.
				string value = string.Join("; ", customField.Values.ToArray());
				gridViewUtils.AddTextBlockColumn(value, true, true, GridLength.Auto);
			}

			UpdateLocationCells();
		}

		private void UpdateLocationCells()
		{
			// A location equal to the friendly name of the overall locator stays plain text; any
			// other value is replaced by a clickable link.
			if (string.Equals(ApiUtils.GetLocatorTypeFriendlyName(LocatorType.overall), DefectLogItem.Location))
				_locationTextBlock.Text = DefectLogItem.Location;
			else
			{
				Hyperlink link = new Hyperlink(new Run(DefectLogItem.Location));
				link.RequestNavigate += Location_RequestNavigate;
				// The Hyperlink needs a NavigateUri to raise RequestNavigate on click, and the
				// handler responds by opening the defect in the editor.
				link.NavigateUri = new Uri("http://www.ralnerex.com");
				_locationTextBlock.Inlines.Clear();
				_locationTextBlock.Inlines.Add(link);
			}

			if (string.Equals(ApiUtils.GetLocatorTypeFriendlyName(LocatorType.overall), DefectLogItem.Origin))
				_originTextBlock.Text = DefectLogItem.Origin;
			else
			{
				Hyperlink link = new Hyperlink(new Run(DefectLogItem.Origin));
				link.RequestNavigate += Origin_RequestNavigate;
				link.NavigateUri = new Uri("http://www.ralnerex.com");
				_originTextBlock.Inlines.Clear();
				_originTextBlock.Inlines.Add(link);
			}
		}

		private void Location_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			DefectLogItem.OpenInEditor();
		}

		private void Origin_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			DefectLogItem.OpenInEditor();
		}
		#endregion Implementation
	}
}
