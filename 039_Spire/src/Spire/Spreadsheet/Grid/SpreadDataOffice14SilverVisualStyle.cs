/*
 * Supplies fixed brushes, pens, fonts, margins and thicknesses that a spreadsheet grid reads to
 * paint its headers, value cells, group and summary rows, plus-minus buttons, filter and
 * column-option controls, and selection states. Every member is a read-only property whose getter
 * builds its value from hard-coded ARGB hex literals parsed through WpfHelper.ConvertFromString,
 * and most getters construct a new object on each read. Only RowBackground and
 * AlternateRowBackground keep state: each lazily creates one brush in a private field and returns
 * that same instance afterwards. Many properties call other getters here, so changing one of them
 * can change several visual states at once.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Holds no configuration: every value is decided inside the getters, so the style can only be
    /// altered by editing them. Because the two cached row brushes are its only state, reading the
    /// same property twice gives results equal in value.
    /// </summary>
    internal class SpreadDataOffice14SilverVisualStyle : ISpreadDataVisualStyle, ISpreadDataNestedVisualStyle
    {
        /// <summary>
        /// Filled by RowBackground on its first read and never reset, so every later read returns
        /// this same brush object; a caller that mutates it changes the background every later
        /// caller sees.
        /// </summary>
        private Brush _rowBackground;
        /// <summary>
        /// Counterpart of _rowBackground for AlternateRowBackground; it is a separate instance even
        /// though both come from the same literal, so mutating one leaves the other unchanged.
        /// </summary>
        private Brush _alternateRowBackground;

        /// <summary>
        /// Creates a new solid brush on every read instead of reusing the predefined Brushes.Black.
        /// CurrentCellBorderBrush, ColumnOptionsPopupForeground and ColumnOptionsCloseButtonBrush
        /// return this getter, so each of them hands out a distinct, unfrozen instance the caller
        /// may modify.
        /// </summary>
        public System.Windows.Media.Brush InBuiltBlackBrush
        {
            get
            {
                return new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }
        /// <summary>
        /// Returns the predefined transparent brush, so hovering a group caption shows whatever
        /// lies beneath it; predefined Brushes members are frozen and shared, so they cannot be
        /// modified.
        /// </summary>
        public System.Windows.Media.Brush HoveringGroupCaptionCellBackground
        {
            get
            {
                return Brushes.Transparent;
            }
        }
        
        /// <summary>
        /// The three expanded-state members forward to the normal plus-minus getters, so an
        /// expanded button looks the same as a collapsed one; changing PlusMinusButtonBackground,
        /// BorderBrush or Foreground changes both states.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusExpandedButtonBackground
        {
            get
            {
                return PlusMinusButtonBackground;
            }
        }
        
        public System.Windows.Media.Brush PlusMinusExpandedButtonBorderBrush
        {
            get
            {
                return PlusMinusButtonBorderBrush;
            }
        }
        
        public System.Windows.Media.Brush PlusMinusExpandedButtonForeground
        {
            get
            {
                return PlusMinusButtonForeground;
            }
        }
        
        /// <summary>
        /// Hover fill for the plus-minus button; FilterButtonHoverInnerBrush uses the same literal,
        /// so the two hover states match only while both literals agree.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusHoverButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFDFEAF1"));
            }
        }
        
        /// <summary>
        /// Reads PlusMinusHoverButtonBackground, so the hover border has the same colour as the
        /// hover fill and shows no separate outline. Each read still produces its own brush object.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusHoverButtonBorderBrush
        {
            get
            {
                return PlusMinusHoverButtonBackground;
            }
        }
        
        /// <summary>
        /// Uses the same literal as PlusMinusButtonForeground and RowHeaderForeground, so hovering
        /// does not change the glyph colour.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusHoverButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF595959"));
            }
        }

        /// <summary>
        /// Selected-caption fill. The border brush below shares its literal with
        /// ColumnOptionsButtonBorderBrush and FilterButtonHoverOuterBrush, and the foreground
        /// matches the other plus-minus foregrounds, so selection leaves the glyph colour
        /// unchanged.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusCaptionSelectedButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFEBF6FE"));
            }
        }

        public System.Windows.Media.Brush PlusMinusCaptionSelectedButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFABD2E6"));
            }
        }

        public System.Windows.Media.Brush PlusMinusCaptionSelectedButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF595959"));
            }
        }

        /// <summary>
        /// Vertical gradient for the header-options hover state. The alpha byte rises from 05 at
        /// the first stop to D4 at the last, so the fill fades in from almost transparent toward
        /// the bottom.
        /// </summary>
        public System.Windows.Media.Brush HeaderOptionsHoverBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush1 = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection1 = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection1.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#05DEF6FF"), 0.002));
                gradientStopCollection1.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#D4DEF6FF"), 1.0));
                linearGradientBrush1.GradientStops = gradientStopCollection1;
                // Points are fractions of the painted area under the default relative mapping.
                // StartPoint y is 0.101, so the top tenth is padded with the first stop's colour,
                // and the stop at offset 0.002 lands at about y = 0.101 + 0.002 × 0.899 ≈ 0.103.
                linearGradientBrush1.StartPoint = new System.Windows.Point(0.5, 0.101);
                linearGradientBrush1.EndPoint = new System.Windows.Point(0.5, 1);
                return linearGradientBrush1;
            }
        }

        /// <summary>
        /// Both stops use one colour, so despite the gradient type and its slanted axis the checked
        /// background renders flat. FilterButtonOuterBrush and GridBorderBrush use the same
        /// literal.
        /// </summary>
        public System.Windows.Media.Brush HeaderOptionsCheckedBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush1 = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection1 = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection1.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFF7DD5C"), 0.0));
                gradientStopCollection1.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFF7DD5C"), 1.0));
                linearGradientBrush1.GradientStops = gradientStopCollection1;
                linearGradientBrush1.StartPoint = new System.Windows.Point(0.814, 0.101);
                linearGradientBrush1.EndPoint = new System.Windows.Point(0.794, 0.813);
                return linearGradientBrush1;
            }
        }

        /// <summary>
        /// Shares its literal with SortWidgetBrush and with every header border pen in this class,
        /// so the header outline colour is repeated in many places and must be edited in each one.
        /// </summary>
        public System.Windows.Media.Brush HeaderOptionsBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4"));
            }
        }
        
        /// <summary>
        /// Builds the brush on its first read and caches it in _rowBackground. Unlike most getters
        /// here, repeated reads return the same object, so a mutation is seen by every caller that
        /// holds it.
        /// </summary>
        public System.Windows.Media.Brush RowBackground
        {
            get
            {
                // The field is never set back to null, so on a single thread the brush is created
                // at most once per instance.
                if (_rowBackground == null)
                    _rowBackground = new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFFFFFFF"));
                return _rowBackground;
            }
        }
        
        /// <summary>
        /// Cached separately in _alternateRowBackground. It uses the same literal as RowBackground,
        /// so alternating rows are painted identically until one of the two literals is changed.
        /// </summary>
        public System.Windows.Media.Brush AlternateRowBackground
        {
            get
            {
                if (_alternateRowBackground == null)
                    _alternateRowBackground = new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFFFFFFF"));
                return _alternateRowBackground;
            }
        }
        
        /// <summary>
        /// Inner header border colour, returned as a new brush on each read; its width comes
        /// separately from HeaderInnerBorderThickness.
        /// </summary>
        public System.Windows.Media.Brush HeaderInnerBorder
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF9FC1D2"));
            }
        }
        
        /// <summary>
        /// Gives header cells top, bottom and right pens, each 0.3 wide with its own brush. The
        /// left side stays unset; FirstHeaderColumnBorder is the member that sets only that side.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo HeaderCellBorders
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo1 = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo1.Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.3);
                bordersInfo1.Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.3);
                bordersInfo1.Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.3);
                return bordersInfo1;
            }
        }
        
        /// <summary>
        /// The single-argument Thickness constructor applies 0.5 to all four sides.
        /// </summary>
        public System.Windows.Thickness HeaderInnerBorderThickness
        {
            get
            {
                return new System.Windows.Thickness(0.5);
            }
        }
        
        /// <summary>
        /// Both stops share one colour, so this renders flat. SummaryCaptionBackground,
        /// GroupAreaBackgroundBrush and ColumnOptionsPopupBackground reuse the literal, and
        /// RowHeaderBackground returns this getter directly.
        /// </summary>
        public System.Windows.Media.Brush HeaderBackgroundBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD7E6F6"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD7E6F6"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                // Start and end share x, so the axis is vertical and runs from about 11% to 91% of
                // the height; with identical stops the position has no visible effect.
                linearGradientBrush.StartPoint = new System.Windows.Point(0.0320000015199184, 0.111000001430511);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.0320000015199184, 0.912000000476837);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Header text colour. HeaderHoverForegroundBrush returns this getter, and
        /// ValueForegroundBrush, GroupAreaForegroundBrush and SummaryCaptionForeground parse the
        /// same literal through the Brush overload of ConvertFromString.
        /// </summary>
        public System.Windows.Media.Brush HeaderForegroundBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF4294C6"));
            }
        }
        
        /// <summary>
        /// Hover overlay for headers. The axis runs from near the bottom (y 0.987) to near the top
        /// (y 0.014), so offset 0 sits at the bottom. Alpha stays at 0A up to offset 0.881 and
        /// rises to 19 at 1.0, which gives a slightly stronger band along the top edge.
        /// </summary>
        public System.Windows.Media.Brush HeaderHoverBackgroundBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#0A000000"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#0A000000"), 0.881));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#19000000"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.779, 0.987);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.781, 0.014);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Forwards to HeaderForegroundBrush, so hovering never changes the header text colour.
        /// </summary>
        public System.Windows.Media.Brush HeaderHoverForegroundBrush
        {
            get
            {
                return HeaderForegroundBrush;
            }
        }
        
        public System.Windows.Media.Brush SortWidgetBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4"));
            }
        }
        
        /// <summary>
        /// Forwards to InBuiltBlackBrush, so each read yields a new black brush; the width to draw
        /// it with comes from CurrentCellBorderWidth.
        /// </summary>
        public System.Windows.Media.Brush CurrentCellBorderBrush
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }
        
        /// <summary>
        /// Fixed at 0.2, thinner than the 0.25 value-cell pens and equal to the 0.2 header-edge
        /// pens.
        /// </summary>
        public double CurrentCellBorderWidth
        {
            get
            {
                return 0.2;
            }
        }
        
        /// <summary>
        /// Builds a new GridFontInfo on each read, so a caller can change the copy it receives
        /// without affecting later reads. SummaryRowFont returns this getter.
        /// </summary>
        public GridFontInfo ValueFont
        {
            get
            {
                GridFontInfo gridFontInfo1 = new GridFontInfo();
                gridFontInfo1.FontFamily = new System.Windows.Media.FontFamily("Calibri");
                gridFontInfo1.FontSize = 12;
                // FontStretch, FontStyle and FontWeight receive their default struct values
                // instead of named constants, and TextDecorations is cleared explicitly.
                gridFontInfo1.FontStretch = new System.Windows.FontStretch();
                gridFontInfo1.FontStyle = new System.Windows.FontStyle();
                gridFontInfo1.FontWeight = new System.Windows.FontWeight();
                gridFontInfo1.TextDecorations = null;
                gridFontInfo1.Orientation = Orientation.Horizontal;
                return gridFontInfo1;
            }
        }
        
        /// <summary>
        /// Top-to-bottom fade of one base colour: alpha is 05 at offset 0.213, 7A at 0.622 and F2
        /// at 0.975. Under the default pad spread, the area above 0.213 keeps the first stop and
        /// the area below 0.975 keeps the last. HighlightSelectionBackground builds an identical
        /// brush.
        /// </summary>
        public System.Windows.Media.Brush HoveringRecordCellBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#05D2E5EE"), 0.213));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#7AD2E5EE"), 0.622));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#F2D2E5EE"), 0.975));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 1);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Two stops of one base colour, alpha 66 at offset 0.4 and F2 at offset 0.032, on a
        /// top-to-bottom axis; each read returns a fresh, unfrozen gradient.
        /// </summary>
        public System.Windows.Media.Brush HighlightBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#66B2D7EE"), 0.4));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#F2B2D7EE"), 0.032));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 1);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Matches HoveringRecordCellBackground stop for stop, so selection highlighting and record
        /// hover look the same. The two are built separately, so editing one leaves the other
        /// unchanged.
        /// </summary>
        public System.Windows.Media.Brush HighlightSelectionBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#05D2E5EE"), 0.213));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#7AD2E5EE"), 0.622));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#F2D2E5EE"), 0.975));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 1);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Passes the XAML null markup text to ConvertFromString, so what comes back depends
        /// entirely on how WpfHelper handles that string.
        /// </summary>
        public System.Windows.Media.Brush HighlightSelectionForeground
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("{x:Null}");
            }
        }
        
        /// <summary>
        /// Unlike the SolidColorBrush getters, this parses a Brush directly through the Brush
        /// overload of ConvertFromString. The resulting type, and whether the object is shared
        /// across calls, depend on WpfHelper.
        /// </summary>
        public System.Windows.Media.Brush GroupAreaBackgroundBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("#FFD7E6F6");
            }
        }
        
        public System.Windows.Media.Brush GroupAreaForegroundBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("#FF4294C6");
            }
        }
        
        /// <summary>
        /// Differs from ValueFont in its family and in not assigning FontWeight, which leaves that
        /// property as GridFontInfo initialises it. GroupHeaderFont returns this getter.
        /// </summary>
        public GridFontInfo HeaderFont
        {
            get
            {
                GridFontInfo gridFontInfo = new GridFontInfo();
                gridFontInfo.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                gridFontInfo.FontSize = 12;
                gridFontInfo.FontStretch = new System.Windows.FontStretch();
                gridFontInfo.FontStyle = new System.Windows.FontStyle();
                gridFontInfo.TextDecorations = null;
                gridFontInfo.Orientation = Orientation.Horizontal;
                return gridFontInfo;
            }
        }
        
        /// <summary>
        /// Each of the four sides gets its own 0.25 pen of the same colour, so value cells are
        /// outlined on every side.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo ValueCellBorders
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo.Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD2E5EE")), 0.25);
                bordersInfo.Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD2E5EE")), 0.25);
                bordersInfo.Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD2E5EE")), 0.25);
                bordersInfo.Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD2E5EE")), 0.25);
                return bordersInfo;
            }
        }
        
        public System.Windows.Media.Brush ValueForegroundBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("#FF4294C6");
            }
        }
        
        /// <summary>
        /// Forwards to HeaderFont, so group headers share the header typeface and size, and each
        /// read is a new GridFontInfo.
        /// </summary>
        public GridFontInfo GroupHeaderFont
        {
            get
            {
                return HeaderFont;
            }
        }
        
        /// <summary>
        /// Same shape as ValueCellBorders, with four 0.25 pens, but uses a different literal for
        /// group rows.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo GroupCellBorders
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo.Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFA1CEE0")), 0.25);
                bordersInfo.Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFA1CEE0")), 0.25);
                bordersInfo.Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFA1CEE0")), 0.25);
                bordersInfo.Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFA1CEE0")), 0.25);
                return bordersInfo;
            }
        }
        
        /// <summary>
        /// A predefined shared brush rather than a new one. Because it is frozen, modifying it
        /// throws, unlike the brushes constructed elsewhere in this class.
        /// </summary>
        public System.Windows.Media.Brush ValueBackgroundBrush
        {
            get
            {
                return Brushes.White;
            }
        }
        
        /// <summary>
        /// Header text gets 4 units of padding on the left and right; any side the initializer does
        /// not set keeps CellMarginsInfo's default.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellMarginsInfo HeaderTextMargins
        {
            get
            {
                return new CellMarginsInfo() { Left = 4,Right=4 };
            }
        }
        
        /// <summary>
        /// Only Left is set, unlike HeaderTextMargins, which also pads the right.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellMarginsInfo ValueTextMargins
        {
            get
            {
                return new Spire.Spreadsheet.Cells.CellMarginsInfo() { Left = 4};
            }
        }
        
        /// <summary>
        /// Summary captions use the header background literal, so they match header cells; the
        /// summary row below uses a different literal.
        /// </summary>
        public System.Windows.Media.Brush SummaryCaptionBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD7E6F6"));
            }
        }
        
        public System.Windows.Media.Brush SummaryRowBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD9E7F5"));
            }
        }
        
        public System.Windows.Media.Brush SummaryCaptionForeground
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("#FF4294C6");
            }
        }
        
        /// <summary>
        /// Set field for field like HeaderFont but built separately, so editing HeaderFont does not
        /// change summary captions.
        /// </summary>
        public GridFontInfo SummaryCaptionFont
        {
            get
            {
                GridFontInfo gridFontInfo = new GridFontInfo();
                gridFontInfo.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
                gridFontInfo.FontSize = 12;
                gridFontInfo.FontStretch = new System.Windows.FontStretch();
                gridFontInfo.FontStyle = new System.Windows.FontStyle();
                gridFontInfo.TextDecorations = null;
                gridFontInfo.Orientation = Orientation.Horizontal;
                return gridFontInfo;
            }
        }
        
        /// <summary>
        /// This literal is used nowhere else in the class.
        /// </summary>
        public System.Windows.Media.Brush SummaryRowForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF424AA2"));
            }
        }
        
        /// <summary>
        /// Forwards to ValueFont, so summary rows use the value-cell font.
        /// </summary>
        public GridFontInfo SummaryRowFont
        {
            get
            {
                return ValueFont;
            }
        }
        
        /// <summary>
        /// Forwards to HeaderBackgroundBrush, so row headers share the column header fill.
        /// </summary>
        public System.Windows.Media.Brush RowHeaderBackground
        {
            get
            {
                return HeaderBackgroundBrush;
            }
        }
        
        /// <summary>
        /// Shares its literal with the plus-minus foregrounds rather than with
        /// HeaderForegroundBrush, so row-header text is coloured differently from column-header
        /// text.
        /// </summary>
        public System.Windows.Media.Brush RowHeaderForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF595959"));
            }
        }
        
        /// <summary>
        /// Base plus-minus fill; the expanded-state getter returns this, so it also sets the
        /// expanded look.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusButtonBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFFFFFFF"));
            }
        }
        
        public System.Windows.Media.Brush PlusMinusButtonForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF595959"));
            }
        }
        
        /// <summary>
        /// Base plus-minus border, also returned for the expanded state; its literal appears only
        /// here.
        /// </summary>
        public System.Windows.Media.Brush PlusMinusButtonBorderBrush
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD3DBEE"));
            }
        }
        
        /// <summary>
        /// Renders flat, since both stops use the colour shared with the header background.
        /// </summary>
        public System.Windows.Media.Brush ColumnOptionsPopupBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD7E6F6"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFD7E6F6"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0.016);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 0.999);
                return linearGradientBrush;
            }
        }
        
        public System.Windows.Media.Brush ColumnOptionsPopupForeground
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }
        
        /// <summary>
        /// Identical stops make this flat as well. FilterButtonInnerBrush and
        /// FilterButtonHoverInnerBrush reuse the same start and end points with other colours.
        /// </summary>
        public System.Windows.Media.Brush ColumnOptionsButtonBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFE4EBF4"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFE4EBF4"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.168, 0.081);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.603, 0.712);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// One colour at both ends, so it draws as a flat outline; FilterButtonOuterBrush reuses
        /// its start and end points.
        /// </summary>
        public System.Windows.Media.Brush ColumnOptionsButtonBorderBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFABD2E6"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFABD2E6"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.388, 0.196);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.394, 0.762);
                return linearGradientBrush;
            }
        }
        
        public System.Windows.Media.Brush ColumnOptionsCloseButtonBrush
        {
            get
            {
                return InBuiltBlackBrush;
            }
        }
        
        /// <summary>
        /// Flat fill for the filter button interior. DragDropIndicatorBrush returns this getter, so
        /// the drag-drop indicator shares this colour.
        /// </summary>
        public System.Windows.Media.Brush FilterButtonInnerBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFF8F8F8"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFF8F8F8"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.168, 0.081);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.603, 0.712);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Uses the same literal as HeaderOptionsCheckedBackground and GridBorderBrush, so the
        /// outer filter ring matches the checked-options fill.
        /// </summary>
        public System.Windows.Media.Brush FilterButtonOuterBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFF7DD5C"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFF7DD5C"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.388, 0.196);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.394, 0.762);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Uses the plus-minus hover literal; only its geometry is shared with
        /// FilterButtonInnerBrush.
        /// </summary>
        public System.Windows.Media.Brush FilterButtonHoverInnerBrush
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFDFEAF1"), 0.0));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFDFEAF1"), 1.0));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.168, 0.081);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.603, 0.712);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// Unlike the other filter brushes, this is parsed as a Brush directly; its literal matches
        /// the selected caption border and the column-options border.
        /// </summary>
        public System.Windows.Media.Brush FilterButtonHoverOuterBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("#FFABD2E6");
            }
        }
        
        /// <summary>
        /// Returns the system brush for dark control surfaces instead of a fixed colour, so the
        /// applied-filter look follows the operating system's colour settings.
        /// </summary>
        public System.Windows.Media.Brush FilterButtonAppliedBrush
        {
            get
            {
                return System.Windows.SystemColors.ControlDarkBrush;
            }
        }
        
        /// <summary>
        /// The top-left corner cell is the only header border here with pens on all four sides,
        /// each 0.2 wide.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo TopLeftCellHeaderCellBorder
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo.Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                bordersInfo.Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                bordersInfo.Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                bordersInfo.Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                return bordersInfo;
            }
        }
        
        /// <summary>
        /// Same three sides as HeaderCellBorders, but with 0.2 pens instead of 0.3.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo NestedHeaderCellBorder
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo.Top = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                bordersInfo.Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                bordersInfo.Bottom = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                return bordersInfo;
            }
        }
        
        /// <summary>
        /// Sets only the left pen, which is the side HeaderCellBorders and NestedHeaderCellBorder
        /// leave unset.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo FirstHeaderColumnBorder
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo.Left = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                return bordersInfo;
            }
        }
        
        /// <summary>
        /// Sets only the right pen. HeaderCellBorders already has a right pen at 0.3, so this one
        /// is thinner at 0.2.
        /// </summary>
        public Spire.Spreadsheet.Cells.CellBordersInfo LastHeaderColumnBorder
        {
            get
            {
                Spire.Spreadsheet.Cells.CellBordersInfo bordersInfo = new Spire.Spreadsheet.Cells.CellBordersInfo();
                bordersInfo.Right = new Pen(new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF1A1EA4")), 0.2);
                return bordersInfo;
            }
        }
        
        /// <summary>
        /// Forwards to FilterButtonInnerBrush, creating a new gradient on each read.
        /// </summary>
        public System.Windows.Media.Brush DragDropIndicatorBrush
        {
            get
            {
                return FilterButtonInnerBrush;
            }
        }
        
        /// <summary>
        /// Selected group caption colours are plain solid brushes, and each literal is used only
        /// here.
        /// </summary>
        public System.Windows.Media.Brush GroupCaptionSelectionBackground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FFC9E0ED"));
            }
        }
        
        public System.Windows.Media.Brush GroupCaptionSelectionForeground
        {
            get
            {
                return new SolidColorBrush(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF176195"));
            }
        }
        
        /// <summary>
        /// Five stops on a top-to-bottom axis. #FF979797 fills offsets 0 to 0.02, changes to
        /// #FF2E7FBB over 0.02 to 0.025, and holds to 0.204. It then blends back to #FF979797 by
        /// 0.975. The duplicate stop at 0.98, plus padding, keeps that colour to the bottom edge.
        /// </summary>
        public System.Windows.Media.Brush CurrentCellSelectionBackground
        {
            get
            {
                System.Windows.Media.LinearGradientBrush linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF979797"), 0.02));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF2E7FBB"), 0.025));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF2E7FBB"), 0.204));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF979797"), 0.975));
                gradientStopCollection.Add(new GradientStop(WpfHelper.ConvertFromString<System.Windows.Media.Color>("#FF979797"), 0.98));
                linearGradientBrush.GradientStops = gradientStopCollection;
                linearGradientBrush.StartPoint = new System.Windows.Point(0.5, 0);
                linearGradientBrush.EndPoint = new System.Windows.Point(0.5, 1);
                return linearGradientBrush;
            }
        }
        
        /// <summary>
        /// A predefined frozen white brush, the same shared object ValueBackgroundBrush returns.
        /// </summary>
        public System.Windows.Media.Brush CurrentCellSelectionForeground
        {
            get
            {
                return Brushes.White;
            }
        }
        
        /// <summary>
        /// The grid outline uses the checked-options literal and is parsed through the Brush
        /// overload, like the other direct conversions.
        /// </summary>
        public System.Windows.Media.Brush GridBorderBrush
        {
            get
            {
                return WpfHelper.ConvertFromString<System.Windows.Media.Brush>("#FFF7DD5C");
            }
        }
        
        /// <summary>
        /// A uniform 1 on every side, larger than every pen width and other thickness in this
        /// class.
        /// </summary>
        public System.Windows.Thickness GridBorderThickness
        {
            get
            {
                return new System.Windows.Thickness(1);
            }
        }
    }
}
