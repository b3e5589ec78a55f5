/*
 * Lets the user step through the conversations of one file and keeps the editor in step with the
 * choice. The enumerator's DataContext must be a FileConversationViewModel, and each method does
 * nothing otherwise. Selecting a line moves the view supplied by Initialize to that line and
 * remembers it for ChooseLastValidLine. It also relabels the previous and next buttons with the
 * neighboring captions.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text.Differencing;
using Microsoft.VisualStudio.Text.Editor;
using RalneRex.Collaborator.ReviewSummaryEditor;
using RalneRex.Collaborator.VisualStudio.CodeEditor;
using RalneRex.Collaborator.VisualStudio.Utils;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    /// <summary>
    /// Interaction logic for ModernDefectsMarginControl.xaml
    /// </summary>
    public partial class ModernDefectsMarginControl
    {
        /// <summary>
        /// Passed to GotoCodeEditorLine on each selection; ChooseItemByLine clears it only for the
        /// duration of its own selection.
        /// </summary>
        bool _changeTextEditorPosition = true;

        IWpfDifferenceViewer _diffViewer;
        IWpfTextView _wpfTextView;
        string _fileName;
        /// <summary>
        /// The DefaultLineNumber of the last selected line; 0 until a line has been selected.
        /// </summary>
        int _lastValidChoosenLineNumber;

        public ModernDefectsMarginControl()
        {
            InitializeComponent();
        }

        public void Initialize(IWpfDifferenceViewer diffViewer, IWpfTextView wpfTextView, string fileName)
        {
            _diffViewer = diffViewer;
            _wpfTextView = wpfTextView;
            _fileName = fileName;
        }

        /// <summary>
        /// Prefers the right side of a diff viewer when one is present, and otherwise uses the
        /// plain text view.
        /// </summary>
        IWpfTextView GetTargetTextView()
        {
            if (_diffViewer != null && _diffViewer.RightView != null)
            {
                return _diffViewer.RightView;
            }
            return _wpfTextView;
        }

        void UpdateDirectionButtonCaptions()
        {
            if(!(_lineConversationEnumeratorControl.DataContext is FileConversationViewModel))
            {
                return;
            }

            FileConversationViewModel fileConversationViewModel = _lineConversationEnumeratorControl.DataContext as FileConversationViewModel;
            int nDefects = fileConversationViewModel.Lines.Count;
            if (nDefects == 0)
            {
                return;
            }

            int choosenIndex = _lineConversationEnumeratorControl.SelectedIndex;

            if (choosenIndex == -1)
            {
                return;
            }

            int prevIndex = choosenIndex == 0 ? nDefects - 1 : choosenIndex - 1;
            int nextIndex = choosenIndex == (nDefects - 1) ? 0 : choosenIndex + 1;

            nextButton.Content = string.Format(">> {0}", fileConversationViewModel.Lines[nextIndex].ConversationCaption);
            previousButton.Content = string.Format("{0} <<", fileConversationViewModel.Lines[prevIndex].ConversationCaption);
            _conversationCaptionControl.Text = string.Format(Collaborator.Resources.c_title_Conversation, fileConversationViewModel.Lines[choosenIndex].ConversationCaption);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedLineConversationControl.DataContext = _lineConversationEnumeratorControl.SelectedItem;

            if(_lineConversationEnumeratorControl.SelectedItem is LineConversationControlViewModel)
            {
                LineConversationControlViewModel selectedLine = _lineConversationEnumeratorControl.SelectedItem as LineConversationControlViewModel;
                VSTextEditorHelper.GotoCodeEditorLine(GetTargetTextView(), selectedLine.DefaultLineNumber - 1, _changeTextEditorPosition);
                _lastValidChoosenLineNumber = selectedLine.DefaultLineNumber;
            }

            UpdateDirectionButtonCaptions();
        }

        /// <summary>
        /// Reselects the line whose number was last chosen, for example after the list is rebuilt;
        /// if no line has that number, the selection is left unchanged.
        /// </summary>
        public void ChooseLastValidLine()
        {
            if(_lineConversationEnumeratorControl.DataContext is FileConversationViewModel)
            {
                FileConversationViewModel fileConversationViewModel = _lineConversationEnumeratorControl.DataContext as FileConversationViewModel;
                foreach(var line in fileConversationViewModel.Lines)
                {
                    if(line.DefaultLineNumber == _lastValidChoosenLineNumber)
                    {
                        _lineConversationEnumeratorControl.SelectedItem = line;
                        return;
                    }
                }
            }
        }

        public bool ChooseItemByIndex(int index)
        {
            if (_lineConversationEnumeratorControl.DataContext is FileConversationViewModel)
            {
                FileConversationViewModel fileConversationViewModel = _lineConversationEnumeratorControl.DataContext as FileConversationViewModel;
                // Out-of-range indexes, negative ones included, return false and leave the
                // selection as it is.
                if (0 <= index && index < fileConversationViewModel.Lines.Count)
                {
                    _lineConversationEnumeratorControl.SelectedItem = fileConversationViewModel.Lines[index];
                    _lineConversationEnumeratorControl.InvalidateVisual();
                    return true;
                }
            }
            return false;
        }

        public bool ChooseItemByLine(int lineNumber, bool changeTextEditorPosition)
        {
            if (_lineConversationEnumeratorControl.DataContext is FileConversationViewModel)
            {
                FileConversationViewModel fileConversationViewModel = _lineConversationEnumeratorControl.DataContext as FileConversationViewModel;
                foreach (var line in fileConversationViewModel.Lines)
                {
                    if (line.DefaultLineNumber == lineNumber)
                    {
						// Clearing the flag around the assignment keeps the editor where it is for
						// the selection change it triggers; it is set back to true straight after,
						// whatever the caller asked for.
						if (!changeTextEditorPosition)
						{
							_changeTextEditorPosition = false;
						}

                        _lineConversationEnumeratorControl.SelectedItem = line;
                        _changeTextEditorPosition = true;

                        return true;
                    }
                }
            }
            return false;
        }

        private void previousButton_Click(object sender, RoutedEventArgs e)
        {
            if (_lineConversationEnumeratorControl.DataContext is FileConversationViewModel)
            {
                FileConversationViewModel fileConversationViewModel = _lineConversationEnumeratorControl.DataContext as FileConversationViewModel;
                int nDefects = fileConversationViewModel.Lines.Count;
                int choosenIndex = _lineConversationEnumeratorControl.SelectedIndex;

                // The <= 0 test also covers no selection (-1), so previous then jumps to the last
                // line.
                int prevIndex = choosenIndex <= 0 ? nDefects - 1 : choosenIndex - 1;
                _lineConversationEnumeratorControl.SelectedIndex = prevIndex;
            }
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            if (_lineConversationEnumeratorControl.DataContext is FileConversationViewModel)
            {
                FileConversationViewModel fileConversationViewModel = _lineConversationEnumeratorControl.DataContext as FileConversationViewModel;
                int nDefects = fileConversationViewModel.Lines.Count;
                int choosenIndex = _lineConversationEnumeratorControl.SelectedIndex;
                // With no selection the index is -1, which becomes 0; from the last index it wraps
                // back to 0.
                int nextIndex = choosenIndex == (nDefects - 1) ? 0 : choosenIndex + 1;
                _lineConversationEnumeratorControl.SelectedIndex = nextIndex;
            }
        }
    }
}
