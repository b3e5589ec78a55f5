/*
 * Exports the MEF provider that creates a GlyphsMargin for each interactive text view with text
 * content. The margin sits in the left container, after the defects margin and before the standard
 * glyph margin.
 */
using Microsoft.VisualStudio.Utilities;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Operations;
using System.ComponentModel.Composition;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin {

    [Export(typeof(IWpfTextViewMarginProvider))]
    [Name(GlyphsMargin.GlyphsMarginName)]
    [Order(Before = PredefinedMarginNames.Glyph)]
    [Order(After = "CollaboratorDefectsMargin")]
    [MarginContainer(PredefinedMarginNames.Left)]
    [ContentType("text")]
    [TextViewRole("INTERACTIVE")]
    internal sealed class GlyphsMarginFactory : IWpfTextViewMarginProvider {
        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost textViewHost, IWpfTextViewMargin containerMargin) {
            return new GlyphsMargin(textViewHost);
        }
    }
}
