/*
 * Shows a custom field read-only: the title as a label and its values joined with "; ", e.g.
 * ["a","b"] as "a; b", in the CustomFieldValue text block, which is also exposed as control.
 */
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for CustomFieldReadOnlyControl.xaml
    /// </summary>
    public partial class CustomFieldReadOnlyControl : BaseCustomFieldControl
    {
        public CustomFieldReadOnlyControl()
        {
            this.InitializeComponent();
        }

        protected override void UpdateControl()
        {
            string v = string.Join("; ", CustomField.Values.ToArray());

            CustomFieldValue.Text = v;
        }

        protected override void CreateControl()
        {
            CustomFieldName.Text = CustomField.title + ": ";
            control = CustomFieldValue;
        }
    }
}
