using System.Net;

namespace RalneRex.Collaborator.SCM
{
	
	/// <summary>
	/// Describes one SCM system: its token, what it supports and how its values are formatted.
	/// </summary>
	public interface IScmSystem
	{
        /**
         * A string (ie "blackdog-cm") meant for interoperability with cproj. */
        string GetName();

        /// <summary>
        /// The main token. It is also the first entry of GetTokenAliases.
        /// </summary>
        RalneRex.Collaborator.Api.Json.Review.ScmToken GetToken();

        /// <returns>
        /// Full set of string tokens associated with SCM system.
        /// First of them is returned by getToken.
        /// </returns>
        System.Collections.Generic.SortedSet<string> GetTokenAliases();

        /**
         * Returns the name of the vendor. */
        string GetVendorName();

        /**
         * This method returns the text used in the RepoServer UI same as how we refer to submitted changelists. */
        string GetSubmittedAtomicChangelistsText();

        /*
         * This method returns the text used in the RepoServer UI same as how we refer to local atomic changelists. */
        string GetLocalAtomicChangelistsText();

        /// <summary>
        /// The IsSupports members tell callers which features they may use, so callers should check
        /// them before calling those features.
        /// </summary>
        bool IsSupportsSubmittedAtomicChangelists();

        bool IsSupportsCheckingAccessPermission();

        bool IsSupportsLocalAtomicChangelists();
        
        /**
         * Returns true if SCM actually support diffs, just to double check.
         */
        bool IsSupportsDiffs();

        /// <summary>
        /// The overload that takes a checkout path ties the configuration to that path.
        /// </summary>
        IScmClientConfiguration GetClientConfiguration(IScmOptions options, IAskUser askUser);

        IScmClientConfiguration GetClientConfiguration(string checkout, IScmOptions options, IAskUser askUser);
        
        /**
         * Returns a displayable version (ie r1.3 for svn) for a given "versionNumber" */
        string FormatVersion(string versionNumber);

        /**
         * Returns a displayable version (ie CL10000 for accurev) for a given "changeId" */
        string FormatChangelist( string changeId );

        string FormatClientConfiguration( IScmConnectionParameters connectionParams );

        /**
         * Returns a string, title and Regex to be used with the UI - regexes should capture the 5 SCM server parameters */
        IScmConnectionParameterLabels GetClientConfigurationLabels();

        /// <summary>
        /// True when the given parameters can be mapped to a server.
        /// </summary>
        bool CanMapToServer(IScmConnectionParameters config);

        void InitializeServer(IScmServer server, IScmConnectionParameters connectionParams);

        System.Tuple<string,string> GetNamedVersionDescription();

        /// <summary>
        /// Checks the user's access to the depot path from the given host.
        /// </summary>
        void CheckAccessPermission(IScmOptions options, IAskUser askUser, string depotPath, string user, IPAddress host);
	}
}
