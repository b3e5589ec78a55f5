/*
 * Holds two string lists for Mercurial material selection; the constructor creates both empty, so
 * callers can add to them without a null check.
 */
using System.Collections.Generic;


namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial
{
	public class MercurialMaterialsData
	{
	    #region  Public Methods and Operators

		public MercurialMaterialsData()
		{
			ChangelistsList = new List<string>();
			ModifyFilesList = new List<string>();
		}

        public List<string> ChangelistsList { get; set; }
        
        public List<string> ModifyFilesList { get; set; }

	    #endregion
	}
}
