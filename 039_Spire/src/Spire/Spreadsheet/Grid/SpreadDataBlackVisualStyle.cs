/*
 * Supplies a fixed palette of brushes, pens, fonts, margins and thicknesses that the grid reads
 * through two style interfaces. Most getters build a fresh WPF object on each call from hex color
 * strings parsed by WpfHelper.ConvertFromString, so callers get separate instances; some return
 * shared predefined Brushes members or a SystemColors brush instead. Only RowBackground and
 * AlternateRowBackground cache, in the fields cfp and b, and the alternate row reuses the regular
 * row's brush. Many properties forward to others (the black brush, header foreground, value font,
 * header font and header borders), so editing one base property changes its dependents. The two
 * caches are the only state, and the getters can be read in any order.
 */
using Spire.Spreadsheet.Cells;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Both interfaces are served by this one set of properties; there is no separate nested
    /// variant of any value.
    /// </summary>
    internal class SpreadDataBlackVisualStyle : ISpreadDataVisualStyle, ISpreadDataNestedVisualStyle
    {
        /// <summary>
        /// Builds a new brush on every read. ValueForegroundBrush and HighlightSelectionForeground
        /// return it, and SummaryRowForeground reaches it through ValueForegroundBrush, so each of
        /// those reads also yields a distinct object.
        /// </summary>
        public Brush InBuiltBlackBrush
        {
            get
            {
                return new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Returns the shared predefined transparent brush, so whatever is behind a hovered group
        /// caption shows through.
        /// </summary>
        public Brush HoveringGroupCaptionCellBackground
        {
            get { return Brushes.Transparent; }
        }

        public Brush PlusMinusExpandedButtonBackground
        {
            get
            {
                // All four stops use the same color string, so the result paints as a flat color.
                // The offsets 0.012, 0.304, 0.310 and 1 are kept so that changing the strings
                // yields a sharp step between 0.304 and 0.310. Start and end share x = 0.5, making
                // the gradient vertical within the element's bounding box, and the band above y =
                // 0.101 takes the first stop's color under the default pad spread.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF898D9F"),0.012),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF898D9F"),0.304),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF898D9F"),0.310),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF898D9F"),1),

                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        public Brush PlusMinusExpandedButtonBorderBrush
        {
            get
            {
                // Two stops with identical strings, so this also renders flat; it reuses the
                // vertical geometry of the expanded background.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF000000"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF000000"),0.996),
                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        /// <summary>
        /// A new solid brush per read; it shares its color string with PlusMinusButtonForeground,
        /// which is a separate property.
        /// </summary>
        public Brush PlusMinusExpandedButtonForeground
        {
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFFF0000")); }
        }

        public Brush PlusMinusHoverButtonBackground
        {
            get
            {
                // Same layout as the expanded background, but the sharp step would fall between
                // offsets 0.499 and 0.507, roughly the vertical middle.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFB9B9C6"),0.022),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFB9B9C6"),0.499),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFB9B9C6"),0.507),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFB9B9C6"),1),

                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        public Brush PlusMinusHoverButtonBorderBrush
        {
            get
            {
                // Uses the same color string as the expanded button's background stops, so hover
                // borders match the expanded fill.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF898D9F"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF898D9F"),0.996),
                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        public Brush PlusMinusHoverButtonForeground
        {
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF424242")); }
        }

        public Brush PlusMinusCaptionSelectedButtonBackground
        {
            get
            {
                // Same offsets and geometry as the expanded background; only the color string
                // differs.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF00C2FF"),0.012),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF00C2FF"),0.304),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF00C2FF"),0.310),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF00C2FF"),1),

                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        public Brush PlusMinusCaptionSelectedButtonBorderBrush
        {
            get
            {
                // Shares its color string with PlusMinusCaptionSelectedButtonForeground and
                // HeaderOptionsBorderBrush, yet each property returns its own object.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF0000FF"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF0000FF"),0.996),
                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        public Brush PlusMinusCaptionSelectedButtonForeground
        {
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0000FF")); }
        }

        public Brush HeaderOptionsHoverBackground
        {
            get
            {
                // The two strings differ only in their first two hex digits, the alpha byte in
                // WPF's #AARRGGBB form, so the fill fades from a mostly transparent top to an
                // opaque bottom in one hue.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#240087FF"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF0087FF"),1),

                }) { StartPoint = new Point(0.5, 0.101), EndPoint = new Point(0.5, 1) };
                return result;
            }
        }

        public Brush HeaderOptionsCheckedBackground
        {
            get
            {
                // The stops are listed with the higher offset first; WPF interpolates by offset,
                // so the lower-alpha stop is still the top end. EndPoint lies beyond the box, so
                // only part of the fade shows: at the box bottom y = 1 the position along the
                // gradient is (1 − 0.155) / (1.328 − 0.155) ≈ 0.72.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF0087FF"),0.996),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#800087FF"),0),
                }) { StartPoint = new Point(0.823, 0.155), EndPoint = new Point(0.823, 1.328) };
                return result;
            }
        }

        public Brush HeaderOptionsBorderBrush
        {
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0000FF")); }
        }

        /// <summary>
        /// Lazily filled cache for RowBackground; null until the first read.
        /// </summary>
        Brush cfp;
        public Brush RowBackground
        {
            get 
            {
                // Only the first read creates the brush; every later read returns that same
                // instance, so all rows share one object and a change made to it shows on every
                // row.
                if (cfp == null)
                {
                    cfp = new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFE9E9F3"));
                }
                return cfp;
            }
        }

        /// <summary>
        /// Cache for AlternateRowBackground; after the first read it points to the same object as
        /// cfp.
        /// </summary>
        Brush b;
        public Brush AlternateRowBackground
        {
            get
            {
                if (b == null)
                {
                    // Copies the RowBackground instance instead of building a new brush, so
                    // alternate rows render with exactly the regular row brush.
                    b = RowBackground;
                }
                return b;
            }
        }

        /// <summary>
        /// A new brush per read; it shares its color string with the header and value cell border
        /// pens and CurrentCellBorderBrush.
        /// </summary>
        public Brush HeaderInnerBorder
        {
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")); }
        }

        public Thickness HeaderInnerBorderThickness
        {
            get 
            {
                // A uniform 0.5 on all four sides.
                return new Thickness(0.5);
            }
        }

        public Brush HeaderBackgroundBrush
        {
            get
            {
                // Both stops share one string, so the header paints flat; RowHeaderBackground
                // forwards here, and SummaryRowBackground uses the same string as a solid brush.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEEEEF6"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEEEEF6"),1),

                }) { StartPoint = new Point(0.5, 0.0280268), EndPoint = new Point(0.5, 0.951414) };
                return result;
            }
        }

        public Brush HeaderForegroundBrush
        {
            get 
            {
                // Shared predefined brush; HeaderHoverForegroundBrush and GroupAreaForegroundBrush
                // return this property, so changing it changes all three.
                return Brushes.WhiteSmoke;
            }
        }

        public Brush HeaderHoverBackgroundBrush
        {
            get
            {
                // EndPoint y (−0.019) is above StartPoint y (0.239), so the gradient would run
                // bottom to top; with identical stops no direction is visible.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFCCCCE6"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFCCCCE6"),1),

                }) { StartPoint = new Point(0.5, 0.238967), EndPoint = new Point(0.5, -0.0186828) };
                return result;
            }
        }

        public Brush HeaderHoverForegroundBrush
        {
            get { return HeaderForegroundBrush; }
        }

        public Brush SortWidgetBrush
        {
            // A new solid brush per read for the sort indicator.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFFF6E1C")); }
        }

        public GridFontInfo ValueFont
        {
            get
            {
                // A new GridFontInfo on every read. SummaryCaptionFont and SummaryRowFont forward
                // here, so changing the family, size or weight also changes summary text.
                // HeaderFont has the same settings but is a separate property.
                return new GridFontInfo()
                {
                    FontFamily = new FontFamily("Segoe UI"),
                    FontSize = 12,
                    FontWeight = FontWeights.Normal
                };
            }
        }

        public Brush HoveringRecordCellBackground
        {
            get
            {
                // Three identical stops whose alpha byte is below FF give a flat translucent
                // overlay; start and end sit slightly outside the box (−0.06 and 1.03), which has
                // no visible effect with a single color.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#66D2D5DF"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#66D2D5DF"),0.5),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#66D2D5DF"),1),

                }) { StartPoint = new Point(0.5, -0.0606109), EndPoint = new Point(0.5, 1.03035) };
                return result;
            }
        }

        public Brush HighlightBrush
        {
            get
            {
                // Same stop offsets and geometry as the hovering record brush, but with an opaque
                // color string.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEBD585"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEBD585"),0.5),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFEBD585"),1),

                }) { StartPoint = new Point(0.5, -0.0606109), EndPoint = new Point(0.5, 1.03035) };
                return result;
            }
        }

        public Brush GroupAreaBackgroundBrush
        {
            // Shared transparent brush, so the group area shows the grid's own background.
            get { return (Brush)Brushes.Transparent; }
        }

        public Brush GroupAreaForegroundBrush
        {
            get
            {
                // Forwards to HeaderForegroundBrush, so the group area text follows any change to
                // the header text color.
                return HeaderForegroundBrush;
            }
        }

        public CellBordersInfo HeaderCellBorders
        {
            get 
            {
                // A new CellBordersInfo per read with one 0.30-wide pen assigned through All;
                // GroupCellBorders forwards here, so group cells get the same settings in a fresh
                // instance each time.
                var result = new CellBordersInfo();
                var pen = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")),0.30);
                result.All = pen;

                return result;
            }
        }

        public GridFontInfo HeaderFont
        {
            get
            {
                // Same Segoe UI 12 normal settings as ValueFont; GroupHeaderFont forwards here.
                return new GridFontInfo()
                {
                    FontFamily = new FontFamily("Segoe UI"),
                    FontSize = 12,
                    FontWeight = FontWeights.Normal
                };
            }
        }

        public CellBordersInfo ValueCellBorders
        {
            get 
            {
                var result = new CellBordersInfo();
                // A thinner pen (0.25 against 0.30 for headers). The one Pen object is assigned to
                // all four sides, so changing it through one side changes the others.
                var pen = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")), 0.25);
                result.Top = pen;
                result.Bottom = pen;
                result.Left = pen;
                result.Right = pen;

                return result;
            }
        }

        public Brush ValueForegroundBrush
        {
            get
            {
                // Forwards to InBuiltBlackBrush, so cell text gets a new brush on each read.
                return InBuiltBlackBrush;
            }
        }

        public GridFontInfo GroupHeaderFont
        {
            get
            {
                // Group header text follows HeaderFont.
                return HeaderFont;
            }
        }

        public CellBordersInfo GroupCellBorders
        {
            get
            {
                // Group cell borders follow HeaderCellBorders.
                return HeaderCellBorders;
            }
        }

        public Brush ValueBackgroundBrush
        {
            // A new brush per read; its color string differs from the cached RowBackground brush.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFEBEBF8")); }
        }

        public CellMarginsInfo HeaderTextMargins
        {
            get
            {
                // Only Left is set; the other sides keep whatever CellMarginsInfo initializes them
                // to.
                return new CellMarginsInfo() { Left = 12};
            }
        }

        public CellMarginsInfo ValueTextMargins
        {
            get 
            {
                // Value text is indented 4 on the left, less than the 12 used for headers.
                return new CellMarginsInfo()
                {
                    Left = 4
                };
            }
        }

        public Brush SummaryCaptionBackground
        {
            // A new solid brush per read for the summary caption.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFD9DAEE")); }
        }

        public Brush SummaryRowBackground
        {
            // Uses the same color string as the header background stops, so summary rows match the
            // header fill.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFEEEEF6")); }
        }

        public Brush SummaryCaptionForeground
        {
            get
            {
                // Returns Brushes.WhiteSmoke directly rather than forwarding to
                // HeaderForegroundBrush, so changing the header color does not change summary
                // captions.
                return Brushes.WhiteSmoke;
            }
        }

        public GridFontInfo SummaryCaptionFont
        {
            get
            {
                // Forwards to ValueFont.
                return ValueFont;
            }
        }

        public Brush SummaryRowForeground
        {
            get
            {
                // The chain runs SummaryRowForeground, ValueForegroundBrush, InBuiltBlackBrush.
                return ValueForegroundBrush;
            }
        }

        public GridFontInfo SummaryRowFont
        {
            get
            {
                return ValueFont;
            }
        }

        public Brush RowHeaderBackground
        {
            get
            {
                // Row headers share the column header's flat fill, built fresh on each read.
                return HeaderBackgroundBrush;
            }
        }

        public Brush RowHeaderForeground
        {
            // A new solid brush per read for row header text.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF44445D")); }
        }

        public Brush CurrentCellBorderBrush
        {
            // Paired with CurrentCellBorderWidth to outline the current cell.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")); }
        }

        public double CurrentCellBorderWidth
        {
            get
            {
                // A thin 0.2-wide outline, thinner than the 0.25 and 0.30 cell border pens.
                return 0.2;
            }
        }

        public Brush HighlightSelectionBackground
        {
            // Uses the same color string as FilterButtonInnerBrush.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFC8C9D9")); }
        }

        public Brush HighlightSelectionForeground
        {
            get
            {
                // Forwards to InBuiltBlackBrush, like cell text.
                return InBuiltBlackBrush;
            }
        }

        public Brush ColumnOptionsPopupBackground
        {
            get
            {
                // Two identical stops over y 0.016 to 0.999, so the popup paints flat.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFD2D5DF"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FFD2D5DF"),1),

                }) { StartPoint = new Point(0.5, 0.016), EndPoint = new Point(0.5, 0.999) };
                return result;
            }
        }

        public Brush ColumnOptionsPopupForeground
        {
            get
            {
                // Built from byte components with Color.FromArgb instead of a hex string; alpha
                // 255 makes it opaque.
                SolidColorBrush result = new SolidColorBrush()
                {
                    Color = Color.FromArgb(255, (byte)202, (byte)202, (byte)216)
                };
                return result;
            }
        }

        public Brush ColumnOptionsButtonBackground
        {
            get
            {
                // Uses the same components as ColumnOptionsCloseButtonBrush; the two properties
                // return separate objects.
                return new SolidColorBrush(Color.FromArgb(255, (byte)160, (byte)87, (byte)29));
            }
        }

        public Brush ColumnOptionsButtonBorderBrush
        {
            // Shared transparent brush, so the options button has no visible border.
            get { return (Brush)Brushes.Transparent; }
        }

        public Brush ColumnOptionsCloseButtonBrush
        {
            get
            {
                // Same components as ColumnOptionsButtonBackground.
                return new SolidColorBrush(Color.FromArgb(255, (byte)160, (byte)87, (byte)29));
            }
        }

        public Brush FilterButtonInnerBrush
        {
            // The string is converted straight to a Brush rather than to a Color wrapped in a new
            // SolidColorBrush; DragDropIndicatorBrush forwards here.
            get { return WpfHelper.ConvertFromString<Brush>("#FFC8C9D9"); }
        }

        public Brush FilterButtonOuterBrush
        {
            // Same color string as the expanded and hover plus-minus backgrounds.
            get { return WpfHelper.ConvertFromString<Brush>("#FF898D9F"); }
        }

        public Brush FilterButtonHoverInnerBrush
        {
            // Same color string as PlusMinusHoverButtonBackground.
            get { return WpfHelper.ConvertFromString<Brush>("#FFB9B9C6"); }
        }

        public Brush FilterButtonHoverOuterBrush
        {
            // Same color string as PlusMinusHoverButtonForeground.
            get { return WpfHelper.ConvertFromString<Brush>("#FF424242"); }
        }

        public Brush FilterButtonAppliedBrush
        {
            get
            {
                // Shared predefined brush, the same one used for header text.
                return Brushes.WhiteSmoke;
            }
        }

        public Brush PlusMinusButtonBackground
        {
            get
            {
                // Two identical stops; the x of 0.500001 at both ends still makes the gradient
                // vertical.
                LinearGradientBrush result = new LinearGradientBrush(new GradientStopCollection()
                {
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF000000"),0),
                    new GradientStop(WpfHelper.ConvertFromString<Color>("#FF000000"),1),
                }) { StartPoint = new Point(0.500001, 0.0597219), EndPoint = new Point(0.500001, 0.911631) };
                return result;
            }
        }

        public Brush PlusMinusButtonForeground
        {
            // Same color string as PlusMinusExpandedButtonForeground.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FFFF0000")); }
        }

        public Brush PlusMinusButtonBorderBrush
        {
            // Same color string as the filter button outer brush.
            get { return new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF898D9F")); }
        }

        public CellBordersInfo TopLeftCellHeaderCellBorder
        {
            get 
            {
                // Only Top and Left receive the 0.30 pen; the other sides stay as CellBordersInfo
                // leaves them.
                var result = new CellBordersInfo();
                var pen = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF898D9F")), 0.30);
                result.Top = pen;
                result.Left = pen;

                return result;
            }
        }

        public CellBordersInfo NestedHeaderCellBorder
        {
            get 
            {
                // Only the top edge is set.
                var result = new CellBordersInfo();
                var pen = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")), 0.30);
                result.Top = pen;

                return result;
            }
        }

        public CellBordersInfo FirstHeaderColumnBorder
        {
            get 
            {
                // Only the left edge is set.
                var result = new CellBordersInfo();
                var pen = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")), 0.30);
                result.Left = pen;

                return result;
            }
        }

        public CellBordersInfo LastHeaderColumnBorder
        {
            get 
            {
                // Only the right edge is set.
                var result = new CellBordersInfo();
                var pen = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<Color>("#FF0087FF")), 0.30);
                result.Right = pen;

                return result;
            }
        }

        public Brush DragDropIndicatorBrush
        {
            get
            {
                // Forwards to FilterButtonInnerBrush, so the drop indicator follows that color.
                return (Brush)FilterButtonInnerBrush;
            }
        }

        public Brush GroupCaptionSelectionBackground
        {
            get
            {
                // Group caption, current cell and grid border colors use predefined WPF brushes
                // instead of parsed strings.
                return Brushes.BlanchedAlmond;
            }
        }

        public Brush GroupCaptionSelectionForeground
        {
            get
            {
                return Brushes.Green;
            }
        }

        public Brush CurrentCellSelectionBackground
        {
            get
            {
                return Brushes.Yellow;
            }
        }

        public Brush CurrentCellSelectionForeground
        {
            get
            {
                return Brushes.Brown;
            }
        }

        public Brush GridBorderBrush
        {
            get
            {
                // The color comes from the system window-frame setting rather than a fixed value.
                return SystemColors.WindowFrameBrush;
            }
        }

        public Thickness GridBorderThickness
        {
            get
            {
                // A uniform 1 on all four sides.
                return new Thickness(1);
            }
        }
    }



}
