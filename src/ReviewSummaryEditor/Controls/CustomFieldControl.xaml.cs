/*
 * Builds and keeps in sync one editor for CustomField, chosen by its customFieldType. A
 * multi-value list becomes a ListBox of CheckedListItem entries; a single-value list or Select
 * becomes a ComboBox; String and Memo become a TextBox. CreateControl builds the editor and
 * assigns it to control, so it must run before UpdateControl, which casts control and uses
 * _listBoxItems. UpdateControl pushes CustomField data into the editor only when the joined items
 * or values differ from the last snapshot. The event handlers write the user's edits back as a new
 * CustomField.Values list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for CustomFieldControl.xaml
    /// </summary>
    public partial class CustomFieldControl : BaseCustomFieldControl
    {
        private const string THEMED_TEXTBOX_BASE_URI =
            "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/ThemedTextBox.xaml";

        private const string THEMED_COMBOBOX_BASE_URI =
            "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/ThemedComboBox.xaml";
        
        private const string THEMED_LISTBOX_BASE_URI =
            "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/ThemedListBox.xaml";
        
        private const string COMMON_COLORS_BASE_URI =
            "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        /// <summary>
        /// Items and values from the previous UpdateControl, each joined with no separator, e.g.
        /// items ["a","b"] are stored as "ab". Comparing these snapshots decides whether the editor
        /// is refreshed.
        /// </summary>
        private string _oldStringContent;
        private string _oldStringValue;
        /// <summary>
        /// Backing collection for the multi-value ListBox. It is created only for MultiValueList
        /// fields, in CreateControl.
        /// </summary>
        private ObservableCollection<CheckedListItem> _listBoxItems;

        public CustomFieldControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gives false and index -1 unless the editor is a ComboBox. Otherwise index is its
        /// SelectedIndex, which is -1 when nothing is selected.
        /// </summary>
        public bool GetSelectedItemIndex(out int index)
        {
            index = -1;
            if (control == null)
            {
                return false;
            }
            if (!(control is ComboBox))
            {
                return false;
            }
            index = ((ComboBox) control).SelectedIndex;
            return true;
        }

        /// <summary>
        /// Accepts only an index from 0 to Items.Count - 1 on a ComboBox editor. It selects that
        /// item and stores its text as the field's only value.
        /// </summary>
        public bool SetSelectedItemIndex(int index)
        {
            if (control == null)
            {
                return false;
            }
            if (!(control is ComboBox))
            {
                return false;
            }
            var cb = (ComboBox) control;
            if (0 > index)
            {
                return false;
            }
            if (cb.Items.Count <= index)
            {
                return false;
            }
            cb.SelectedIndex = index;
            var values = new List<string>();
            values.Add(cb.SelectedItem.ToString());
            CustomField.Values = values;
            return true;
        }

        protected override void UpdateControl()
        {
            if (!String.IsNullOrEmpty (CustomField.ErrorMessage))
            {
                errorWidget.Visibility = Visibility.Visible;
                errorWidget.Error = CustomField.ErrorMessage;
            }
            else
            {
                errorWidget.Visibility = Visibility.Collapsed;
                errorWidget.Error = String.Empty;
            }

            var newContent = CustomField.items != null ? string.Join(String.Empty, CustomField.items.ToArray()) : null;
            var newValue = CustomField.Values != null ? string.Join(String.Empty, CustomField.Values.ToArray()) : null;

            // The snapshots are updated at once, so a later call with the same data is a no-op for
            // the editor.
            var contentChanged = !String.Equals(_oldStringContent, newContent);
            if (contentChanged)
            {
                _oldStringContent = newContent;
            }

            var valueChanged = !String.Equals(_oldStringValue, newValue);
            if (valueChanged)
            {
                _oldStringValue = newValue;
            }

            switch (CustomField.customFieldType)
            {
                case Api.Json.SystemAdmin.CustomFieldType.MultiValueList:
                {
                    var listBox = (ListBox)control;
                    
                    if (contentChanged || valueChanged)
                    {
                        // Old items are unsubscribed before clearing, so they no longer write to
                        // CustomField.Values.
                        foreach (var item in _listBoxItems)
                        {
                            item.PropertyChanged -= checkedListItem_PropertyChanged;
                        }
                        _listBoxItems.Clear();
                        foreach (string listString in CustomField.items)
                        {
                            bool isChecked;
                            if (CustomField.Values == null)
                            {
                                isChecked = false;
                            }
                            else
                            {
                                // Find returns null when no value matches, so the item is left
                                // unchecked. Example: items ["x","y","z"] with Values ["y"] check
                                // only "y".
                                isChecked =
                                    !String.IsNullOrEmpty(CustomField.Values.Find(s => s.Equals(listString)));
                            }
                            // The constructor sets IsChecked without raising PropertyChanged, and
                            // the handler is attached afterwards, so rebuilding never writes back
                            // to Values.
                            var clItem = new CheckedListItem(listString, isChecked);
                            clItem.PropertyChanged += checkedListItem_PropertyChanged;
                            _listBoxItems.Add(clItem);
                        }
                    }

                    break;
                }
                case Api.Json.SystemAdmin.CustomFieldType.SingleValueList:
                case Api.Json.SystemAdmin.CustomFieldType.Select:
                {
                    var comboBox = (ComboBox)control;

                    // Items are reloaded only when the option list changed; the selection is set
                    // separately, and only when the values changed.
                    if (contentChanged)
                    {
                        comboBox.Items.Clear();
                        foreach (string listString in CustomField.items)
                        {
                            comboBox.Items.Add(listString);
                        }
                    }

                    if (valueChanged)
                    {
                        // newValue is the joined Values, so for a single value such as ["High"] it
                        // is "High", which is matched against the items.
                        comboBox.SelectedValue = newValue;
                    }

                    break;
                }
                case Api.Json.SystemAdmin.CustomFieldType.String:
                case Api.Json.SystemAdmin.CustomFieldType.Memo:
                {
                    var textBox = (TextBox)control;

                    // Text is written only on a value change, so unrelated updates do not
                    // overwrite what the user is typing.
                    if (valueChanged)
                    {
                        textBox.Text = newValue;
                    }
                    
                    break;
                }
            }

            control.IsEnabled = CustomField.IsEnabled;
        }

        /// <summary>
        /// Any property change on any item rebuilds Values from all checked items, in list order.
        /// </summary>
        private void checkedListItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var l = new List<string>();
            foreach (var item in _listBoxItems)
            {
                if (item.IsChecked)
                {
                    l.Add(item.Value);
                }
            }
            CustomField.Values = l;
        }

        protected override void CreateControl()
        {
            // The four theme dictionaries are loaded on each call. ForegroundBrush from the common
            // colors is applied to the ComboBox.
            var resDict = new ResourceDictionary { Source = new Uri(THEMED_TEXTBOX_BASE_URI, UriKind.RelativeOrAbsolute) };
            var resDict2 = new ResourceDictionary { Source = new Uri(THEMED_COMBOBOX_BASE_URI, UriKind.RelativeOrAbsolute) };
            var resDict3 = new ResourceDictionary { Source = new Uri(THEMED_LISTBOX_BASE_URI, UriKind.RelativeOrAbsolute) };
            var resDict4 = new ResourceDictionary { Source = new Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute) };
            var color = resDict4["ForegroundBrush"];

            switch (CustomField.customFieldType)
            {
                case RalneRex.Collaborator.Api.Json.SystemAdmin.CustomFieldType.MultiValueList:
                {
                    _listBoxItems = new ObservableCollection<CheckedListItem>();
                    var listBox = new ListBox
                    {
                        ItemTemplate = FindResource("CheckListBoxDataTemplate") as DataTemplate,
                        ItemsSource = _listBoxItems,
                        Style = resDict3["ThemedListBox"] as Style,
                        MinHeight= 95,
                        MinWidth = 120
                    };
                    
                    control = listBox;

                    var ignoreMouseWheelBehavior = new IgnoreMouseWheelBehavior();
                    Interaction.GetBehaviors(listBox).Add(ignoreMouseWheelBehavior);
                    break;
                }
                case RalneRex.Collaborator.Api.Json.SystemAdmin.CustomFieldType.SingleValueList:
                case RalneRex.Collaborator.Api.Json.SystemAdmin.CustomFieldType.Select:
                {
                    var comboBox = new ComboBox
                    {
                        Style = resDict2["ThemedComboBoxStyle"] as Style,
                        Foreground = color as Brush
                    };
                    // The selection is written back when the drop-down closes, not on each
                    // selection change.
                    comboBox.DropDownClosed += comboBox_DropDownClosed;
                    control = comboBox;
                    break;
                }
                case RalneRex.Collaborator.Api.Json.SystemAdmin.CustomFieldType.String:
                {
                    var textBox = new TextBox
                    {
                        Style = resDict["ThemedTextBoxStyle"] as Style
                    };
                    textBox.LostFocus += textBox_LostFocus;
                    control = textBox;
                    break;
                }
                case RalneRex.Collaborator.Api.Json.SystemAdmin.CustomFieldType.Memo:
                {
                    var textBox = new TextBox
                    {
                        TextWrapping = TextWrapping.Wrap,
                        AcceptsReturn = true,
                        VerticalAlignment = VerticalAlignment.Center,
                        MinHeight = 74,
                        Style = resDict["ThemedTextBoxStyle"] as Style
                    };
                    textBox.LostFocus += memo_LostFocus;
                    control = textBox;
                    break;
                }
            }

            // Only a non-null editor is added to the panel and given the field's enabled state.
            if (control != null)
            {
                panValueControl.VerticalAlignment = VerticalAlignment.Center;
                panValueControl.Children.Add(control);
                control.IsEnabled = CustomField.IsEnabled;
            }

            labCustomFieldName.Text = CustomField.title + ": ";
            // The description label is collapsed when the description is null, empty or
            // whitespace.
            if (!String.IsNullOrWhiteSpace(CustomField.description))
            {
                labCustomFieldDescription.Text = CustomField.description;
            }
            else
            {
                labCustomFieldDescription.Visibility = Visibility.Collapsed;
            }
        }

        private void comboBox_DropDownClosed(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            var l = new List<string>();
            // With no selection, Values becomes an empty list instead of keeping the old value.
            if (cb.SelectedItem != null)
            {
                l.Add(cb.SelectedItem.ToString());
            }
            CustomField.Values = l;
        }

        private void memo_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            var l = new List<string>();
            // Line breaks are stored as "\n", e.g. "a\r\nb" becomes "a\nb".
            var actual = textBox.Text.Replace("\r\n", "\n");
            l.Add(actual);
            CustomField.Values = l;
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            var l = new List<string>();
            // The whole text, even an empty string, becomes the field's only value.
            l.Add(textBox.Text);
            CustomField.Values = l;
        }
    }

    /// <summary>
    /// Bindable list entry for the multi-value ListBox. Both setters raise PropertyChanged on every
    /// set, even when the value is unchanged. The constructors set the fields without raising it.
    /// </summary>
    public class CheckedListItem : INotifyPropertyChanged
    {
        private bool _isChecked;
        private string _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public CheckedListItem()
        {
        }

        public CheckedListItem(string value, bool isChecked = false)
        {
            _value = value;
            _isChecked = isChecked;
        }

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }
    }
}
