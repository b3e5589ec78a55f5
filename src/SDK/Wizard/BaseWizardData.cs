/*
 * Base wizard data: it holds a logger named for the concrete type or a given wizard class, plus
 * the wizard's window. Dispose(bool) is virtual and empty here, so subclasses override it to
 * release their own resources.
 */
using RalneRex.Collaborator.Api.Log;
using System;

namespace RalneRex.Collaborator.SDK.Wizard
{
    public class BaseWizardData : IWizardData, IDisposable
    {
        #region Constructors
        public BaseWizardData()
        {
            // GetType() returns the runtime type, so subclasses log under their own name.
            _log = new Logger(this.GetType());
        }

        public BaseWizardData(Type wizardClass)
        {
            _log = new Logger(wizardClass);
        }
        #endregion

        #region IWizardData Settings
        public ILogger Log { get { return _log; } }
        #endregion

        #region IWizardData
        public System.Windows.Window WizardWindow
        {
            get { return _wizardWIndow; }
            set { _wizardWIndow = value; }
        }
        #endregion

        #region IDisposable
        protected virtual void Dispose(bool disposing) { }

        public void Dispose()
        {
            // Passes true so overrides know the call is an explicit dispose.
            this.Dispose(true);
        }
        #endregion

        #region Data members
        private ILogger _log;
        private System.Windows.Window _wizardWIndow;
        #endregion
    }
}
