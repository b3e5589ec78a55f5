/*
 * Build version constants; ClientBuild equals the third part of Version, 12502.
 */
namespace RalneRex.Collaborator
{
	public static class VersionInformation
	{
		public const string Version = "12.5.12502.0";
		public const int ClientBuild = 12502;
	}
}
