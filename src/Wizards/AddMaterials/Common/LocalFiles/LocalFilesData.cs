using System.Collections.Generic;
using System.ComponentModel;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.LocalFiles
{
    /// <summary>
    /// Container for local files data.
    /// </summary>
    public class LocalFilesData
    {
        /// <summary>
        /// LocalFiles starts as an empty list so callers can Clear and AddRange without a null
        /// check; CommitDescription stays null until set.
        /// </summary>
        public LocalFilesData()
        {
            LocalFiles = new List<string>();
        }

        /// <summary>
        /// Description (name) of the local files.
        /// </summary>
        public string CommitDescription { get; set; }

        /// <summary>
        /// File paths.
        /// </summary>
        public List<string> LocalFiles { get; set; }
    }
}
