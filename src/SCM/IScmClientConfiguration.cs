using System.Collections.Generic;

namespace RalneRex.Collaborator.SCM
{
	
	/// <summary>
	/// Client-side SCM setup that maps local paths to checkouts, versions and changelists.
	/// </summary>
	public interface IScmClientConfiguration
	{
        /**
         * A displayable version of the configuration (excludes connection info, etc.) that’s suitable for showing in a
         * review description. This method is used by diff-by-path. For example, for CVS, the value returned might be
         * something like "revision 1.8". For Accurev, "keep"; For SVN, "r12" */
        string GetDisplayableConfiguration();
      
        /**
         * Retrieve the ScmConnectionParameters corresponding to the client configuration (possibly overridden by
         * version and change information). */
        IScmConnectionParameters GetServerConfiguration( IScmLocalCheckout checkout, IScmVersion version, IScmChangelist atomicChange );

        /**
         * Logs the status to the client log. */
        void LogStatus();

        /**
         * Returns the user name for this client configuration. */
        string GetUserName();

        /**
         * Returns the ScmLocalCheckout for this ClientConfiguration (and local file). This function will return
         *<tt>null</tt> if the localPath is not under SCM control, or if this ClientConfiguration is not capable of describing the path
         * (i.e., returns a 'null' descriptor from getDescriptor()).
         */
        IScmLocalCheckout GetLocalCheckout(string path);
        
        /**
         * Returns the "view" for this client configuration. This view is version or changelist independent, i.e., the
         * tip for CVS, “current” for AccuRev, etc. Output from this function is a partially fixed-up ScmVersion that
         * contains a backreference to the ScmClientConfiguration. This ScmVersion can be further “navigated” using
         * getChildren(), getVersion(), getHistory(), etc. Then, this ScmVersion can be consumed by the
         * getClientConfiguration() method – which will return an equivalent ScmClientConfiguration.
         */
        IScmVersion GetVersion(System.Tuple<string> versionSpec);

        /**
         * Returns a list of ScmLocalCheckout objects that represent locally modified files in this ClientConfiguration.
         */
        List<IScmLocalCheckout> GetModifiedFiles(string directory);
        
        /**
         * If this class supports atomic changelists, returns a list of the pending atomic changelists that the user has
         * locally; otherwise, returns an empty list.
         */
        List<IScmChangelist> GetLocalChangelists();

        /// <summary>
        /// Returns the changelist with the given id.
        /// </summary>
        IScmChangelist GetChangelist( string id);

        /// <summary>
        /// Returns the SCM system that owns this configuration.
        /// </summary>
        IScmSystem GetScmSystem();
	}
}
