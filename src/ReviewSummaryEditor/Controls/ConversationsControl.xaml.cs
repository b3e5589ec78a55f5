/*
 * Shows the conversations of the bound ChangelistItem as a grid with one 30-pixel column per
 * participant, then a location column, and one row per conversation. Setting ChangelistItem runs
 * Update, which clears the grid and rebuilds it. Each participant cell holds that participant's
 * thread-state icon or an empty bordered cell. The last column holds a hyperlink to the
 * conversation's location and, for unread conversations, an extra icon. Every clickable element is
 * recorded in _locators against its conversation, so the click handlers can look it up and pass it
 * to VSNavigatorHelper.Navigate.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.ReviewSummaryEditor.Materials;
using RalneRex.Collaborator.VisualStudio.Utils;
using ApiUtils = RalneRex.Collaborator.Api.ApiUtils;
using Logger = RalneRex.Collaborator.Api.Log.Logger;


namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ConversationsControl.xaml
    /// </summary>
    public partial class ConversationsControl : UserControl
    {
        private const string IMG_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/";

        /// <summary>
        /// Registered with OnChangelistItemChanged, so assigning through the dependency-property
        /// system also rebuilds the grid.
        /// </summary>
        public static readonly DependencyProperty ChangelistItemProperty =
            DependencyProperty.Register("ChangelistItem", typeof (ChangelistItem), typeof (ConversationsControl),
                                        new PropertyMetadata(null, OnChangelistItemChanged));

        /// <summary>
        /// Maps each clickable hyperlink or icon to the conversation it opens; ProcessLocatorClick
        /// resolves a clicked sender through it. Update does not clear it, so entries from earlier
        /// builds stay in it.
        /// </summary>
        private Dictionary<object, ConversationSummary> _locators = new Dictionary<object, ConversationSummary>();

        public ConversationsControl()
        {
            this.InitializeComponent();
        }

        public ChangelistItem ChangelistItem
        {
            // WPF only raises the property-changed callback when the value differs, so the setter
            // calls it directly; the grid is rebuilt even when the same ChangelistItem is set
            // again.
            set
            {
                SetValue(ChangelistItemProperty, value);
                OnChangelistItemChanged(this,
                                        new DependencyPropertyChangedEventArgs(ChangelistItemProperty, value, value));
            }

            get { return (ChangelistItem) GetValue(ChangelistItemProperty); }
        }

        /// <summary>
        /// Any exception thrown while rebuilding, including one from GetColumnIndex, is logged and
        /// not propagated. The grid is left partly built.
        /// </summary>
        private static void OnChangelistItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger logger = new Logger(obj.GetType());
            ConversationsControl conversationsControl = obj as ConversationsControl;
            try
            {
                conversationsControl.Update();
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
            }
        }

        /// <summary>
        /// Wraps the child in a Border with only a right-hand grid line and places it in the given
        /// cell. A null child still yields a bordered empty cell, so every participant column keeps
        /// its divider.
        /// </summary>
        private void SetConversationContent(UIElement child, int columnIdx, int rowIdx)
        {
            Border border = new Border();
            border.Child = child;

            border.BorderBrush = FindResource("GridLineBrush") as Brush;
            border.BorderThickness = new Thickness(0, 0, 1, 0);

            Grid.SetColumn(border, columnIdx);
            Grid.SetRow(border, rowIdx);
            gridConversations.Children.Add(border);
        }

        /// <summary>
        /// Returns null for a null or empty path. GetStateImage passes one when a state matches
        /// none of its cases. Callers must add the returned image to _locators, or clicking it does
        /// nothing.
        /// </summary>
        private Image CreateImage(string imagePath, string imageToolTip)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                return null;
            }

            Image image = new Image
                              {
                                  Width = 16,
                                  Height = 16,
                                  Margin = new Thickness(4),
                                  Source = new BitmapImage(new Uri(imagePath)),
                                  ToolTip = imageToolTip,
                                  Cursor = Cursors.Hand
                              };
            image.MouseLeftButtonUp += LocatorImage_MouseLeftButtonUp;
            return image;
        }

        /// <summary>
        /// Picks the icon for the participant's thread state, with the state's friendly name as
        /// tooltip. A state outside the five listed cases leaves imagePath null, and no image is
        /// made.
        /// </summary>
        private Image GetStateImage(ParticipantState participantState)
        {
            UserThreadState userThreadState = ApiUtils.GetUserThreadState(participantState.state);
            string imagePath = null;

            string stateName;
            stateName = ApiUtils.GetUserThreadStateFriendlyName(userThreadState);

            switch (userThreadState)
            {
                    case UserThreadState.Closed:
                        {
                            imagePath = IMG_BASE_URI +"icon_accept_16px.png";
                            break;
                        }
                    case UserThreadState.Opened:
                        {
                            imagePath = IMG_BASE_URI +"icon_comments_16px.png";
                            break;
                        }
                    case UserThreadState.DefectFixed:
                        {
                            imagePath = IMG_BASE_URI +"icon_bug_blue_16px.png";
                            break;
                        }
                    case UserThreadState.DefectVerified:
                        {
                            imagePath = IMG_BASE_URI +"icon_bug_green_16px.png";
                            break;
                        }
                    case UserThreadState.Defect:
                        {
                            imagePath = IMG_BASE_URI +"icon_bug_red_16px.png";
                            break;
                        }
            }

            return CreateImage(imagePath, stateName);
        }

        /// <summary>
        /// SharedSizeGroup gives this column the same width as other columns in the same group
        /// under a shared-size scope.
        /// </summary>
        private void CreateLocationColumn()
        {
            ColumnDefinition colLocation = new ColumnDefinition();
            colLocation.SharedSizeGroup = "MaterialsLocationGroup";
            gridConversations.ColumnDefinitions.Add(colLocation);
        }

        /// <summary>
        /// Builds the location cell: a hyperlink with the locator's display text, plus an unread
        /// icon when conversation.unread is set. Both are registered in _locators.
        /// </summary>
        private void SetLocation(ConversationSummary conversation, int rowIdx)
        {
            String locationText = ApiUtils.GetLocationDisplayString(conversation.locator, null);
            StackPanel sp = new StackPanel {Orientation = Orientation.Horizontal};

            Hyperlink hyperlink = new Hyperlink(new Run(locationText));
            hyperlink.RequestNavigate += LocationLink_RequestNavigate;
            // WPF's Hyperlink raises RequestNavigate only when NavigateUri is set. The handler
            // marks the event handled and routes the click to ProcessLocatorClick instead.
            hyperlink.NavigateUri = new Uri("http://www.vendor.example");

            _locators.Add(hyperlink, conversation);

            TextBlock textBlock = new TextBlock
                                      {
                                          HorizontalAlignment = HorizontalAlignment.Center,
                                          VerticalAlignment = VerticalAlignment.Center,
                                          Margin = new Thickness(4)
                                      };
            textBlock.Inlines.Add(hyperlink);
            sp.Children.Add(textBlock);

            if (conversation.unread)
            {
                Image unreadCommentsImage = CreateImage(IMG_BASE_URI +"icon_comments_unread_16px.png", RalneRex.Collaborator.Resources.c_tooltip_UnreadComments);
                sp.Children.Add(unreadCommentsImage);
                _locators.Add(unreadCommentsImage, conversation);
            }
            // The location column is always the last column, added by CreateLocationColumn after
            // the participant columns.
            Grid.SetColumn(sp, gridConversations.ColumnDefinitions.Count - 1);
            Grid.SetRow(sp, rowIdx);
            gridConversations.Children.Add(sp);
        }

        /// <summary>
        /// Adds one column per participant in Participants order, so column i belongs to
        /// Participants[i], as GetColumnIndex expects, then adds the location column last.
        /// </summary>
        private void CreateConversationColumns()
        {
            foreach (Contributor userInfo in ChangelistItem.Participants)
            {
                ColumnDefinition colCommon = new ColumnDefinition();
                colCommon.Width = new GridLength(30);
                gridConversations.ColumnDefinitions.Add(colCommon);
            }

            CreateLocationColumn();
        }

        /// <summary>
        /// Linear search for the participant whose id matches reviewParticipantId. An id not in
        /// Participants throws, which aborts Update.
        /// </summary>
        private int GetColumnIndex(ParticipantState participantState)
        {
            for (int i = 0; i < ChangelistItem.Participants.Count; i++)
            {
                if (((UserInfo) ChangelistItem.Participants[i]).id == participantState.reviewParticipantId)
                {
                    return i;
                }
            }

            throw new ArgumentOutOfRangeException();
        }

        private void Update()
        {
            // All three collections are cleared, so each call rebuilds the layout from scratch for
            // the current ChangelistItem.
            gridConversations.Children.Clear();
            gridConversations.ColumnDefinitions.Clear();
            gridConversations.RowDefinitions.Clear();

            CreateConversationColumns();

            // With no conversations, one row of empty bordered cells is drawn, one per
            // participant, with no location cell.
            if ((ChangelistItem.Conversations == null) || (ChangelistItem.Conversations.Count == 0))
            {
                int colIdx = 0;
                gridConversations.RowDefinitions.Add(new RowDefinition());
                foreach (Contributor userInfo in ChangelistItem.Participants)
                {
                    SetConversationContent(null, colIdx++, 0);
                }
            }
            else
            {
                int rowIdx = 0;

                // Records the participant columns filled in the current row, so the gaps can be
                // filled with empty bordered cells afterwards.
                List<int> columnsWithState = new List<int>();

                foreach (ConversationSummary conv in ChangelistItem.Conversations)
                {
                    columnsWithState.Clear();
                    gridConversations.RowDefinitions.Add(new RowDefinition());
                    foreach (ParticipantState ps in conv.participantStates)
                    {
                        Image stateImage = GetStateImage(ps);
                        int columnIdx = GetColumnIndex(ps);
                        SetConversationContent(stateImage, columnIdx, rowIdx);
                        columnsWithState.Add(columnIdx);

                        if (stateImage != null)
                        {
                            _locators.Add(stateImage, conv);
                        }
                    }
                    SetLocation(conv, rowIdx);

                    // Example: with 3 participants and states only for participants 0 and 2,
                    // columnsWithState is [0, 2], so only column 1 gets an empty cell.
                    for (int i = 0; i < ChangelistItem.Participants.Count; i++)
                    {
                        if (columnsWithState.IndexOf(i) < 0)
                        {
                            SetConversationContent(null, i, rowIdx);
                        }
                    }

                    rowIdx++;
                }
            }
        }

        /// <summary>
        /// Clicks on senders not in _locators are ignored. A conversation without a locator is
        /// navigated with line number -1.
        /// </summary>
        private void ProcessLocatorClick(object sender)
        {
            if (_locators.ContainsKey(sender))
            {
                ConversationSummary conversation = _locators[sender];
                
                var lineNumber = (conversation.locator == null) ? -1 : conversation.locator.lineNumber;

                VSNavigatorHelper.Navigate(ChangelistItem, conversation, lineNumber);
            }
        }

        private void LocatorImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from bubbling further once the click is processed
            // here.
            e.Handled = true;
            ProcessLocatorClick(sender);
        }

        private void LocationLink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Handling the event stops WPF from navigating to the hyperlink's NavigateUri. The
            // click goes to ProcessLocatorClick instead.
            e.Handled = true;
            ProcessLocatorClick(sender);
        }
    }
}
