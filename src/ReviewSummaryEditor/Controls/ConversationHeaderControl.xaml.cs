/*
 * Builds the header row of a participants grid: one fixed 30-pixel column per participant labelled
 * with their initials, followed by a Location column. Assigning Participants runs the property
 * callback, which rebuilds the grid from scratch inside a try/catch that logs failures. The grid
 * is rebuilt only on assignment; adding or removing items in the collection afterwards does not
 * change the header.
 */
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Log;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ConversationHeaderControl.xaml
    /// </summary>
    public partial class ConversationHeaderControl : UserControl
    {
        /// <summary>
        /// Typed as an ObservableCollection, but only a new assignment triggers
        /// OnParticipantsChanged.
        /// </summary>
        public static readonly DependencyProperty ParticipantsProperty =
            DependencyProperty.Register(
            "Participants",
            typeof(ObservableCollection<Contributor>),
            typeof(ConversationHeaderControl),
            new PropertyMetadata(null, OnParticipantsChanged));
         public ConversationHeaderControl()
         {
            this.InitializeComponent();
         }

        public ObservableCollection<Contributor> Participants
        {
            get
            {
                return (ObservableCollection<Contributor>)GetValue(ParticipantsProperty);
            }
            set
            {
                SetValue(ParticipantsProperty, value);
                OnParticipantsChanged(this, new DependencyPropertyChangedEventArgs(ParticipantsProperty, value, value));
            }
        }

        private static void OnParticipantsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ConversationHeaderControl instance = obj as ConversationHeaderControl;
            try
            {
                ObservableCollection<Contributor> participants = (ObservableCollection<Contributor>)args.NewValue;
                // Update reads the Participants property rather than the local value; a null
                // collection throws there and is logged.
                instance.Update();
            }
            catch (Exception e)
            {
                log.LogException(e);
            }
        }

        private void Update()
        {
            // Clearing both children and columns first keeps repeated updates from stacking extra
            // columns.
            gridHeader.Children.Clear();
            gridHeader.ColumnDefinitions.Clear();

            int index = 0;
            foreach (Contributor participant in Participants)
            {
                ColumnDefinition cd = new ColumnDefinition();
                // Each initials column is fixed at 30 pixels; for three participants, columns 0 to
                // 2 hold initials and column 3 holds Location.
                cd.Width = new GridLength(30);
                gridHeader.ColumnDefinitions.Add(cd);

                TextBlock header = new TextBlock();
                // FindResource throws when HeaderTextStyle cannot be found, which ends the rebuild
                // in the caller's catch.
                header.Style = FindResource("HeaderTextStyle") as Style;
                header.Text = participant.initials;
                Grid.SetColumn(header, index++);
                Grid.SetRow(header, 0);
                gridHeader.Children.Add(header);
            }

            ColumnDefinition cdLocation = new ColumnDefinition();
            gridHeader.ColumnDefinitions.Add(cdLocation);
            // The shared size group lets this column take the same width as other columns in that
            // group within a shared size scope, so Location lines up with the rows below.
            cdLocation.SharedSizeGroup = "MaterialsLocationGroup";
            TextBlock hLocation = new TextBlock();
            hLocation.Style = FindResource("HeaderTextStyle") as Style;
            hLocation.Text = "Location";
            Grid.SetColumn(hLocation, index++);
            Grid.SetRow(hLocation, 0);
            gridHeader.Children.Add(hLocation);
        }

    }
}
