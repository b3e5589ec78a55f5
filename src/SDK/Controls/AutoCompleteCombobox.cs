using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace RalneRex.Collaborator.SDK.Controls
{
	/// <summary>
	/// Represents a ComboBox on a WPF Window, to which you can bind a list of string values.
	/// </summary>
	public class AutoCompleteCombobox : ComboBox
	{
		/// <summary>
		/// Initializes a new instance of the AutoCompleteCombobox class.
		/// </summary>
		public AutoCompleteCombobox()
			: base()
		{
			IsEditable = true;
			// Turned off so typing only filters the list and the control's own text search never
			// replaces the typed text.
			IsTextSearchEnabled = false;
		}

		/// <summary>
		/// Gets the combo box's editable text box part.
		/// </summary>
		protected TextBox EditableTextBox
		{
			get
			{
				return GetTemplateChild("PART_EditableTextBox") as TextBox;
			}
		}

		/// <summary>
		/// Called when the value of the ItemsSource property changes.
		/// </summary>
		/// <param name="oldValue">The old value of the ItemsSource property.</param>
		/// <param name="newValue">The new value of the ItemsSource property.</param>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (newValue != null)
			{
				ICollectionView view = CollectionViewSource.GetDefaultView(newValue);
				// Delegate combination adds this control's predicate to any filter already on the
				// collection's shared default view. The old view gets it removed.
				view.Filter = view.Filter + new Predicate<object>(FilterPredicate);
			}
			if (oldValue != null)
			{
				ICollectionView view = CollectionViewSource.GetDefaultView(oldValue);
				view.Filter = view.Filter - new Predicate<object>(FilterPredicate);
			}
			base.OnItemsSourceChanged(oldValue, newValue);
		}

		/// <summary>
		/// Called before the KeyDown event occurs.
		/// </summary>
		/// <param name="e">Information about the key press.</param>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Tab || e.Key == Key.Return)
			{
				// Return is marked handled only while the list is open. Tab, and Return on a
				// closed list, pass on.
				e.Handled = (IsDropDownOpen && e.Key == Key.Return);
				IsDropDownOpen = false;
			}
			else if (e.Key == Key.Escape)
			{
				if (IsDropDownOpen)
				{
					e.Handled = true;
					IsDropDownOpen = false;
					// Escape discards the highlighted item and restores the text as it was after
					// the last typed key.
					SelectedIndex = -1;
					Text = _currentFilter;
				}
			}
			else
			{
				if (e.Key == Key.Down)
				{
					IsDropDownOpen = true;
				}
				base.OnPreviewKeyDown(e);
			}
			// Recorded before the key takes effect, so OnKeyUp can tell whether the key changed
			// the text.
			_oldFilter = Text;
		}

		/// <summary>
		/// Called when a key is released.
		/// </summary>
		/// <param name="e">Information about the key press.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Arrow keys move through the list and must not refilter it.
			if (e.Key != Key.Up && e.Key != Key.Down)
			{
				if (e.Key == Key.Tab || e.Key == Key.Return)
				{
					// The drop-down is already closed here, so the refresh lets every item through
					// again.
					ClearFilter();
					return;
				}
				else
				{
					if (Text != _oldFilter)
					{
						int caretIndex = EditableTextBox.SelectionStart;
						// Must be set before RefreshFilter, or the predicate passes every item.
						_forciblyOpened = true;
						string tempText = Text;
						// Clear the selection before setting the Text; a selected list item would otherwise replace the typed text.
						SelectedIndex = -1;
						Text = tempText;
						RefreshFilter();
						IsDropDownOpen = true;
						// Setting Text moves the caret, so the caret position saved earlier is put
						// back.
						EditableTextBox.SelectionStart = caretIndex;
					}
				}
				base.OnKeyUp(e);
				_currentFilter = Text;
			}

		}

		/// <summary>
		/// Called when the drop down is opened.
		/// </summary>
		/// <param name="e">Information about the event.</param>
		protected override void OnDropDownOpened(System.EventArgs e)
		{
			base.OnDropDownOpened(e);
		}

		/// <summary>
		/// Called when the drop down is closed.
		/// </summary>
		/// <param name="e">Information about the event.</param>
		protected override void OnDropDownClosed(System.EventArgs e)
		{
			_forciblyOpened = false;
			base.OnDropDownClosed(e);
		}

		private void RefreshFilter()
		{
			if (ItemsSource != null)
			{
				ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
				view.Refresh();
			}
		}

		private void ClearFilter()
		{
			_currentFilter = string.Empty;
			RefreshFilter();
		}

		private bool FilterPredicate(object value)
		{
			// Only the last delegate's result reaches the view, so other filters are applied here.
			if (!PassesOtherFilters(value))
			{
				return false;
			}
			// The list is filtered only while it was opened by typing. Opening it another way
			// shows all items.
			if (!_forciblyOpened)
			{
				return true;
			}
			if (value == null)
			{
				return false;
			}
			if (Text.Length == 0)
			{
				return true;
			}
			// Case-insensitive substring match. For example, "rev" matches "Code Review".
			return value.ToString().ToLower().Contains(Text.ToLower());
		}

		private bool PassesOtherFilters(object value)
		{
			ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
			if (view == null || view.Filter == null)
			{
				return true;
			}
			foreach (Predicate<object> filter in view.Filter.GetInvocationList())
			{
				if (!(filter.Target is AutoCompleteCombobox) && !filter(value))
				{
					return false;
				}
			}
			return true;
		}

		private bool _forciblyOpened;
		private string _oldFilter = string.Empty;
		private string _currentFilter = string.Empty;

	}
}
