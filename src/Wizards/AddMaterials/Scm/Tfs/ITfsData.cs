namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs
{
    using System.Collections.Generic;

    using RalneRex.Collaborator.SCM;
    using RalneRex.Collaborator.SCM.TFS;

    /// <summary>
    /// Represents the data needed by via upload flow to send tfs materials.
    /// </summary>
    public interface ITfsData
    {
        /// <summary>
        /// Gets or sets a value indicating whether this is VS online server.  This influences which authentication strategies are used.
        /// </summary>
        bool IsVisualStudioOnline { get; set; }

        /// <summary>
        /// Gets or sets the full Url including port to tfs server i.e. http://localhost:8090/tfs
        /// </summary>
        string FullServerUrl { get; set; }

        /// <summary>
        /// Gets or sets the url part of the full url to tfs server
        /// </summary>
        string ServerUrl { get; set; }

        /// <summary>
        /// Gets or sets the name of the project collection against which to fetch materials
        /// </summary>
        string CollectionName { get; set; }

        /// <summary>
        /// Gets or sets the list of shelvesets selected to be included in the review
        /// </summary>
        List<ShelvesetInfo> ShelvesetsList { get; set; }

        /// <summary>
        /// Gets or sets the list of changesets selected to be included in the review
        /// </summary>
        List<ChangesetInfo> ChangesetsInfo { get; set; }

        /// <summary>
        /// Gets or sets the list of changed files selected to be included in the review
        /// </summary>
        List<ChangedFileInformation> ChangedFiles { get; set; }

        /// <summary>
        /// Gets or sets the current author name
        /// </summary>
        string AuthorName { get; set; }
    }
}
