/*
 * Single access point to seven option profiles; IScmOptions here resolves to the Visual Studio
 * options type in this namespace, not to the SCM one.
 */
namespace RalneRex.Collaborator.VisualStudio.Options
{
    public interface IOptionsManager
    {
        IConnectionOptions ConnectionOptions { get; }
        IEnvironmentOptions EnvironmentOptions { get; }
        ILoggerOptions LoggerOptions { get; }
        IScmOptions ScmOptions { get; }
        IViewOptions ViewOptions { get; }
        IGitScmOptions GitScmOptions { get; }
        ITfsScmOptions TfsScmOptions { get; }
    }
}
