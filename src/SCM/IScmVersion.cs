using System.Collections.Generic;

namespace RalneRex.Collaborator.SCM
{
	/**
	 * An ScmVersion represents an individual versioned object, such as a file.
	 */
	public interface IScmVersion
	{
        //A versioned file should be represented by an ScmVersionedFileImpl or an ScmVersionedDirectoryImpl.

        /**
         * Return the ccollab ScmClientConfiguration used to create this ScmVersion. */
        IScmClientConfiguration getClientConfiguration();

        /**
         * Every versioned object needs an ID. */
        string getDepotPath();

        /**
         * Return the version number. Always null for a directory (which is a version-less branch). Also null for the local,
         * working version */
        string getVersion();

        /// <summary>
        /// The version qualified so it is unique across the depot.
        /// </summary>
        string getFullyQualifiedVersion();

        /**
         * Return true if this is a local, working version (not yet committed, unprotected by version control). Will never be
         * true for a directory. */
        bool isLocalVersion();

        /**
         * Retrieves commit info associated with this version
         * @return the commit info
         */
        IScmCommitInfo getCommitInfo();
        
        /**
         * Return the contents of the file as a byte array. */
        byte[] getContent(int maxContentSize);

        /**
         * Returns the version history (as a list of version objects) of this particular (depot path, version) pair. maxVersions is a soft constraint that tells the SCM plugin how many versions to get (this is the "number of previous versions" the plugin may use in SmartMerge, etc.). A value of -1 means all available previous versions and a value of 0 means no previous versions.
         */
        List<IScmVersion> getHistory(int numVersions);
	}
}
