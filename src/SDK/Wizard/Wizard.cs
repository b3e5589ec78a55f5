/*
 * Creates a wizard as a new WizardViewModel for the title and id.
 */
using System;

namespace RalneRex.Collaborator.SDK.Wizard
{
    public static class Wizard
    {
        public static IWizard Create(String title, Guid id)
        {
            return new WizardViewModel(title, id);
        }
    }
}
