using RalneRex.Collaborator.SDK.Wizard;

namespace RalneRex.Collaborator.Wizards
{
    /// <summary>
    /// Runs the add materials wizard again, for the same review, once the options it was missing
    /// have been applied.
    /// </summary>
    internal class UploadMaterialsWizardStarter : WizardStarter
    {
        private readonly int _reviewId;

        public UploadMaterialsWizardStarter(int reviewId)
        {
            _reviewId = reviewId;
        }

        public override void Start()
        {
            WizardsManager.RunUploadMaterialsWizard(_reviewId);
        }
    }
}
