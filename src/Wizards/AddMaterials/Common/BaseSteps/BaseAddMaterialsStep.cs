/*
 * Base class for the add-materials wizard steps. It gives subclasses the wizard's shared data
 * typed as IScmWizardData.
 */
using RalneRex.Collaborator.SCM;
using RalneRex.Collaborator.SCM.Git;
using RalneRex.Collaborator.SCM.TFS;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using System.Diagnostics.CodeAnalysis;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.BaseSteps
{
   public abstract class BaseAddMaterialsStep : RalneRex.Collaborator.SDK.Wizard.BaseWizardStep
   {
      public BaseAddMaterialsStep(RalneRex.Collaborator.SDK.Wizard.WizardStepData wizardStepData) : base(wizardStepData) { }

      protected IScmWizardData ScmWizardData
      {
         get
         {
            // Yields null both when there is no wizard data and when that data does not implement
            // IScmWizardData, so callers must check for null.
            return WizardData != null ? WizardData as IScmWizardData : null;
         }
      }
   }
}
