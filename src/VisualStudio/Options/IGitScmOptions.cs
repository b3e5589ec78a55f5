/*
 * Git settings profile holding a single commit-verifier switch.
 */
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    public interface IGitScmOptions : IProfileManager
    {
        bool UseCommitVerifier { get; set; }
    }
}
