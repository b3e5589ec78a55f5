using RalneRex.Collaborator.VisualStudio.Options.Scm;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Git;
using RalneRex.Collaborator.VisualStudio.Options.Scm.Tfs;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    /// <summary>
    /// Hands out the package's option pages, which hold the saved settings.
    /// </summary>
    public sealed class OptionsManager : IOptionsManager
    {
        private static readonly OptionsManager _instance = new OptionsManager();

        public static IOptionsManager Instance
        {
            get { return _instance; }
        }

        public IConnectionOptions ConnectionOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsConnectionPage>(); }
        }

        public IEnvironmentOptions EnvironmentOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsEnvironmentPage>(); }
        }

        public ILoggerOptions LoggerOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsLoggerPage>(); }
        }

        public IScmOptions ScmOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsScmPage>(); }
        }

        public IViewOptions ViewOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsViewPage>(); }
        }

        public IGitScmOptions GitScmOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsGitPage>(); }
        }

        public ITfsScmOptions TfsScmOptions
        {
            get { return CollaboratorPackage.Instance.GetDialogPage<OptionsTfsPage>(); }
        }
    }
}
