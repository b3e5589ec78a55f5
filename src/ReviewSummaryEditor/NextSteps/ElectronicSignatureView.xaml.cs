/*
 * Switches an electronic-signature panel between a set of decision buttons and a status text,
 * driven by signature states passed in from outside. The constructor and every state change both
 * refresh the button captions from the server's review service. The state then picks which control
 * is shown.
 */
using RalneRex.Collaborator.Api.Json.Review;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RalneRex.Collaborator.Api;
using static RalneRex.Collaborator.ReviewSummaryEditor.NextStepsViewModel;

namespace RalneRex.Collaborator.ReviewSummaryEditor.NextSteps
{
    /// <summary>
    /// Interaction logic for ElectronicSignatureView.xaml
    /// </summary>
    public partial class ElectronicSignatureView : UserControl
    {
        public ElectronicSignatureView()
        {
            InitializeComponent();
            // Starts in text mode with the buttons hidden until a state change asks for a
            // decision.
            ShowTextPanel(true);

            UpdatePromptsText();
        }

        public void OnElectronicSignatureStateChanged(ElectronicSignatureState state)
        {
            // Captions are refreshed on every state change, whatever the state, so the buttons
            // carry the server's current prompts when they are next shown.
            UpdatePromptsText();
            switch (state)
            {
                case ElectronicSignatureState.essChooseDecision:
                    ShowTextPanel(false);
                    break;
                case ElectronicSignatureState.essWaitSignature:
                    SetText(RalneRex.Collaborator.Resources.c_label_electronicSignature_waitSignature);
                    ShowTextPanel(true);
                    break;
                case ElectronicSignatureState.essDeclined:
                    SetText(RalneRex.Collaborator.Resources.c_label_electronicSignature_declined);
                    ShowTextPanel(true);
                    break;
                case ElectronicSignatureState.essSigned:
                    SetText(RalneRex.Collaborator.Resources.c_label_electronicSignature_signed);
                    ShowTextPanel(true);
                    break;
                // Any other state leaves the visible control and the text as they were.
                default:
                    break;
            }
        }

        private void SetText(String text)
        {
            _textControl.Text = text;
        }

        /// <summary>
        /// Each call makes exactly one of the buttons and the status text visible, keeping the two
        /// mutually exclusive.
        /// </summary>
        private void ShowTextPanel(bool show)
        {
            if (show)
            {
                _buttonsControl.Visibility = System.Windows.Visibility.Collapsed;
                _textControl.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                _buttonsControl.Visibility = System.Windows.Visibility.Visible;
                _textControl.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void UpdatePromptsText()
        {
            var promptsResponse = Server.Instance.ReviewService.GetElectronicSignatureButtonPrompts();
            // A null response leaves the existing captions unchanged.
            if(promptsResponse != null)
            {
                _signTextBlock.Text = promptsResponse.signPrompt;
                _declineTextBlock.Text = promptsResponse.declinePrompt;
            }
        }
    }
}
