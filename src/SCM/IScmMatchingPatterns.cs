/*
 * Five read-only regular expressions, A through E; IScmServer holds one such set per server.
 */
using System.Text.RegularExpressions;

namespace RalneRex.Collaborator.SCM
{
	
	public interface IScmMatchingPatterns
	{
        Regex PatternA { get; }

        Regex PatternB { get; }

        Regex PatternC { get; }

        Regex PatternD { get; }

        Regex PatternE { get; }
	}
}
