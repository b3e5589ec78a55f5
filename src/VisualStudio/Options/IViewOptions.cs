using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// How the code-editor margin and the developer panel look.
    /// </summary>
    public interface IViewOptions : IProfileManager
    {
        bool EnableModernStyle { get; set; }
        bool ShowFullPath { get; set; }
        bool SkipEmptyFiles { get; set; }
    }
}
