/*
 * Shows one review row in the explorer list. Each time the Item dependency property is set,
 * OnItemChanged calls Update, which picks an arrow icon for the status image from the item's role
 * and whether it needs user action. Update runs inside a try block, so a failure is logged instead
 * of escaping the property setter. A click on the review name link opens that review's editor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.ReviewExplorer.Controls {
	public partial class ReviewExplorerItemControl : UserControl {
		public ReviewExplorerItemControl() {
			InitializeComponent();
		}

		#region Item dependency property
		public static readonly DependencyProperty ItemProperty =
			DependencyProperty.Register("Item", typeof(ReviewExplorerItem), typeof(ReviewExplorerItemControl),
										new PropertyMetadata(null, OnItemChanged));

		public ReviewExplorerItem Item {
			get { return (ReviewExplorerItem)GetValue(ItemProperty); }
			set {
				// SetValue does not raise the registered callback when the new value equals the
				// current one, so the explicit call after it makes the icon refresh in that case
				// too.
				SetValue(ItemProperty, value);
				/* Explicitly notify property that has been changed */
				OnItemChanged(this, new DependencyPropertyChangedEventArgs(ItemProperty, value, value));
			}
		}

		private static void OnItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
			ILogger log = new Logger(obj.GetType());
			// The cast gives null if the sender is some other type; the exception Update then
			// throws is caught and logged below.
			ReviewExplorerItemControl owner = obj as ReviewExplorerItemControl;
			try {
				owner.Update();
			} catch(Exception e) {
				log.LogException(e);
			}
		}
		#endregion

		private const string IMG_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;" + "component/Resources/Explorer/";

		private void UpdateStatusImage() {
			// With blank role text the image is left as it was. The Author role gets an up arrow
			// and any other role a down arrow, and the _action variant is used when the item needs
			// action; for example, author plus action gives IMG_BASE_URI +
			// icon_arrow_up_action.png.
			if(!string.IsNullOrWhiteSpace(Item.MyRole)) {
				Role role = ApiUtils.GetRole(Item.MyRole);
				String uri = IMG_BASE_URI;
				if(role == Role.Author) {
					uri += Item.NeedUserAction ? "icon_arrow_up_action.png" : "icon_arrow_up.png";
				} else {
					uri += Item.NeedUserAction ? "icon_arrow_down_action.png" : "icon_arrow_down.png";
				}
				Uri resourceUri = new Uri(uri);
				StatusImage.Source = new BitmapImage(resourceUri);
			}
		}

		private void Update() {
			UpdateStatusImage();
		}
		private void ReviewName_RequestNavigate(object sender, RequestNavigateEventArgs e) {
			// Marking the event handled stops the hyperlink's own navigation, and the review is
			// opened in the editor instead.
			e.Handled = true;
			Item.OpenReview();
		}
	}
}
