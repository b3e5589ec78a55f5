/*
 * Takes a snapshot of the editor's visible lines as an observable collection for the margin
 * control to bind to, and keeps a line-number index for lookups. Update rebuilds both the
 * collection and the index from the text view. findLinenformation then reports whether a given
 * 1-based line is in the current snapshot and returns its layout.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Text.Editor;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin {
    class GlyphsDataProviderAdapter : ObservableCollection<GlyphLineInformation> {
        IWpfTextView _wpfTextView;
        SortedDictionary<int, GlyphLineInformation> _linesMap = new SortedDictionary<int, GlyphLineInformation>();

        public GlyphsDataProviderAdapter(IWpfTextView wpfTextView) {
            _wpfTextView = wpfTextView;
            Update();
        }

        /// <summary>
        /// With no text view the snapshot is empty, so no line can be found and no markers are
        /// placed.
        /// </summary>
        GlyphLineInformation[] GetCurrentVisibleLines() {
            if (_wpfTextView == null)
                return new GlyphLineInformation[] {};

            int firstLineIndex = _wpfTextView.TextViewLines.GetIndexOfTextLine(_wpfTextView.TextViewLines.FirstVisibleLine);
            int lastLineIndex = _wpfTextView.TextViewLines.GetIndexOfTextLine(_wpfTextView.TextViewLines.LastVisibleLine);
            // Each TopOffset is measured from the top of the visible area. For example, a line at
            // Top 120 with the visible area starting at 100 gets 20.
            double offset = _wpfTextView.TextViewLines.FirstVisibleLine.VisibleArea.Top;

            double marginHeight = 0;
            GlyphLineInformation[] glyphLineInformations = new GlyphLineInformation[lastLineIndex - firstLineIndex + 1];
            for (int i = 0; i < glyphLineInformations.Length; i++) {
                GlyphLineInformation gli = new GlyphLineInformation();
                var line = _wpfTextView.TextViewLines[i + firstLineIndex];

                gli.TopOffset = line.Top - offset;
                // Snapshot line numbers are 0-based, so 1 is added. View lines produced by
                // wrapping one text line all get the same number.
                gli.LineNumber = line.Start.GetContainingLine().LineNumber + 1;
                gli.TextName = gli.LineNumber.ToString();

                // The height is scaled by the zoom percentage, so a height of 15 at zoom 150 gives
                // 22.5.
                double lineHeight = line.Height * _wpfTextView.ZoomLevel / 100;
                gli.LineHeight = lineHeight;
                glyphLineInformations[i] = gli;

                marginHeight += lineHeight;
            }
            return glyphLineInformations;
        }

        void Fill(GlyphLineInformation[] values) {
            Clear();
            _linesMap.Clear();
            foreach (GlyphLineInformation gli in values) {
                // Only the first view line of each text line enters the index, but every view line
                // is still added to the collection.
                if (!_linesMap.ContainsKey(gli.LineNumber))
                    _linesMap.Add(gli.LineNumber, gli);
                Add(gli);
            }
        }

        public void Update() {
            Fill(GetCurrentVisibleLines());
        }

        public bool findLinenformation(int lineNumber, out GlyphLineInformation glyphLineInformation) {
            glyphLineInformation = null;
            if (_linesMap.ContainsKey(lineNumber)) {
                glyphLineInformation = _linesMap[lineNumber];
                return true;
            }
            return false;
        }
    }
}
