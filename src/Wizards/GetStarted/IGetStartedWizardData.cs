using RalneRex.Collaborator.SDK.Wizard;
using System;

namespace RalneRex.Collaborator.Wizards.GetStarted
{
    /// <summary>
    /// Holds the data that the Get Started Wizard use to send the workflow of pages
    /// </summary>
    internal interface IGetStartedWizardData : IWizardData, IDisposable
    {
        /// <summary>
        /// Get-only, so wizard pages can read whether this is the first launch but cannot change
        /// it.
        /// </summary>
        bool IsFirstLaunch { get; }
    }
}
