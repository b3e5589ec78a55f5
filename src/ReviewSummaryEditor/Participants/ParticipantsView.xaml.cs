using System;
using System.Windows.Controls;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Participants
{
    /// <summary>
    /// Interaction logic for ParticipantsView.xaml
    /// </summary>
    public partial class ParticipantsView : UserControl, IDisposable
    {
        public ParticipantsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the view model that was set as DataContext, tying its lifetime to the view.
        /// </summary>
        public void Dispose()
        {
            if (DataContext is IDisposable)
            {
                ((IDisposable)DataContext).Dispose();
            }
        }
    }
}
