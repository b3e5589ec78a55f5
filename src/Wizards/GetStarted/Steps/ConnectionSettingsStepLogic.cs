/*
 * A Get Started step showing the Connection options page's control for the review server's
 * address, login and proxy. On Finish the typed server URL is passed to the page's Apply before
 * the page is saved; Cancel reloads the saved settings.
 */
using System;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// The review server's address, the login and the proxy, as on the Connection options page.
    /// </summary>
    internal class ConnectionSettingsStepLogic : OptionsPageStepLogic
    {
        /// <summary>
        /// Named by the welcome step as its next step, and passed as this step's Id.
        /// </summary>
        public static Guid ID = new Guid("3C5E8B21-7D4F-4A96-B0E2-91F6A3D5C847");

        /// <summary>
        /// The step after this one is the environment settings.
        /// </summary>
        public ConnectionSettingsStepLogic()
            : base(new WizardStepData
            {
                Caption = Resources.c_step_caption_ConnectionSettings,
                Description = Resources.c_step_description_ConnectionSettings,
                HelpUrl = Resources.c_step_helpurl_ConnectionSettings,
                Id = ID,
                WizardId = Guid.Empty
            }, EnvironmentSettingsStepLogic.ID)
        {
        }

        /// <summary>
        /// Fetched from the package on each use, so the window, Apply and the base's save and
        /// reload all work on the one page the package holds.
        /// </summary>
        private OptionsConnectionPage ConnectionPage
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsConnectionPage>(); }
        }

        protected override DialogPage Page
        {
            get { return ConnectionPage; }
        }

        protected override System.Windows.Forms.Control CreatePageWindow()
        {
            // The page is set before Initialize, which reads the page.
            var window = new OptionsConnectionPageWindow();
            window.ConnectionPage = ConnectionPage;
            window.Initialize();
            return window;
        }

        /// <summary>
        /// The typed server URL reaches the session as the page's OK does.
        /// </summary>
        protected override void ApplyPage(System.Windows.Forms.Control pageWindow)
        {
            // The cast holds because the base passes back the control from CreatePageWindow.
            ConnectionPage.Apply(((OptionsConnectionPageWindow)pageWindow).GetServerURL());
        }
    }
}
