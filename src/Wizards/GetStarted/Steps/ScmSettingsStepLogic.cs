/*
 * A Get Started step showing the SCM options page's control, for the default configuration and the
 * use of the solution's folder. Its next step id is Guid.Empty, so the base shows Finish here and
 * ends the wizard; Finish saves the page and Cancel reloads it.
 */
using System;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options.Scm;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// The default SCM configuration and the use of the solution's folder, as on the SCM options
    /// page; the last step of the wizard.
    /// </summary>
    internal class ScmSettingsStepLogic : OptionsPageStepLogic
    {
        /// <summary>
        /// The environment step names this id as its next step.
        /// </summary>
        public static Guid ID = new Guid("D2B7F4A0-6C1E-4E35-9F87-0A3B5C6D7E28");

        /// <summary>
        /// Caption and description are literal strings here, not resources.
        /// </summary>
        private static readonly string STEP_CAPTION = "SCM Settings";
        private static readonly string STEP_DESCRIPTION = "Choose the source control configuration that materials are added from.";

        /// <summary>
        /// Guid.Empty as the next id makes this the last step, where Finish is shown.
        /// </summary>
        public ScmSettingsStepLogic()
            : base(new WizardStepData
            {
                Caption = STEP_CAPTION,
                Description = STEP_DESCRIPTION,
                HelpUrl = "",
                Id = ID,
                WizardId = Guid.Empty
            }, Guid.Empty)
        {
        }

        private OptionsScmPage ScmPage
        {
            // Taken from the package each time, so the window and the base's save and reload share
            // one page.
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsScmPage>(); }
        }

        protected override DialogPage Page
        {
            get { return ScmPage; }
        }

        protected override System.Windows.Forms.Control CreatePageWindow()
        {
            var window = new OptionsScmPageWindow();
            // The page is set before Initialize so the window can read it.
            window.OptionPage = ScmPage;
            window.Initialize();
            return window;
        }
    }
}
