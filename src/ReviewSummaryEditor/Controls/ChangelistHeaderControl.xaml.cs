/*
 * Shows the name, author, date and description of a changelist header in four text blocks.
 * Assigning ChangelistHeader runs the property callback, which casts the new value and passes it
 * to UpdateHeader; any exception, including one from a null header, is logged rather than thrown.
 */
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.ReviewSummaryEditor;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using RalneRex.Collaborator.VisualStudio;
using RalneRex.Collaborator.Api.Json.Review;

using System.Windows.Controls.Primitives;


namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ChangelistHeaderControl.xaml
    /// </summary>
    public partial class ChangelistHeaderControl : UserControl
    {
        /// <summary>
        /// Registered with OnChangelistHeaderChanged so that bindings and direct assignments both
        /// refill the text blocks.
        /// </summary>
        public static readonly DependencyProperty ChangelistHeaderProperty =
            DependencyProperty.Register(
            "ChangelistHeader",
            typeof(ChangelistHeader),
            typeof(ChangelistHeaderControl),
            new PropertyMetadata(null, OnChangelistHeaderChanged));

        public ChangelistHeaderControl()
        {
            this.InitializeComponent();
        }
        public ChangelistHeader ChangelistHeader
        {
            get
            {
                return (ChangelistHeader)GetValue(ChangelistHeaderProperty);
            }
            set
            {
                SetValue(ChangelistHeaderProperty, value);
                // Explicit call so that assigning the same header again still refreshes; the value
                // is passed as both old and new.
                OnChangelistHeaderChanged(this, new DependencyPropertyChangedEventArgs(ChangelistHeaderProperty, value, value));
            }
        }

        private static void OnChangelistHeaderChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ChangelistHeaderControl instance = obj as ChangelistHeaderControl;
            try
            {
                // The header comes from the event arguments rather than the property, so both
                // callers' values are used directly.
                ChangelistHeader header = (ChangelistHeader)args.NewValue;
                instance.UpdateHeader(header);
            }
            catch (Exception e)
            {
                log.LogException(e);
            }
        }

        private void UpdateHeader(ChangelistHeader header)
        {
            // Date is shown exactly as the header holds it, with no formatting applied.
            txtChangesetName.Text = header.Name;
            txtAuthor.Text = header.Author;
            txtDate.Text = header.Date;
            txtDescription.Text = header.Description;
        }
    }
}
