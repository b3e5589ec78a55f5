using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Common;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm
{
    /// <summary>
    /// Represents a Wizard Data.
    /// </summary>
    public interface IScmWizardData : IWizardData
    {
        /// <summary>
        /// Git Materials Data
        /// </summary>
        GitMaterialsData GitMaterialsData { get; }

        /// <summary>
        /// Mercurial Materials Data
        /// </summary>
        MercurialMaterialsData MercurialMaterialsData { get; }

        /// <summary>
        /// Tfs Data
        /// </summary>
        ITfsData TfsData { get; }

        /// <summary>
        /// Rtc Data
        /// </summary>
        IRtcData RtcData { get; }

        /// <summary>
        /// Files Local Files Data
        /// </summary>
        LocalFilesData FilesData { get; }

        /// <summary>
        /// Local Repository Path
        /// </summary>
        string LocalRepositoryPath { get; set; }

        /// <summary>
        /// Gets AutoMaterialsData object.
        /// </summary>
        /// <returns>Returns the AutoMaterialsData object</returns>
        AutoMaterialsData GetAutoMaterialsData();

        /// <summary>
        /// Checks whether uploading local files or not.
        /// </summary>
        bool IsLocalFiles { get; set; }

        /// <summary>
        /// Gets or sets Predefined review Id.
        /// </summary>
        int PredefinedReviewId { get; set; }

        /// <summary>
        /// The review id that means no review is predefined.
        /// </summary>
        int UNKNOWN_REVIEW_ID { get; }
    }
}
