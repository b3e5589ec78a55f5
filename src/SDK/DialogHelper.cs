/*
 * Static helpers that show a text-editing dialog or a message box. Each one is owned by the given
 * window when that window is active, and by the application's main window otherwise.
 */
using System.Windows;
using RalneRex.Collaborator.Dialogs;

namespace RalneRex.Collaborator.SDK {
	public static class DialogHelper {
		public static bool ShowEditTextDialog(string title, string textLabel,
		                                    string inText, out string outText,
		                                    Window owner = null) {
			outText = string.Empty;
			// The edited text comes back only when ShowDialog returns true. Cancelling or closing
			// leaves outText as an empty string and returns false.
			using(EditTextDialogView dialogBox = new EditTextDialogView()) {
				
				var model = new EditTextDialogViewModel();
				model.DialogTitle = title;
				model.TextFieldDescription = textLabel;
				model.Text = inText;
				dialogBox.DataContext = model;
				dialogBox.Owner = owner != null &&
				                  owner.IsActive ? owner : Application.Current.MainWindow;
				bool? dialogResult = dialogBox.ShowDialog();
				if(dialogResult == true) {
					outText = model.Text;
					return true;
				}
			}
			return false;
		}
		
		public static void ShowError(string error, Window owner = null) {
			MessageBox.Show(owner != null && owner.IsActive ? owner : Application.Current.MainWindow,
			                error, Resources.c_title_Generic, MessageBoxButton.OK, MessageBoxImage.Error);
		}

		public static void ShowMessage(string message, Window owner = null) {
			MessageBox.Show(owner != null && owner.IsActive ? owner : Application.Current.MainWindow,
			                message, Resources.c_title_Generic, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		public static void ShowWarning(string warning, Window owner = null) {
			MessageBox.Show(owner != null && owner.IsActive ? owner : Application.Current.MainWindow,
			                warning, Resources.c_title_Generic, MessageBoxButton.OK, MessageBoxImage.Warning);
		}
		
		public static bool ShowYesNoQuestionDialog(string question, Window owner = null) {
			MessageBoxResult result = MessageBox.Show(owner != null && owner.IsActive ? owner : Application.Current.MainWindow,
			                question, Resources.c_title_Generic, MessageBoxButton.YesNo, MessageBoxImage.Information);
			// Only a Yes answer returns true; No, or closing the box, gives false.
			return result == MessageBoxResult.Yes;
		}
	}
}
