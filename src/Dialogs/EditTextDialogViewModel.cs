/*
 * Bindable holder for an edit-text dialog's title, the text being edited and a description of the
 * field; each setter goes through Prism's SetProperty, which raises a change notification when the
 * value changes.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace RalneRex.Collaborator.Dialogs
{
	internal class EditTextDialogViewModel : BindableBase
	{
		string _text;
		string _dialogTitle;
		string _textFieldDescription;

		public string DialogTitle
		{
			get { return _dialogTitle; }
			set { SetProperty(ref _dialogTitle, value); }
		}

		public string Text
		{
			get { return _text; }
			set { SetProperty(ref _text, value); }
		}

		public string TextFieldDescription
		{
			get { return _textFieldDescription; }
			set { SetProperty(ref _textFieldDescription, value); }
		}
	}
}
