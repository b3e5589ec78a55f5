/*
 * Implements a small badge that shows a count beside an icon. It is red with a pink border for
 * open defects, green for closed ones and gray for comments. The badge is hidden while the count
 * is zero and visible otherwise. Count is held in both a field and a dependency property, which
 * the setter and the change callback keep in step, so the count can be set directly or through a
 * binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Differencing;

namespace RalneRex.Collaborator.VisualStudio.Controls.CodeEditor
{
    /// <summary>
    /// Interaction logic for LineItemInformation.xaml
    /// </summary>
    public partial class LineItemInformation
    {
        /// <summary>
        /// Chooses the icon and border style; a value without its own case is drawn like
        /// OpenDefect.
        /// </summary>
        public enum ImageType
        {
            UnknownType,
            OpenDefect,
            CloseDefect,
            Comment
        };

        protected int _count;
        /// <summary>
        /// Starts as UnknownType, the enum's first value, so the constructor's assignment of
        /// OpenDefect counts as a change and applies the red icon and pink border.
        /// </summary>
        private ImageType _imageType;
        private bool _blackTheme;

        /// <summary>
        /// Static, so all badges share the three images instead of loading them per instance.
        /// </summary>
        readonly static BitmapImage _redBitmapImage = new BitmapImage(new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/icon_bug_red_16px.png"));
        readonly static BitmapImage _greenBitmapImage = new BitmapImage(new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/Defects/icon_bug_green_16px.png"));
        readonly static BitmapImage _commentsBitmapImage = new BitmapImage(new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_comments_16px.png"));

        /// <summary>
        /// Identifies the Count Dependency property
        /// </summary>
        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register(
                "Count", typeof(int), typeof(LineItemInformation),
                new PropertyMetadata(0, new PropertyChangedCallback(OnCountPropertyChanged)));
        
        public LineItemInformation()
        {
            InitializeComponent();
            // Loaded before Picture is set, because the Picture setter looks up the border styles
            // by key with FindResource.
            var resourcesDictionary = new ResourceDictionary();
            resourcesDictionary.Source = new Uri("pack://application:,,,/CollaboratorVSExtension;component/Resources/ResourceDictionary.xaml", UriKind.RelativeOrAbsolute);
            Resources = resourcesDictionary;
                                    
            Picture = ImageType.OpenDefect;
            Visibility = Visibility.Hidden;
            _countText.Text = String.Format("{0}", _count);            
        }
                
        /// <summary>
        /// The getter returns the field; the setter writes the text, toggles visibility and then
        /// stores the value in the dependency property.
        /// </summary>
        public int Count 
        { 
            get
            {
                GetValue(CountProperty);
                return _count;
            }

            set 
            {
                _count = value;
                _countText.Text = String.Format("{0}", _count);

                if (_count == 0)
                {
                    Visibility = Visibility.Hidden;
                }
                else
                {
                    Visibility = Visibility.Visible;
                }

                // When this changes the property, OnCountPropertyChanged calls the setter again
                // with the same value; that second SetValue is no change, so WPF raises no further
                // callback and the loop ends.
                SetValue(CountProperty, value);                

                _borderControl.InvalidateVisual();
            }
        }

        /// <summary>
        /// Routes changes made through the dependency property, such as bindings, into the setter
        /// so the text and visibility follow.
        /// </summary>
        private static void OnCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as LineItemInformation).Count = (int)e.NewValue;            
        }

        public ImageType Picture
        {
            get { return _imageType; }
            set
            {
                if (_imageType == value)
                {
                    return;
                }

                _imageType = value;
                switch (_imageType)
                {
                    case ImageType.OpenDefect:
                        _image.Source = _redBitmapImage;
                        _borderControl.Style = FindResource("PinkBorder") as Style;
                        break;

                    case ImageType.CloseDefect:
                        _image.Source = _greenBitmapImage;
                        _borderControl.Style = FindResource("GreenBorder") as Style;
                        break;

                    case ImageType.Comment:
                        _image.Source = _commentsBitmapImage;
                        _borderControl.Style = FindResource("GrayBorder") as Style;
                        break;

                    default:
                        _image.Source = _redBitmapImage;
                        _borderControl.Style = FindResource("PinkBorder") as Style;
                        break;
                }

                _borderControl.InvalidateVisual();
            }
        }

        public bool BlackTheme
        {
            get
            {
                return _blackTheme; 
            }
            set
            {
                _blackTheme = value;
                // Dark gray text and border on the dark theme, white otherwise.
                _countText.Foreground = _blackTheme ? Brushes.DarkGray : Brushes.White;
                _borderControl.BorderBrush = _blackTheme ? Brushes.DarkGray : Brushes.White;
            }
        }

    }
}
