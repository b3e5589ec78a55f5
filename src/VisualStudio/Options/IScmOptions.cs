/*
 * SCM settings profile with one switch for using the open solution's path.
 */
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    public interface IScmOptions : IProfileManager
    {
        bool UseOpenSolutionPath { get; set; }
    }
}
