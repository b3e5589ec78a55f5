/*
 * Supplies the Get Started wizard's steps (welcome, connection, environment and SCM settings) in
 * that order. It picks the step to start from using the first-launch flag in the wizard data.
 */
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.GetStarted.Steps;

namespace RalneRex.Collaborator.Wizards.GetStarted
{
    internal class GetStartedStepProvider : BaseWizardStepProvider
    {
        public GetStartedStepProvider(IWizardController wizardController, IWizardData wizardData)
            : base(wizardController, wizardData)
        {

        }
        
        /// <summary>
        /// The order of the AddStep calls sets the step sequence. The welcome step is always added,
        /// and StartStepId decides whether the wizard begins there.
        /// </summary>
        public override void CreateSteps()
        {
            AddStep(new WelcomeToCollabStepLogic());
            AddStep(new ConnectionSettingsStepLogic());
            AddStep(new EnvironmentSettingsStepLogic());
            AddStep(new ScmSettingsStepLogic());
        }
        
        protected override System.Guid StartStepId
        {
            get
            {
                // Casts the wizard data to IGetStartedWizardData, which RunGetStartedWizard
                // supplies as a GetStartedWizardData.
                if (((IGetStartedWizardData)WizardData).IsFirstLaunch)
                {
                    //Welcome page is displayed only on first launch
                    return WelcomeToCollabStepLogic.ID;
                }

                //If not first launch start from the connection page
                return ConnectionSettingsStepLogic.ID;
            }
        }
    }
}
