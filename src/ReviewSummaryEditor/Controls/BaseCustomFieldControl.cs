/*
 * Gives custom-field controls a shared CustomField dependency property whose change runs one
 * refresh path. That path builds the inner control lazily through CreateControl, then fills it
 * through UpdateControl. Subclasses own the control field, and one that leaves it null after
 * CreateControl is never asked to update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
	public abstract class BaseCustomFieldControl : UserControl
	{
		protected UIElement control = null;

		public CustomFieldDescription CustomField
		{
			get { return (CustomFieldDescription)GetValue(CustomFieldProperty); }
			set
			{
				SetValue(CustomFieldProperty, value);
				// SetValue already runs the callback when the value differs; this explicit call
				// also refreshes when the same description is assigned again.
				OnCustomFieldChanged(this, new DependencyPropertyChangedEventArgs(CustomFieldProperty, value, value));
			}
		}

		public static readonly DependencyProperty CustomFieldProperty
			= DependencyProperty.Register("CustomField", typeof (CustomFieldDescription), typeof (BaseCustomFieldControl), new PropertyMetadata(null, OnCustomFieldChanged));

		private static void OnCustomFieldChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			ILogger logger = new Logger(obj.GetType());
			BaseCustomFieldControl view = obj as BaseCustomFieldControl;

			try
			{
				view.Update();
			}
			catch (Exception ex)
			{
				logger.LogException(ex);
			}
		}

		protected abstract void UpdateControl();
		protected abstract void CreateControl();

		private void Update()
		{
			if (control == null)
				CreateControl();
			if (control == null)
				return; // If still null, don't even try to update

			UpdateControl();
		}
	}
}
