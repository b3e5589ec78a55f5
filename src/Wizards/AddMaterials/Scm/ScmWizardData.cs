using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm
{
    /// <summary>
    /// What the steps of the add materials wizard gather, one part per SCM, and what the uploader
    /// sends to the review.
    /// </summary>
    public class ScmWizardData : IScmWizardData
    {
        /// <summary>
        /// No review is chosen before the wizard starts; the commands read any id of 0 or less as
        /// "new".
        /// </summary>
        public const int UNKNOWN_REVIEW_ID = -1;

        private readonly ILogger _log = new Logger(typeof(ScmWizardData));
        private readonly AutoMaterialsData _autoMaterialsData = new AutoMaterialsData();

        public ScmWizardData()
        {
            GitMaterialsData = new GitMaterialsData();
            MercurialMaterialsData = new MercurialMaterialsData();
            TfsData = new TfsMaterialsData();
            RtcData = new RtcMaterialsData();
            FilesData = new LocalFilesData();
            LocalRepositoryPath = string.Empty;
            PredefinedReviewId = UNKNOWN_REVIEW_ID;
        }

        public ILogger Log
        {
            get { return _log; }
        }

        public GitMaterialsData GitMaterialsData { get; private set; }

        public MercurialMaterialsData MercurialMaterialsData { get; private set; }

        public ITfsData TfsData { get; private set; }

        public IRtcData RtcData { get; private set; }

        public LocalFilesData FilesData { get; private set; }

        public string LocalRepositoryPath { get; set; }

        public AutoMaterialsData GetAutoMaterialsData()
        {
            return _autoMaterialsData;
        }

        public bool IsLocalFiles { get; set; }

        public int PredefinedReviewId { get; set; }

        int IScmWizardData.UNKNOWN_REVIEW_ID
        {
            get { return UNKNOWN_REVIEW_ID; }
        }

        public void Dispose()
        {
        }
    }
}
