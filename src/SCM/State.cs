namespace RalneRex.Collaborator.SCM
{
	/**
	 * The high level states a file/directory is in.  SCM's will map
	 * other states into these general types.
	 */
	public enum State
	{
		/** for reverting states - used only for Accurev */
		REVERTED,
		/** for Accurev - some file of a transaction?? */
		INTEGRATING,
		/** for Accurev - some file of a transaction?? */
		BRANCHING,
		/** for CVS - "removed" is the state of someVersionedFile whose headSibling has a higher version (?). Or a version in a file we haven't checked out. Ah, so "removed" is just a catchall for "something is different from the element you have checked out" (and "modified" means that x doesn't appear to have been modified).. */
		DELETING,
		/** for CVS - "added" is the state of a new element added on the current branch (and former versions are in another branch etc.) */
		ADDING,
		/** controlled by source control */
		CONTROLLED,
		/** not controlled by source control */
		UNCONTROLLED,
		/** directory that was added */
		ADDEDDIRECTORY,

        /** for AccuRev - defines a wildcard file pattern for which all matching directories (and their parents) get included into a snapshot */
        ACCUREV_INCLUDE_DIR_ONLY,

        /** for AccuRev - defines a wildcard file pattern for which all matching directories and their contents get included into a snapshot */
        ACCUREV_INCLUDE_DIR,

        /** for AccuRev - defines a wildcard file pattern for which all matching directories and their contents are excluded a snapshot */
        ACCUREV_EXCLUDE_DIR,
        
        /** for AccuRev - defines a wildcard file pattern for which all matching files (and their parents) get included into a snapshot */
        ACCUREV_INCLUDE,

        /** for AccuRev - defines a wildcard file pattern for which all matching files are excluded a snapshot */
        ACCUREV_EXCLUDE,

		/** for CVS - this seems to be the state if the version has not been fully determined (multiple personal branches on head, etc.); or it’s a state whose nature could not be computed. */
		UNKNOWN
	}
}
