/*
 * Static command handlers with the EventHandler signature. Each one ignores its sender and
 * arguments and forwards to either the wizards manager or the package singleton, which must
 * already be set when a command fires.
 */
using System;
using System.ComponentModel.Design;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.VisualStudio.Options.Scm;
using RalneRex.Collaborator.Wizards;

namespace RalneRex.Collaborator.VisualStudio
{
    class MainMenuHandler
    {
        public static void AddMaterials_Handler(object sender, EventArgs e)
        {
            WizardsManager.RunUploadMaterialsWizard();
        }

        public static void ShowScmOptions_Handler(object sender, EventArgs e)
        {
            // Opens the options page that is registered for the source-control settings page type.
            CollaboratorPackage.Instance.ShowOptionPage(typeof(OptionsScmPage));
        }

        public static void ShowConfigurationDialog_Handler(object sender, EventArgs e)
        {
            WizardsManager.RunGetStartedWizard(true);
        }

        public static void ShowToolWindow_Handler(object sender, EventArgs e)
        {
            CollaboratorPackage.Instance.ShowReviewExplorerToolWindow();
        }
    }
}
