using System.Runtime.InteropServices;

namespace RalneRex.Collaborator
{
    /// <summary>
    /// Service type under which the package offers its IReviewSummaryWindowManager to the shell;
    /// callers ask Package.GetGlobalService for it and cast the answer to IReviewSummaryWindowManager.
    /// </summary>
    [Guid("5c3ff2a5-0a25-4a62-9c4f-4f1c70a1ab6e")]
    [ComVisible(true)]
    public interface SReviewSummaryWindowManager
    {
    }
}
