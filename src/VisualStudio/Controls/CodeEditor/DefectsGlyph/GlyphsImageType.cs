/*
 * Lists the three glyph states: opened defect, fixed defect and comment. DefectsGlyphImage maps
 * each one to its own icon.
 */
using System;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph {
    public class GlyphsImageType {

        public enum Type {
            OPENED_DEFECT = 0,
            FIXED_DEFECT = 1,
            COMMENT = 2
        }
    }

}
