/*
 * A 16x16 image in the glyph margin that stands for one defect or comment marker. Assigning
 * GlyphTag picks the bitmap from the item's state and builds the tooltip. A left click works out a
 * file name, normalizes it, and asks the defects margin panel registered under that name to choose
 * the items on the glyph's line.
 */
using System;
using RalneRex.Collaborator.VisualStudio.Utils;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text.Differencing;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsMargin;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph {
    public class DefectsGlyphImage : Image {
        IWpfDifferenceViewer _diffViewer;
        GlyphItem _defectGlyphItem;

        /// <summary>
        /// Each bitmap is loaded once from a pack resource URI and shared by every glyph image.
        /// </summary>
        static BitmapImage _redBitmapImage = new BitmapImage(new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/icon_bug_red_16px.png"));
        static BitmapImage _greenBitmapImage = new BitmapImage(new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/icon_bug_green_16px.png"));
        static BitmapImage _commentsBitmapImage = new BitmapImage(new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_comments_16px.png"));

        public DefectsGlyphImage(IWpfDifferenceViewer diffViewer) {
            _diffViewer = diffViewer;
            Width = 16;
            Height = 16;
        }

        /// <summary>
        /// GlyphTag must be assigned before a click arrives, because the handler reads the item's
        /// file name and line number.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            string fileName = _defectGlyphItem.FileName;
            // Inside a difference viewer, the file name comes from the viewer's left buffer
            // instead of from the glyph item.
            if (_diffViewer != null)
                fileName = VSTextEditorHelper.GetFileName(_diffViewer.DifferenceBuffer.LeftBuffer);
            fileName = RalneRex.Collaborator.Api.Utils.PathHelper.NormalizePath(fileName, true);
            DefectsMarginEx findedDefectsMargin;
            // If no margin panel is found under the normalized name, the click has no further
            // effect.
            if (DefectsMarginEnumerator.Instance.FindMarginPanel(fileName, out findedDefectsMargin))
                findedDefectsMargin.ChooseDefectItems(_defectGlyphItem.LineNumber, false);
        }

        /// <summary>
        /// Starts from the generic margin icon text. When the current item's title is non-empty, a
        /// second line with the formatted title is added.
        /// </summary>
        string CreateTooltipString(string itemName) {
            string tooltipString = RalneRex.Collaborator.Resources.c_tooltip_MarginIcon;
            if (!String.IsNullOrEmpty(_defectGlyphItem.Title)) {
                string nameString = String.Format(RalneRex.Collaborator.Resources.c_tooltip_MarginIcon_ItemName, _defectGlyphItem.Title);
                tooltipString = String.Format("{0}\n{1}", tooltipString, nameString);
            }
            return tooltipString;
        }
        internal GlyphItem GlyphTag {
            get {
                return _defectGlyphItem;
            }
            set {
                _defectGlyphItem = value;
                ToolTip = CreateTooltipString(_defectGlyphItem.Title);
                // A state other than the three handled values leaves Source unchanged.
                switch (_defectGlyphItem.State) {
                    case GlyphsImageType.Type.OPENED_DEFECT:
                        this.Source = _redBitmapImage;
                        break;
                    case GlyphsImageType.Type.FIXED_DEFECT:
                        this.Source = _greenBitmapImage;
                        break;
                    case GlyphsImageType.Type.COMMENT:
                        this.Source = _commentsBitmapImage;
                        break;
                }
            }
        }
    }

}
