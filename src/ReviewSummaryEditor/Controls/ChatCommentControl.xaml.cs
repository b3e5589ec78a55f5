using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalneRex.Collaborator.Api;
using RalneRex.Collaborator.Api.Json.Client;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.User;
using RalneRex.Collaborator.Api.Log;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.Controls
{
    /// <summary>
    /// Interaction logic for ChatCommentControl.xaml
    /// </summary>
    public partial class ChatCommentControl : UserControl
    {
        #region Constants

        /// <summary>
        /// Defect icons resolve from this folder, and the file name picked per comment type is
        /// appended to it directly, so it must end with a slash.
        /// </summary>
        const string IMG_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/";
        const string COMMON_COLORS_BASE_URI = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

        #endregion

        #region Dependency properties

        /// <summary>
        /// The change callback fires only when the value differs, so the setter also calls it
        /// directly to redraw when the same item is assigned again.
        /// </summary>
        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(CommentTableItem), typeof(ChatCommentControl), new PropertyMetadata(null, OnCommentChanged));

        public CommentTableItem Comment
        {
            get { return (CommentTableItem)GetValue(CommentProperty); }
            set
            {
                SetValue(CommentProperty, value);
                // Passing the value as both old and new makes this an explicit refresh. When the
                // value did change, Update runs twice, once from the callback and once from here.
                OnCommentChanged(this, new DependencyPropertyChangedEventArgs(ChatCommentControl.CommentProperty, value, value));
            }
        }

        /// <summary>
        /// Any failure while rendering, such as a missing creator or an unparsable date, is logged
        /// and swallowed so one bad comment does not break the panel.
        /// </summary>
        private static void OnCommentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ILogger log = new Logger(obj.GetType());
            ChatCommentControl commentCtrl = obj as ChatCommentControl;
            try
            {
                commentCtrl.Update();
            }
            catch (Exception ex)
            {
                log.LogException(ex);
            }
        }

        #endregion

        #region Public Methods

        public ChatCommentControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Methods

        private const int MINUTES_TO_SHOW_HEADER = 10;

        /// <summary>
        /// The author and date header shows for the first comment, when the author changes, or when
        /// the same author posts more than MINUTES_TO_SHOW_HEADER after the previous item. For
        /// example, posts at 10:00 and 10:11 by one author both show a header, while 10:00 and
        /// 10:09 hide the second one.
        /// </summary>
        void Update()
        {
            CommentSummary comment = Comment.CommentSummary;
            string author = comment.creator.fullName;
            bool showHeader = false;

            CommentTableItem prevComment = Comment.PreviousItem;
            if (prevComment == null)
            {
                showHeader = true;
            }
            else
            {
                string prevAuthor = prevComment.CommentSummary.creator.fullName;
                if (author.Equals(prevAuthor))
                {
                    // Both dates are parsed with the current culture, and a string that does not
                    // parse throws, which the change callback logs.
                    DateTime prevDate = DateTime.Parse(prevComment.CommentSummary.creationDate);
                    if (DateTime.Parse(comment.creationDate) > prevDate.AddMinutes(MINUTES_TO_SHOW_HEADER))
                    {
                        showHeader = true;
                    }

                    // This collapse is overridden below whenever showHeader was set, so only the
                    // final branch decides visibility.
                    CommentHeader.Visibility = Visibility.Collapsed;
                }
                else
                {
                    showHeader = true;
                }
            }

            if (showHeader)
            {
                CommentHeader.Visibility = Visibility.Visible;
                CommentAuthorTextBlock.Text = author;
                CommentDateTimeTextBlock.Text = GetCommentDate(comment.creationDate);
            }
            else
            {
                CommentHeader.Visibility = Visibility.Collapsed;
            }

            CommentContentTextBlock.Text = comment.text;

            SetCommentAttributes();
        }

        /// <summary>
        /// Sets text colour, the unread background and the icon from the comment type and read
        /// state. Types not listed keep the theme foreground and get no icon.
        /// </summary>
        void SetCommentAttributes()
        {
            CommentSummary comment = Comment.CommentSummary;

            // commentState is computed but never read below.
            CommentType commentType = ApiUtils.GetCommentType(comment.type);
            PublishState commentState = ApiUtils.GetPublishState(comment.publishState);

            // The shared colour dictionary is loaded on each call, and its brushes serve as the
            // default and low-priority foreground.
            ResourceDictionary resourceDict = new ResourceDictionary();
            resourceDict.Source = new Uri(COMMON_COLORS_BASE_URI, UriKind.RelativeOrAbsolute);

            Brush foregroundBrush = resourceDict["ForegroundBrush"] as Brush;
            string backgroundColor = string.Empty;
            string imgSource = string.Empty;
            switch (commentType)
            {
                case CommentType.CommentTypeRegular:
                            // Regular comments change colour only while unread, and read regular
                            // comments keep the theme foreground.
                            if (!comment.markedRead)
                            {
                                foregroundBrush = Brushes.Black;
                                backgroundColor = StyleContants.UnreadBackgroundColor;
                            }
                    break;
                    
                case CommentType.CommentTypeAcceptReject:
                    foregroundBrush = GetBrush("#009700");
                    break;

                case CommentType.CommentTypeAccepted:
                    imgSource = "icon_chataccepted_16px.png";
                    foregroundBrush = GetBrush("#009700");
                    break;

                case CommentType.CommentTypeNewFileVersion:
                    imgSource = "icon_newfileversion_16px.png";
                    foregroundBrush = GetBrush("#009700");
                    break;

                case CommentType.CommentTypeFileVersion:
                    imgSource = "icon_fileversions16px.png";
                    foregroundBrush = GetBrush("#006ad7");
                    break;

                case CommentType.CommentTypeOpenDefect:
                    imgSource = "icon_bug_red_16px.png";
                    foregroundBrush = GetBrush("#bd0000");
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.UnreadBackgroundColor;
                    break;

                case CommentType.CommentTypeOpenPriorityLowDefect:
                    imgSource = "icon_bug_red_16px.png";
                    foregroundBrush = resourceDict["DisabledForegroundBrush"] as Brush;
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.UnreadBackgroundColor;
                    break;

                case CommentType.CommentTypeTrackedDefect:
                    imgSource = "icon_bug_red_16px_fade.png";
                    foregroundBrush = GetBrush("#808184");
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.UnreadBackgroundColor;
                    break;

                case CommentType.CommentTypeFixedDefect:
                    imgSource = "icon_bug_green_16px.png";
                    foregroundBrush = GetBrush("#009700");
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.UnreadBackgroundColor;
                    break;

                case CommentType.CommentTypeRebuttedDefect:
                    imgSource = "icon_bug_red_16px.png";
                    foregroundBrush = GetBrush("#bd0000");
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.OpenDefectBackgroundColor;
                    break;

                case CommentType.CommentTypeResolvedDefect:
                    imgSource = "icon_bug_blue_16px.png";
                    foregroundBrush = GetBrush("#006ad7");
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.UnreadBackgroundColor;
                    break;

                case CommentType.CommentTypeUnresolvedDefect:
                    imgSource = "icon_bug_red_16px.png";
                    foregroundBrush = GetBrush("#bd0000");
                    backgroundColor = comment.markedRead ? string.Empty : StyleContants.UnreadBackgroundColor;
                    break;

                case CommentType.CommentTypeYes:
                    imgSource = "icon_check_16px.png";
                    foregroundBrush = GetBrush("#009700");
                    break;

                case CommentType.CommentTypeNo:
                    imgSource = "icon_uncheck_16px.png";
                    foregroundBrush = GetBrush("#006ad7");
                    break;

                case CommentType.CommentTypeReviewStateApproved:
                    foregroundBrush = GetBrush("#006ad7");
                    break;

                case CommentType.CommentTypeReviewStateRejected:
                    foregroundBrush = GetBrush("#bd0000");
                    break;
            }
            
            CommentContentTextBlock.Foreground = foregroundBrush;
            // An empty colour leaves the background as it was, so a comment that becomes read does
            // not clear a background set earlier.
            if (!string.IsNullOrEmpty(backgroundColor))
            {
                Color colorObj = (Color)ColorConverter.ConvertFromString(backgroundColor);
                CommentContentTextBlock.Background = new SolidColorBrush(colorObj);
            }

            if (!string.IsNullOrEmpty(imgSource))
            {
                CommentImage.Source = new BitmapImage(new Uri(IMG_BASE_URI + imgSource));
                CommentImage.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, not Collapsed, keeps the 16px slot so text stays aligned with comments
                // that do have an icon.
                CommentImage.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The leading space and "on" are meant to follow the author name in the header, for
        /// example " on Monday, March 2, 2015 at 3:04:05 PM" in an en-US culture.
        /// </summary>
        string GetCommentDate(string commentDate)
        {
            DateTime time = DateTime.Parse(commentDate);
            return string.Format(" on {0} at {1}", time.ToLongDateString(), time.ToLongTimeString());
        }

        Brush GetBrush(string colorValue)
        {
            Color color = (Color)ColorConverter.ConvertFromString(colorValue);
            return new SolidColorBrush(color);
        }
        #endregion
    }
}
