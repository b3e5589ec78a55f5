using System.Windows;

namespace RalneRex.Collaborator.Dialogs
{
	/// <summary>
	/// Tells that a review was copied and lets the user choose to open the copy
	/// (CopyReviewDialogViewModel.ShouldOpenNewReview).
	/// </summary>
	public partial class ReviewCopiedDialogView
	{
		public ReviewCopiedDialogView(string message)
		{
			this.InitializeComponent();
			MessageText.Text = message;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Owner = Application.Current.MainWindow;
		}

		void OkButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
