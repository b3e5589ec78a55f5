/*
 * Makes document text views read-only for review files. When a view is created, its buffer's file
 * name is looked up in the defects glyph manager. If a model is found and it is not marked as a
 * user file, one read-only region is applied. Views with no buffer, no file name or no model stay
 * editable.
 */
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    /// <summary>
    /// Exports the <see cref="IWpfTextViewCreationListener"/> that makes the text buffer of a review file read-only
    /// on the event of a <see cref="IWpfTextView"/>'s creation
    /// </summary>
    [Export(typeof(IWpfTextViewCreationListener))]
    [ContentType("text")]
    [TextViewRole(PredefinedTextViewRoles.Document)]
    internal sealed class CodeEditorCreationListener : IWpfTextViewCreationListener
    {
        public void TextViewCreated(IWpfTextView textView)
        {
            ITextBuffer textBuffer = textView.TextBuffer;
            if (textBuffer == null)
            {
                return;
            }

            string fileName = VSTextEditorHelper.GetFileName(textBuffer);
            if(string.IsNullOrEmpty(fileName))
            {
                return;
            }

            DefectsGlyphFileModel fileModel;
            if(DefectsGlyphManager.Instance.Contains(fileName, out fileModel))
            {
                if(!fileModel.IsUserFile)
                {
                    var readOnlyRegionEdit = textBuffer.CreateReadOnlyRegionEdit();
                    // The span runs from 0 over the snapshot's full length, so every character
                    // present when the view opens is protected; Apply commits the edit, and
                    // without it the region would not take effect.
                    readOnlyRegionEdit.CreateReadOnlyRegion(new Span(0, readOnlyRegionEdit.Snapshot.Length));
                    readOnlyRegionEdit.Apply();
                }
            }
        }
    }
}
