/*
 * Mutable description of one SCM server: its title, matching patterns, access-permission switch
 * and options.
 */
namespace RalneRex.Collaborator.SCM
{
	public interface IScmServer
	{
		string Title { get; set; }

		IScmMatchingPatterns ScmMatchingPatterns { get; set; }

        bool EnforceAccessPermission { get; set; }

		IScmOptions Configuration { get; set; }


	}
}
