/*
 * Hosts the participant custom-field view and lets its owner release the view model along with it.
 * Dispose forwards to the DataContext only when that object implements IDisposable. A null
 * DataContext, or one that doesn't implement IDisposable, is left alone, and each further Dispose
 * call forwards again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.ParticipantCustomFields
{
    /// <summary>
    /// Interaction logic for ParticipantCustomFieldsView.xaml
    /// </summary>
    public partial class ParticipantCustomFieldsView : UserControl, IDisposable
    {
        public ParticipantCustomFieldsView()
        {
            InitializeComponent();
        }

        #region IDisposable implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            var viewModel = DataContext as IDisposable;
            if (viewModel != null)
            {
                viewModel.Dispose();
            }
        }

        #endregion
    }
}
