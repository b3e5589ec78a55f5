/*
 * Modal code-behind that collects a comment, lets the chat view model in DataContext check and
 * create it, then closes with a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.Dialogs
{
	public partial class AddCommentDialog : IDisposable
	{
		public string Comment { get; protected set; }

		public AddCommentDialog()
		{
			this.InitializeComponent();
			CommentText.Focus();
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Owner = Application.Current.MainWindow;
		}

		public void Dispose()
		{
			IDisposable viewModel = DataContext as IDisposable;
			if(viewModel != null)
			{
				viewModel.Dispose();
			}
		}

		#region UI message handlers

		void AddCommentButton_Click(object sender, RoutedEventArgs e)
		{
			var viewModel = DataContext as IChatViewModel;
			// Expects DataContext to implement IChatViewModel; when the view model rejects the
			// text, the dialog stays open.
			if(viewModel.CanCreateComment(CommentText.Text, true))
			{
				Comment = CommentText.Text;
				viewModel.CreateComment(Comment);
				DialogResult = true;
			}
		}
		#endregion
	}
}
