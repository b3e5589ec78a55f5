/*
 * Layout of one visible editor line for the glyph margin: its 1-based number, its label, its
 * zoom-scaled height and its top offset.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin {
    class GlyphLineInformation {
        public GlyphLineInformation() {
        }

        public string TextName { get; set; }
        public int LineNumber { get; set; }
        public double LineHeight { get; set; }
        public double TopOffset { get; set; }
    }
}
