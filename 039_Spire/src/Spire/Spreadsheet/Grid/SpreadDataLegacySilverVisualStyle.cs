/*
 * Supplies the fixed brushes, pens, fonts, margins and thicknesses that the grid reads through
 * ISpreadDataVisualStyle and ISpreadDataNestedVisualStyle. The grid uses them to paint headers,
 * value cells, group and summary rows, expand/collapse buttons, filter buttons and the column
 * options popup. Most getters build a new SolidColorBrush, LinearGradientBrush, CellBordersInfo or
 * GridFontInfo on each call, so a caller can change what it receives without affecting other
 * cells. The exceptions are the two row backgrounds, which share one lazily created brush, and the
 * getters that return WPF's static Brushes or SystemColors. Many properties forward to another
 * one, so changing a base getter such as InBuiltBlackBrush, HeaderFont or HeaderCellBorders
 * restyles several roles at once; no call order is required.
 */
namespace Spire.Spreadsheet.Grid
{
    #region Namespaces

    using System.Windows;
    using System.Windows.Media;

    using Spire.Spreadsheet.Cells;
    using Spire.Spreadsheet.Grid.Primitives;

    #endregion //Namespaces

    /// <summary>
    /// Holds no state except the row-background cache; every other value is rebuilt from constants
    /// inside its getter.
    /// </summary>
    internal class SpreadDataLegacySilverVisualStyle : ISpreadDataVisualStyle, ISpreadDataNestedVisualStyle
    {
        /// <summary>
        /// Builds a fresh opaque black brush per call. HeaderForegroundBrush, ValueForegroundBrush
        /// and HighlightSelectionForeground return it, and HeaderHoverForegroundBrush,
        /// GroupAreaForegroundBrush, SummaryCaptionForeground and SummaryRowForeground reach it
        /// through those, so each of them gets a separate black instance per read.
        /// </summary>
        public Brush InBuiltBlackBrush
        {
            get
            {

                return new SolidColorBrush(Colors.Black);
            }
        }


        /// <summary>
        /// Cache for RowBackground; it is filled on the first read and reused for the life of this
        /// style object.
        /// </summary>
        Brush _rowBackground;
        public Brush RowBackground
        {
            get
            {

                // The first read creates opaque white (all four ARGB components 255), and later
                // reads return that same instance, so a caller that mutates the brush changes the
                // row background wherever it is used.
                if (_rowBackground == null)
                {
                    _rowBackground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                }
                return _rowBackground;
            }
        }
        Brush _alternateRowBackground;
        public Brush AlternateRowBackground
        {
            get
            {

                // Takes the reference from RowBackground instead of creating a brush, so alternate
                // rows and normal rows share one object and render identically; a mutation through
                // either property shows up in both.
                if (_alternateRowBackground == null)
                {
                    _alternateRowBackground = RowBackground;
                }
                return _alternateRowBackground;
            }
        }

        #region Expand, Collapse and navigate Buttons



        /// <summary>
        /// Vertical gradient: start and end share x = 0.5, so colour varies only with height. The
        /// stops at 0.304 and 0.31 are only 0.006 apart, giving a near-hard edge between the light
        /// band (247,248,249) and the darker band that fades to (189,214,214). Along a line from y
        /// = 0.101 to 1, offset 0.304 lands at about 0.101 + 0.304 × 0.899 ≈ 0.37 of the button
        /// height. The strip above y = 0.101 takes the first stop colour under WPF's default Pad
        /// spread.
        /// </summary>
        public Brush PlusMinusExpandedButtonBackground
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 247, 248, 249), 0.012));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 247, 248, 249), 0.304));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 210, 231, 231), 0.31));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 189, 214, 214), 1));
                // Opacity 1 is already the WPF default, so the brush stays fully opaque either
                // way.
                tempBrush.Opacity = 1;
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;
            }
        }

        /// <summary>
        /// Both stops carry the same colour, so this gradient paints as one solid colour. The hover
        /// and caption-selected border brushes below follow the same pattern, and restyling any of
        /// them only needs the stop colour changed.
        /// </summary>
        public Brush PlusMinusExpandedButtonBorderBrush
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 159, 185, 185), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 159, 185, 185), 0.996));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;
            }
        }

        /// <summary>
        /// Foreground for the expanded plus/minus glyph, an opaque solid colour built per call.
        /// </summary>
        public Brush PlusMinusExpandedButtonForeground
        {
            get
            {

                return new SolidColorBrush(Color.FromArgb(255, 0, 67, 105));
            }
        }

        /// <summary>
        /// Same two-band layout as the expanded background, but the hard edge sits near the middle.
        /// The stops at 0.499 and 0.507 split the light upper half (232,246,252) from a darker
        /// lower half that ends at (178,222,243).
        /// </summary>
        public Brush PlusMinusHoverButtonBackground
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 232, 246, 252), 0.022));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 232, 246, 252), 0.499));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 187, 230, 245), 0.507));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 178, 222, 243), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;
            }
        }

        public Brush PlusMinusHoverButtonBorderBrush
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 112, 178, 205), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 112, 178, 205), 0.996));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;
            }
        }
        /// <summary>
        /// Opaque black built from ARGB values instead of InBuiltBlackBrush, so changing
        /// InBuiltBlackBrush does not affect the hover glyph.
        /// </summary>
        public Brush PlusMinusHoverButtonForeground
        {
            get
            {

                return new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            }
        }

        /// <summary>
        /// Uses the same offsets (0.012, 0.304, 0.31, 1) and the same geometry from y = 0.101 as
        /// PlusMinusExpandedButtonBackground, with different colours, so the selected caption
        /// button keeps the same banding as the expanded one.
        /// </summary>
        public Brush PlusMinusCaptionSelectedButtonBackground
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 250, 235), 0.012));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 250, 235), 0.304));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 252, 238, 195), 0.31));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 250, 223, 117), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;
            }
        }

        public Brush PlusMinusCaptionSelectedButtonBorderBrush
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 252, 237, 188), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 252, 237, 188), 0.996));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;
            }
        }

        /// <summary>
        /// Glyph colour for the selected caption button, paired with the background above; it is
        /// independent of the black foreground chain.
        /// </summary>
        public Brush PlusMinusCaptionSelectedButtonForeground
        {
            get
            {

                return new SolidColorBrush(Color.FromArgb(255, 103, 63, 17));
            }
        }
        #endregion //Expand, Collapse and navigate Buttons

        #region Picklist


        /// <summary>
        /// Every stop has alpha 0, so the brush is fully transparent whatever its geometry.
        /// Returning a transparent brush instead of null keeps a WPF element hit-testable while it
        /// draws nothing.
        /// </summary>
        public Brush HeaderOptionsHoverBackground
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.101);
                tempBrush.EndPoint = new Point(0.5, 1);
                return tempBrush;

            }
        }

        /// <summary>
        /// MappingMode is left at WPF's default, RelativeToBoundingBox. The end point at y = 1.328
        /// lies past the bottom edge, so the box shows only part of the gradient: the bottom edge
        /// sits at (1 − 0.155) / (1.328 − 0.155) ≈ 0.72 of its length. That is roughly 72% of the
        /// way from transparent toward the grey stop with alpha 189 at 0.996.
        /// </summary>
        public Brush HeaderOptionsCheckedBackground
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(189, 213, 213, 213), 0.996));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.StartPoint = new Point(0.823, 0.155);
                tempBrush.EndPoint = new Point(0.823, 1.328);
                return tempBrush;

            }
        }

        public Brush HeaderOptionsBorderBrush
        {
            get
            {

                return new SolidColorBrush(Color.FromArgb(255, 169, 169, 169));
            }
        }
        /// <summary>
        /// Solid grey for the sort glyph in headers, built fresh on each read.
        /// </summary>
        public Brush SortWidgetBrush
        {
            get
            {

                return new SolidColorBrush(Color.FromArgb(255, 131, 131, 131));
            }
        }
        #endregion //Picklist
        #region Header & Column Header

        /// <summary>
        /// White with alpha 120 of 255, so the header background shows through the inner border
        /// line.
        /// </summary>
        public Brush HeaderInnerBorder
        {
            get
            {
                return new SolidColorBrush(Color.FromArgb(120, 255, 255, 255));
            }
        }
        /// <summary>
        /// Inner border thickness of 0.5 on all four sides, used with HeaderInnerBorder.
        /// </summary>
        public Thickness HeaderInnerBorderThickness
        {
            get
            {


                return new Thickness(0.5, 0.5, 0.5, 0.5);
            }
        }
        /// <summary>
        /// The start point (y ≈ 0.94) lies below the end point (y ≈ 0.09), so the gradient runs
        /// upward: offset 0 (222,224,228) is at the bottom and white at the top, the reverse of the
        /// button gradients. Outside the 0.09–0.94 band the end colours are padded.
        /// RowHeaderBackground returns this getter, so row and column headers look alike but get
        /// separate instances.
        /// </summary>
        public Brush HeaderBackgroundBrush
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 222, 224, 228), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));
                tempBrush.Opacity = 1;
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.940303);
                tempBrush.EndPoint = new Point(0.5, 0.0883908);
                return tempBrush;
            }
        }
        /// <summary>
        /// Delegates to InBuiltBlackBrush; hover and group-area foregrounds follow this getter, so
        /// changing it changes all three.
        /// </summary>
        public Brush HeaderForegroundBrush
        {
            get
            {

                return InBuiltBlackBrush;
            }
        }
        /// <summary>
        /// Both stops are the same colour, so the hover background paints as one solid colour
        /// despite being a gradient. The off-centre start and end points only matter if the stops
        /// are given different colours.
        /// </summary>
        public Brush HeaderHoverBackgroundBrush
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 45, 174, 200), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 45, 174, 200), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.503593, 0.966534);
                tempBrush.EndPoint = new Point(0.503593, 0.11463);
                return tempBrush;
            }
        }
        /// <summary>
        /// Hover text keeps the normal header foreground, so hovering changes only the background.
        /// </summary>
        public Brush HeaderHoverForegroundBrush
        {
            get
            {

                return HeaderForegroundBrush;
            }
        }
        /// <summary>
        /// New GridFontInfo per call at size 12. SummaryCaptionFont and SummaryRowFont return it,
        /// so summary text always matches value text. Null TextDecorations means no underline or
        /// strike-through.
        /// </summary>
        public GridFontInfo ValueFont
        {
            get
            {

                return new GridFontInfo
                {
                    FontFamily = new FontFamily("Segoe UI"),
                    FontSize = 12,
                    FontStretch = FontStretches.Normal,
                    FontStyle = FontStyles.Normal,
                    FontWeight = FontWeights.Normal,
                    TextDecorations = null,
                    Orientation = SpreadOrientation.Horizontal,
                };
            }
        }
        /// <summary>
        /// All three stops are white with alpha 0, so the highlight is fully transparent over its
        /// whole range. The geometry and the middle stop have no visible effect while every alpha
        /// stays 0.
        /// </summary>
        public Brush HighlightBrush
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 255, 255, 255), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 255, 255, 255), 0.5));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 255, 255, 255), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, -0.0384275);
                tempBrush.EndPoint = new Point(0.5, 0.795361);
                return tempBrush;
            }
        }
        /// <summary>
        /// Brushes.White is WPF's shared, frozen instance, so callers cannot modify it, unlike the
        /// brushes built per call elsewhere in this class.
        /// </summary>
        public Brush GroupAreaBackgroundBrush
        {
            get
            {

                return System.Windows.Media.Brushes.White;
            }
        }
        public Brush GroupAreaForegroundBrush
        {
            get
            {

                return HeaderForegroundBrush;
            }
        }
        #endregion //Header & Column Header
        /// <summary>
        /// Sets nothing; the only field is filled lazily by RowBackground.
        /// </summary>
        public SpreadDataLegacySilverVisualStyle()
        {

        }

        /// <summary>
        /// Sets all four sides through All with white at alpha 100 and thickness 0.3.
        /// GroupCellBorders returns this getter, so group cells get the same header-style border as
        /// a new object on each read.
        /// </summary>
        public CellBordersInfo HeaderCellBorders
        {
            get
            {

                var border = new CellBordersInfo();
                border.All = new Pen { Brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255)), Thickness = 0.3 };
                return border;
            }
        }
        /// <summary>
        /// Group headers reuse HeaderFont, so they get size 14 rather than the size-12 ValueFont.
        /// </summary>
        public GridFontInfo GroupHeaderFont
        {
            get
            {

                return HeaderFont;
            }
        }
        public CellBordersInfo GroupCellBorders
        {
            get
            {

                return HeaderCellBorders;
            }
        }
        /// <summary>
        /// Assigns only family, size and weight; stretch, style, decorations and orientation are
        /// not set here, unlike ValueFont.
        /// </summary>
        public GridFontInfo HeaderFont
        {
            get
            {

                return new GridFontInfo
                {
                    FontFamily = new FontFamily("Segoe UI"),
                    FontSize = 14,
                    FontWeight = FontWeights.Normal,
                };
            }
        }
        /// <summary>
        /// Draws top and bottom at 0.15 and the right side at 0.3, with no left line, so vertical
        /// dividers come only from each cell's right edge. Where two rows meet, the 0.15 bottom of
        /// one plus the 0.15 top of the next gives 0.3, matching a vertical divider. Each Pen gets
        /// its own new DarkGray brush.
        /// </summary>
        public CellBordersInfo ValueCellBorders
        {
            get
            {

                var border = new CellBordersInfo();
                double thickness = 0.15;
                border.Top = new Pen { Brush = new SolidColorBrush(Colors.DarkGray), Thickness = thickness };
                border.Bottom = new Pen { Brush = new SolidColorBrush(Colors.DarkGray), Thickness = thickness };
                border.Right = new Pen { Brush = new SolidColorBrush(Colors.DarkGray), Thickness = 0.3 };
                return border;
            }
        }
        public Brush ValueForegroundBrush
        {
            get
            {

                return InBuiltBlackBrush;
            }
        }
        public Brush ValueBackgroundBrush
        {
            get
            {

                return System.Windows.Media.Brushes.White;
            }
        }
        /// <summary>
        /// Header text is inset 4 on both left and right, while value text below gets only a left
        /// inset of 4.
        /// </summary>
        public CellMarginsInfo HeaderTextMargins
        {
            get
            {


                return new CellMarginsInfo { Left = 4, Right = 4 };


            }
        }
        public CellMarginsInfo ValueTextMargins
        {
            get
            {


                // Only Left is set, so value text has no right inset and can run to the cell's
                // right border.
                return new CellMarginsInfo { Left = 4 };

            }
        }
        public Brush SummaryCaptionBackground
        {
            get
            {


                return new SolidColorBrush(Color.FromArgb(255, 196, 235, 114));
            }
        }
        public Brush SummaryRowBackground
        {
            get
            {

                return new SolidColorBrush(Colors.PaleVioletRed);
            }
        }
        public Brush SummaryCaptionForeground
        {
            get
            {

                return ValueForegroundBrush;
            }
        }
        public GridFontInfo SummaryCaptionFont
        {
            get
            {

                return ValueFont;
            }
        }
        public Brush SummaryRowForeground
        {
            get
            {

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

                return HeaderBackgroundBrush;
            }
        }
        public Brush RowHeaderForeground
        {
            get
            {

                return new SolidColorBrush(Colors.Black);
            }
        }


        public Brush CurrentCellBorderBrush
        {
            get
            {

                return new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// The current-cell outline is 0.2 thick, thinner than the 0.3 right border of value cells.
        /// </summary>
        public double CurrentCellBorderWidth
        {
            get
            {

                return 0.2;
            }
        }

        public Brush HighlightSelectionBackground
        {
            get
            {

                return new SolidColorBrush(Colors.DarkGray);
            }
        }
        public Brush HighlightSelectionForeground
        {
            get
            {

                return InBuiltBlackBrush;
            }
        }

        /// <summary>
        /// All seven stops are opaque white, so the popup background renders as plain white
        /// whatever the offsets and geometry. The gradient only becomes visible if the stop colours
        /// differ.
        /// </summary>
        public Brush ColumnOptionsPopupBackground
        {
            get
            {


                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0.610443115234375));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0.7698894739151001));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0.8766582608222961));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0.9597392678260803));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.5, 0.028);
                tempBrush.EndPoint = new Point(0.5, 0.985);
                return tempBrush;
            }
        }
        public Brush ColumnOptionsPopupForeground
        {
            get
            {

                var forgroundColor = System.Windows.Media.Color.FromArgb(255, 69, 70, 71);
                var foregroundBrush = new SolidColorBrush(forgroundColor);
                return foregroundBrush;
            }
        }


        public Brush ColumnOptionsButtonBackground
        {
            get
            {

                Brush brush = new SolidColorBrush(Colors.White);
                return brush;
            }
        }
        public Brush ColumnOptionsCloseButtonBrush
        {
            get
            {

                var color = Color.FromArgb(255, 0, 0, 25);
                var closeButtonBorderBrush = new SolidColorBrush(color);
                return closeButtonBorderBrush;
            }
        }
        /// <summary>
        /// 0xc0 is 192 in decimal, so red, green and blue are all 192 at full opacity.
        /// </summary>
        public Brush ColumnOptionsButtonBorderBrush
        {
            get
            {

                var borderBrushColor = System.Windows.Media.Color.FromArgb(255, 0xc0, 0xc0, 0xc0);
                var borderBrush = new SolidColorBrush(borderBrushColor);
                return borderBrush;
            }
        }
        public Brush FilterButtonInnerBrush
        {
            get
            {

                var filterButtonInnerBrushColor = Color.FromArgb(255, 142, 174, 214);
                var filterButtonBrush = new SolidColorBrush(filterButtonInnerBrushColor);
                return filterButtonBrush;
            }
        }
        /// <summary>
        /// Same colour (44,81,126) as FilterButtonHoverOuterBrush, so on hover only the inner
        /// colour changes, from (142,174,214) to (127,151,195).
        /// </summary>
        public Brush FilterButtonOuterBrush
        {
            get
            {

                var filterButtonOuterBrushColor = System.Windows.Media.Color.FromArgb(255, 44, 81, 126);
                var filterButtonBrush = new SolidColorBrush(filterButtonOuterBrushColor);
                return filterButtonBrush;
            }
        }
        public Brush FilterButtonHoverInnerBrush
        {
            get
            {

                var filterButtonInnerBrushColor = System.Windows.Media.Color.FromArgb(255, 127, 151, 195);
                var filterButtonBrush = new SolidColorBrush(filterButtonInnerBrushColor);
                return filterButtonBrush;
            }
        }
        public Brush FilterButtonHoverOuterBrush
        {
            get
            {

                var filterButtonOuterBrushColor = System.Windows.Media.Color.FromArgb(255, 44, 81, 126);
                var filterButtonBrush = new SolidColorBrush(filterButtonOuterBrushColor);
                return filterButtonBrush;
            }
        }
        /// <summary>
        /// Returns WPF's static Brushes.Gray, which is frozen and shared by all callers.
        /// </summary>
        public Brush FilterButtonAppliedBrush
        {
            get
            {

                return Brushes.Gray;
            }
        }
        /// <summary>
        /// Both stops have alpha 0, so the button background is transparent. The start y of
        /// 3.01722e-005 is about 0.00003, so the gradient spans almost exactly the full height,
        /// which has no visible effect while the stops stay transparent.
        /// </summary>
        public Brush PlusMinusButtonBackground
        {
            get
            {

                var tempBrush = new LinearGradientBrush();
                var tempGradientStopCollection = new GradientStopCollection();
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 0));
                tempGradientStopCollection.Add(new GradientStop(Color.FromArgb(0, 0, 0, 0), 1));
                tempBrush.GradientStops = tempGradientStopCollection;
                tempBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
                tempBrush.StartPoint = new Point(0.569377, 3.01722e-005);
                tempBrush.EndPoint = new Point(0.569377, 1.00003);
                return tempBrush;
            }
        }
        /// <summary>
        /// Same colour (142,174,214) as FilterButtonInnerBrush, but built separately, so changing
        /// one does not change the other.
        /// </summary>
        public Brush PlusMinusButtonForeground
        {
            get
            {

                return new SolidColorBrush(Color.FromArgb(255, 142, 174, 214));
            }
        }
        /// <summary>
        /// A transparent, non-null brush, so the border draws nothing.
        /// </summary>
        public Brush PlusMinusButtonBorderBrush
        {
            get
            {

                return new SolidColorBrush(Colors.Transparent);
            }
        }

        /// <summary>
        /// Top and left edges only, with the same pen values as HeaderCellBorders (white, alpha
        /// 100, thickness 0.3); right and bottom are left unset.
        /// </summary>
        public CellBordersInfo TopLeftCellHeaderCellBorder
        {
            get
            {


                CellBordersInfo border = new CellBordersInfo();

                border.Top = new Pen { Brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255)), Thickness = 0.3 };
                border.Left = new Pen { Brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255)), Thickness = 0.3 };
                return border;
            }
        }

        /// <summary>
        /// Only the top edge is set, with the same pen values as the other header borders.
        /// </summary>
        public CellBordersInfo NestedHeaderCellBorder
        {
            get
            {

                CellBordersInfo border = new CellBordersInfo();

                border.Top = new Pen { Brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255)), Thickness = 0.3 };
                return border;
            }
        }


        /// <summary>
        /// First and last header columns get only a left line here and only a right line below,
        /// both in white at alpha 100 and thickness 0.3.
        /// </summary>
        public CellBordersInfo FirstHeaderColumnBorder
        {
            get
            {

                CellBordersInfo border = new CellBordersInfo();

                border.Left = new Pen { Brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255)), Thickness = 0.3 };
                return border;
            }
        }

        public CellBordersInfo LastHeaderColumnBorder
        {
            get
            {


                CellBordersInfo border = new CellBordersInfo();

                border.Right = new Pen { Brush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 255)), Thickness = 0.3 };
                return border;
            }
        }

        /// <summary>
        /// Reuses FilterButtonInnerBrush, so the drag-and-drop indicator changes whenever the
        /// filter button's inner colour does.
        /// </summary>
        public Brush DragDropIndicatorBrush
        {
            get
            {

                return FilterButtonInnerBrush;
            }
        }

        public Brush HoveringRecordCellBackground
        {
            get
            {

                return new SolidColorBrush(Colors.Chocolate);
            }
        }

        public Brush HoveringGroupCaptionCellBackground
        {
            get
            {

                return new SolidColorBrush(Colors.Yellow);
            }
        }

        public Brush GroupCaptionSelectionBackground
        {
            get
            {

                return System.Windows.Media.Brushes.BlanchedAlmond;
            }
        }
        public Brush GroupCaptionSelectionForeground
        {
            get
            {

                return System.Windows.Media.Brushes.Green;
            }
        }

        /// <summary>
        /// Static WPF brushes are shared and frozen, so both current-cell selection colours return
        /// the same instances on every read.
        /// </summary>
        public Brush CurrentCellSelectionBackground
        {
            get
            {

                return System.Windows.Media.Brushes.Yellow;
            }
        }

        public Brush CurrentCellSelectionForeground
        {
            get
            {

                return System.Windows.Media.Brushes.Brown;
            }
        }

        /// <summary>
        /// SystemColors.WindowFrameBrush follows the Windows system colour setting, so the outer
        /// grid border changes with the user's system theme, unlike every other colour in this
        /// class.
        /// </summary>
        public Brush GridBorderBrush
        {
            get
            {

                return System.Windows.SystemColors.WindowFrameBrush;
            }
        }

        /// <summary>
        /// A uniform thickness of 1 on all four sides of the grid border.
        /// </summary>
        public Thickness GridBorderThickness
        {
            get
            {

                return new Thickness(1);
            }
        }
    }
}
