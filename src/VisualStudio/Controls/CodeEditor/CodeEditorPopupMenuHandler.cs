/*
 * Handles the code editor's context menu commands for review files: adding a defect or a comment
 * on the selected line, opening the file in its review, opening the matching solution file, and
 * deciding which of these commands are visible. Each handler reads the current editor's file path,
 * looks it up among DefectsGlyphManager's file models and reads the selected line, returning
 * without action when any of these lookups fails. The add handlers build a line conversation view
 * model from the review file and its right-hand version, show a modal dialog, and only on
 * acceptance update the glyph model and refresh the editor. The query-status handler repeats the
 * same lookups to set each command's visibility.
 */
using System;
using System.Windows;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.Dialogs;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.CodeEditor;
using RalneRex.Collaborator.VisualStudio.Controls.DeveloperPanel;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    class CodeEditorPopupMenuHandler
    {
        #region static methods
        /// <summary>
        /// Shows an error only when the editor file is not tracked by DefectsGlyphManager; a
        /// missing editor path or selected line returns silently.
        /// </summary>
        static public void AddDefect_Handler(object sender, EventArgs e)
        {
            string filePath;
            if (!VSTextEditorHelper.GetCurrentCodeEditorFilePath(out filePath))
                return;

            DefectsGlyphFileModel model;
            if (!DefectsGlyphManager.Instance.Contains(filePath, out model))
            {
                MessageBox.Show(Resources.c_error_UnableToAddDefect_NotReviewFile, Resources.c_title_Generic, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            int line = -1;
            if (!VSTextEditorHelper.GetSelectedCodeEditorLine(out line))
                return;

            using (AddDefectDialog dlg = new AddDefectDialog())
            {
                int reviewId = model.DataModel.ReviewId;
                var reviewService = Api.Server.Instance.ReviewService;
                reviewService.GetReviewSummary(reviewId, true);
                ReviewFile reviewFile = reviewService.GetReviewFile(reviewId, model.FileVersion);
                Api.Json.Review.Version leftVersion, rightVersion;
                // The right version's id, the review file and the selected line together identify
                // where the new defect is placed.
                VSNavigatorHelper.GetVersionsFromReviewFile(reviewFile, out leftVersion, out rightVersion);
                IConversationControlViewModel viewModel = new RalneRex.Collaborator.VisualStudio.CodeEditor.LineConversationControlViewModel(rightVersion.id, (ConversationProvider)reviewFile, line);
                viewModel.BaseDataModel = ReviewHelper.GetReviewDataModel(reviewId);
                dlg.DataContext = viewModel;

                // ShowDialog returns a nullable bool, so both cancel and a closed window count as
                // not true, and the glyph model and editor are left unchanged.
                if (dlg.ShowDialog() != true)
                    return;

                // The chosen line is stored before Invalidate so that the invalidated model
                // already carries the new line; the editor refresh comes last.
                model.PotentialChoosenLine = line;
                model.Invalidate();

                VSTextEditorHelper.UpdateCurrentCodeEditor();
            }
        }

        /// <summary>
        /// Same flow as AddDefect_Handler, but with AddCommentDialog and the comment-specific error
        /// message.
        /// </summary>
        static public void AddComment_Handler(object sender, EventArgs e)
        {
            string filePath;
            if (!VSTextEditorHelper.GetCurrentCodeEditorFilePath(out filePath))
                return;

            DefectsGlyphFileModel model;
            if (!DefectsGlyphManager.Instance.Contains(filePath, out model))
            {
                MessageBox.Show(Resources.c_error_UnableToAddComment_NotReviewFile, Resources.c_title_Generic, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            int line = -1;
            if (!VSTextEditorHelper.GetSelectedCodeEditorLine(out line))
                return;

            using (AddCommentDialog dlg = new AddCommentDialog())
            {
                int reviewId = model.DataModel.ReviewId;
                var reviewService = Api.Server.Instance.ReviewService;
                reviewService.GetReviewSummary(reviewId, true);
                ReviewFile reviewFile = reviewService.GetReviewFile(reviewId, model.FileVersion);
                Api.Json.Review.Version leftVersion, rightVersion;
                VSNavigatorHelper.GetVersionsFromReviewFile(reviewFile, out leftVersion, out rightVersion);
                IConversationControlViewModel viewModel = new RalneRex.Collaborator.VisualStudio.CodeEditor.LineConversationControlViewModel(rightVersion.id, (ConversationProvider)reviewFile, line);
                viewModel.BaseDataModel = ReviewHelper.GetReviewDataModel(reviewId);
                dlg.DataContext = viewModel;

                if (dlg.ShowDialog() != true)
                    return;

                model.PotentialChoosenLine = line;
                model.Invalidate();

                VSTextEditorHelper.UpdateCurrentCodeEditor();
            }
        }

        /// <summary>
        /// Navigation needs a review id and file id. They come from the glyph model when the file
        /// is tracked; otherwise they come from a developer panel item matched by FindItemEndsWith.
        /// </summary>
        static public void OpenCollaboratorFile_Handler(object sender, EventArgs e)
        {
            string filePath;
            if (!VSTextEditorHelper.GetCurrentCodeEditorFilePath(out filePath))
                return;

            // These defaults never reach Navigate, because each branch below either assigns both
            // ids or returns.
            int reviewId = 0;
            int fileId = 0;
            int line = -1;
            DefectsGlyphFileModel model;
            if (DefectsGlyphManager.Instance.Contains(filePath, out model))
            {
                reviewId = model.DataModel.ReviewId;
                fileId = model.FileVersion;
            }
            else
            {
                DeveloperItem developerItem = null;
                // Untracked files can still be opened when the developer panel has a matching
                // item; without a match the handler returns silently.
                if (!DeveloperPanelViewModel.Instance.FindItemEndsWith(filePath, out developerItem))
                    return;
                reviewId = developerItem.ReviewId;
                fileId = developerItem.FileId;
            }
            if (!VSTextEditorHelper.GetSelectedCodeEditorLine(out line))
                return;
            VSNavigatorHelper.Navigate(reviewId, fileId, line);
        }

        /// <summary>
        /// Returns the FullPath of the first solution item whose normalized full path ends with the
        /// normalized SCM path, or the input unchanged when none matches. For example, if the
        /// normalized SCM path is "src/a.cs" and an item normalizes to "c:/repo/src/a.cs", that
        /// item's FullPath is returned.
        /// </summary>
        static private string GetSolutionFileFromScmPath(string scmFilePath)
        {
            string result = scmFilePath;
            string normalizedScmPath = PathHelper.NormalizePath(scmFilePath, true);
            var solutionItems = SolutionFilesManager.Instance.GetItems();
            foreach (var solutionItem in solutionItems)
            {
                // Items without a full path, such as the solution entry that
                // SolutionFilesManager.Update adds, are compared by name. A name match ends the
                // whole search and returns the input path; otherwise the item is skipped.
                if (string.IsNullOrEmpty(solutionItem.FullPath))
                {
                    if (!normalizedScmPath.EndsWith(solutionItem.NormilizeName))
                        continue;
                    break;
                }

                if (PathHelper.NormalizePath(solutionItem.FullPath, true).EndsWith(normalizedScmPath))
                {
                    result = solutionItem.FullPath;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Works only for files tracked by DefectsGlyphManager. It opens the solution file mapped
        /// from the model's original path, together with the model's review id and file version.
        /// </summary>
        static public void OpenSolutionFile_Handler(object sender, EventArgs e)
        {
            string filePath;
            if (!VSTextEditorHelper.GetCurrentCodeEditorFilePath(out filePath))
                return;

            DefectsGlyphFileModel model;
            if (!DefectsGlyphManager.Instance.Contains(filePath, out model))
                return;

            int line = -1;
            if (!VSTextEditorHelper.GetSelectedCodeEditorLine(out line))
                return;

            VSNavigatorHelper.NavigateSolutionFile(
                GetSolutionFileFromScmPath(model.OriginalFilePath), model.DataModel.ReviewId, model.FileVersion);
        }

        /// <summary>
        /// Sets Visible according to the command id. When the sender is not an OleMenuCommand or
        /// there is no editor path, it returns early and leaves the visibility unchanged; unknown
        /// ids are also left unchanged.
        /// </summary>
        static public void MenuCommand_BeforeQueryStatusHandler(object sender, EventArgs e)
        {
            var menuCommand = sender as OleMenuCommand;
            if (menuCommand == null)
                return;

            string filePath;
            if (!VSTextEditorHelper.GetCurrentCodeEditorFilePath(out filePath))
                return;

            DefectsGlyphFileModel model; 
            bool found = DefectsGlyphManager.Instance.Contains(filePath, out model);
            switch (menuCommand.CommandID.ID)
            {
                case VSCollaboratorConstants.codeEditor_collaborator_addDefect_id:
                case VSCollaboratorConstants.codeEditor_collaborator_addComment_id:
                    {
                        // Add defect and add comment are shown exactly when the file has a glyph
                        // model, matching the check their handlers make.
                        menuCommand.Visible = found;
                        break;
                    }
                case VSCollaboratorConstants.codeEditor_collaborator_openCollaboratorFile_id:
                    {
                        // Tracked files show this command only when the model is a user file.
                        // Untracked files use the same developer panel fallback as
                        // OpenCollaboratorFile_Handler.
                        if (found)
                        {
                            menuCommand.Visible = found && model.IsUserFile;
                        }
                        else
                        {
                            DeveloperItem developerItem = null;
                            menuCommand.Visible = DeveloperPanelViewModel.Instance.FindItemEndsWith(filePath, out developerItem);
                        }
                        break;
                    }
                case VSCollaboratorConstants.codeEditor_collaborator_openUserFile_id:
                    {
                        // Shown only for tracked files that are not user files, have an original
                        // path, and whose bare file name matches a solution item name. Because
                        // only the name is compared, a same-named file in another folder also
                        // counts.
                        bool localFile = found && !model.IsUserFile;
                        if (localFile)
                        {
                            localFile = !string.IsNullOrEmpty(model.OriginalFilePath);
                            if (localFile)
                            {
                                string fileName = model.OriginalFilePath;
                                localFile = SolutionFilesManager.Instance.Contains(System.IO.Path.GetFileName(fileName));
                            }
                        }
                        menuCommand.Visible = localFile;
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion
    }
}
