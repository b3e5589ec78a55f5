/*
 * The left-side editor margin that carries defect and comment glyphs for one text view. The
 * constructor resolves the file name and any difference viewer, registers the margin with
 * GlyphsMarginHelper, and hosts a GlyphsMarginControl. The margin starts collapsed when the file
 * has no name, has no model in DefectsGlyphManager, or its model holds no defects or comments.
 * Refresh reloads the control and shows the margin once such items exist. Dispose unregisters the
 * margin.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.Text.Editor;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Text.Differencing;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsGlyph.Margin {
    class GlyphsMargin : DockPanel, IWpfTextViewMargin {
        public const string GlyphsMarginName = "CollaboratorGlyphsMargin";

        string _fileName;
        bool _isDisposed;

        GlyphsMarginControl _glyphsMarginControl;
        IWpfDifferenceViewer _diffViewer;

        public GlyphsMargin(IWpfTextViewHost textViewHost) {
            var service = Package.GetGlobalService(typeof(SComponentModel)) as IComponentModel;
            var difFactoryService = service.GetService<IWpfDifferenceViewerFactoryService>();
            // Returns the difference viewer when this view belongs to one; glyph images use it to
            // choose the file name on click.
            _diffViewer = difFactoryService.TryGetViewerForTextView((IWpfTextView)textViewHost.TextView);
            _fileName = RalneRex.Collaborator.VisualStudio.Utils.VSTextEditorHelper.GetFileName(textViewHost.TextView.TextBuffer);
            // Without a file name the margin is not registered and no control is created, so
            // Refresh has no effect for it.
            if (String.IsNullOrEmpty(_fileName)) {
                Visibility = Visibility.Collapsed;
                return;
            }
            GlyphsMarginHelper.Instance.AddItem(_fileName, this);

            Width = 18;
            ClipToBounds = true;
            Background = new SolidColorBrush(Color.FromArgb(255, 230, 231, 232));
            // The control is created before the model check, so a later Refresh can reveal the
            // margin without rebuilding it.
            Children.Add(_glyphsMarginControl = new GlyphsMarginControl(_fileName, textViewHost.TextView, _diffViewer));
            DefectsGlyphFileModel dm;
            if (!DefectsGlyphManager.Instance.Contains(_fileName, out dm)) {
                Visibility = Visibility.Collapsed;
                return;
            }
            if (dm.GetDefects().Count == 0 && dm.GetComments().Count == 0)
                Visibility = Visibility.Collapsed;// hide it if there are no changes
        }

        public void Refresh() {
            if (_glyphsMarginControl != null) {
                _glyphsMarginControl.UpdateData();
                DefectsGlyphFileModel dm;
                // Refresh can only make the margin visible; it never collapses it again when the
                // items are gone.
                if (DefectsGlyphManager.Instance.Contains(_fileName, out dm) && (dm.GetDefects().Count != 0 || dm.GetComments().Count != 0))
                    Visibility = Visibility.Visible;
                _glyphsMarginControl.InvalidateVisual();
            }
        }

        #region IWpfTextViewMargin Members
        public FrameworkElement VisualElement {
            get {
                ThrowIfDisposed();
                return this;
            }
        }

        public double MarginSize {
            get {
                ThrowIfDisposed();
                // Reports the rendered width: 18 once laid out, and 0 while collapsed.
                return this.ActualWidth;
            }
        }

        public bool Enabled {
            get {
                ThrowIfDisposed();
                return true;
            }
        }

        public ITextViewMargin GetTextViewMargin(string marginName) {
            return (marginName == GlyphsMarginName) ? (IWpfTextViewMargin)this : null;
        }
        #endregion IWpfTextViewMargin Members

        #region IDisposable Members

        /// <summary>
        /// Only the first call unregisters the file. Later calls do nothing, and the interface
        /// properties then throw ObjectDisposedException.
        /// </summary>
        public void Dispose() {
            if (!_isDisposed) {
                GlyphsMarginHelper.Instance.RemoveItem(_fileName);
                GC.SuppressFinalize(this);
                _isDisposed = true;
            }
        }

        void ThrowIfDisposed() {
            if (_isDisposed)
                throw new ObjectDisposedException(GlyphsMarginName);
        }
        #endregion IDisposable Members
    }
}
