/*
 * Hosts the work-items list; disposing the view also disposes its DataContext when that object
 * implements IDisposable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Microsoft.Expression.Interactivity.Core;

namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    /// <summary>
    /// Interaction logic for WorkItemsView.xaml
    /// </summary>
    public partial class WorkItemsView : UserControl, IDisposable
    {
        public WorkItemsView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            if (DataContext is IDisposable)
            {
                ((IDisposable)DataContext).Dispose();
            }
        }
    }
}
