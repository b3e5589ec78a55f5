/*
 * Shows an icon for the phase named by PhaseName by loading phase_<name in lower case>.png from
 * the extension's Overview resources into phaseImage and making the image visible. An error while
 * building the URI or the bitmap is logged and not rethrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    public partial class ReviewPhaseControl
    {
        public static readonly DependencyProperty PhaseNameProperty =
            DependencyProperty.Register("PhaseName", typeof (string), typeof (ReviewPhaseControl),
                new PropertyMetadata(null, OnPhaseNameChanged));

        public ReviewPhaseControl()
        {
            InitializeComponent();
        }

        public string PhaseName
        {
            get { return (string)GetValue(PhaseNameProperty); }
            set
            {
                SetValue(PhaseNameProperty, value);
                // SetValue already raises the metadata callback when the value changes. This
                // explicit call makes the image refresh run from the CLR setter even when the same
                // name is assigned again.
                OnPhaseNameChanged(this, new DependencyPropertyChangedEventArgs(PhaseNameProperty, value, value));
            }
        }

        private static void OnPhaseNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = obj as ReviewPhaseControl;
            ILogger log = new Logger(control.GetType());
            var phaseName = args.NewValue as string;
            // A null or non-string value leaves the current image and its visibility as they were.
            if (phaseName != null)
            {
                try
                {
                    // For example, a PhaseName of "Review" maps to phase_review.png.
                    var imageUri = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Overview/phase_" + phaseName.ToLower() + ".png";
                    control.phaseImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUri));

                    control.phaseImage.Visibility = Visibility.Visible;
                }
                catch (Exception exc)
                {
                    log.LogException(exc);
                }
            }
        }
    }
}
