/*
 * TFS settings profile with one switch for showing only the current user's data.
 */
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    public interface ITfsScmOptions : IProfileManager
    {
        bool ShowOnlyCurrentUserData { get; set; }
    }
}
