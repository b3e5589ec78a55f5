/*
 * Keeps a single shared map from normalized file path to the GlyphsMargin registered for that
 * file, so other code can look up a margin by file name. Adds, removals and lookups all normalize
 * the path first, so different spellings of one path reach the same entry.
 */
using System;
using System.Collections.Generic;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin {
    class GlyphsMarginHelper {
        SortedDictionary<string, GlyphsMargin> _glyphsMarginMap = new SortedDictionary<string, GlyphsMargin>();
        static GlyphsMarginHelper _glyphsMarginHelper;

        /// <summary>
        /// The instance is created lazily on first access, without locking.
        /// </summary>
        public static GlyphsMarginHelper Instance {
            get {
                if (_glyphsMarginHelper == null)
                    _glyphsMarginHelper = new GlyphsMarginHelper();
                return _glyphsMarginHelper;
            }
        }

        public bool AddItem(string filePath, GlyphsMargin glyphsMargin) {
            if (String.IsNullOrEmpty(filePath))
                return false;
            string fileName = RalneRex.Collaborator.Api.Utils.PathHelper.NormalizePath(filePath, true);
            // The first margin registered for a file keeps the entry. A later margin for the same
            // file is not stored, and AddItem returns false.
            if (_glyphsMarginMap.ContainsKey(fileName))
                return false;
            _glyphsMarginMap.Add(fileName, glyphsMargin);
            return true;
        }

        public void RemoveItem(string filePath) {
            string fileName = RalneRex.Collaborator.Api.Utils.PathHelper.NormalizePath(filePath, true);
            if (_glyphsMarginMap.ContainsKey(fileName))
                _glyphsMarginMap.Remove(fileName);
        }

        public bool FindItem(string fileName, out GlyphsMargin glyphsMargin) {
            glyphsMargin = null;
            // A null or empty name returns false without reading the map.
            if (String.IsNullOrEmpty(fileName))
                return false;

            string normalizedFileName = RalneRex.Collaborator.Api.Utils.PathHelper.NormalizePath(fileName, true);
            if (_glyphsMarginMap.ContainsKey(normalizedFileName)) {
                glyphsMargin = _glyphsMarginMap[normalizedFileName];
                return true;
            }
            return false;
        }
    }
}
