#region NameSpaces
using System.Windows.Controls;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using System.Windows;
#endregion

namespace Spire.Spreadsheet.Grid
{
    #region SpreadDataLegacyOffice14BlueVisualStyle
    /// <summary>
    /// Holds the data required to modify the nested grid appearance with the office blue color theme.
    /// </summary>
    internal class SpreadDataLegacyOffice14BlueVisualStyle : ISpreadDataVisualStyle, ISpreadDataNestedVisualStyle
    {
        #region Private Fields
        private Brush m_backgroundBrush;

        private Brush m_altBackgroundBrush;
        #endregion

        /// <summary>
        /// Gets the in-built black color brush.
        /// </summary>
        /// <value>The in-built black brush.</value>
        public Brush InBuiltBlackBrush
        {
            get
            {
                return new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Gets the brush used to fill the button inner area of grid group and detail viewer.
        /// (Applicable for PlusMinus expanded button state)
        /// </summary>
        /// <value>The background.</value>
        public Brush PlusMinusExpandedButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF6b7b8d"));
            }
        }

        /// <summary>
        /// Gets the brush used to stroke the button outer asset of grid group and detail views.
        /// (Applicable for PlusMinus expanded button state)
        /// </summary>
        /// <value>The border brush.</value>
        public Brush PlusMinusExpandedButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF28699f"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill the cross or plus along with font color.
        /// (Applicable for PlusMinus expanded button state)
        /// </summary>
        /// <value>The foreground.</value>
        public Brush PlusMinusExpandedButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF2e72b2"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill the button inner area of grid group and detail viewer.
        /// (Applicable for PlusMinus hovered button state)
        /// </summary>
        /// <value>
        /// The hover background.
        /// </value>
        public Brush PlusMinusHoverButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF7E8D9E"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill outer area of the grid group PlusMinus button.
        /// (Applicable for PlusMinus hovered button state)
        /// </summary>
        /// <value>
        /// The hover button border brush.
        /// </value>
        public Brush PlusMinusHoverButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF52769c"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill cross or plus along with font color.
        /// (Applicable for PlusMinus hovered button state)
        /// </summary>
        /// <value>
        /// The hover button foreground.
        /// </value>
        public Brush PlusMinusHoverButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF2e72b2"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill the button inner area of selected grid group and detail views.
        /// </summary>
        /// <value>
        /// The caption selected button background.
        /// </value>
        public Brush PlusMinusCaptionSelectedButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF6b7b8d"));
            }
        }

        /// <summary>
        /// Gets the brush used to stroke the button outer asset of grid group and detail views.
        /// </summary>
        /// <value>
        /// The caption selected button border brush.
        /// </value>
        public Brush PlusMinusCaptionSelectedButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF7f7f7f"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill the cross or plus along with font color.
        /// </summary>
        /// <value>
        /// The caption selected button foreground.
        /// </value>
        public Brush PlusMinusCaptionSelectedButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFFFFC38"));
            }
        }

        /// <summary>
        /// Gets the brush used to paint the header row options when a header row option is being hovered.
        /// </summary>
        /// <value>The header options hover background.</value>
        public Brush HeaderOptionsHoverBackground
        {
            get
            {
                return new LinearGradientBrush
                    { 
                        GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#FFa4c6e5"), 0.0), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFa4c6e5"), 1.0) }, StartPoint = new Point(0.500, 0.101), EndPoint = new Point(0.500, 1.000) };
            }
        }

        /// <summary>
        /// Gets the brush used to paint the header row options when a header row option is being checked.
        /// </summary>
        /// <value>The header options checked background.</value>
        public Brush HeaderOptionsCheckedBackground
        {
            get
            {
                return new LinearGradientBrush
                    {
                        GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#FF72a4d6"), 0.049), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF72a4d6"), 0.951) }, EndPoint = new Point(0.814, 0.101), StartPoint = new Point(0.821, 0.964) };
            }
        }

        /// <summary>
        /// Gets the brush to stroke the header options.
        /// </summary>
        /// <value>The header options border brush.</value>
        public Brush HeaderOptionsBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF28699f"));
            }
        }

        /// <summary>
        /// Gets the brush which is used to fill the background of a row.
        /// </summary>
        /// <value>The default row background.</value>
        public Brush RowBackground
        {
            get
            {
                if (this.m_backgroundBrush == null)
                {
                    this.m_backgroundBrush = new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFd8ebfd"));
                }

                return this.m_backgroundBrush;
            }
        }

        /// <summary>
        /// Gets the alternative background brush used to differentiate between even rows and odd rows.
        /// </summary>
        /// <value>The alternate row background.</value>
        public Brush AlternateRowBackground
        {
            get
            {
                if (this.m_altBackgroundBrush == null)
                {
                    this.m_altBackgroundBrush = RowBackground;
                }

                return this.m_altBackgroundBrush;
            }
        }

        /// <summary>
        /// Gets the color of the column header border inner line brush.
        /// </summary>
        /// <value>The color of the header inner border.</value>
        public Brush HeaderInnerBorder
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF98bde2"));
            }
        }

        /// <summary>
        /// Gets the color of brushes stroke the column header borders.
        /// </summary>
        /// <value>The header borders.</value>
        public CellBordersInfo HeaderCellBorders
        {
            get
            {
                return new CellBordersInfo
                    {
                        Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF7aa1d0")), 1),
                        Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF7aa1d0")), 1),
                        Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF7aa1d0")), 1)
                    };
            }
        }

        /// <summary>
        /// Gets the column headers inner border thickness.
        /// </summary>
        /// <value>The inner header borders thickness.</value>
        public Thickness HeaderInnerBorderThickness
        {
            get
            {
                return new Thickness(1);
            }
        }

        /// <summary>
        /// Gets the column header background brush.
        /// </summary>
        /// <value>The header background brush.</value>
        public Brush HeaderBackgroundBrush
        {
            get
            {
                return new LinearGradientBrush
                    {
                        GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe2dfea"), 0.0), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFdfecfa"), 1.0) }, StartPoint = new Point(0.500, 0.0280268), EndPoint = new Point(0.500, 0.951414) };
            }
        }

        /// <summary>
        /// Gets the column header foreground brush.
        /// </summary>
        /// <value>The header foreground brush.</value>
        public Brush HeaderForegroundBrush
        {
            get
            {
                return this.InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the column header brush when it is being hovered by mouse pointer.
        /// </summary>
        /// <value>The header hover background brush.</value>
        public Brush HeaderHoverBackgroundBrush
        {
            get
            {
                return new LinearGradientBrush
                    {
                        GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#FFbed0e9"), 0.0), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFacc2e5"), 0.375), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFacc2e5"), 0.764), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFbdcfe3"), 1.0) }, StartPoint = new Point(0.500, 0.000), EndPoint = new Point(0.500, 1.000) };
            }
        }

        /// <summary>
        /// Gets the column header foreground brush when header is being hovered by mouse.
        /// </summary>
        /// <value>The header hover foreground brush.</value>
        public Brush HeaderHoverForegroundBrush
        {
            get
            {
                return this.HeaderForegroundBrush;
            }
        }

        /// <summary>
        /// Gets the brush used to fill the sort widget which is used to show sort direction (DownArrow/UpArrow)
        /// </summary>
        /// <value>The sort widget brush.</value>
        public Brush SortWidgetBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF567aa8"));
            }
        }

        /// <summary>
        /// Gets the current cell border brush.
        /// </summary>
        /// <value>The current cell border brush.</value>
        public Brush CurrentCellBorderBrush
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the current cell border width.
        /// </summary>
        /// <value>The current cell border brush.</value>
        /// <remarks>Value should be lesser than or equal to 1.</remarks>
        public double CurrentCellBorderWidth
        {
            get
            {
                return 0.2;
            }
        }

        /// <summary>
        /// Gets the font to use in value cell which are not in edit state.
        /// </summary>
        /// <value>The font of not edit state value.</value>
        public GridFontInfo ValueFont
        {
            get
            {
                return new GridFontInfo
                    {
                        FontFamily = new FontFamily("Segoe UI"), 
                        FontSize = 12, 
                        FontStretch = new FontStretch(), 
                        FontStyle = new FontStyle(), 
                        FontWeight = new FontWeight(), 
                        TextDecorations = null, 
                        Orientation = Orientation.Horizontal
                    };
            }
        }

        /// <summary>
        /// Gets the brush used to fill the background of highlighted text in the editable control.
        /// </summary>
        /// <value>The highlight brush.</value>
        public Brush HighlightBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFFFC74D"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill the background of highlighted text in the editable control.
        /// (Focus Lost Status)
        /// </summary>
        /// <value>
        /// The highlight selection background.
        /// </value>
        public Brush HighlightSelectionBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#c0c0c0"));
            }
        }

        /// <summary>
        /// Gets the brush used to fill the foreground of highlighted text in the editable control.
        /// (Focus Lost Status)
        /// </summary>
        /// <value>
        /// The highlight selection foreground.
        /// </value>
        public Brush HighlightSelectionForeground
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the brush used to fill the background of GroupArea in GridView.
        /// </summary>
        /// <value>The group area background brush.</value>
        public Brush GroupAreaBackgroundBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FFFFFFFF");
            }
        }

        /// <summary>
        /// Gets the brush used to fill the foreground of GroupArea text in GridView.
        /// </summary>
        public Brush GroupAreaForegroundBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#B85405");
            }
        }

        /// <summary>
        /// Gets the font to use in column header and summary cell header values.
        /// </summary>
        /// <value>The column header and summary cell headers values font.</value>
        public GridFontInfo HeaderFont
        {
            get
            {
                return new GridFontInfo
                {
                    FontFamily = 
                        new FontFamily("Segoe UI"), 
                        FontSize = 14, 
                        FontStretch = new FontStretch(), 
                        FontStyle = new FontStyle(), 
                        TextDecorations = null, 
                        Orientation = Orientation.Horizontal
                };
            }
        }

        /// <summary>
        /// Gets the cell borders of normal record cell.
        /// </summary>
        /// <value>The normal record cell borders.</value>
        public CellBordersInfo ValueCellBorders
        {
            get
            {
                return new CellBordersInfo
                {
                    Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFffffff")), 0.1),
                    Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFffffff")), 0.1),
                    Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFdfecfa")), 0.2)
                };
            }
        }

        /// <summary>
        /// Gets the normal record cell selection foreground.
        /// </summary>
        /// <value>The normal record cell selection foreground.</value>
        public Brush ValueForegroundBrush
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the group record header record font.
        /// </summary>
        /// <value>The group record header record font.</value>
        public GridFontInfo GroupHeaderFont
        {
            get
            {
                return HeaderFont;
            }
        }

        /// <summary>
        /// Gets the group record cell borders.
        /// </summary>
        /// <value>The group record cell borders.</value>
        public CellBordersInfo GroupCellBorders
        {
            get
            {
                return new CellBordersInfo
                {
                    Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFcce4ff")), 1),
                    Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFcce4ff")), 1),
                    Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFcce4ff")), 1),
                    Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFcce4ff")), 1)
                };
            }
        }

        /// <summary>
        /// Gets the brush which is used to fill the background of cell in about to edit state.
        /// </summary>
        /// <value>The value background brush.</value>
        public Brush ValueBackgroundBrush
        {
            get
            {
                return Brushes.White;
            }
        }

        /// <summary>
        /// Gets the margins of column header text.
        /// </summary>
        /// <value>The header text margins.</value>
        public CellMarginsInfo HeaderTextMargins
        {
            get
            {
                return new CellMarginsInfo { Left = 4, Right = 4 };
            }
        }

        /// <summary>
        /// Gets the margins of normal state record cell value text.
        /// </summary>
        /// <value>The value cell text margins.</value>
        public CellMarginsInfo ValueTextMargins
        {
            get
            {
                return new CellMarginsInfo { Left = 4 };
            }
        }

        /// <summary>
        /// Gets the background color of <see cref="SummaryCell"/> representing captions.
        /// </summary>
        /// <value>The summary caption background.</value>
        public Brush SummaryCaptionBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFa4bed8"));
            }
        }

        /// <summary>
        /// Gets the background color of <see cref="SummaryRow"/> rows.
        /// </summary>
        /// <value>The summary row background.</value>
        public Brush SummaryRowBackground
        {
            get
            {
                return new LinearGradientBrush
                    {
                        EndPoint = new Point(0.500, 1.00518), 
                        StartPoint = new Point(0.500, -0.0511562), 
                        GradientStops = new GradientStopCollection 
                        {
                            new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe7f1fd"), 0.0), 
                            new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe7f1fd"), 0.357143),
                            new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe7f1fd"), 0.510964), 
                            new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe7f1fd"), 0.641014), 
                            new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe7f1fd"), 0.804396), 
                            new GradientStop(WpfHelper.ConvertFromString<Color>("#FFe7f1fd"), 1.0) 
                        }
                    };
            }
        }

        /// <summary>
        /// Gets the color of text in <see cref="SummaryCell"/> representing captions.
        /// </summary>
        /// <value>The summary caption foreground.</value>
        public Brush SummaryCaptionForeground
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FFFF0000");
            }
        }

        /// <summary>
        /// Gets the font size of text in <see cref="SummaryCell"/> representing captions.
        /// </summary>
        /// <value>The summary caption font.</value>
        public GridFontInfo SummaryCaptionFont
        {
            get
            {
                return new GridFontInfo
                    {
                        FontFamily = new FontFamily("Segoe UI"), 
                        FontSize = 13, 
                        FontStretch = new FontStretch(), 
                        FontStyle = new FontStyle(), 
                        TextDecorations = null, 
                        Orientation = Orientation.Horizontal
                    };
            }
        }

        /// <summary>
        /// Gets the color of text in <see cref="SummaryRow"/> rows.
        /// </summary>
        /// <value>The summary row foreground.</value>
        public Brush SummaryRowForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF020203"));
            }
        }

        /// <summary>
        /// Gets the summary row font.
        /// </summary>
        /// <value>The summary row font.</value>
        public GridFontInfo SummaryRowFont
        {
            get
            {
                return ValueFont;
            }
        }

        /// <summary>
        /// Gets the row header background.
        /// </summary>
        /// <value>The row header background.</value>
        public Brush RowHeaderBackground
        {
            get
            {
                return HeaderBackgroundBrush;
            }
        }

        /// <summary>
        /// Gets the row header foreground.
        /// </summary>
        /// <value>The row header foreground.</value>
        public Brush RowHeaderForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF000000"));
            }
        }

        /// <summary>
        /// Gets the background color of the fixed cell in the grid's header.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush PlusMinusButtonBackground
        {
            get
            {
                return new LinearGradientBrush
                    {
                        EndPoint = new Point(0.570556, 0.99999), 
                        StartPoint = new Point(0.570556, 2.58505e-05),
                        GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEBF5FF"), 0.0), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEBF5FF"), 1.0) }
                    };
            }
        }

        /// <summary>
        /// Gets the foreground color of the fixed cell in the grid's header.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush "/>.</returns>
        public Brush PlusMinusButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF272425"));
            }
        }

        /// <summary>
        /// Gets the border color of the fixed cell.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush PlusMinusButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFA2B2C7"));
            }
        }

        /// <summary>
        /// Gets the background brush of ColumnOptionsPopup.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush ColumnOptionsPopupBackground
        {
            get
            {
                return new LinearGradientBrush
                    {
                       GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#FFF7F7F7"), 0.0), new GradientStop(WpfHelper.ConvertFromString<Color>("#FFF7F7F7"), 1.0) },
                       EndPoint = new Point(0.500, 0.999), 
                       StartPoint = new Point(0.500, 0.016)
                    };
            }
        }

        /// <summary>
        /// Gets the foreground color of ColumnOptionsPopup.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush ColumnOptionsPopupForeground
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the background brush of ColumnOptionsButton.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush ColumnOptionsButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFF7F7F7"));
            }
        }

        /// <summary>
        /// Gets the ColumnOptionsCloseButton brush.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush ColumnOptionsCloseButtonBrush
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the inner brush used in the ColumnHeaderFilterButton.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush FilterButtonInnerBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FF218fa1");
            }
        }

        /// <summary>
        /// Gets the FilterButtonOuterBrush brush.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush FilterButtonOuterBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FFa2b2c7");
            }
        }

        /// <summary>
        /// Gets the border brush of ColumnOptionsButton.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush ColumnOptionsButtonBorderBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#218fa1");
            }
        }

        /// <summary>
        /// Gets the FilterButton inner brush when mouse hover state is true.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush FilterButtonHoverInnerBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FF87e5ee");
            }
        }

        /// <summary>
        /// Gets the FilterButton outer brush when mouse hover state is true.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush FilterButtonHoverOuterBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FF444444");
            }
        }

        /// <summary>
        /// Gets the FilterButtonApplied brush.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush FilterButtonAppliedBrush
        {
            get
            {
                return Brushes.WhiteSmoke;
            }
        }

        /// <summary>
        /// Gets the border color of the header cell which lies in the top left corner.
        /// </summary>
        /// <returns>Returns <see cref="CellBordersInfo"/>.</returns>
        public CellBordersInfo TopLeftCellHeaderCellBorder
        {
            get
            {
                return new CellBordersInfo
                {
                    Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFe0dfe0")), 1), 
                    Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFe0dfe0")), 1)
                };
            }
        }

        /// <summary>
        /// Gets the border color and thickness of the Cells.
        /// </summary>
        /// <value>The nested header cell border.</value>
        public CellBordersInfo NestedHeaderCellBorder
        {
            get
            {
                return new CellBordersInfo
                {
                    Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFAAB7C5")), 1)
                };
            }
        }

        /// <summary>
        /// Gets the left border of the first header column.
        /// </summary>
        /// <value>The first header column border.</value>
        public CellBordersInfo FirstHeaderColumnBorder
        {
            get
            {
                return new CellBordersInfo
                {
                    Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFAAB7C5")), 1)
                };
            }
        }

        /// <summary>
        /// Gets the right border of the last header column.
        /// </summary>
        /// <returns>Returns <see cref="CellBordersInfo"/>.</returns>
        public CellBordersInfo LastHeaderColumnBorder
        {
            get
            {
                return new CellBordersInfo
                {
                    Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF97aec9")), 1)
                };
            }
        }

        /// <summary>
        /// Gets the color of the Drag-Drop Indicator.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush DragDropIndicatorBrush
        {
            get 
            {
                return this.FilterButtonInnerBrush;
            }
        }

        /// <summary>
        /// Gets the hovering record cell background brush.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush HoveringRecordCellBackground
        {
            get
            {
                return new SolidColorBrush(Colors.Chocolate);
            }
        }

        /// <summary>
        /// Gets the hovering group caption cell background brush.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush HoveringGroupCaptionCellBackground
        {
            get
            {
                return new SolidColorBrush(Colors.Yellow);
            }
        }

        /// <summary>
        /// Gets the background brush of a group caption when it is selected.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush GroupCaptionSelectionBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF5995e5"));
            }
        }

        /// <summary>
        /// Gets the foreground brush of a group caption when it is selected.
        /// </summary>
        /// <returns>Returns <see cref="T:System.Windows.Media.Brush"/>.</returns>
        public Brush GroupCaptionSelectionForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFFEFE0A"));
            }
        }

        /// <summary>
        /// Gets the CurrentCell SelectionBackground.
        /// </summary>
        /// <value>The current cell selection background.</value>
        public Brush CurrentCellSelectionBackground
        {
            get
            {
                var lin = new LinearGradientBrush
                {
                    GradientStops = new GradientStopCollection { new GradientStop(WpfHelper.ConvertFromString<Color>("#ff351C75"), 0.014), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF351C75"), 0.019), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF351C75"), 0.042), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF351C75"), 0.047), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF351C75"), 0.948), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF351C75"), 0.977), new GradientStop(WpfHelper.ConvertFromString<Color>("#FF351C75"), 0.981) }, EndPoint = new Point(0.5, 1), StartPoint = new Point(0.5, 0) };
                return lin;
            }
        }

        /// <summary>
        /// Gets the CurrentCell SelectionForeground.
        /// </summary>
        /// <value>The current cell selection foreground.</value>
        public Brush CurrentCellSelectionForeground
        {
            get
            {
                return Brushes.White;
            }
        }

        /// <summary>
        /// Gets the GridBorder brush.
        /// </summary>
        /// <value>The grid border brush.</value>
        public Brush GridBorderBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<Brush>("#FF043979");
            }
        }

        /// <summary>
        /// Gets the GridBorder thickness.
        /// </summary>
        /// <value>The grid border thickness.</value>
        public Thickness GridBorderThickness
        {
            get
            {
                return new Thickness(1);
            }
        }
    }
    #endregion
}
