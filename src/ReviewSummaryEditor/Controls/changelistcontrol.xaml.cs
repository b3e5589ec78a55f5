/*
 * Exposes a Changelist dependency property on a user control. Assigning it runs
 * OnChangelistChanged, which calls Update inside a try/catch that logs any exception instead of
 * throwing.
 */
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ChangelistControl.xaml
    /// </summary>
    public partial class ChangelistControl : UserControl
    {
        /// <summary>
        /// Registered with OnChangelistChanged so that bindings and direct assignments both reach
        /// Update.
        /// </summary>
        public static readonly DependencyProperty ChangelistProperty =
            DependencyProperty.Register(
            "Changelist",
            typeof(Changelist),
            typeof(ChangelistControl),
            new PropertyMetadata(null, OnChangelistChanged));

        public ChangelistControl()
        {
            this.InitializeComponent();
        }

        public Changelist Changelist
        {
            get
            {
                return (Changelist)GetValue(ChangelistProperty);
            }
            set
            {
                SetValue(ChangelistProperty, value);
                // Explicit call so that assigning the same value again still runs the update; the
                // value is passed as both old and new.
                OnChangelistChanged(this, new DependencyPropertyChangedEventArgs(ChangelistProperty, value, value));
            }
        }

        private static void OnChangelistChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            // If obj is not a ChangelistControl, the cast yields null and the resulting exception
            // is caught and logged.
            ChangelistControl instance = obj as ChangelistControl;
            try
            {
                instance.Update();
            }
            catch (Exception e)
            {
                log.LogException(e);
            }
        }

        private void Update()
        {
        }
    }
}
