/*
 * Shows one error message in txtError. Setting Error, either through the property or the
 * dependency-property system, copies the new string into the text block, and any exception raised
 * while doing so is logged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ErrorLogItemControl.xaml
    /// </summary>
	public partial class ErrorLogItemControl : UserControl
	{
        public ErrorLogItemControl()
		{
			this.InitializeComponent();
		}

        public string Error
        {
            // The setter calls the change callback itself, so the text is refreshed even when the
            // same string is set again; WPF would skip the callback then.
            set
            {
                SetValue(ErrorProperty, value);
                OnErrorChanged(this, new DependencyPropertyChangedEventArgs(ErrorProperty, value, value));
            }

            get
            {
                return (string)GetValue(ErrorProperty);
            }
        }

        private void UpdateError(string error)
        {
            this.txtError.Text = error;
        }

        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register("Error", typeof(string), typeof(ErrorLogItemControl),
                                        new PropertyMetadata(null, OnErrorChanged));

        /// <summary>
        /// Casts the new value to string and shows it. Exceptions are logged rather than thrown.
        /// </summary>
        private static void OnErrorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger logger = new Logger(obj.GetType());
            var control = obj as ErrorLogItemControl;
            try
            {
                var key = (string) args.NewValue;
                control.UpdateError(key);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
            }
        }
    }
}
