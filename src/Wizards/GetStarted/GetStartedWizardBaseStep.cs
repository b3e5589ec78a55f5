/*
 * Base for Get Started wizard steps. It exposes the shared wizard data typed as
 * IGetStartedWizardData, or null when the data has another type.
 */
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.GetStarted
{
    internal abstract class GetStartedWizardBaseStep : BaseWizardStep
    {
        public GetStartedWizardBaseStep(WizardStepData wizardStepData) 
            : base(wizardStepData) 
        { }

        public IGetStartedWizardData GetStartedWizardData
        {
            get { return WizardData as IGetStartedWizardData; }
        }
    }
}
