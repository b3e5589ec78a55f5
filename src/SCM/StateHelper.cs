/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace RalneRex.Collaborator.SCM
{
	public class StateHelper
	{
		public StateHelper()
		{
		}
	}
}
