/*
 * Environment settings profile: client executable path, cache folder, and whether getting started
 * has been completed.
 */
using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    public interface IEnvironmentOptions : IProfileManager
    {
        string ClientCcollabFullPath { get; set; }
        string CacheInformationDirectory { get; set; }
        bool IsGetStartedCompleted { get; set; }
    }
}
