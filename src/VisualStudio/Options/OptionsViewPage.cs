using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// View settings page, shown as a property grid. The code-editor margin reads the style when it
    /// is built; the developer panel takes the other two when it starts and on every apply.
    /// </summary>
    [Guid("0E4C3AF4-7A52-4C54-9E5B-3D0B2E6F1A47")]
    public class OptionsViewPage : DialogPage, IViewOptions, IProfileManager
    {
        private const string ViewCategory = "View";

        [Category(ViewCategory)]
        [DisplayName("Modern style")]
        [Description("Indicates whether the code editor margin shows conversations in the modern style")]
        [DefaultValue(true)]
        public bool EnableModernStyle { get; set; } = true;

        [Category(ViewCategory)]
        [DisplayName("Show full path")]
        [Description("Indicates whether the developer panel shows full file paths instead of file names")]
        [DefaultValue(false)]
        public bool ShowFullPath { get; set; }

        [Category(ViewCategory)]
        [DisplayName("Skip empty files")]
        [Description("Indicates whether the developer panel leaves out files without comments and defects")]
        [DefaultValue(false)]
        public bool SkipEmptyFiles { get; set; }

        protected override void OnApply(PageApplyEventArgs e)
        {
            base.OnApply(e);
            var developerPanel = CollaboratorPackage.Instance.FindToolWindow(typeof(DeveloperPanelWindow), 0, false)
                as DeveloperPanelWindow;
            if (developerPanel != null)
            {
                developerPanel.SetShowFullPathProperty(ShowFullPath);
                developerPanel.SetSkipEmptyFilesProperty(SkipEmptyFiles);
            }
        }
    }
}
