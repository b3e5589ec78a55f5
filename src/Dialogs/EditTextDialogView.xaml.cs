using System;
using System.Windows;

namespace RalneRex.Collaborator.Dialogs
{
	/// <summary>
	/// Dialog that edits one text of an EditTextDialogViewModel; OK closes it with a true result.
	/// </summary>
	public partial class EditTextDialogView : IDisposable
	{
		public EditTextDialogView()
		{
			this.InitializeComponent();
			EditText.Focus();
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

		void OkButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
