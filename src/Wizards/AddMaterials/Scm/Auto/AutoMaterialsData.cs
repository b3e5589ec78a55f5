/*
 * Holds two string lists, changelist IDs and modified file paths, each created empty by the
 * constructor so a new instance starts with no null lists.
 */
using System.Collections.Generic;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto {
    public class AutoMaterialsData {
        public AutoMaterialsData() {
            ChangelistsList = new List<string>();
            ModifyFilesList = new List<string>();
        }

        public List<string> ChangelistsList { get; set; }

        public List<string> ModifyFilesList { get; set; }
    }
}
