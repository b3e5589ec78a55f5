using System.Collections.Generic;
using RalneRex.Collaborator.SCM;
using RalneRex.Collaborator.SCM.TFS;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs
{
    /// <summary>
    /// The TFS collection to read from and the shelvesets, changesets and changed files chosen for
    /// the review; the lists start empty.
    /// </summary>
    public class TfsMaterialsData : ITfsData
    {
        public TfsMaterialsData()
        {
            ShelvesetsList = new List<ShelvesetInfo>();
            ChangesetsInfo = new List<ChangesetInfo>();
            ChangedFiles = new List<ChangedFileInformation>();
        }

        public bool IsVisualStudioOnline { get; set; }

        public string FullServerUrl { get; set; }

        public string ServerUrl { get; set; }

        public string CollectionName { get; set; }

        public List<ShelvesetInfo> ShelvesetsList { get; set; }

        public List<ChangesetInfo> ChangesetsInfo { get; set; }

        public List<ChangedFileInformation> ChangedFiles { get; set; }

        public string AuthorName { get; set; }
    }
}
