using System;
using System.Windows;

namespace RalneRex.Collaborator.Dialogs
{
	/// <summary>
	/// Asks which parts of a review a CopyReviewDialogViewModel copies; Copy closes it with a true
	/// result and the caller makes the copy.
	/// </summary>
	public partial class CopyReviewDialogView : IDisposable
	{
		public CopyReviewDialogView()
		{
			this.InitializeComponent();
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

		public void Dispose()
		{
			IDisposable viewModel = DataContext as IDisposable;
			if(viewModel != null)
			{
				viewModel.Dispose();
			}
		}

		void CopyButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
