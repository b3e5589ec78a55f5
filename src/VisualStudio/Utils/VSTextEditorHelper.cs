using System;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.VisualStudio.Utils
{
    /// <summary>
    /// Static helpers for reading and moving the caret and scroll position in the WPF editor and
    /// the DTE active document.
    /// </summary>
    internal class VSTextEditorHelper
    {

        /// <summary>
        /// Gets file name from the code editor buffer
        /// </summary>
        /// <param name="textBuffer">Code editor buffer</param>
        /// <returns>File name</returns>
        public static string GetFileName(ITextBuffer textBuffer)
        {
            // Returns an empty string, never null, when the buffer has no backing document.
            if (textBuffer == null)
                return string.Empty;
            ITextDocument document;
            if (!textBuffer.Properties.TryGetProperty(typeof(ITextDocument), out document))
                return string.Empty;
            return document.FilePath;
        }

        /// <summary>
        /// Puts cursor to the pointed code editor line
        /// </summary>
        /// <param name="textView">Code editor text view area</param>
        /// <param name="line">Pointed line number</param>
        /// <returns>Operation execution status</returns>
        public static bool SetCursorToCodeEditorLine(IWpfTextView textView, int line)
        {
            if (textView == null)
                return false;
            ITextSnapshotLine textViewLine = null;
            try
            {
                textViewLine = textView.TextSnapshot.GetLineFromLineNumber(line);
            }
            catch (Exception ex)
            {
                new Logger(typeof(VSTextEditorHelper)).LogError(ex.Message);
                return false;
            }
            if (textViewLine == null)
                return false;

            var target = new SnapshotPoint(textViewLine.Snapshot, textViewLine.Start.Position);
            textView.Caret.MoveTo(target);

            return true;
        }

        /// <summary>
        /// Scrolls code editor to the pointed line
        /// </summary>
        /// <param name="textView">Code editor text view area</param>
        /// <param name="line">Pointed line number</param>
        /// <returns>Operation execution status</returns>
        public static bool ScrollCodeEditorToLine(IWpfTextView textView, int line)
        {
            if (textView == null)
                return false;

            // Unlike SetCursorToCodeEditorLine, an out-of-range line is not caught here and the
            // exception propagates.
            var textViewLine = textView.TextSnapshot.GetLineFromLineNumber(line);

            if (textViewLine == null)
                return false;

            var target = new SnapshotSpan(textView.TextSnapshot, Span.FromBounds(textViewLine.Start.Position, textViewLine.End.Position));

            textView.ViewScroller.EnsureSpanVisible(target, EnsureSpanVisibleOptions.MinimumScroll);

            return true;
        }

        /// <summary>
        /// Puts cursor to the pointed line and make it visible inside the code edtior
        /// </summary>
        /// <param name="textView">Code editor text view area</param>
        /// <param name="line">Pointed line number</param>
        /// <param name="applyScrolling">Should code editor be scrolled to the pointed line</param>
        /// <returns>Operation execution status</returns>
        public static bool GotoCodeEditorLine(IWpfTextView textView, int line, bool applyScrolling)
        {
            // Scrolls only after the caret move succeeds. With applyScrolling false, the result is
            // the caret move alone.
            if (!SetCursorToCodeEditorLine(textView, line))
                return false;
            return !applyScrolling || ScrollCodeEditorToLine(textView, line);
        }

        /// <summary>
        /// Gets the current selected/opened code editor line
        /// </summary>
        /// <param name="textView">Code editor text view area</param>
        /// <param name="line">Current selected line</param>
        /// <returns>Operation execution status</returns>
        public static bool GetSelectedCodeEditorLine(IWpfTextView textView, out int line)
        {
            line = -1;
            if (textView == null)
                return false;

            ITextSelection selection = textView.Selection;
            if (selection == null)
                return false;
            VirtualSnapshotPoint currentPoint = selection.ActivePoint;
            SnapshotPoint snapshotPoint = currentPoint.Position;
            // Zero-based line number from the editor snapshot.
            line = snapshotPoint.GetContainingLine().LineNumber;
            return true;
        }

        public static bool GetSelectedCodeEditorLine(out int line)
        {
            line = -1;
            DTE2 _applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE2;

            if (_applicationObject.ActiveDocument == null)
                return false;

            var selection = _applicationObject.ActiveDocument.Selection as TextSelection;

            if (selection == null)
                return false;

            // DTE lines are one-based, unlike the overload above that takes a text view.
            line = selection.ActivePoint.Line;
            return true;

        }

        public static bool GetCurrentCodeEditorFilePath(out string filePath)
        {
            filePath = string.Empty;
            DTE2 _applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE2;
            Document document = _applicationObject.ActiveDocument;
            if (document == null)
                return false;

            filePath = document.FullName;
            return true;
        }

        /// <summary>
        /// Code editor update workaround.
        /// </summary>
        /// <remarks>
        /// If code editor is hidden and shown again, vs10 rereads vs10 from file system (ReloadAsNecessary)
        /// this is the main reason why content of temp file is updated with content from cache overriden directory.
        /// </remarks>
        public static void UpdateCurrentCodeEditor()
        {

            DTE2 _applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE2;

            Document document = _applicationObject.ActiveDocument;

            if (document == null)
                return;

            // Toggling visibility makes the editor reload the file from disk when it has changed.
            document.ActiveWindow.Visible = false;
            document.ActiveWindow.Visible = true;
        }

    }
}
