/*
 * Wizard data carrying only the first-launch flag, fixed at construction and read when the start
 * step is chosen.
 */
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.GetStarted
{
    internal class GetStartedWizardData : BaseWizardData, IGetStartedWizardData
    {
        public GetStartedWizardData(bool isFirstLaunch)
        {
            IsFirstLaunch = isFirstLaunch;
        }

        public bool IsFirstLaunch { get; private set; }
    }
}
