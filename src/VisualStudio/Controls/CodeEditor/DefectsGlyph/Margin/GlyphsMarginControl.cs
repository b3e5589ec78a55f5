/*
 * Draws the defect and comment markers inside the glyph margin. Its data context is a
 * GlyphsDataProviderAdapter that holds a snapshot of the visible lines. On each layout change of
 * the text view it rebuilds that snapshot, then recreates the marker images on its canvas from the
 * items DefectsGlyphManager holds for the file. OnRender draws a white separator along the right
 * edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Differencing;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin {
    public partial class GlyphsMarginControl : UserControl {
        IWpfDifferenceViewer _diffViewer;
        Pen _whitePen;
        string _filePath;
        IWpfTextView _wpfTextView;
        GlyphsDataProviderAdapter _dataProviderAdapter;

        public GlyphsMarginControl(string filePath, IWpfTextView wpfTextView, IWpfDifferenceViewer diffViewer) {
            InitializeComponent();
            _filePath = filePath;
            _wpfTextView = wpfTextView;
            _diffViewer = diffViewer;
            _whitePen = new Pen(new SolidColorBrush(Colors.White), 1);
            // Every editor layout change, such as scrolling, typing or zooming, runs UpdateData.
            _wpfTextView.LayoutChanged += TextView_LayoutChanged;
            _dataProviderAdapter = new GlyphsDataProviderAdapter(_wpfTextView);
            DataContext = _dataProviderAdapter;
        }

        /// <summary>
        /// Draws each line label in 9-point Verdana, placed 14 units above the bottom of its line.
        /// </summary>
        void DrawLineNumbersColumn(DrawingContext drawingContext) {
            Typeface typeface = new Typeface("Verdana");
            foreach (GlyphLineInformation glip in _dataProviderAdapter) {
                FormattedText text = new FormattedText(glip.TextName, System.Globalization.CultureInfo.CurrentCulture
                                                        , System.Windows.FlowDirection.LeftToRight, typeface, 9, Brushes.Black);
                drawingContext.DrawText(text, new Point(2, glip.TopOffset + glip.LineHeight - 14));
            }
        }

        protected override void OnRender(DrawingContext drawingContext) {
            drawingContext.DrawLine(_whitePen, new Point(RenderSize.Width, 0), new Point(RenderSize.Width, RenderSize.Height)); // whilte line right
        }

        void TextView_LayoutChanged(object sender, TextViewLayoutChangedEventArgs e) {
            UpdateData();
        }

        /// <summary>
        /// Images are 16 high, so setting Top to the line's bottom minus 16 aligns the icon with
        /// the bottom of the line. For example, TopOffset 20 and LineHeight 15 put the icon at 19.
        /// </summary>
        void CreateImageItem(GlyphsImageType.Type state, string description, GlyphLineInformation lineInformation) {
            GlyphItem defectGlyphItem = new GlyphItem(this._filePath, lineInformation.LineNumber, state, description);
            DefectsGlyphImage defectsGlyphImage = new DefectsGlyphImage(this._diffViewer);
            defectsGlyphImage.GlyphTag = defectGlyphItem;
            _canvas.Children.Add(defectsGlyphImage);
            Canvas.SetTop(defectsGlyphImage, lineInformation.TopOffset + lineInformation.LineHeight - 16);
            Canvas.SetLeft(defectsGlyphImage, 0);
        }

        void CreatesDefectsAndComments() {
            // Old images are cleared first, so a file with no model ends up with an empty canvas.
            _canvas.Children.Clear();

            DefectsGlyphFileModel dm;
            if (!DefectsGlyphManager.Instance.Contains(_filePath, out dm))
                return;

            SortedDictionary<int, GlyphsImageType.Type> _createdLineNumbers = new SortedDictionary<int, GlyphsImageType.Type>(); // create final defects as well as comments (comment only on lines where there is no defects) 
            IList<GlyphItem> defects = dm.GetDefects();
            foreach (GlyphItem gi in defects) {
                int ln = gi.LineNumber;
                GlyphLineInformation glyphLineInformation;
                // Items on lines outside the current visible snapshot get no image.
                if (_dataProviderAdapter.findLinenformation(ln, out glyphLineInformation)) {
                    if (_createdLineNumbers.ContainsKey(ln)) {
                        if (GlyphsImageType.Type.OPENED_DEFECT == _createdLineNumbers[ln])
                            continue;
                    }
                    else {
                        _createdLineNumbers.Add(ln, gi.State);
                    }
                    CreateImageItem(gi.State, gi.Title, glyphLineInformation);
                }
            }

            IList<GlyphItem> comments = dm.GetComments();
            foreach (GlyphItem gi in comments) {
                int ln = gi.LineNumber;
                GlyphLineInformation glyphLineInformation;
                if (_dataProviderAdapter.findLinenformation(ln, out glyphLineInformation)) {
                    // A comment is drawn only when its line has no recorded defect state, or the
                    // recorded state is COMMENT.
                    if ((!_createdLineNumbers.ContainsKey(ln)) || (GlyphsImageType.Type.COMMENT == _createdLineNumbers[ln])) {
                        CreateImageItem(gi.State, gi.Title, glyphLineInformation);
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. The line snapshot is refreshed and pending layout is applied before
        /// markers are placed, because placement looks up lines in that fresh snapshot.
        /// </summary>
        public void UpdateData() {
            _dataProviderAdapter.Update();
            this.UpdateLayout();
            CreatesDefectsAndComments();
            this.InvalidateVisual();
        }
    }

}
