/*
 * Hosts the review explorer in a tool window. The constructor sets the caption and icon and
 * creates the view and its view model. It gives the model the data model that the summary window
 * manager returns for argument 0, then binds the view to the model.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;

using RalneRex.Collaborator.VisualStudio;

namespace RalneRex.Collaborator.ReviewExplorer {
	[Guid("d20150bf-e901-4f2a-a9d0-85e64b707be5")]
	public class ReviewExplorerWindow : ToolWindowPane {
		public ReviewExplorerWindow() : base(null) {
			Caption = Resources.ToolWindowTitle;
			this.BitmapResourceID = 401;
			this.BitmapIndex = 1;

			ReviewExplorerView view = new ReviewExplorerView();
			ReviewExplorerViewModel model = new ReviewExplorerViewModel();
			IReviewSummaryWindowManager windowManager =
							Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager;
			model.DataModel = windowManager.GetReviewDataModel(0);
			view.DataContext = model;

			Content = view;
		}
	}
}
