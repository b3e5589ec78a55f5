/*
 * Base class for one wizard page. It exposes the step id, caption, description and help link from
 * a WizardStepData, and builds its view only on first use. Its defaults for the provider's
 * navigation questions are permissive: data valid, Next and Finish shown, no following step.
 * WizardData and WizardController are assigned from outside; BaseWizardStepProvider.AddStep sets
 * both before calling Initialize. The message helpers use the controller's window as owner when a
 * controller is set.
 */
using System;
using System.Windows;

namespace RalneRex.Collaborator.SDK.Wizard
{
    public abstract class BaseWizardStep: BaseViewModel, IWizardStep, IWizardStepLogic
    {
        #region Constructors
        public BaseWizardStep(WizardStepData stepData)
        {
            _stepData = stepData;
        }
        #endregion

        #region Implementation Details

        /// <summary>
        /// Always returns false, so a failing check can report the error and return in one
        /// statement.
        /// </summary>
        protected bool ShowError(String error)
        {
            DialogHelper.ShowError(error,
                (this.WizardController != null) ? this.WizardController.GetWindow() : null);
            return false;
        }

        protected void ShowMessage(String message)
        {
            DialogHelper.ShowMessage(message,
                (this.WizardController != null) ? this.WizardController.GetWindow() : null);
        }

        protected void ShowWarning(String warning)
        {
            DialogHelper.ShowWarning(warning,
                (this.WizardController != null) ? this.WizardController.GetWindow() : null);
        }

        protected override void DoDispose()
        {
            // Drops the links to shared wizard objects before the base class disposes.
            this.WizardData = null;
            this.WizardController = null;
            base.DoDispose();
        }

        /// <summary>
        /// Called at most once per instance, from the Content getter.
        /// </summary>
        protected abstract FrameworkElement CreateStepView();

        #endregion

        #region IWizardStep Settings
        public Guid Id { get { return _stepData.Id; } }

        /// <summary>
        /// Passes the step data's Caption field by reference to SetProperty under the name
        /// "Caption", so the new value is stored in the WizardStepData itself.
        /// </summary>
        public String Caption { get { return _stepData.Caption; } set { SetProperty<String>(ref _stepData.Caption, value, "Caption"); } }

        public String Description { get { return _stepData.Description; } }

        public string HelpUrl { get { return _stepData.HelpUrl; } }

        public UIElement Content
        {
            get
            {
                // The first access creates the view and binds it to this step. Later accesses
                // return the same element.
                if (_stepView == null)
                {
                    _stepView = CreateStepView();
                    _stepView.DataContext = this;
                }
                return _stepView;
            }
        }
        #endregion

        #region IWizardStep API
        public virtual void Activate() { }

        public virtual void Initialize() { }

        /// <summary>
        /// Returns true unless overridden, because _enabled is only set by its initializer.
        /// </summary>
        public virtual bool IsEnabled()
        {
            return _enabled;
        }

        public bool IsStepId(Guid stepId)
        {
            return (stepId == this._stepData.Id);
        }

        /// <summary>
        /// The provider asks every step, passing the current id, so an override should check
        /// whether that id is its own.
        /// </summary>
        public virtual bool IsDataValid(Guid currentStepId)
        {
           return true;
        }

        public virtual Guid GetNextStepId(Guid currentStepId)
        {
            // Guid.Empty means no following step; the provider treats it as the end of the path.
            return Guid.Empty;
        }

        public virtual bool IsNextVisible(Guid currentStepId)
        {
            return true;
        }

        public virtual bool IsFinishVisible(Guid currentStepId)
        {
            return true;
        }

        public virtual void Cancel() { }

        public virtual bool Finish(Guid currentStepId)
        {
            return true;
        }

        #endregion

        #region IWizardStepLogic
        public IWizardData WizardData { get; set; }
        public IWizardController WizardController { get; set; }
        #endregion

        #region Data members
        private WizardStepData _stepData;
        private FrameworkElement _stepView;
        private bool _enabled = true;
        #endregion
    }
}
