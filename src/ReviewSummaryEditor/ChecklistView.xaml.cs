/*
 * A XAML user control that, on Dispose, forwards disposal to its data context when that context is
 * disposable.
 */
using System;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
   /// <summary>
   /// Interaction logic for ChecklistView.xaml
   /// </summary>
   public partial class ChecklistView: UserControl, IDisposable
   {
      public ChecklistView()
      {
         InitializeComponent();
      }

      public void Dispose()
      {
         // Other contexts, including null, are left untouched.
         if (DataContext is IDisposable)
         {
            ((IDisposable)DataContext).Dispose();
         }
      }
   }
}
