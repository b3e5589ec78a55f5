using Microsoft.VisualStudio.Shell;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// Which types of log messages are written.
    /// </summary>
    public interface ILoggerOptions : IProfileManager
    {
        bool EnableExceptions { get; set; }
        bool EnableErrors { get; set; }
        bool EnableWarnings { get; set; }
        bool EnableInformation { get; set; }
        bool EnableDebug { get; set; }
    }
}
