/*
 * Hosts the review summary editor. Assigning DataModel creates one view model for the whole view
 * and one for each section (overview, checklists, custom fields, participants, work items, defect
 * log, chat, materials and next steps). It hands each of them the same review data model and sets
 * it as that section's DataContext. Each section view is recorded in a list so Dispose can release
 * it. Dispose first clears the keep-open flag for the review through the window manager service,
 * then disposes the top-level view model if it is disposable and every recorded view.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;

namespace RalneRex.Collaborator.ReviewSummaryEditor
{
    /// <summary>
    /// Interaction logic for ReviewSummaryView.xaml
    /// </summary>
    public partial class ReviewSummaryView : System.Windows.Controls.UserControl, IDisposable
    {
        public ReviewSummaryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backing field for DataModel; it is null until the setter runs, and Dispose reads
        /// ReviewId from it.
        /// </summary>
        private RalneRex.Collaborator.SDK.ReviewDataModel _reviewDataModel = null;

        public RalneRex.Collaborator.SDK.ReviewDataModel DataModel {
            get
            {
                return _reviewDataModel;
            }
            set
            {
                _reviewDataModel = value;

                // Initiate review summary view model
                ReviewSummaryViewModel model = new ReviewSummaryViewModel();
                model.DataModel = value;
                this.DataContext = model;

                // Setup Review Overview View
                ReviewOverviewViewModel overviewDataModel = new ReviewOverviewViewModel();
                overviewDataModel.DataModel = value;
                this.ReviewOverviewView.DataContext = overviewDataModel;
                // Section views are recorded for Dispose, which is why each of them must implement
                // IDisposable.
                _viewsToDispose.Add(ReviewOverviewView);

                // Setup Review Checklist View
                ChecklistViewModel chkLstDataContext = new ChecklistViewModel();
                chkLstDataContext.DataModel = value;
                ReviewCheckListView.DataContext = chkLstDataContext;
                _viewsToDispose.Add(ReviewCheckListView);

                // Setup Custom Checklist Fields View
                ChecklistCustomFields.ChecklistCustomFieldsViewModel ccfModel = new ChecklistCustomFields.ChecklistCustomFieldsViewModel();
                ccfModel.DataModel = value;
                ChecklistCustomFieldsView.DataContext = ccfModel;
                _viewsToDispose.Add(ChecklistCustomFieldsView);

                // Setup Review Participants View
                Participants.ParticipantsViewModel customerModel = new Participants.ParticipantsViewModel();
                customerModel.DataModel = value;
                ReviewParticipantsView.DataContext = customerModel;
                _viewsToDispose.Add(ReviewParticipantsView);

                // Setup Custom Participant Fields View
                ParticipantCustomFields.ParticipantCustomFieldsViewModel cpfModel = new ParticipantCustomFields.ParticipantCustomFieldsViewModel();
                cpfModel.DataModel = value;
                ParticipantCustomFieldsView.DataContext = cpfModel;
                _viewsToDispose.Add(ParticipantCustomFieldsView);

                // Setup Work Items View
                WorkItems.WorkItemsViewModel issuesModel = new WorkItems.WorkItemsViewModel();
                issuesModel.DataModel = value;
                WorkItemsView.DataContext = issuesModel;
                _viewsToDispose.Add(WorkItemsView);

                // Setup Defect Log View
                DefectLog.DefectLogViewModel defectLogModel = new DefectLog.DefectLogViewModel();
                defectLogModel.DataModel = value;
                DefectLogView.DataContext = defectLogModel;
                _viewsToDispose.Add(DefectLogView);

                // Setup Review Chat View
                ReviewChatViewModel chatModel = new ReviewChatViewModel();
                chatModel.DataModel = value;
                this.ReviewChatView.DataContext = chatModel;
                _viewsToDispose.Add(ReviewChatView);

                ReviewMaterialsViewModel materialsModel = new ReviewMaterialsViewModel();
                materialsModel.DataModel = value;
                this.ReviewMaterialsView.DataContext = materialsModel;
                _viewsToDispose.Add(ReviewMaterialsView);

                NextStepsViewModel nextStepsModel = new NextStepsViewModel();
                nextStepsModel.DataModel = value;
                this.NextStepsView.DataContext = nextStepsModel;
                // Routes electronic-signature state changes from the next-steps view model to the
                // signature control inside NextStepsView.
                nextStepsModel.onElectronicSignatureStateChanged += this.NextStepsView._electronicSignature.OnElectronicSignatureStateChanged;
                _viewsToDispose.Add(NextStepsView);

                // Invalidate runs last, after every section's view model has been given the data
                // model, so all sections are attached before the model is invalidated.
                value.Invalidate();
            }
        }

        /// <summary>
        /// Opens the hyperlink's target through Process.Start on its URI string; senders that are
        /// not Hyperlinks are ignored.
        /// </summary>
        protected void ReviewSummaryHyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            if (sender != null && sender is Hyperlink) {
                Process.Start((sender as Hyperlink).NavigateUri.ToString());
            }
        }

        /// <summary>
        /// Filled by the DataModel setter and emptied at the end of Dispose.
        /// </summary>
        private List<IDisposable> _viewsToDispose = new List<IDisposable>();

        #region IDisposable Members

        /// <summary>
        /// The keep-open flag is cleared first, while DataModel is still readable. Clearing the
        /// list at the end means a second Dispose call does not dispose the same views again.
        /// </summary>
        public void Dispose()
        {
            (Package.GetGlobalService(typeof(SReviewSummaryWindowManager)) as IReviewSummaryWindowManager).KeepReviewEditorOpened(DataModel.ReviewId, false);
            if (this.DataContext is IDisposable)
            {
                ((IDisposable)this.DataContext).Dispose();
            }
            foreach (IDisposable view in _viewsToDispose) {
                view.Dispose();
            }
            _viewsToDispose.Clear();
        }

        #endregion
    }
}
