/*
 * Builds a one-row WPF grid from left to right. Each Add...Column call creates a TextBlock or
 * Image, styles it from resources looked up through the grid, and passes it to AddColumn.
 * AddColumn appends a ColumnDefinition and puts the element in row 0 at the next column index,
 * wrapping it in a left-bordered Border if asked. The column counter is kept per instance, so
 * columns appear in call order.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace RalneRex.Collaborator.SDK
{
    public class GridViewUtils
    {
        public GridViewUtils(Grid grid, string sharedGroupFormatString)
        {
            _grid = grid;
            _sharedGroupFormatString = sharedGroupFormatString;
        }

        private void AddColumn(UIElement columnContent, bool setLeftBorder, bool setSharedGroup, GridLength width)
        {
            ColumnDefinition columnDefinition = new ColumnDefinition();
            _grid.ColumnDefinitions.Add(columnDefinition);
            if (setSharedGroup)
            {
                // A format string containing {0} gives each shared column its own group, e.g.
                // "Col{0}" yields "Col0", "Col1", …, so matching columns line up across grids that
                // share size scope. Without {0}, every shared column joins one group.
                if (_sharedGroupFormatString.Contains("{0}"))
                {
                    columnDefinition.SharedSizeGroup = String.Format(_sharedGroupFormatString, _columnIdx);
                }
                else
                {
                    columnDefinition.SharedSizeGroup = _sharedGroupFormatString;
                }
            }
            // GridLength equality compares both value and unit, so only exactly one-star columns
            // get the minimum; TwoStarWidth does not. The default of -1 means no minimum is
            // applied.
            if ((width == OneStarWidth) && (OneStarMinWidth > 0))
            {
                columnDefinition.MinWidth = OneStarMinWidth;
            }
            columnDefinition.Width = width;

            UIElement displayColumn;
            if (setLeftBorder)
            {
                // FindResource throws if "GridLineBrush" cannot be found from the grid.
                displayColumn = new Border()
                 { Child = columnContent,
                    BorderBrush = _grid.FindResource("GridLineBrush") as System.Windows.Media.Brush,
                   BorderThickness = new Thickness(1, 0, 0, 0)
                 };
            }
            else
            {
                displayColumn = columnContent;
            }

            // Post-increment gives this element the column just added and moves the counter on for
            // the next call.
            Grid.SetColumn(displayColumn, _columnIdx++);
            Grid.SetRow(displayColumn, 0);
            _grid.Children.Add(displayColumn);
        }

        public TextBlock AddTitleColumn(string columnName, bool setSharedGroup, GridLength width)
        {
            TextBlock txtLbl = new TextBlock();
            txtLbl.Style = _grid.FindResource("HeaderTextStyle2") as Style;
            txtLbl.Text = columnName;
            AddColumn(txtLbl, false, setSharedGroup, width);
            return txtLbl;
        }

        public TextBlock AddTextBlockColumn(string columnValue, bool setLeftBorder, bool setSharedGroup, GridLength width, bool WordWrap)
        {
            TextBlock txtLbl = new TextBlock();
            txtLbl.Style = _grid.FindResource("CellTextStyle2") as Style;
            txtLbl.Text = columnValue;
            txtLbl.TextWrapping = WordWrap ? TextWrapping.Wrap : TextWrapping.NoWrap;
            AddColumn(txtLbl, setLeftBorder, setSharedGroup, width);
            return txtLbl;
        }

        public TextBlock AddTextBlockColumn(string columnValue, bool setLeftBorder, bool setSharedGroup, GridLength width)
        {
            return AddTextBlockColumn(columnValue, setLeftBorder, setSharedGroup, width, false);
        }

        public Image AddImageColumn(string imageSource, int imageWidth, int imageHeight, bool setLeftBorder, bool setSharedGroup, GridLength width)
        {
            Image img = new Image();
            // Uri(string) needs an absolute URI; a relative path throws UriFormatException.
            img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageSource));
            img.Width = imageWidth;
            img.Height = imageHeight;
            AddColumn(img, setLeftBorder, setSharedGroup, width);
            return img;
        }

        /// <summary>
        /// Index for the next element. It equals ColumnDefinitions.Count only if the grid started
        /// with no columns.
        /// </summary>
        private int _columnIdx;
        private Grid _grid;
        private string _sharedGroupFormatString;
        public static GridLength OneStarWidth = new GridLength(1, GridUnitType.Star);
        public static GridLength TwoStarWidth = new GridLength(2, GridUnitType.Star);

        public int OneStarMinWidth
        {
            get { return _oneStarMinWidth; }
            set { _oneStarMinWidth = value; }
        }
        /// <summary>
        /// -1 marks "unset"; AddColumn checks for a value greater than 0.
        /// </summary>
        private int _oneStarMinWidth = -1;
    }
}
