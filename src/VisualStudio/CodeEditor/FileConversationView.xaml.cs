/*
 * A WPF user control that holds two alternative child controls, `_oldControl` and
 * `_modernControl`, and shows only one of them at a time. Selection requests are passed to the
 * modern control, which is set up with the diff viewer, text view and file name when the control
 * is built. Disposing this control disposes only its DataContext.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.Text.Differencing;
using Microsoft.VisualStudio.Text.Editor;

#endregion

namespace RalneRex.Collaborator.VisualStudio.CodeEditor
{
  public partial class FileConversationView : UserControl, IDisposable
  {
    private IWpfTextView _wpfTextView;
    private IWpfDifferenceViewer _diffViewer;


    /// <summary>
    /// InitializeComponent must run first because it creates the XAML-named `_modernControl`, which
    /// is null until then.
    /// </summary>
    public FileConversationView(IWpfDifferenceViewer diffViewer, IWpfTextView wpfTextView, string fileName)
    {
      InitializeComponent();
      _diffViewer = diffViewer;
      _modernControl.Initialize(diffViewer, wpfTextView, fileName);
      _wpfTextView = wpfTextView;
    }

    /// <summary>
    /// Only the DataContext is disposed, and only when it implements IDisposable, such as a view
    /// model deriving from a disposable base.
    /// </summary>
    public void Dispose()
    {
      if (DataContext is IDisposable)
      {
        ((IDisposable)DataContext).Dispose();
      }
    }

    public bool ChooseItemByIndex(int index)
    {
      return _modernControl.ChooseItemByIndex(index);
    }


    public bool ChooseItemByLineNumber(int lineNumber, bool changeTextEditorPosition)
    {
      return _modernControl.ChooseItemByLine(lineNumber, changeTextEditorPosition);
    }

    /// <summary>
    /// The signature matches EventHandler, so this can be attached to an item-count event. On each
    /// change it moves the modern control's selection to its last valid line.
    /// </summary>
    public void ItemLinesCountChangeEvent(object sender, EventArgs eventArgs)
    {
      _modernControl.ChooseLastValidLine();
    }

    /// <summary>
    /// Hides the other control with Collapsed rather than Hidden, so it takes no layout space. Each
    /// property is written only when it differs from the target, which avoids setting a dependency
    /// property that already holds the value.
    /// </summary>
    public void UseModernStyle(bool useModernStyle)
    {
      if (useModernStyle)
      {
        if (_oldControl.Visibility != Visibility.Collapsed)
        {
          _oldControl.Visibility = Visibility.Collapsed;
        }
        if (_modernControl.Visibility != Visibility.Visible)
        {
          _modernControl.Visibility = Visibility.Visible;
        }
      }
      else
      {
        if (_oldControl.Visibility != Visibility.Visible)
        {
          _oldControl.Visibility = Visibility.Visible;
        }
        if (_modernControl.Visibility != Visibility.Collapsed)
        {
          _modernControl.Visibility = Visibility.Collapsed;
        }
      }
    }
  }
}
