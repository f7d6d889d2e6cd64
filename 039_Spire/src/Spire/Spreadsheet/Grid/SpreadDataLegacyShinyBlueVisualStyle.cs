using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.GridWpf;
using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
#pragma warning disable 1591
    /// <summary>
    /// Implementation of <see cref="ISpreadDataVisualStyle"/> for Shiny blue legacy Spread style
    /// </summary>
    internal class SpreadDataLegacyShinyBlueVisualStyle : ISpreadDataVisualStyle, ISpreadDataNestedVisualStyle
    {
        public Brush InBuiltBlackBrush
        {
            get
            {
                return new SolidColorBrush(Colors.Black);
            }
        }


        public Brush PlusMinusExpandedButtonBackground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(241, 247, 253));
            }
        }


        public Brush PlusMinusExpandedButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(129, 169, 226));
            }
        }


        public Brush PlusMinusExpandedButtonForeground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(0, 86, 195));
            }
        }


        public Brush PlusMinusHoverButtonBackground
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 253, 254), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(247, 252, 254), 0.366));
                gradientStops.Add(new GradientStop(Color.FromRgb(242, 251, 254), 0.406));
                gradientStops.Add(new GradientStop(Color.FromRgb(226, 243, 254), 0.503));
                gradientStops.Add(new GradientStop(Color.FromRgb(217, 239, 252), 0.987));
                gradientStops.Add(new GradientStop(Color.FromRgb(194, 219, 252), 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, 0);
                gradientBrush.EndPoint = new Point(0.5, 1);
                return gradientBrush;
            }
        }


        public Brush PlusMinusHoverButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(0, 53, 145));
            }
        }


        public Brush PlusMinusHoverButtonForeground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(0, 86, 195));
            }
        }


        public Brush PlusMinusCaptionSelectedButtonBackground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(35, 111, 197));
            }
        }


        public Brush PlusMinusCaptionSelectedButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(6, 61, 150));
            }
        }


        public Brush PlusMinusCaptionSelectedButtonForeground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(0, 86, 195));
            }
        }


        public Brush HeaderOptionsHoverBackground
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(249, 250, 254), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(248, 250, 253), 0.343));
                gradientStops.Add(new GradientStop(Color.FromRgb(241, 247, 253), 0.392));
                gradientStops.Add(new GradientStop(Color.FromRgb(240, 246, 252), 0.401));
                gradientStops.Add(new GradientStop(Color.FromRgb(218, 238, 253), 0.608));
                gradientStops.Add(new GradientStop(Color.FromRgb(195, 224, 252), 0.804));
                gradientStops.Add(new GradientStop(Color.FromRgb(172, 210, 252), 0.951));
                gradientStops.Add(new GradientStop(Color.FromRgb(120, 177, 252), 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, 0);
                gradientBrush.EndPoint = new Point(0.5, 1);
                return gradientBrush;
            }
        }


        public Brush HeaderOptionsCheckedBackground
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(217, 239, 252), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(217, 239, 252), 0.384));
                gradientStops.Add(new GradientStop(Color.FromRgb(199, 234, 253), 0.412));
                gradientStops.Add(new GradientStop(Color.FromRgb(194, 232, 252), 0.506));
                gradientStops.Add(new GradientStop(Color.FromRgb(180, 225, 252), 0.973));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, 0);
                gradientBrush.EndPoint = new Point(0.5, 1);
                return gradientBrush;
            }
        }


        public Brush HeaderOptionsBorderBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(0, 84, 227));
            }
        }

        private Brush rowBackgroundBrush;

        public Brush RowBackground
        {
            get
            {
                if (rowBackgroundBrush == null)
                {
                    rowBackgroundBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                }
                return rowBackgroundBrush;
            }
        }

        private Brush altRowBackground;

        public Brush AlternateRowBackground
        {
            get
            {
                if (altRowBackground == null)
                {
                    altRowBackground = this.RowBackground;
                }
                return altRowBackground;
            }
        }


        public Brush HeaderInnerBorder
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }
        }

        public Thickness HeaderInnerBorderThickness
        {
            get
            {
                return new Thickness(0.5);
            }
        }

        public Brush HeaderBackgroundBrush
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 254, 254), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 254, 254), 0.357143));
                gradientStops.Add(new GradientStop(Color.FromRgb(195, 232, 255), 0.510964));
                gradientStops.Add(new GradientStop(Color.FromRgb(164, 224, 255), 0.511014));
                gradientStops.Add(new GradientStop(Color.FromRgb(195, 232, 255), 0.604396));
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 254, 254), 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, -0.0430693);
                gradientBrush.EndPoint = new Point(0.5, 0.928826);
                return gradientBrush;
            }
        }


        public Brush HeaderForegroundBrush
        {
            get
            {
                return Brushes.White;
            }
        }


        public Brush HeaderHoverBackgroundBrush
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 254, 254), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 254, 254), 0.357143));
                gradientStops.Add(new GradientStop(Color.FromRgb(195, 232, 255), 0.510964));
                gradientStops.Add(new GradientStop(Color.FromRgb(164, 224, 255), 0.511014));
                gradientStops.Add(new GradientStop(Color.FromRgb(195, 232, 255), 0.804396));
                gradientStops.Add(new GradientStop(Color.FromRgb(250, 254, 254), 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, -0.0511562);
                gradientBrush.EndPoint = new Point(0.5, 1.00518);
                return gradientBrush;
            }
        }


        public Brush HeaderHoverForegroundBrush
        {
            get
            {
                return this.HeaderForegroundBrush;
            }
        }




        /// <summary>
        /// A brush used to paint the "Sort" widget.
        /// </summary>
        public Brush SortWidgetBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }
        }


        public GridFontInfo ValueFont
        {
            get
            {
                GridFontInfo valueFont = new GridFontInfo();

                valueFont.FontFamily = new FontFamily("Penupa");
                valueFont.FontSize = 12F;
                valueFont.FontStretch = FontStretches.Normal;
                valueFont.FontStyle = FontStyles.Normal;
                valueFont.FontWeight = FontWeights.Normal;
                valueFont.TextDecorations = null;
                valueFont.Orientation = 0;

                return valueFont;
            }
        }


        /// <summary>
        /// Brush applied as an indicator of the search location.
        /// </summary>
        public Brush HighlightBrush
        {
            get
            {
                Color shinyYellowColor = Color.FromRgb(255, 255, 203);

                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(shinyYellowColor, 0.0));
                gradientStops.Add(new GradientStop(shinyYellowColor, 0.249451));
                gradientStops.Add(new GradientStop(shinyYellowColor, 0.549451));
                gradientStops.Add(new GradientStop(shinyYellowColor, 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, -0.00285119);
                gradientBrush.EndPoint = new Point(0.5, 0.825156);
                return gradientBrush;
            }
        }


        /// <summary>
        /// <see cref="Brush"/> used to paint the GroupArea background.
        /// </summary>
        public Brush GroupAreaBackgroundBrush
        {
            get
            {
                return (Brush)Application.Current.Resources["Spire.Spreadsheet.GridBackground"];
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to draw the default group area caption
        /// </summary>
        public Brush GroupAreaForegroundBrush
        {
            get
            {
                return this.InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the <see cref="CellBordersInfo"/> used to draw the default column header cell borders for all the columns. 
        /// </summary>
        public CellBordersInfo HeaderCellBorders
        {
            get
            {
                CellBordersInfo headerCellBorders = new CellBordersInfo();

                headerCellBorders.Top = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(207, 207, 207)), 0.1d);
                headerCellBorders.Bottom = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(207, 207, 207)), 0.3d);
                headerCellBorders.Right = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(207, 207, 207)), 0.1d);
                return headerCellBorders;
            }
        }


        /// <summary>
        /// Gets the <see cref="GridFontInfo"/> to draw the text of column's header cell.
        /// </summary>
        public GridFontInfo HeaderFont
        {
            get
            {
                GridFontInfo headerFont = new GridFontInfo();
                headerFont.FontFamily = new System.Windows.Media.FontFamily("Penupa");
                headerFont.FontSize = 14.0d;
                headerFont.FontWeight = FontWeights.Normal;
                return headerFont;
            }
        }

        /// <summary>
        /// Gets the <see cref="CellBordersInfo"/> used to draw the default value cell borders for all the columns.
        /// </summary>
        public CellBordersInfo ValueCellBorders
        {
            get
            {
                CellBordersInfo valueCellBorders = new CellBordersInfo();

                valueCellBorders.Top = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(209, 211, 212)), 0.15d);
                valueCellBorders.Bottom = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(209, 211, 212)), 0.15d);
                return valueCellBorders;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to draw the text of the value cell.
        /// </summary>
        public Brush ValueForegroundBrush
        {
            get
            {
                return this.InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the font used for the group header.
        /// </summary>
        public GridFontInfo GroupHeaderFont
        {
            get { return HeaderFont; }
        }

        /// <summary>
        /// Gets the group cell borders.
        /// </summary>
        public CellBordersInfo GroupCellBorders
        {
            get
            {
                CellBordersInfo groupCellBorders = new CellBordersInfo();

                groupCellBorders.Top = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);
                groupCellBorders.Bottom = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.3d);
                groupCellBorders.Right = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);
                groupCellBorders.Left = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);

                return groupCellBorders;
            }
        }



        /// <summary>
        /// <see cref="Brush"/> used to paint the background of the value cell (data cells).
        /// </summary>
        public Brush ValueBackgroundBrush
        {
            get
            {
                return Brushes.White;
            }
        }

        /// <summary>
        /// Gets the <see cref="CellMarginsInfo"/> used to arrange header text within the header.
        /// </summary>
        public CellMarginsInfo HeaderTextMargins
        {
            get
            {
                CellMarginsInfo headerTextMargins = new CellMarginsInfo();
                headerTextMargins.Left = 4;
                headerTextMargins.Right = 4;

                return headerTextMargins;
            }
        }

        /// <summary>
        /// Gets the value text cell margin.
        /// </summary>
        public CellMarginsInfo ValueTextMargins
        {
            get
            {
                CellMarginsInfo valueTextMargins = new CellMarginsInfo();
                valueTextMargins.Left = 4;

                return valueTextMargins;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to paint the background of summary/caption cell (summary cells).
        /// </summary>
        public Brush SummaryCaptionBackground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(240, 245, 251));
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to paint the background of summary value cell (summary cells).
        /// </summary>
        public Brush SummaryRowBackground
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(204, 234, 254));
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to draw the text of the cell.
        /// </summary>
        public Brush SummaryCaptionForeground
        {
            get
            {
                return this.ValueForegroundBrush;
            }
        }


        /// <summary>
        /// Gets the <see cref="GridFontInfo"/> to draw the text of summary/caption cell.
        /// </summary>
        public GridFontInfo SummaryCaptionFont
        {
            get
            {
                return this.ValueFont;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to draw the text of the cell.
        /// </summary>
        public Brush SummaryRowForeground
        {
            get
            {
                return this.ValueForegroundBrush;
            }
        }

        /// <summary>
        /// Gets the <see cref="GridFontInfo"/> to draw the text of the value cell.
        /// </summary>
        public GridFontInfo SummaryRowFont
        {
            get
            {
                return this.ValueFont;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to paint the background of the row header cell.
        /// </summary>
        public Brush RowHeaderBackground
        {
            get
            {
                return this.HeaderBackgroundBrush;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to paint the foreground of the row header cell.
        /// </summary>
        public Brush RowHeaderForeground
        {
            get
            {
                return this.SortWidgetBrush;
            }
        }

        public Brush CurrentCellBorderBrush
        {
            get
            {
                return new SolidColorBrush(Color.FromRgb(0, 0, 255));
            }
        }

        /// <summary>
        /// Returns the border width of the current cell.
        /// </summary>
        public double CurrentCellBorderWidth
        {
            get
            {
                return 0.2;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> applied as the background of the value cells in the selected range except 
        /// the current cell in the range.
        /// </summary>
        public Brush HighlightSelectionBackground
        {
            get
            {
                return this.ValueBackgroundBrush;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> applied to the value font of the value cells in the selected range except 
        /// the current cell in the range.
        /// </summary>
        public Brush HighlightSelectionForeground
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }



        /// <summary>
        /// <see cref="Brush"/> used to paint the ColumnOptions background.
        /// </summary>
        public Brush ColumnOptionsPopupBackground
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(255, 255, 255), 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, 0.984);
                gradientBrush.EndPoint = new Point(0.5, 0.001);
                return gradientBrush;
            }
        }


        /// <summary>
        /// <see cref="Brush"/> used to paint the text of ColumnOptions
        /// </summary>
        public Brush ColumnOptionsPopupForeground
        {
            get
            {
                return this.HeaderForegroundBrush;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to paint the dropdown button within the ColumnOptions.
        /// </summary>
        public Brush ColumnOptionsButtonBackground
        {
            get
            {
                return this.SortWidgetBrush;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> to paint the close button within the ColumnOptions.
        /// </summary>
        public Brush ColumnOptionsCloseButtonBrush
        {
            get
            {
                return this.InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// Gets the brush used to fill the funnel button (the inner part)
        /// </summary>
        public Brush FilterButtonInnerBrush
        {
            get
            {
                return this.SortWidgetBrush;
            }
        }

        /// <summary>
        /// Gets the brush used to draw the funnel button (the outer colored part)
        /// </summary>
        public Brush FilterButtonOuterBrush
        {
            get
            {
                return this.HeaderOptionsBorderBrush;
            }
        }

        /// <summary>
        /// <see cref="Brush"/> used to paint the border within the ColumnOptions.
        /// </summary>
        public Brush ColumnOptionsButtonBorderBrush
        {
            get
            {
                return this.HeaderOptionsBorderBrush;
            }
        }

        /// <summary>
        /// Gets the brush used to fill the funnel button on mouse hover (the inner part)
        /// </summary>
        public Brush FilterButtonHoverInnerBrush
        {
            get
            {
                return this.HeaderOptionsCheckedBackground;
            }
        }

        /// <summary>
        /// Gets the brush used to fill the funnel button on mouse hover (the outer colored part)
        /// </summary>
        public Brush FilterButtonHoverOuterBrush
        {
            get
            {
                return this.HeaderOptionsHoverBackground;
            }
        }

        /// <summary>
        /// Gets brush to paint the funnel button after the filter was applied
        /// </summary>
        public Brush FilterButtonAppliedBrush
        {
            get
            {
                return Brushes.White;
            }
        }


        /// <summary>
        /// Gets the brush to fill the background of the +/- (plus/minus) buttons
        /// </summary>
        public Brush PlusMinusButtonBackground
        {
            get
            {
                return this.HeaderBackgroundBrush;
            }
        }

        /// <summary>
        /// Gets the foreground brush to draw the +/- (plus/minus) button
        /// </summary>
        public Brush PlusMinusButtonForeground
        {
            get
            {
                return this.RowHeaderForeground;
            }
        }

        /// <summary>
        /// Gets the brush to use to draw the border of the <b>+/- (plus/minus)</b> buttons.
        /// </summary>
        public Brush PlusMinusButtonBorderBrush
        {
            get
            {
                return this.HeaderInnerBorder;
            }
        }




        /// <summary>
        /// Gets the borders of the top-left header cell.
        /// </summary>
        public CellBordersInfo TopLeftCellHeaderCellBorder
        {
            get
            {
                CellBordersInfo topLeftCellHeaderCellBorder = new CellBordersInfo();

                topLeftCellHeaderCellBorder.Top = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);
                topLeftCellHeaderCellBorder.Left = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);
                return topLeftCellHeaderCellBorder;
            }
        }


        public CellBordersInfo NestedHeaderCellBorder
        {
            get
            {
                CellBordersInfo nestedHeaderCellBorder = new CellBordersInfo();

                nestedHeaderCellBorder.Top = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);

                return nestedHeaderCellBorder;
            }
        }

        public CellBordersInfo FirstHeaderColumnBorder
        {
            get
            {
                CellBordersInfo firstHeaderColumnBorder = new CellBordersInfo();

                firstHeaderColumnBorder.Left = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);
                return firstHeaderColumnBorder;
            }
        }

        public CellBordersInfo LastHeaderColumnBorder
        {
            get
            {
                CellBordersInfo lastHeaderColumnBorder = new CellBordersInfo();

                lastHeaderColumnBorder.Right = new System.Windows.Media.Pen(
                    new SolidColorBrush(Color.FromRgb(208, 208, 208)), 0.1d);
                return lastHeaderColumnBorder;
            }
        }


        /// <summary>
        /// Gets the <see cref="Brush"/> used to draw the
        /// indicator for drag/drop operation.
        /// </summary>
        public Brush DragDropIndicatorBrush
        {
            get
            {
                return this.FilterButtonInnerBrush;
            }
        }



        public Brush HoveringRecordCellBackground
        {
            get { return new SolidColorBrush(Colors.Chocolate); }
        }

        public Brush HoveringGroupCaptionCellBackground
        {
            get { return new SolidColorBrush(Colors.Yellow); }
        }

        /// <summary>
        /// Returns the <see cref="Brush"/> which is applied as the background of the
        /// selected group cell (caption cell of the group row) while group caption is focused.
        /// </summary>
        public Brush GroupCaptionSelectionBackground
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(217, 177, 135), 0.0));
                gradientStops.Add(new GradientStop(Color.FromRgb(216, 172, 129), 0.366));
                gradientStops.Add(new GradientStop(Color.FromRgb(216, 170, 126), 0.406));
                gradientStops.Add(new GradientStop(Color.FromRgb(212, 160, 115), 0.503));
                gradientStops.Add(new GradientStop(Color.FromRgb(200, 139, 94), 0.987));
                gradientStops.Add(new GradientStop(Color.FromRgb(195, 124, 66), 1.0));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, 0);
                gradientBrush.EndPoint = new Point(0.5, 1);
                return gradientBrush;
            }
        }

        public Brush GroupCaptionSelectionForeground
        {
            get
            {
                return Brushes.White;
            }
        }

        /// <summary>
        /// Returns the <see cref="Brush"/> which is applied as the background of the
        /// current value cell.
        /// </summary>
        public Brush CurrentCellSelectionBackground
        {
            get
            {
                GradientStopCollection gradientStops = new GradientStopCollection();
                gradientStops.Add(new GradientStop(Color.FromRgb(113, 119, 130), 0.023));
                gradientStops.Add(new GradientStop(Color.FromRgb(113, 119, 130), 0.402));
                gradientStops.Add(new GradientStop(Color.FromRgb(99, 106, 117), 0.410));
                gradientStops.Add(new GradientStop(Color.FromRgb(99, 106, 117), 0.448));
                gradientStops.Add(new GradientStop(Color.FromRgb(69, 76, 84), 0.456));
                gradientStops.Add(new GradientStop(Color.FromRgb(69, 76, 84), 0.938));
                LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientStops);
                gradientBrush.StartPoint = new Point(0.5, 0);
                gradientBrush.EndPoint = new Point(0.5, 1);
                return gradientBrush;
            }
        }

        public Brush CurrentCellSelectionForeground
        {
            get
            {
                return Brushes.White;
            }
        }

        public Brush GridBorderBrush
        {
            get
            {
                return (Brush)Application.Current.Resources["Spire.Spreadsheet.WindowBorder"];
            }
        }


        public Thickness GridBorderThickness
        {
            get
            {
                return new Thickness(1);
            }
        }


    }

#pragma warning restore 1591
}
