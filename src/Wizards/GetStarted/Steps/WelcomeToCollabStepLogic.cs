/*
 * The first Get Started step: it shows a greeting view and leads only to the connection settings.
 * It keeps no settings and never offers Finish on its own page.
 */
using System;
using System.Windows;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// The greeting shown on the first launch only; it leads to the connection settings.
    /// </summary>
    internal class WelcomeToCollabStepLogic : GetStartedWizardBaseStep
    {
        /// <summary>
        /// Passed as the step's Id, so IsStepId matches it.
        /// </summary>
        public static Guid ID = new Guid("5F0A9C3D-E2B4-4D71-A6C8-7B1E9F2D4A50");

        private static readonly string STEP_CAPTION = "Welcome";
        private static readonly string STEP_DESCRIPTION = "Set up the connection to the review server and your source control.";

        public WelcomeToCollabStepLogic()
            : base(new WizardStepData
            {
                Caption = STEP_CAPTION,
                Description = STEP_DESCRIPTION,
                HelpUrl = "",
                Id = ID,
                WizardId = Guid.Empty
            })
        {
        }

        protected override FrameworkElement CreateStepView()
        {
            // A fresh view on each call; it carries no state from the step.
            return new WelcomeToCollabStepView();
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            // Only its own id leads on, to the connection settings; other ids get Guid.Empty.
            return IsStepId(currentStepId) ? ConnectionSettingsStepLogic.ID : Guid.Empty;
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            // Finish stays hidden while the greeting is shown; for other ids the base decides.
            return !IsStepId(currentStepId) && base.IsFinishVisible(currentStepId);
        }
    }
}
