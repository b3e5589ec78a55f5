namespace RalneRex.Collaborator.SCM
{
	/// <summary>
	/// One locally checked-out file and its link to the server version.
	/// </summary>
	public interface IScmLocalCheckout
	{
        /****
         @returns the clientConfiguration that created this IScmLocalCheckout
		*/
		IScmClientConfiguration GetClientConfiguration();

        /**
         * This is a root-relative path to the file. This should be appropriate to use on the local machine.
         */
        string GetLocalPath();

        /**
         * Returns the local contents of the file.
         */
        byte[] GetLocalContent(int maxContentSize);

        /**
         * Return the depot path to this local file (ie //depot/Collaborator/Trunk/HeadlessContentAgent/build/ContentAgent.jardesc). 
         */
        string GetDepotPath();

        /**
         * Return the version of the local file (for SVN, it would be the corresponding revision number, for example)
         */
        string GetLocalVersionName();

        /**
         * Return the version on the server corresponding to this local checkout (ie the version this file was under
         * version control that you checked out to your machine at). */
        IScmVersion GetBaseVersion();

        /**
         * Return the state of the file (added, modified, deleted), if any. */
        State GetState();

        /// <summary>
        /// True when the local file differs from its base version.
        /// </summary>
        bool IsLocallyModified();
	}
}
