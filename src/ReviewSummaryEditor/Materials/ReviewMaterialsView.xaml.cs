/*
 * Acts as the code-behind of the materials view: it builds the XAML component and, on Dispose,
 * disposes its DataContext when that object implements IDisposable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Materials
{
	public partial class ReviewMaterialsView : IDisposable
	{
        public ReviewMaterialsView()
		{
			InitializeComponent();
		}

        public void Dispose()
        {
            if (DataContext is IDisposable)
                (DataContext as IDisposable).Dispose();
        }
	}
}
