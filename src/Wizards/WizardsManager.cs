/*
 * Starts the upload-materials wizard for a review and the Get Started wizard. Upload first checks
 * the server connection and prepares the cCollab path. It then looks up the default SCM
 * configuration file named in the options and derives the local repository path. Finally it copies
 * SCM-specific settings from that file into ScmWizardData and picks a step provider by SCM type,
 * falling back to the automatic provider. Both wizards are created with fixed ids, executed, and
 * disposed in a finally block whatever the outcome.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.Api.Utils.ScmFiles;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.SDK.Wizard;
using RalneRex.Collaborator.VisualStudio.Options;
using RalneRex.Collaborator.VisualStudio.Options.Scm;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Auto;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Git;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Mercurial;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc;
using RalneRex.Collaborator.Wizards.AddMaterials.Scm.Tfs;
using RalneRex.Collaborator.Wizards.GetStarted;

namespace RalneRex.Collaborator.Wizards
{
    public static class WizardsManager
    {
        
        /////////////////////////////////////////////////////////////////////////////
        // Gets a config file to be used by 'Choose Scm Configuration' wizard.
        //
        // If there is configuration file with name 'DefaultConfigurationFileName'
        // from 'Options' then This file will be opened,
        // otherwise nothing is selected.
        /////////////////////////////////////////////////////////////////////////////
        private static ScmFile GetDefaultScmConfigurationFile()
        {
            // Any exception while reading the options or enumerating files is logged and yields
            // null, the same result as having no default file.
            try
            {
                var scmOptionsPage = CollaboratorPackage.Instance.GetDialogPage<OptionsScmPage>();

                string configFileName = scmOptionsPage.DefaultConfigurationFileName;

                // An empty or unset option means no default file, so nothing is enumerated.
                if (string.IsNullOrEmpty(configFileName))
                {
                    return null;
                }

                var filesEnumerator = new ScmFilesEnumerator();

                // Compares each file name, without its extension, to the option, ignoring case
                // under the current culture; an option "main" matches "Main.conf". The first match
                // in enumeration order wins.
                foreach (ScmFile file in filesEnumerator.Files)
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(file.FileName),
                                        configFileName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            catch (Exception e)
            {
                var logger = new Logger(typeof (WizardsManager));
                logger.LogException(e);
            }

            return null;
        }

        /////////////////////////////////////////////////////////////////////////////
        // Returns the path to local repository.
        //
        // If there is no configuration file then return user profile path.
        //
        // If there is configuration file the return the value of 
        // 'currentdirectory' in this file
        /////////////////////////////////////////////////////////////////////////////
        private static string GetLocalRepositoryPath(ScmFile fileOptions)
        {
            // An open solution counts only if its path can be read and is non-empty.
            string solutionRootPath = string.Empty;
            bool haveSolution =
                VSSolutionExplorerHelper.GetSolutionPath(out solutionRootPath) &&
                !string.IsNullOrEmpty(solutionRootPath);

            // Without a configuration file, the result is the solution root if there is one,
            // otherwise the user profile folder.
            if (fileOptions == null)
            {
                return haveSolution ?
                    solutionRootPath :
                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            // With a file, the UseOpenSolutionPath option lets an open solution take priority over
            // the file's "currentdirectory" value. If neither applies, the result is an empty
            // string.
            bool useOpenSolutionPathAsDefault = OptionsManager.Instance.ScmOptions.UseOpenSolutionPath;
            if (useOpenSolutionPathAsDefault && haveSolution)
            {
                return solutionRootPath;
            }

            if (fileOptions.Contains("currentdirectory"))
            {
                return ScmFileUtils.NormalizePath(fileOptions.GetValue("currentdirectory"));
            }

            return string.Empty;
        }

        /////////////////////////////////////////////////////////////////////////////
        // Runs add materials wizard for specified review.
        /////////////////////////////////////////////////////////////////////////////
        public static bool RunUploadMaterialsWizard(int reviewId)
        {
            // Two checks return false before any wizard exists: the connection check and preparing
            // the cCollab path. An OptionsWaiter wrapping an UploadMaterialsWizardStarter for this
            // review is passed to the path preparation.
            if (!CCollabHelper.VerifyConnection(null))
            {
                return false;
            }

            string cCollabPath;
            if (!CCollabHelper.PrepareCCollabPath(new OptionsWaiter(new UploadMaterialsWizardStarter(reviewId)), (ILogger)null,
                                                  out cCollabPath))
            {
                return false;
            }
            
            // Fixed id for the "Choose Scm Configuration" wizard. If Wizard.Create returns null,
            // the method returns false.
            Guid wizardId = new Guid("AEE522A3-7604-413B-84A6-F4182FAE1D80");
            IWizard wizard = Wizard.Create("Choose Scm Configuration", wizardId);
            if (wizard == null)
            {
                return false;
            }

            // The review id is carried in the wizard data, including
            // ScmWizardData.UNKNOWN_REVIEW_ID from the parameterless overload.
            var wizardData = new ScmWizardData();
            wizardData.PredefinedReviewId = reviewId;

            wizard.Data = wizardData;

            bool executeResult = false;

            // Looked up before the try block; the lookup catches and logs its own exceptions.
            ScmFile configFile = GetDefaultScmConfigurationFile();
            try
            {
                // Set before any SCM-specific data, so every provider, the fallback included,
                // starts from the same repository path.
                wizardData.LocalRepositoryPath = GetLocalRepositoryPath(configFile);

                IWizardStepProvider stepProvider = null;

                if (configFile != null)
                {
                    // The SCM type read from the file selects both the data copied into
                    // ScmWizardData and the step provider.
                    ScmFileConstants.SCM_TYPE scmType = ScmFileUtils.GetScmType(configFile);

                    if (scmType == ScmFileConstants.SCM_TYPE.SCM_TFS)
                    {
                        if (configFile.Contains("tfscollection"))
                        {
                            // The collection name is the last path segment, and the server URL is
                            // everything before the slash that precedes it. A collection path
                            // ending in "tfs/Main" gives the name "Main" and a server URL with the
                            // last five characters removed, ending in "tfs".
                            string collectionPath = ScmFileUtils.NormalizeUrl(
                                configFile.GetValue("tfscollection"));

                            string collectionName = Path.GetFileName(collectionPath);

                            wizardData.TfsData.FullServerUrl = collectionPath;
                            wizardData.TfsData.CollectionName = collectionName;

                            wizardData.TfsData.ServerUrl = collectionPath.Substring(
                                0, collectionPath.Length - collectionName.Length - 1);
                        }  
                        // The TFS provider is used even when the file has no "tfscollection"
                        // entry; the TFS fields are then left unset here.
                        stepProvider = new TfsMaterialsProvider(wizard.Controller, wizard.Data);
                    }
                    else if (scmType == ScmFileConstants.SCM_TYPE.SCM_RTC)
                    {
                        // The username and password are read only when the repository URI entry
                        // exists.
                        if (configFile.Contains("rtc-team-repository-uri"))
                        {
                            wizardData.RtcData.TeamRepositoryURI = ScmFileUtils.NormalizeUrl(
                                configFile.GetValue("rtc-team-repository-uri"));
                            wizardData.RtcData.Username = configFile.GetValue("rtc-username");
                            try
                            {
                                // The stored password is decrypted with CipherManager. If
                                // decryption throws, the stored value is used as it is, and a
                                // missing entry gives an empty string.
                                wizardData.RtcData.Password =
                                    CipherManager.Decrypt(configFile.GetValue("rtc-password",
                                                                              string.Empty));
                            }
                            catch
                            {
                                wizardData.RtcData.Password =
                                    configFile.GetValue("rtc-password", string.Empty);
                            }
                        }
                        stepProvider = new RtcMaterialsProvider(wizard.Controller, wizard.Data);
                    }
                    else if (scmType == ScmFileConstants.SCM_TYPE.SCM_GIT)
                    {
                        // A missing "gitexe" entry leaves an empty executable path.
                        wizardData.GitMaterialsData.GitExecutableFile =
                            configFile.GetValue("gitexe", string.Empty);
                        stepProvider = new GitMaterialsProvider(wizard.Controller, wizard.Data);
                    }
                    else if (scmType == ScmFileConstants.SCM_TYPE.SCM_MERCURIAL)
                    {
                        // Mercurial takes nothing from the file beyond the repository path set
                        // above.
                        stepProvider = new MercurialMaterialsProvider(wizard.Controller, wizard.Data);
                    }
                }

                // With no file, or with an SCM type not matched above, the automatic materials
                // provider is used.
                if (stepProvider == null)
                {
                    stepProvider = new AddAutoMaterialsProvider(
                        wizard.Controller, wizard.Data);
                }

                wizard.AddStepProvider(stepProvider);

                // executeResult stays false unless Execute returns. The wizard is disposed even if
                // setup or Execute throws.
                executeResult = wizard.Execute();
            }
            finally
            {
                wizard.Dispose();
            }

            return executeResult;
        }

        /// <summary>
        /// Uploads without a preselected review by passing ScmWizardData.UNKNOWN_REVIEW_ID.
        /// </summary>
        public static bool RunUploadMaterialsWizard()
        {
            return RunUploadMaterialsWizard(ScmWizardData.UNKNOWN_REVIEW_ID);
        }

        /////////////////////////////////////////////////////////////////////////////
        public static bool RunGetStartedWizard(bool isFirstLaunch)
        {
            // Fixed wizard id. The first-launch flag travels in GetStartedWizardData and decides
            // whether the welcome step is shown.
            Guid wizardId = new Guid("79906923-FE41-4F5B-BCC0-FCF5934ABA47");
            IWizard wizard = Wizard.Create(Resources.c_wizard_title_GetStarted, wizardId);

            if (wizard == null) { return false; }

            IGetStartedWizardData data = new GetStartedWizardData(isFirstLaunch);
            wizard.Data = data;

            GetStartedStepProvider stepProvider = new GetStartedStepProvider(wizard.Controller, wizard.Data);

            wizard.AddStepProvider(stepProvider);

            bool result;
            try
            {
                result = wizard.Execute();
                // Only a successful run marks Get Started completed, and the environment options
                // are saved to storage at once so the flag is kept.
                if (result)
                {
                    IEnvironmentOptions options = OptionsManager.Instance.EnvironmentOptions;
                    options.IsGetStartedCompleted = true;
                    options.SaveSettingsToStorage();
                }
            }
            finally
            {
                wizard.Dispose();
            }

            // False when the user cancels, so Get Started is offered again next time.
            return result;
        }
    }
}
