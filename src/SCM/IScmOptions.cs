/*
 * Flat, read-only settings for the SCM layer, with getters for each supported system's executable,
 * server, user, password and switch values. getScm and getCurrentDirectory are general. The rest
 * are grouped by system prefix: Accurev, Ccrc and Clearcase, Cvs, Mks, P4, Surround, Svn, Ccm,
 * Tfs, Vault, Vss, Git, Mercurial and Rtc. This type is separate from
 * VisualStudio.Options.IScmOptions, which has the same short name.
 */
namespace RalneRex.Collaborator.SCM
{
	
	public interface IScmOptions
    {
        #region Fields
        string getScm();

        string getCurrentDirectory();

        string getAccurevDepot();

        string getAccurevExe();

        string getAccurevAncAlgorithm();

        string getCcrcServerUrl();

        string getCcrcUser();

        string getCcrcPasswd();

        string getClearcaseExe();

        bool isClearcaseUpdateSnapshot();

        string getClearcaseViewDirectory();

        string getCvsExe();

        string getCvsRoot();

        string getMksHost();

        string getMksPort();

        string getMksUser();

        string getMksPasswd();

        bool isMksExpandKeywords();

        string getP4();

        string getP4Port();

        string getP4User();

        /// <summary>
        /// Some boolean settings use a get prefix instead of is, such as this one,
        /// getSvnRequireClientCertificatePassword and getGitSkipIndex; they still return bool.
        /// </summary>
        bool getP4IgnoreIntegrationHistory();

        string getP4Passwd();

        string getP4Charset();

        bool getSpecifyP4CommandCharset();

        string getP4Client();

        string getP4ProtectsScript();

        bool getP4RequireEmptyDefaultChangelist();

        bool isP4TestP4Java();

        bool isP4ChangeContentTrigger();

        string getStcmdExe();
        string getSurroundExe();
        string getSurroundServer();
        bool getSurroundSingleSignOn();
        string getSurroundUser();
        string getSurroundPasswd();

        string getSvnUser();

        string getSvnPasswd();

        string getSvnRepoUrl();

        string getSvnRepoPath();

        bool getSvnRequireClientCertificatePassword();

        bool isSvnTestJavaHL();

        bool isSvnAutoAdd();

        bool isSvnRecurseExternals();

        string getSvnExe();

        string getSvnLookExe();

        string getCcmExe();

        string getCcmUser();

        string getCcmPasswd();

        bool getCcmRemoteClient();

        string getCcmEngineHost();

        string getCcmDatabasePath();

        string getCcmServerUrl();

        string getCcmLocalDatabasePath();
        string getTfsExe();
        string getTfsCollection();
        string getTfsServer();
        string getTfsUser();
        string getTfsPasswd();
        string getVaultProfile();
        string getVaultServer();
        string getVaultRepo();
        string getVaultUser();
        string getVaultPasswd();
        string getVaultProxyDomain();
        string getVaultProxyServer();
        string getVaultProxyPort();
        string getVaultProxyUser();
        string getVaultProxyPasswd();
        string getVssExe();
        string getVssUser();
        string getVssPasswd();
        /// <summary>
        /// Git is set by its executable, a switch for skipping the index, and a repository;
        /// Mercurial has only an executable.
        /// </summary>
        string getGitExe();
        bool getGitSkipIndex();

        string getGitRepository();

        string getMercurialExe();

        /// <summary>
        /// Rtc is set by repository URI, implementation, user name and password, and has no
        /// executable getter.
        /// </summary>
        string getRtcRepositoryURI();
        string getRtcImpl();
        string getRtcUsername();
        string getRtcPassword();

        #endregion Fields
    }
}
