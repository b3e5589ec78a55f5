/*
 * Holds one margin glyph: file, line, the image type that picks its icon, and a title; State is
 * settable so defect updates can change the icon in place.
 */
namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph
{
    class GlyphItem
    {
        public GlyphItem(string fileName, int lineNumber, GlyphsImageType.Type state, string title)
        {
            FileName = fileName;
            LineNumber = lineNumber;
            State = state;
            Title = title;
        }

        public string FileName { get; set; }
        public int LineNumber { get; set; }
        public GlyphsImageType.Type State { get; set; }
        public string Title { get; set; }
    }
}
