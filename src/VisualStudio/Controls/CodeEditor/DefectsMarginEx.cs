/*
 * Conversation panel that sits beside a text view showing a file under review. The constructor
 * stops early for projection buffers, for views without a file name and, inside a diff viewer, for
 * views whose file differs from the left buffer's file. Otherwise it registers with
 * DefectsMarginEnumerator, builds a two-column grid holding the conversation view and a drag
 * splitter, and calls LoadData. LoadData binds a FileConversationViewModel and shows the margin
 * only when DefectsGlyphManager knows the file; in every other case the margin stays collapsed.
 * Dispose undoes the registrations in both managers, but only for margins that built their view.
 */
# region using list

using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Differencing;
using Microsoft.VisualStudio.Text.Projection;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.ComponentModelHost;

using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api.Utils;
using RalneRex.Collaborator.VisualStudio.CodeEditor;
using RalneRex.Collaborator.VisualStudio.Utils;
using RalneRex.Collaborator.VisualStudio.Controls.CodeEditor.DefectsMargin;
using RalneRex.Collaborator.VisualStudio.Options;
#endregion

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    internal class DefectsMarginEx : Grid, IWpfTextViewMargin
    {
        #region public static constant fields
        public const string DefectsMarginName = "CollaboratorDefectsMargin";
        #endregion
        
        #region fields
        private IWpfTextViewHost _textViewHost;
        private IWpfTextView _textView;
        private string _guidIdString;
        private FileConversationView _fileConversationView;
        private IWpfDifferenceViewer _diffViewer;
        private string _fileName = null;
        #endregion
        
        #region constructor/destructor
        public DefectsMarginEx(IWpfTextViewHost textViewHost)
        {
            // Each margin instance gets its own id, exposed through GuidIdString.
            _guidIdString = Guid.NewGuid().ToString();
            // Stays collapsed unless LoadData finds a review model for the file.
            Visibility = Visibility.Collapsed;
            _textViewHost = textViewHost;
            _textView = _textViewHost.TextView;
            
            // don't add the margin if the text editor has an IProjectionBufferr.
            // -- these are the diff editors of IWpfDifferenceViewer.
            if (_textView.TextBuffer is IProjectionBuffer)
                return;

            var diffService = Package.GetGlobalService(typeof(SComponentModel))
                    as IComponentModel;

            IWpfDifferenceViewerFactoryService diffSvc =
                diffService.GetService<IWpfDifferenceViewerFactoryService>();

            // Null when the text view is not part of a difference viewer.
            _diffViewer = (diffSvc.TryGetViewerForTextView(_textView));
            
            _fileName = PathHelper.NormalizePath(VSTextEditorHelper.GetFileName(_textView.TextBuffer), true);
            // Returning here leaves _fileConversationView null, which tells Dispose and the public
            // helpers that nothing was built.
            if (string.IsNullOrEmpty(_fileName))
                return;
            string originalFileName = _fileName;
            if (_diffViewer != null)
            {
                originalFileName = PathHelper.NormalizePath(
                    VSTextEditorHelper.GetFileName(_diffViewer.DifferenceBuffer.LeftBuffer), true);
                // In a diff viewer the margin is built only when this view's file equals the left
                // buffer's file, compared case-insensitively.
                if (!string.Equals(_fileName, originalFileName, StringComparison.CurrentCultureIgnoreCase))
                    return;
            }
            // Registered under the normalized file name; Dispose removes it with the same key.
            DefectsMarginEnumerator.Instance.AddItem(_fileName, this);
            BuildGui();
            LoadData();
        }
        #endregion

        #region private methods
        /// <summary>
        /// A 4-pixel thumb with a horizontal resize cursor whose drag events resize the whole
        /// margin.
        /// </summary>
        private Thumb CreateSplitter()
        {
            var splitter = new Thumb()
            {
                Width = 4
            };
            splitter.SetValue(DockPanel.DockProperty, Dock.Right);
            splitter.DragDelta += Splitter_DragDelta;
            splitter.Cursor = Cursors.SizeWE;

            return splitter;
        }

        private UIElement CreateMainPanel()
        {
            _fileConversationView = new FileConversationView(_diffViewer, _textView, _fileName);
            // CollaboratorPackage.Instance must be set once this block finishes, because the
            // following line dereferences it.
            if (CollaboratorPackage.Instance == null)
            {
                // The shell loads the package on demand; the margin needs its options first.
                var shell = (IVsShell)Package.GetGlobalService(typeof(SVsShell));
                Guid packageGuid = new Guid(GuidList.guid_CollaboratorIntegration);
                IVsPackage package;
                shell.LoadPackage(ref packageGuid, out package);
            }
            OptionsViewPage viewPage = CollaboratorPackage.Instance.GetDialogPage<OptionsViewPage>();
            _fileConversationView.UseModernStyle(viewPage.EnableModernStyle);

            return _fileConversationView;
        }

        /// <summary>
        /// Starts at 290 pixels wide. Column 0 is star-sized and holds the conversation view;
        /// column 1 uses the default GridLength, which is Auto, and holds the splitter.
        /// </summary>
        private void BuildGui()
        {
            Width = 290;
            ColumnDefinition mainColumn = new ColumnDefinition();
            mainColumn.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinitions.Add(mainColumn);
            ColumnDefinition splitterColumn = new ColumnDefinition();
            splitterColumn.Width = new GridLength();
            ColumnDefinitions.Add(splitterColumn);
            UIElement mainPanel = CreateMainPanel();
            SetColumn(mainPanel, 0);
            UIElement splitter = CreateSplitter();
            SetColumn(splitter, 1);
            Children.Add(splitter);
            Children.Add(mainPanel);
        }

        /// <summary>
        /// New width is the old width plus the drag, never below 30. If the drag would leave the
        /// text view under 30 pixels, the shortfall is subtracted. Example: width 290, text view
        /// 100, drag +80 gives 370, but 100-80=20 is 10 short, so the width becomes 360.
        /// </summary>
        private void Splitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double newWidth = Width + e.HorizontalChange;
            if (newWidth < 30)
                newWidth = 30;
            else if (_textView.VisualElement.ActualWidth - e.HorizontalChange < 30)
                newWidth -= 30 - (_textView.VisualElement.ActualWidth - e.HorizontalChange);
            Width = newWidth;
        }
        #endregion

        #region properties
        public String GuidIdString
        {
            get { return _guidIdString; }
        }
        
        public string FileName
        {
            get { return _fileName; }
        }
        #endregion

        /// <summary>
        /// Set only at the end of InitializeFileConversationModel.
        /// </summary>
        private bool _isModelInitialize = false;
        public bool IsModelInitialized()
        {
            return _isModelInitialize;
        }
        /// <summary>
        /// Needs _fileConversationView, so it is usable only on margins whose GUI was built. It
        /// binds a new view model for the review and file version, wires the view's line-count
        /// handler, selects the first line entry when there is one, then invalidates the model.
        /// </summary>
        public void InitializeFileConversationModel(int reviewId, int fileVersion)
        {
            FileConversationViewModel fileConversationModel = new FileConversationViewModel();
            fileConversationModel.DataModel = ReviewHelper.GetReviewDataModel(reviewId);
            fileConversationModel.FileVersion = fileVersion;
            _fileConversationView.DataContext = fileConversationModel;
            fileConversationModel.ItemsCountChangesEvent += _fileConversationView.ItemLinesCountChangeEvent;

            if (fileConversationModel.Lines.Count > 0)
                _fileConversationView._modernControl._lineConversationEnumeratorControl.SelectedIndex = 0;
            fileConversationModel.Invalidate();
            _isModelInitialize = true;
        }

        #region methods
        private void LoadData()
        {
            string fileName = _fileName;
            // In a diff viewer the review model is looked up by the right buffer's file, even
            // though the constructor matched this view against the left buffer.
            if (_diffViewer != null)
            {
                fileName = PathHelper.NormalizePath(
                    VSTextEditorHelper.GetFileName(_diffViewer.DifferenceBuffer.RightBuffer), true);
            }
            DefectsGlyph.DefectsGlyphFileModel model;
            if (!DefectsGlyphManager.Instance.Contains(fileName, out model))
                return;

            InitializeFileConversationModel(model.DataModel.ReviewId, model.FileVersion);
            Visibility = Visibility.Visible;
        }
        #endregion

        #region IWpfTextViewMargin implementation
        private bool _isDisposed = false;
        /// <summary>
        /// Guarded by _isDisposed, so repeated calls do nothing; afterwards the margin properties
        /// throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed == false)
            {
                // Margins that returned early built no conversation view and registered nothing, so
                // there is nothing to remove.
                if (_fileConversationView != null)
                {
                    // Closing the margin also disposes and removes the file's glyph model. The
                    // menu handlers then no longer treat the file as a review file.
                    DefectsGlyphManager.Instance.RemoveFileModel(_fileName);
                    DefectsMarginEnumerator.Instance.RemoveItem(_fileName);

                    if (_fileConversationView != null)
                    {
                        _fileConversationView.Dispose();
                        _fileConversationView = null;
                    }
                }
                GC.SuppressFinalize(this);
                _isDisposed = true;
            }
        }

        public FrameworkElement VisualElement
        {
            get
            {
                ThrowIfDisposed();
                return this;
            }
        }

        public bool Enabled
        {
            get
            {
                ThrowIfDisposed();
                return true;
            }
        }

        public double MarginSize
        {
            get
            {
                ThrowIfDisposed();
                // Reports a fixed size of 40, whatever the current Width is.
                return 40;
            }
        }

        /// <summary>
        /// Returns this margin only when asked for its own name, and null for any other name.
        /// </summary>
        public ITextViewMargin GetTextViewMargin(string marginName)
        {
            return (marginName == DefectsMarginEx.DefectsMarginName) ? this : null;
        }
        #endregion

        #region IWpfTextViewMargin implementation
        public IWpfTextView TextView
        {
            get { return _textView; }
        }
        #endregion
        
        #region non-public
        private void ThrowIfDisposed()
        {
            if (this._isDisposed)
                throw new ObjectDisposedException(DefectsMarginName);
        }

        /// <summary>
        /// Does nothing on margins that never built their conversation view.
        /// </summary>
        public void UseModernStyle(bool useModernStyle)
        {
            if (_fileConversationView != null)
                _fileConversationView.UseModernStyle(useModernStyle);
        }

        /// <summary>
        /// Returns false when the conversation view was never built; otherwise returns the view's
        /// result for that line.
        /// </summary>
        public bool ChooseDefectItems(int line, bool changeTextEditorPosition)
        {
            if (_fileConversationView == null)
                return false;
            return _fileConversationView.ChooseItemByLineNumber(line, changeTextEditorPosition);
        }
        #endregion
    }
}
