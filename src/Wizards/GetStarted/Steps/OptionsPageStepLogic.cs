using System;
using System.Windows;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards.GetStarted.Steps
{
    /// <summary>
    /// A Get Started step that shows the control of an options page, editing that page's settings.
    /// Finishing the wizard saves the page, as OK in the options dialog does; cancelling it reloads
    /// the saved settings. A step never shown leaves its page alone.
    /// </summary>
    internal abstract class OptionsPageStepLogic : GetStartedWizardBaseStep
    {
        private readonly Guid _nextStepId;
        private System.Windows.Forms.Control _pageWindow;

        /// <param name="nextStepId">Guid.Empty for the last step, which then offers Finish.</param>
        protected OptionsPageStepLogic(WizardStepData wizardStepData, Guid nextStepId)
            : base(wizardStepData)
        {
            _nextStepId = nextStepId;
        }

        protected abstract DialogPage Page { get; }

        /// <summary>
        /// The options page's own control, bound to Page as the page binds it.
        /// </summary>
        protected abstract System.Windows.Forms.Control CreatePageWindow();

        /// <summary>
        /// Carries what the control holds into the page before it is saved.
        /// </summary>
        protected virtual void ApplyPage(System.Windows.Forms.Control pageWindow)
        {
        }

        protected override FrameworkElement CreateStepView()
        {
            _pageWindow = CreatePageWindow();
            var view = new OptionsPageStepView();
            view._optionsHost.Child = _pageWindow;
            return view;
        }

        public override Guid GetNextStepId(Guid currentStepId)
        {
            return IsStepId(currentStepId) ? _nextStepId : Guid.Empty;
        }

        public override bool IsFinishVisible(Guid currentStepId)
        {
            if (IsStepId(currentStepId))
            {
                return _nextStepId == Guid.Empty;
            }
            return base.IsFinishVisible(currentStepId);
        }

        public override bool Finish(Guid currentStepId)
        {
            if (_pageWindow != null)
            {
                ApplyPage(_pageWindow);
                Page.SaveSettingsToStorage();
            }
            return true;
        }

        public override void Cancel()
        {
            if (_pageWindow != null)
            {
                Page.LoadSettingsFromStorage();
            }
        }
    }
}
