/*
 * Holds the Git selections that wizard steps fill in: changelist IDs, modified file paths, and the
 * git executable path. The lists start empty and the path starts as an empty string, not null.
 */
using System.Collections.Generic;
using System;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git
{
    public class GitMaterialsData
    {
        #region ctors
        public GitMaterialsData()
        {
            ChangelistsList = new List<string>();
            ModifyFilesList = new List<string>();
            GitExecutableFile = String.Empty;
        }
        #endregion

        #region Public properties

        public List<string> ChangelistsList { get; set; }
        public List<string> ModifyFilesList { get; set; }
        public string GitExecutableFile { get; set; }
        #endregion
    }
}
