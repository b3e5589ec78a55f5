using System;
using System.Windows.Input;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;

namespace RalneRex.Collaborator.SDK.Controls
{
    /// <summary>
    /// The command behind the command links of a select-mode step: reports the clicked link's ID
    /// to the step.
    /// </summary>
    public class WizardModeCommand : ICommand
    {
        private readonly WizardCommandListener _listener;

        public WizardModeCommand(WizardCommandListener listener)
        {
            _listener = listener;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _listener.OnCommandLinkClick(Convert.ToInt32(parameter));
        }
    }
}
