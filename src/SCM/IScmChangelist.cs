using System.Collections.Generic;

namespace RalneRex.Collaborator.SCM
{
	
	/// <summary>
	/// Comparable, so changelists can be sorted.
	/// </summary>
	public interface IScmChangelist : System.IComparable
	{
        /**
         * Return the ccollab ScmClientConfiguration used to create this ScmChangelist. */
        IScmClientConfiguration getClientConfiguration();

        /**
         * Return the blackdog ID (i.e., a CL number or continuation of a CL number) A versioned object with this ID
         * should also have an "addedIn" changelist (as well as a "modifiedIn"/"removedIn" entry) that refers to this
         * changelist. */
        string getId();

        /**
         * Retrieves commit info associated with this Changelist
         * @return the commit info
         */
        IScmCommitInfo getCommitInfo();

        //Interface for one all-or-nothing change (that is, it involves multiple versioned objects, branches, or files)

        /**
         * Return true if this changelist involves a set of files.If so, we might show the "summary view" for this set of files. */
        bool isAtomic();

        /**
         * Return true if this changelist is pending( it is directly associated with the user's local client ).
         */
        bool isPending();

        /**
         * Depending on the changelist interpretation, the concept of "access permission" may not apply. */
        void checkAccessPermission(string user);

        /**
         * Returns the list of Scm objects that will make up the "post-change" state, that is, objects added or modified by this changelist.Note that if you call getVersions() on the returned ScmVersion objects, you may get a stack overflow; self - reference fixup should be done. */
        List<IScmVersion> getVersions();

        /**
         * Returns the list of ScmLocalCheckout objects that represent local clientspec data for this changelist.
         */
        List<IScmLocalCheckout> getLocalCheckouts();
	}
}
