/*
 * MEF-exported provider that creates a DefectsMarginEx for every interactive text view with text
 * content, placed in the left margin container before the glyph margin. The margin itself decides
 * whether it shows anything.
 */
#region using list
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text.Editor;
#endregion

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    [Export(typeof(IWpfTextViewMarginProvider))]
    [Name(DefectsMarginEx.DefectsMarginName)]
    [Order(Before = "Glyph")]
    [MarginContainer(PredefinedMarginNames.Left)]
    [ContentType("text"), TextViewRole(PredefinedTextViewRoles.Interactive)]
    internal sealed class DefectsMarginFactory : IWpfTextViewMarginProvider
    {
        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost textViewHost, IWpfTextViewMargin containerMargin)
        {
            return new DefectsMarginEx(textViewHost);
        }
    }
}
