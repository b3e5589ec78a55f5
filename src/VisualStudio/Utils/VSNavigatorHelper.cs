using System;
using System.IO;
using System.Linq;
using System.Windows;
using EnvDTE;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.DiffViewer;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.ReviewSummaryEditor;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph;
using RalneRex.Collaborator.VisualStudio.Options;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Version = RalneRex.Collaborator.Api.Json.Review.Version;
using DefectsMargin = RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsMargin;

namespace RalneRex.Collaborator.VisualStudio.Utils
{
    /// <summary>
    /// Static helpers that open a reviewed file's versions from the cache directory and show either
    /// the file alone or a before/after diff, then wire up the defect markers for it.
    /// </summary>
    internal class VSNavigatorHelper
    {
        /// <summary>
        /// Pairs a version with a timestamp.
        /// </summary>
        private class VersionByDateTime
        {
            public DateTime DateTimeStamp { get; set; }
            public Version Version { get; set; }
        }

        /// <summary>
        /// Format arguments are the file name, the version id and the content MD5, in that order;
        /// see ShowVersionNotFoundError.
        /// </summary>
        private const string c_error_OpenSourceFile = "Unable to open {0}.\n" +
                                                      "Content for version {1} is not available - it was probably archived by your administrator.\n" +
                                                      "Content MD5: {2}";

        #region Helpers

        /// <summary>
        /// Called when the download manager returns a path that does not exist on disk, so the user
        /// sees which version and content hash could not be opened.
        /// </summary>
        private static void ShowVersionNotFoundError(Version version)
        {
            int id = version.id;
            string md5 = version.md5;
            string fileName = Path.GetFileName(version.path);
            MessageBox.Show(string.Format(c_error_OpenSourceFile, fileName, id, md5), Resources.c_title_OpenSourceFile, MessageBoxButton.OK);
        }

        #endregion

        /// <summary>
        /// Navigate to pointed line on the content view of the selected file
        /// </summary>
        /// <param name="changelistItem">Represents the changelist file to navigate to</param>
        /// <param name="conversation">Represents the conversation which the pointed line belongs to</param>
        /// <param name="lineIndex">Represents line position to navigate to</param>
        public static void Navigate(ChangelistItem changelistItem, ConversationSummary conversation, int lineIndex)
        {
            Navigate(changelistItem.ReviewId, changelistItem.FileId, lineIndex);
        }

        /// <summary>
        /// Passes -1 as the line, which PostNavigate treats as "no line", so no defect items are
        /// selected.
        /// </summary>
        public static void Navigate(ChangelistItem changelistItem, ConversationSummary conversation)
        {
            Navigate(changelistItem, conversation, -1);
        }


        /// <summary>
        /// Does nothing if no defects margin is registered for the file, for example when the
        /// editor has not created its margin yet.
        /// </summary>
        private static void ChooseMarginLineIndex(int lineIndex, string fileName)
        {
            DefectsMarginEx marginPanel;
            if (DefectsMargin.DefectsMarginEnumerator.Instance.FindMarginPanel(fileName, out marginPanel))
                marginPanel.ChooseDefectItems(lineIndex, true);
        }

        /// <summary>
        /// Any line index of zero or below means "no line to select", so the margin is left alone.
        /// </summary>
        private static void PostNavigate(int lineIndex, string fileName)
        {
            if (lineIndex <= 0)
                return;

            ChooseMarginLineIndex(lineIndex, fileName);
        }

        /// <summary>
        /// Updated defects margin panel
        /// </summary>
        /// <param name="fileName">Represents the  full file name</param>
        /// <param name="reviewId">Review id</param>
        /// <param name="fileId>file id</param>
        private static void UpdateFileDefectsMarginPanel(string fileName, int reviewId, int fileId)
        {
            DefectsMarginEx marginPanel;
            if (!DefectsMargin.DefectsMarginEnumerator.Instance.FindMarginPanel(fileName, out marginPanel))
                return;
            if (marginPanel.IsModelInitialized())
                return;
            marginPanel.InitializeFileConversationModel(reviewId, fileId);
            marginPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Opens the user's own solution copy of a reviewed file instead of a cached version.
        /// Defect information is loaded with isUserFile set to true before the editor opens, so the
        /// margin finds the model when it draws.
        /// </summary>
        public static void NavigateSolutionFile(string solutionFilePath, int reviewId, int fileId)
        {
            ReviewFile reviewFile = Server.Instance.ReviewService.GetReviewFile(reviewId, fileId);

            IDownloadManager manager = Server.Instance.DownloadManager;

            LoadFileDefectsInformation(solutionFilePath, reviewFile, true);
            UpdateFileDefectsMarginPanel(solutionFilePath, reviewId, fileId);
            OpenFileInCodeEditor(solutionFilePath);
            PostNavigate(-1, solutionFilePath);
        }


        /// <summary>
        /// Navigates to pointed line on the selected file, incapsulating logic of downloading files from 
        /// Collaborator Server
        /// </summary>
        /// <remarks>
        /// If specific version of a file was not found in content directory, then downloads it and 
        /// stores in content directory defined in options. 
        /// Don't forget, that downloaded but uncompressed files may take lots of disk space and in most cases
        /// you need only the latest version of a file, 
        /// that is the reason for storing cache content directory (!not project override directory!) - 
        /// for later reusing this downloaded files.
        /// During search for file, it takes file name from path and compares it with files in content directory.
        /// If there are more, than one file with such a file name, that it browses the files and need
        /// to find exact version of a file. Current implementation looks that such a file was not found,
        /// and does downloading of a file. You can extend current functionality and find a file by it's version
        /// not file name.
        /// </remarks>
        /// <param name="reviewId">Review id</param>
        /// <param name="fileId">File id</param>
        /// <param name="lineIndex">Pointed line</param>
        public static void Navigate(int reviewId, int fileId, int lineIndex)
        {
            if (!PrepareTempDirectory())
                return;

            ReviewFile reviewFile = Server.Instance.ReviewService.GetReviewFile(reviewId, fileId);

            IDownloadManager manager = Server.Instance.DownloadManager;

            string reviewOverride = OptionsManager.Instance.EnvironmentOptions.CacheInformationDirectory;

            manager.SetContentDirectory(reviewOverride);

            Version prevVersion, lastVersion;

            // Both versions may come back null if the server reports no comparison of type 1.
            GetVersionsFromReviewFile(reviewFile, out prevVersion, out lastVersion);

            // "None" is only a placeholder; it is never opened because the matching version is
            // null, and UseDiffEditor returns false when the previous version is null.
            string lastFileName = "None";
            if (lastVersion != null)
            {
                // The latest version is fetched first. If it fails, the method stops before
                // downloading the previous one.
                lastFileName = manager.GetContent(reviewFile.reviewId, lastVersion);
                if (!File.Exists(lastFileName))
                {
                    ShowVersionNotFoundError(lastVersion);
                    return;
                }
            }

            string prevFileName = "None";
            if (prevVersion != null)
            {
                prevFileName = manager.GetContent(reviewFile.reviewId, prevVersion);
                if (!File.Exists(prevFileName))
                {
                    ShowVersionNotFoundError(prevVersion);
                    return;
                }
            }

            // Defects are attached to the latest file in both branches, so markers always refer to
            // the "After" side.
            if (UseDiffEditor(prevVersion, lastVersion, prevFileName, lastFileName))
            {
                LoadFileDefectsInformation(lastFileName, reviewFile, false);
                ShowFileDifferences(reviewFile, prevFileName, lastFileName);
            }
            else
            {
                LoadFileDefectsInformation(lastFileName, reviewFile, false);
                OpenFileInCodeEditor(lastFileName);
            }

            // Runs after the editor or diff window opens, because the margin panel for the file
            // exists only once it is shown.
            PostNavigate(lineIndex, lastFileName);
        }

        /// <summary>
        /// Overloaded function which navigates to the selected file
        /// </summary>
        /// <param name="reviewId">Review id</param>
        /// <param name="fileId">File id</param>
        public static void Navigate(int reviewId, int fileId)
        {
            Navigate(reviewId, fileId, -1);
        }

        /// <summary>
        /// Prepares temp directory. If temp directory does not exist then it is created.
        /// And also VS becomes aware of temp direcory, which should be used as cache
        /// </summary>
        private static bool PrepareTempDirectory()
        {
            OptionsEnvironmentPage environmentOptions = CollaboratorPackage.Instance.GetDialogPage<OptionsEnvironmentPage>();
            string cacheDirectory = environmentOptions.CacheInformationDirectory;
            if (cacheDirectory == null)
            {
                // GetTempPath already ends with a separator, so this yields a doubled separator,
                // which Windows path handling accepts.
                string tempdir = Path.GetTempPath() + @"\Collaborator";
                if (!Directory.Exists(tempdir))
                    Directory.CreateDirectory(tempdir);
                environmentOptions.CacheInformationDirectory = tempdir;
                return true;
            }
            if (Directory.Exists(cacheDirectory))
                return true;
            if (MessageBox.Show(String.Format(Resources.c_ask_CacheDirectoryInvalid, cacheDirectory), Resources.c_title_Generic, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                CollaboratorPackage.Instance.ShowOptionPage(typeof(OptionsEnvironmentPage));
            return false;
        }

        /// <summary>
        /// Returns diff editor flag
        /// </summary>
        /// <param name="previousVersion">previous version info</param>
        /// <param name="latestVersion">latest version info</param>
        /// <param name="previousVersionFileName">previous file content</param>
        /// <param name="latestVersionFileName">latest file content</param>
        private static bool UseDiffEditor(Version previousVersion, Version latestVersion, string previousVersionFileName,
            string latestVersionFileName)
        {
            if (previousVersion == null)
                return false;

            if (latestVersion.id == previousVersion.id)
                return false;

            return !VSHelperUtils.IsSameContent(previousVersionFileName, latestVersionFileName);
        }

        /// <summary>
        /// Loads defects information about file
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="reviewFile"></param>
        /// <param name="isUserFile"></param>
        /// <returns>true - information was loaded else false</returns>
        private static bool LoadFileDefectsInformation(string filePath, ReviewFile reviewFile, bool isUserFile)
        {
            if (Server.Instance.ReviewService.GetReviewSummary(reviewFile.reviewId, true).defectLogEntrys == null)
                return false;

            // Prepare file conversation model if it does not exist
            DefectsGlyphFileModel fileModel;
            // Models are keyed by file path, so an existing model for the same path is reused, not
            // rebuilt.
            if (!DefectsGlyphManager.Instance.Contains(filePath, out fileModel))
            {
                Version previousVersion, lastVersion;
                VSNavigatorHelper.GetVersionsFromReviewFile(reviewFile, out previousVersion, out lastVersion);
                if (lastVersion == null)
                    return false;

                DefectsGlyphManager.Instance.CreateFileModel(filePath, lastVersion.id, ReviewHelper.GetReviewDataModel(reviewFile.reviewId), isUserFile, out fileModel);
            }
            // Hides and reshows the active window so the editor rereads the file and redraws
            // glyphs for the new model.
            VSTextEditorHelper.UpdateCurrentCodeEditor();
            VSHelperUtils.RedrawGlyphsMargin(filePath);

            return true;
        }

        /// <summary>
        /// Shows files differences
        /// </summary>
        /// <param name="reviewFile"></param>
        /// <param name="firstFileName">first file to compare.</param>
        /// <param name="secondFileName">second file to compare.</param>
        private static void ShowFileDifferences(ReviewFile reviewFile, string firstFileName, string secondFileName)
        {
            if (Equals(firstFileName, secondFileName))
            {
                MessageBox.Show(string.Format("There are no any differences between files {0} and {1}",
                    firstFileName, secondFileName), Resources.c_title_Generic, MessageBoxButton.OK);
                return;
            }
            string fileName = Path.GetFileName(reviewFile.name);
            string caption = string.Format("Diff: {0}", fileName);

            __VSDIFFSERVICEOPTIONS optionFlags = __VSDIFFSERVICEOPTIONS.VSDIFFOPT_DetectBinaryFiles |
                                                 __VSDIFFSERVICEOPTIONS.VSDIFFOPT_LeftFileIsTemporary |
                                                 __VSDIFFSERVICEOPTIONS.VSDIFFOPT_RightFileIsTemporary;
            IVsDifferenceService vsDifferenceService = Package.GetGlobalService(typeof(SVsDifferenceService)) as IVsDifferenceService;

            vsDifferenceService.OpenComparisonWindow2(firstFileName, secondFileName, caption, null, "Before", "After", null, "Collaborator", (uint)optionFlags);
        }

        /// <summary>
        /// Opens file in code editor
        /// </summary>
        /// <param name="fullFileName">full path to file</param>
        public static void OpenFileInCodeEditor(string fullFileName)
        {
            // Checks that the file exists first, because the "open" command would otherwise fail
            // without a clear message.
            if (!File.Exists(fullFileName))
            {
                MessageBox.Show(string.Format(Resources.c_error_OpenSourceFile, fullFileName), Resources.c_title_OpenSourceFile, MessageBoxButton.OK);
                return;
            }

            DTE _applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE;
            // The path is quoted so that paths with spaces reach the command as one argument.
            _applicationObject.ExecuteCommand("open", String.Format("\"{0}\"", fullFileName));
        }

        /// <summary>
        /// Gets version information from review file by versionId 
        /// </summary>
        /// <param name="reviewFile">review file</param>
        /// <param name="versionId">version identifier</param>
        /// <returns>Version</returns>
        private static Version GetVersion(ReviewFile reviewFile, int versionId)
        {
            return (from version in reviewFile.versions where version.id == versionId select version).FirstOrDefault();
        }

        /// <summary>
        /// Gets two last required versions for displaying information
        /// about changes.
        /// </summary>
        /// <param name="reviewFile">review file</param>
        /// <param name="previousVersion">previous version</param>
        /// <param name="latestVersion">latest version</param>
        public static void GetVersionsFromReviewFile(ReviewFile reviewFile, out Version previousVersion,
                                                     out Version latestVersion)
        {
            previousVersion = null;
            latestVersion = null;
            foreach (FilesCompareInformation filesCompare in Server.Instance.DiffViewerService.GetFilesCompareInformation(reviewFile.reviewId, reviewFile.defaultVersionId))
            {
                if (filesCompare.compareType == 1)
                {
                    previousVersion = GetVersion(reviewFile, filesCompare.previousVersionId);
                    latestVersion = GetVersion(reviewFile, filesCompare.currentVersionId);
                    break;
                }
            }
        }
    }
}
