/*
 * A Get Started step showing the Environment options page's control for the command-line client's
 * path and the cache folder. It adds no ApplyPage step, so Finish only saves the page.
 */
using System;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// The command-line client's path and the cache folder, as on the Environment options page.
    /// </summary>
    internal class EnvironmentSettingsStepLogic : OptionsPageStepLogic
    {
        /// <summary>
        /// The connection step names this id as its next step.
        /// </summary>
        public static Guid ID = new Guid("A94D2E67-15B3-4F8C-8E0A-6B7C4D9F2E13");

        /// <summary>
        /// The step after this one is the SCM settings.
        /// </summary>
        public EnvironmentSettingsStepLogic()
            : base(new WizardStepData
            {
                Caption = Resources.c_step_caption_EnvironmentSettings,
                Description = Resources.c_step_description_EnvironmentSettings,
                HelpUrl = Resources.c_step_helpurl_EnvironmentSettings,
                Id = ID,
                WizardId = Guid.Empty
            }, ScmSettingsStepLogic.ID)
        {
        }

        private OptionsEnvironmentPage EnvironmentPage
        {
            // Taken from the package each time, so the window and the base's save and reload share
            // one page.
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsEnvironmentPage>(); }
        }

        protected override DialogPage Page
        {
            get { return EnvironmentPage; }
        }

        protected override System.Windows.Forms.Control CreatePageWindow()
        {
            // Bound to the page; unlike the other steps, no Initialize call follows.
            var window = new OptionsEnvironmentPageWindow();
            window.EnvironmentPage = EnvironmentPage;
            return window;
        }
    }
}
