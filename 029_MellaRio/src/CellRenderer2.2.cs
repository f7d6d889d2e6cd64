/*
 * Works out the size and position of a chart legend and draws its entries, each a key (square
 * swatch, bar, line and/or marker) followed by its text. There are two families of methods. The
 * per-point family (ComputeLayoutSize, PlaceLegendBoxRef, DrawAxisLabels, DrawDataLabels) builds
 * one entry per data point of a single series, labelled from the chart's category values or
 * labels. The per-item family (ComputeChartSize, PlaceLegendBox, DrawLegendEntries) builds entries
 * from the legend's secondary item list. In both, the sizing and placing step writes the layout's
 * Frame and shrinks the caller's plot rectangle by ref; the draw methods then read the layout's
 * Bounds after ChartPainter.PrepareLayout. ComputeChartSize also stores a flag through
 * legend.IsVisible(bool), which DrawLegendEntries later passes to GetVisibleItems, so the sizing
 * call has to come before the draw. The static Margin and LineHeightRatio fields are shared by all
 * methods and set in the static constructor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct CellRenderer2
{
    /// <summary>
    /// Pixel inset used by the per-point methods around the legend content, and subtracted once
    /// from the width available for columns. Set to 4 in the static constructor.
    /// </summary>
    internal static int Margin;
    /// <summary>
    /// Fraction of the text or key height used for key widths and default marker sizes (0.4). For
    /// example, a 15-pixel-high label gives a 6-pixel key width or marker.
    /// </summary>
    internal static float LineHeightRatio;
    internal static float DefaultPadding;

    /// <summary>
    /// Measures every series name in the legend font and keeps the largest width and the largest
    /// height independently, so the result can pair one name's width with another name's height. An
    /// empty series collection gives 0 x 0, which MeasureAxisSize treats as "no names".
    /// </summary>
    private static SizeF MeasureSeriesNameSize(Canvas context, ResultSet legend)
    {
        SeriesCollection series = legend.GetLayout().GetChart().GetPictures();
        SizeF result = new SizeF(0f, 0f);
        for (int index = 0; index < series.Count; index++)
        {
            DataSeries3 item = series.GetSeries(index);
            SizeF size = context.MeasureString(item.GetName(), legend.GetLayout().GetFont());
            if (result.Width < size.Width)
            {
                result.Width = size.Width;
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// True when the collection as a whole is line style, or when at least one series has a visible
    /// line and is neither drawn with a square swatch key nor area style. The result decides
    /// whether keys are widened to hold a line segment.
    /// </summary>
    private static bool HasLineSeries(SeriesCollection series)
    {
        if (series.IsLineStyle())
        {
            return true;
        }
        for (int index = 0; index < series.Count; index++)
        {
            DataSeries3 item = series.GetSeries(index);
            if (!item.GetLine().IsVisible())
            {
                continue;
            }
            // Swatch-key series draw a filled square even when their line is visible, so their
            // line does not count as a line key.
            if (UsesSwatchKey(item.GetChartType()))
            {
                continue;
            }
            if (item.IsAreaStyle())
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Size of one key box for the series legend. When at least one name has width, the height is
    /// the tallest name and the width is height * LineHeightRatio. Line keys use 1.5 * height
    /// instead, so a 15-pixel name gives 6 x 15 without line keys and 22.5 x 15 with them.
    /// </summary>
    internal static SizeF MeasureAxisSize(Canvas context, ResultSet legend)
    {
        SizeF nameSize = MeasureSeriesNameSize(context, legend);
        bool lineKeys = HasLineSeries(legend.GetLayout().GetChart().GetPictures());
        if (nameSize.Width != 0f)
        {
            float width = nameSize.Height * LineHeightRatio;
            float height = nameSize.Height;
            if (lineKeys)
            {
                width = 3f * height / 2f;
            }
            return new SizeF(width, height);
        }
        // No measurable names, including an empty collection: the key falls back to the legend's
        // own label and height measurements, with a fixed width of 28 when line keys are present.
        if (!lineKeys)
        {
            return new SizeF((float)legend.MeasureLabel(), (float)legend.MeasureHeight());
        }
        return new SizeF(28f, (float)legend.MeasureHeight());
    }

    /// <summary>
    /// Centres the legend frame inside area along the direction the legend runs: horizontally for
    /// Top/Bottom, vertically for Left/Right. It only moves the frame when the area is larger than
    /// the frame, and other positions are left untouched. For example, area X = 10 and width 300
    /// with a frame width of 200 gives X = 10 + 50 = 60, and integer division drops odd half
    /// pixels.
    /// </summary>
    internal static void CenterContent(ResultSet legend, Rectangle area)
    {
        Size size = legend.GetLayout().Frame.Size;
        int height = area.Height;
        int width = area.Width;
        switch (legend.State())
        {
            case Alignment2.Bottom:
            case Alignment2.Top:
                if (width > size.Width)
                {
                    legend.GetLayout().Frame.X = area.X + (width - size.Width) / 2;
                }
                break;
            case Alignment2.Left:
            case Alignment2.Right:
                if (height > size.Height)
                {
                    legend.GetLayout().Frame.Y = area.Y + (height - size.Height) / 2;
                }
                break;
        }
    }

    /// <summary>
    /// Decides whether a chart type draws its legend key as a filled and outlined square. The
    /// thirteen listed kinds return false, and every other kind, including any not named here,
    /// returns true. DrawBarBody and DrawDataPoint take the swatch branch on true and return before
    /// any line or marker is drawn.
    /// </summary>
    private static bool UsesSwatchKey(TokenKind5 type)
    {
        switch (type)
        {
            case TokenKind5.MajorGridLines:
            case TokenKind5.TickLabelPos:
            case TokenKind5.TickLabelSpacing:
            case TokenKind5.MinorGridLines:
            case TokenKind5.TickLabels:
            case TokenKind5.MajorTickMark:
            case TokenKind5.OverLapping:
            case TokenKind5.MaxValue:
            case TokenKind5.MinValue:
            case TokenKind5.SubDates:
            case TokenKind5.Scaling:
            case TokenKind5.ShowHiddenCells:
            case TokenKind5.Background:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Marks the eight kinds whose legend key gets a marker centred on the key. Callers consult it
    /// only after the swatch branch has been skipped, and Background is the one kind that draws
    /// both a line (in DrawBarBody) and a marker.
    /// </summary>
    internal static bool IsOperatorToken(TokenKind5 type)
    {
        switch (type)
        {
            case TokenKind5.TickLabelPos:
            case TokenKind5.TickLabelSpacing:
            case TokenKind5.MinorGridLines:
            case TokenKind5.OverLapping:
            case TokenKind5.MaxValue:
            case TokenKind5.SubDates:
            case TokenKind5.Point:
            case TokenKind5.Background:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Draws the key for a whole series inside bounds. Swatch types get a square whose side equals
    /// bounds.Width, centred vertically. Other types get a horizontal line through the middle when
    /// the series line is visible, then a marker for operator kinds. The computed marker size is
    /// written back to the series' marker through SetSize, so any later call sees that stored size
    /// as non-zero and takes the size-based branch.
    /// </summary>
    internal static void DrawBarBody(Canvas context, RectangleF bounds, DataSeries3 series)
    {
        TokenKind5 type = series.GetChartType();
        if (UsesSwatchKey(type))
        {
            float side = bounds.Width;
            // The square's top is the vertical middle minus half the side. For bounds 20 x 10 this
            // gives a 20 x 20 square starting 5 pixels above bounds.Y.
            RectangleF swatch = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory2.PaintRectangle(context, swatch, series.GetFill());
            LineStyleRenderer.DrawRectangle(context, swatch, series.GetLine());
            return;
        }
        if (series.GetLine().IsVisible())
        {
            LineStyleRenderer.DrawLineXY(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.GetLine());
        }
        if (!IsOperatorToken(type))
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // A marker with a size keeps it while the border weight, scaled by 72 / dpi and truncated,
        // is at most bounds.Height * LineHeightRatio. For example, weight 3 at 96 dpi gives
        // (int)(216 / 96) = 2, which is at most 6 for a 15-pixel key, so the marker's own size is
        // kept.
        if (series.GetMarker().GetSize() != 0)
        {
            int weight = (int)(series.GetBorder().GetWeight() * 72 / context.GetDpi());
            if (weight <= bounds.Height * LineHeightRatio)
            {
                markerSize = series.GetMarker().GetSize();
            }
            else
            {
                // A heavier border grows the marker: scale = weight / default line weight, capped
                // at 1, so the size is at most twice height * ratio. It is then converted by dpi /
                // 72 and rounded half up. For example, height 10 with a capped scale of 1 gives 8,
                // and 8 * 96 / 72 + 0.5 = 11.17, which truncates to 11.
                float scale = weight / series.GetChart().GetDrawing().GetDefaultLineWeight();
                if (scale > 1f)
                {
                    scale = 1f;
                }
                markerSize = bounds.Height * LineHeightRatio * (1f + scale);
                markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
            }
        }
        else
        {
            // A zero marker size means no explicit size, so the marker is sized from the key
            // height alone, for example 15 * 0.4 = 6.
            markerSize = bounds.Height * LineHeightRatio;
        }
        series.GetMarker().SetSize((int)markerSize);
        DrawMarker(context, centerX, centerY, series.GetMarker(), (float)series.GetMarker().GetSize(), true);
    }

    /// <summary>
    /// Picks a default marker shape for a series position. Index -1 always gives Square, and a
    /// Background series always gives Circle. Any other index cycles through nine shapes: index % 9
    /// + 2 selects a case, so index 0 gives Diamond and index 10 gives 1 + 2 = 3, Square. A
    /// negative index other than -1 keeps its sign under % (for example -5 gives -3) and falls
    /// through to None.
    /// </summary>
    internal static LabelKind GetMarkerKind(DataSeries3 series, int index)
    {
        if (index == -1)
        {
            return LabelKind.Square;
        }
        if (series.GetChartType() == TokenKind5.Background)
        {
            return LabelKind.Circle;
        }
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return LabelKind.Diamond;
            case 3:
                return LabelKind.Square;
            case 4:
                return LabelKind.Triangle;
            case 5:
                return LabelKind.Cross;
            case 6:
                return LabelKind.Star;
            case 7:
                return LabelKind.Circle;
            case 8:
                return LabelKind.Plus;
            case 9:
                return LabelKind.Dash;
            case 10:
                return LabelKind.LongDash;
        }
        return LabelKind.None;
    }

    /// <summary>
    /// Draws one marker centred on (x, y), nominally size pixels across, filled with the marker's
    /// fill colour and outlined with its border colour. A None style draws nothing. Most shapes
    /// first reduce size by 1 or 2 pixels. The brushes and pen are created per call and disposed by
    /// the using blocks.
    /// </summary>
    internal static void DrawMarker(Canvas context, float x, float y, LineStyleSource marker, float size, bool bold)
    {
        if (marker.GetStyle() == LabelKind.None)
        {
            return;
        }
        float width;
        float height;
        using (Brush fill = new SolidBrush(marker.GetFill().GetColor()))
        using (Pen pen = new Pen(marker.GetBorder().GetColor()))
        using (Brush lineBrush = new SolidBrush(marker.GetBorder().GetColor()))
        {
            switch (marker.GetStyle())
            {
                case LabelKind.Diamond:
                    {
                        // The diamond's vertices lie half the reduced size left, above, right and
                        // below the centre. For example, size 9 becomes 8, giving vertices 4
                        // pixels from the centre.
                        size--;
                        PointF[] points = new PointF[4];
                        points[0].X = x - size / 2f;
                        points[0].Y = y;
                        points[1].X = x;
                        points[1].Y = y - size / 2f;
                        points[2].X = x + size / 2f;
                        points[2].Y = y;
                        points[3].X = x;
                        points[3].Y = y + size / 2f;
                        context.FillPolygon(fill, points);
                        context.DrawPolygon(pen, points);
                        break;
                    }
                case LabelKind.Square:
                    // The square shrinks by 2 and moves its top-left corner by half the side, so
                    // size 9 gives a 7 x 7 square starting 3.5 pixels up and left of the centre.
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fill, x, y, width, height);
                    context.DrawRectangle(pen, x, y, width, height);
                    break;
                case LabelKind.Triangle:
                    {
                        // The triangle has its apex above the centre and its base below it, both
                        // half the reduced size away.
                        size--;
                        PointF[] points = new PointF[3];
                        points[0].X = x - size / 2f;
                        points[0].Y = y + size / 2f;
                        points[1].X = x;
                        points[1].Y = y - size / 2f;
                        points[2].X = x + size / 2f;
                        points[2].Y = y + size / 2f;
                        context.FillPolygon(fill, points);
                        context.DrawPolygon(pen, points);
                        break;
                    }
                // The cross fills a full-size square and draws both diagonals inset 2 pixels from
                // each corner, so for sizes under 4 the strokes reverse direction.
                case LabelKind.Cross:
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fill, x, y, width, height);
                    context.DrawLine(pen, x + 2f, y + 2f, x + size - 2f, y + size - 2f);
                    context.DrawLine(pen, x + 2f, y + size - 2f, x + size - 2f, y + 2f);
                    break;
                // The star fills a square 2 pixels smaller and strokes both diagonals plus a
                // vertical centre line across its full extent.
                case LabelKind.Star:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fill, x, y, width, height);
                    context.DrawLine(pen, x, y, x + width, y + height);
                    context.DrawLine(pen, x, y + height, x + width, y);
                    context.DrawLine(pen, x + width / 2f, y, x + width / 2f, y + height);
                    break;
                case LabelKind.Circle:
                    // A non-bold circle always loses 1 pixel. A bold circle loses 1 when size is
                    // at most 4 and 2 otherwise, so bold 4 gives 3 and bold 9 gives 7.
                    if (!bold)
                    {
                        size--;
                    }
                    else if (size <= 4f)
                    {
                        size--;
                    }
                    else
                    {
                        size -= 2f;
                    }
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillEllipse(fill, x, y, width, height);
                    context.DrawEllipse(pen, x, y, width, height);
                    break;
                // The plus fills a square 2 pixels smaller and strokes a horizontal and a vertical
                // line through its middle.
                case LabelKind.Plus:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fill, x, y, width, height);
                    context.DrawLine(pen, x, y + height / 2f, x + width, y + height / 2f);
                    context.DrawLine(pen, x + width / 2f, y, x + width / 2f, y + height);
                    break;
                // The dash's width is ceil(size) / 2 + 1, truncated: size 9 gives 5. Its height is
                // size / 5 truncated and then rounded down to an even number, with a minimum of 2:
                // size 9 gives 1, then 0, then 2, and size 20 gives 4. Only y is shifted, so the
                // dash starts at x and extends to the right of the centre.
                case LabelKind.Dash:
                    width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                    height = (int)(size / 5f) / 2 * 2;
                    if (height < 2f)
                    {
                        height = 2f;
                    }
                    y -= height / 2f;
                    context.FillRectangle(lineBrush, x, y, width, height);
                    break;
                // The long dash doubles the dash width (size 9 gives 10) and is shifted on both
                // axes, so unlike Dash it is centred on (x, y). It is filled with the border
                // colour.
                case LabelKind.LongDash:
                    width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                    width *= 2f;
                    height = (int)(size / 5f) / 2 * 2;
                    if (height < 2f)
                    {
                        height = 2f;
                    }
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(lineBrush, x, y, width, height);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true only when the chart has exactly one series and that series' chart type appears
    /// in the fixed list of 50 kinds. After that, it returns true when the series varies colours,
    /// or when the series has points that do not all share the same fill, line and marker. It
    /// returns false for an empty point list unless colours vary.
    /// </summary>
    internal static bool HasUniformText(ChartData chart)
    {
        if (chart.GetPictures().Count != 1)
        {
            return false;
        }
        DataSeries3 series = chart.GetPictures().GetSeries(0);
        TokenKind5[] types = new TokenKind5[50];
        types[0] = TokenKind5.Total;
        types[1] = TokenKind5.TotalLength;
        types[2] = TokenKind5.TotalWidth;
        types[3] = TokenKind5.ClearMargins;
        types[4] = TokenKind5.ClearInnerObj;
        types[5] = TokenKind5.ClearOuterObj;
        types[6] = TokenKind5.ClearText;
        types[7] = TokenKind5.Inner;
        types[8] = TokenKind5.OuterLeftBottom;
        types[9] = TokenKind5.Color;
        types[10] = TokenKind5.Outer;
        types[11] = TokenKind5.Heading;
        types[12] = TokenKind5.MajorGridLines;
        types[13] = TokenKind5.MajorTickMark;
        types[14] = TokenKind5.MinorGridLines;
        types[15] = TokenKind5.MinorTickMark;
        types[16] = TokenKind5.TickLabels;
        types[17] = TokenKind5.TickLabelSpacing;
        types[18] = TokenKind5.TickLabelPos;
        types[19] = TokenKind5.OverLapping;
        types[20] = TokenKind5.SubDates;
        types[21] = TokenKind5.Scaling;
        types[22] = TokenKind5.MaxValue;
        types[23] = TokenKind5.MinValue;
        types[24] = TokenKind5.ShowHiddenCells;
        types[25] = TokenKind5.LegendPosition;
        types[26] = TokenKind5.Point;
        types[27] = TokenKind5.Background;
        types[28] = TokenKind5.Border;
        types[29] = TokenKind5.AddTablerow;
        types[30] = TokenKind5.Preview;
        types[31] = TokenKind5.PreviewCol;
        types[32] = TokenKind5.PreviewColVisibility;
        types[33] = TokenKind5.PreviewReset;
        types[34] = TokenKind5.PreviewRow;
        types[35] = TokenKind5.ID;
        types[36] = TokenKind5.CategoriesFormat;
        types[37] = TokenKind5.CategoriesLabelPos;
        types[38] = TokenKind5.CategoriesLabelsAlignment;
        types[39] = TokenKind5.CategoriesRange;
        types[40] = TokenKind5.CategoriesType;
        types[41] = TokenKind5.CategoriesVisibility;
        types[42] = TokenKind5.CategoriesWidth;
        types[43] = TokenKind5.ValuesRange;
        types[44] = TokenKind5.ValuesFormat;
        types[45] = TokenKind5.ValuesLabelPos;
        types[46] = TokenKind5.ValueLabelsAlignment;
        types[47] = TokenKind5.ValuesType;
        types[48] = TokenKind5.ValuesVisibility;
        types[49] = TokenKind5.ValuesWidth;
        // Linear search through the list. If the loop ends without a match, index equals
        // types.Length, which is the "not found" signal tested next.
        int index = 0;
        for (; index < types.Length; index++)
        {
            if (series.GetChartType() == types[index])
            {
                break;
            }
        }
        if (index == types.Length)
        {
            return false;
        }
        SeriesCollection2 points = series.GetPoints();
        series.GetChartType();
        // Varied colours decide the result before the point list is examined, so even an empty
        // point list returns true here.
        if (series.GetVaryColors())
        {
            return true;
        }
        if (points.Count <= 0)
        {
            return false;
        }
        if (PointsShareFormat(points))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares every point from index 1 onward with point 0 on fill, then line, then marker, and
    /// returns false at the first difference. With zero or one point the loop does not run and the
    /// result is true.
    /// </summary>
    private static bool PointsShareFormat(SeriesCollection2 points)
    {
        for (int index = 1; index < points.Count; index++)
        {
            if (!points.GetItem(0).GetFill().IsSameAs(points.GetItem(index).GetFill()))
            {
                return false;
            }
            if (!points.GetItem(0).GetLine().IsSameAs(points.GetItem(index).GetLine()))
            {
                return false;
            }
            if (!points.GetItem(0).GetMarker().IsSameAs(points.GetItem(index).GetMarker()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws the per-point legend for one series when the layout is auto-sized, and hands
    /// fixed-size layouts to DrawDataLabels. Entries are laid out in a grid of equal cells unless
    /// all keys and labels fit on one line. Each entry draws its key through DrawDataPoint,
    /// followed by its formatted category text, inside a clip set to the layout bounds.
    /// </summary>
    internal static void DrawAxisLabels(Canvas context, ResultSet legend, DataSeries3 series)
    {
        if (!legend.GetLayout().IsAutoSize())
        {
            DrawDataLabels(context, legend, series);
            return;
        }
        // Prepare and PrepareLayout run before Bounds is read, so the bounds used below reflect
        // the current frame.
        legend.GetLayout().Prepare();
        int count = legend.GetEntryCount(series);
        ChartData chart = legend.GetLayout().GetChart();
        chart.GetGutter();
        SeriesCollection2 points = series.GetPoints();
        chart.GetRightSection().Refresh();
        ChartPainter.PrepareLayout(context, legend.GetLayout());
        Rectangle bounds = legend.GetLayout().Bounds;
        Font font = legend.GetLayout().GetFont();
        float maxTextHeight = chart.GetHeight() / 3f;
        SizeF keySize = MeasureAxisSize(context, legend);
        // Text gets the bounds width minus the margin and one key width. Wrapped label height is
        // limited to a third of the chart height.
        int textWidth = bounds.Width - Margin - (int)keySize.Width;
        SizeF textArea = new SizeF((float)textWidth, maxTextHeight);
        SizeF labelSize = MeasureRowLabels(context, legend, series, textArea);
        int itemWidth = (int)(keySize.Width + labelSize.Width);
        int width = bounds.Width;
        int height = bounds.Height;
        // Columns are the whole items that fit after the margin, with a minimum of 1. For example,
        // width 300 with 70-pixel items gives floor(296 / 70) = 4 columns, and 10 entries need
        // ceil(10 / 4) = 3 rows.
        int columns = ChartRenderHelper.FloorToInt((float)(width - Margin) / (float)itemWidth);
        if (columns < 1)
        {
            columns = 1;
        }
        int rows = ChartRenderHelper.CeilingToInt((float)count / (float)columns);
        // All operands are ints, so the leftover width per column is divided as integers before
        // becoming float: (296 - 280) / 4 = 4. Negative leftovers are clamped to 0.
        float spaceX = (width - Margin - itemWidth * columns) / columns;
        if (spaceX < 0f)
        {
            spaceX = 0f;
        }
        float spaceY = (int)((height - 2 * Margin - labelSize.Height * rows) / rows);
        if (spaceY < 0f)
        {
            spaceY = 0f;
        }
        SizeF headerSize = MeasureHeaderSize(context, legend, series);
        int totalWidth = (int)(keySize.Width * count + headerSize.Width);
        // When every key plus the summed width of all labels fits on one line, the grid collapses
        // to a single row. The leftover width is then spread between the entries, and the full
        // height is shared by that one row without the margins.
        if (totalWidth <= width - Margin)
        {
            columns = 1;
            rows = 1;
            spaceX = (width - Margin - totalWidth) / count;
            spaceY = (int)((height - labelSize.Height * rows) / rows);
        }
        float x = bounds.X + Margin;
        float y = bounds.Y;
        x += (float)spaceX / 2f;
        y += (float)spaceY / 2f;
        // The graphics state is saved before the clip is replaced with the layout bounds and
        // restored after the loop, so the caller's clip and transform survive.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(bounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        float padding = Margin;
        // The height of one text line is measured from a fixed string with the typographic format,
        // then used to centre each label on its key.
        SizeF lineSize = context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), font, int.MaxValue, format);
        float lineHeight = lineSize.Height;
        ArrayList categories;
        // Category-axis series take their text from category labels, and other series take it from
        // category values. The same choice is repeated in every per-point measuring method so that
        // measured and drawn text agree.
        if (series.GetAxisKind() != AxisKind.Category)
        {
            categories = chart.GetPictures().GetCategoryValues();
        }
        else
        {
            categories = chart.GetPictures().GetCategoryLabels();
        }
        // The point index is 1-based so the fallback label can be the number itself. Hidden
        // entries are skipped without moving x or y, but the column break below still counts them
        // because it uses the point index.
        for (int index = 1; index <= points.Count; index++)
        {
            if (legend.IsEntryHidden(index - 1))
            {
                continue;
            }
            // Drawing stops once the key would overhang the bottom by more than 40% of its height
            // (1 - LineHeightRatio), so partially visible last rows are still drawn.
            if (y + keySize.Height * (1f - LineHeightRatio) > bounds.Y + bounds.Height)
            {
                break;
            }
            RectangleF keyBounds = new RectangleF(x, y, keySize.Width, keySize.Height);
            DrawDataPoint(context, keyBounds, series, index - 1);
            string text = index.ToString();
            // The label is the formatted category when one exists for this point. If the chart has
            // some categories but fewer than the points, a fixed text from the string table is
            // used. With no categories at all, the number stays.
            if (index - 1 < categories.Count)
            {
                text = FormatCategory(chart, (TreeNode3)categories[index - 1], chart.GetIsLocked());
            }
            else if (categories.Count != 0)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5);
            }
            float cellWidth = (width - Margin) / columns;
            float cellHeight = labelSize.Height;
            // A cell that runs past the bottom of the bounds has its height reduced by the
            // overflow.
            if (y + keySize.Height > bounds.Y + bounds.Height)
            {
                cellHeight -= y + keySize.Height - (bounds.Y + bounds.Height);
            }
            RectangleF cell = new RectangleF(x + keySize.Width, y, cellWidth, cellHeight);
            // textSize is measured without the typographic format and is used only to advance x in
            // single-row mode. fitSize is the box the text is actually drawn into.
            SizeF textSize = context.MeasureString(text, font, new SizeF((float)textWidth, maxTextHeight));
            SizeF fitSize = context.MeasureString(text, font, new SizeF(cellWidth - padding * 2f, maxTextHeight), format);
            float middle = cell.Y + keySize.Height / 2f;
            // The text box is centred on the key's middle using one line height, nudged up by 0.5
            // and made 1 pixel taller so descenders are not clipped by the box.
            RectangleF textBounds = new RectangleF(cell.X + padding, middle - lineHeight / 2f - 0.5f, fitSize.Width, fitSize.Height);
            textBounds.Height += 1f;
            context.DrawString(text, font, new SolidBrush(legend.GetLayout().GetTextColor()), textBounds, format);
            // In grid mode x steps by a whole cell, and after every columns-th point it returns to
            // the left edge and y moves down one row. In single-row mode each entry advances only
            // by its own key and text width.
            if (totalWidth > width - Margin)
            {
                x += itemWidth;
                x += spaceX;
                if (index % columns == 0)
                {
                    x = bounds.X + Margin + (float)spaceX / 2f;
                    y += labelSize.Height;
                    y += spaceY;
                }
            }
            else
            {
                x += keySize.Width + textSize.Width;
                x += spaceX;
            }
        }
        context.Restore(state);
    }

    /// <summary>
    /// Draws the per-point legend for a fixed-size layout, or when DrawAxisLabels hands over. Keys
    /// are sized by GetFrameSize, and spacing comes from the legend's baseline inset and span gap
    /// rather than Margin. If the summed key and label widths exceed the width after the baseline,
    /// entries go into a grid of wrapped cells. Otherwise they run along a single row.
    /// </summary>
    internal static void DrawDataLabels(Canvas context, ResultSet legend, DataSeries3 series)
    {
        legend.GetLayout().Prepare();
        int count = legend.GetEntryCount(series);
        ChartData chart = legend.GetLayout().GetChart();
        chart.GetGutter();
        SeriesCollection2 points = series.GetPoints();
        chart.GetRightSection().Refresh();
        ChartPainter.PrepareLayout(context, legend.GetLayout());
        Rectangle bounds = legend.GetLayout().Bounds;
        Font font = legend.GetLayout().GetFont();
        float maxTextHeight = chart.GetHeight() / 3f;
        SizeF keySize = GetFrameSize(legend);
        int baseline = legend.MeasureBaseline();
        int span = legend.MeasureSpan();
        float offsetX = legend.GetOffsetX();
        float offsetY = legend.GetOffsetY();
        int lineCount = 1;
        int width = bounds.Width;
        int height = bounds.Height;
        float spaceX = 0f;
        float spaceY = 0f;
        SizeF textSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF seriesSize = MeasureSeriesSize(context, legend, series);
        int totalWidth = (int)(keySize.Width * count + seriesSize.Width);
        bool singleRow = false;
        int columns;
        int rows;
        // The grid width excludes the baseline and one span, and each cell holds a key, the widest
        // wrapped label and a span on both sides. For example, 300 - 6 - 3 = 291 available with
        // 90-pixel cells gives 3 columns and (291 - 270) / 3 = 7 pixels between them.
        if (totalWidth > width - baseline)
        {
            int available = bounds.Width - baseline - span;
            int textWidth = available - (int)keySize.Width;
            textArea = new SizeF((float)textWidth, maxTextHeight);
            textSize = MeasureTextBlock(context, legend, series, textArea);
            itemWidth = (int)(keySize.Width + textSize.Width + 2 * span);
            columns = ChartRenderHelper.FloorToInt((float)available / (float)itemWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = ChartRenderHelper.CeilingToInt((float)count / (float)columns);
            spaceX = (float)(available - itemWidth * columns) / (float)columns;
            spaceY = (float)(height - textSize.Height * rows) / rows;
            // lineCount is how many layout lines the tallest wrapped label needs. It decides which
            // minimum row gap applies below.
            lineCount = ChartRenderHelper.CeilingToInt(textSize.Height / legend.GetLayout().GetLineHeight());
        }
        else
        {
            // Single-row mode treats every entry as a column, and the vertical slack is measured
            // against one legend text height.
            columns = count;
            rows = 1;
            spaceX = (float)(width - baseline - totalWidth) / (float)columns;
            spaceY = (float)(height - legend.MeasureHeight() * rows) / (float)rows;
            singleRow = true;
        }
        if (spaceX < 0f)
        {
            spaceX = 0f;
        }
        // The vertical gap is raised to at least GetOffsetX when labels are a single line and to
        // GetOffsetY when they wrap. Each of these is the one property that is compared against
        // the gap in that case.
        if (lineCount <= 1)
        {
            if (spaceY < offsetX)
            {
                spaceY = offsetX;
            }
        }
        else if (spaceY < offsetY)
        {
            spaceY = offsetY;
        }
        float x = bounds.X;
        float y = bounds.Y;
        x += baseline;
        x += (float)spaceX / 2f;
        // Only a positive gap moves the first row down, so content starts at the top edge when the
        // gap is zero or negative.
        if (spaceY > 0f)
        {
            y += (float)spaceY / 2f;
        }
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(bounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        ArrayList categories;
        if (series.GetAxisKind() != AxisKind.Category)
        {
            categories = chart.GetPictures().GetCategoryValues();
        }
        else
        {
            categories = chart.GetPictures().GetCategoryLabels();
        }
        for (int index = 1; index <= points.Count; index++)
        {
            if (legend.IsEntryHidden(index - 1))
            {
                continue;
            }
            // Stops when the next entry would start below the bounds; a started entry is drawn and
            // clipped.
            if (y > bounds.Bottom)
            {
                break;
            }
            RectangleF keyBounds = new RectangleF(x, y, keySize.Width, keySize.Height);
            DrawDataPoint(context, keyBounds, series, index - 1);
            string text = index.ToString();
            if (index - 1 < categories.Count)
            {
                text = FormatCategory(chart, (TreeNode3)categories[index - 1], chart.GetIsLocked());
            }
            else if (categories.Count != 0)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17);
            }
            // The text starts one span to the right of the key.
            PointF origin = new PointF(x + keySize.Width + span, y);
            if (singleRow)
            {
                context.DrawString(text, font, new SolidBrush(legend.GetLayout().GetTextColor()), origin.X, origin.Y, format);
                // In single-row mode the text is drawn unbounded at a point and then measured
                // against the bounds size to find how far to advance.
                SizeF measured = TextLayoutHelper.MeasureWrappedTextSize(context, text, font, bounds.Size);
                x += keySize.Width + measured.Width + 2 * span;
                x += spaceX;
            }
            else
            {
                // In grid mode the text is drawn into a cell the size of the wrap area used for
                // measuring, rounded up, so it wraps the same way it was measured.
                float cellWidth = ChartRenderHelper.CeilingToInt(textArea.Width);
                float cellHeight = ChartRenderHelper.CeilingToInt(textArea.Height);
                RectangleF cell = new RectangleF(origin.X, origin.Y, cellWidth, cellHeight);
                context.DrawString(text, font, new SolidBrush(legend.GetLayout().GetTextColor()), cell, format);
                x += itemWidth;
                x += spaceX;
                if (index % columns == 0)
                {
                    x = bounds.X + baseline + (float)spaceX / 2f;
                    y += textSize.Height;
                    y += spaceY;
                }
            }
        }
        context.Restore(state);
    }

    /// <summary>
    /// Draws the key for one data point. Before any format is read, the series style is applied to
    /// the series format. When GetItem returns null, the series' default point supplies the format.
    /// Area series and swatch types draw a square. Other types draw a line through the middle and,
    /// for operator kinds, a marker. Unlike DrawBarBody, the computed marker size is passed
    /// straight to DrawMarker and not stored.
    /// </summary>
    internal static void DrawDataPoint(Canvas context, RectangleF bounds, DataSeries3 series, int index)
    {
        TokenKind5 type = series.GetChartType();
        series.GetChart().GetSeriesStyle(series.GetIndex()).Apply(series.GetFormat());
        DataPoint3 point = series.GetPoints().GetItem(index);
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }
        if (series.IsAreaStyle())
        {
            // For area series the square's side comes from the chart printer's label measure
            // rather than the key bounds, and the brush is built for that square so gradient fills
            // map onto it.
            float side = series.GetChart().GetPrinter().MeasureLabel();
            RectangleF swatch = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            using (Brush brush = BrushFactory2.CreateBrush(point.GetFill(), swatch))
            {
                context.FillRectangle(brush, swatch);
            }
            using (Pen pen = LineStyleRenderer.CreatePen(point.GetLine()))
            {
                context.DrawRectangle(pen, swatch);
            }
            return;
        }
        if (UsesSwatchKey(type))
        {
            float side = bounds.Width;
            RectangleF swatch = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory2.PaintRectangle(context, swatch, point.GetFill());
            LineStyleRenderer.DrawRectangle(context, swatch, point.GetLine());
            return;
        }
        // Background and Border types never draw the line segment, even when the series line is
        // visible.
        if (series.GetLine().IsVisible() && type != TokenKind5.Background && type != TokenKind5.Border)
        {
            LineStyleRenderer.DrawLineXY(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, point.GetLine());
        }
        if (!IsOperatorToken(type))
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // The marker is sized by the same rule as in DrawBarBody, from the series marker and
        // border, but drawn with the point's own marker format.
        if (series.GetMarker().GetSize() != 0)
        {
            int weight = (int)(series.GetBorder().GetWeight() * 72 / context.GetDpi());
            if (weight <= bounds.Height * LineHeightRatio)
            {
                markerSize = series.GetMarker().GetSize();
            }
            else
            {
                float scale = weight / series.GetChart().GetDrawing().GetDefaultLineWeight();
                if (scale > 1f)
                {
                    scale = 1f;
                }
                markerSize = bounds.Height * LineHeightRatio * (1f + scale);
                markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * LineHeightRatio;
        }
        DrawMarker(context, centerX, centerY, point.GetMarker(), markerSize, true);
    }

    /// <summary>
    /// Returns the widest and the tallest per-point label, measured unrotated and centred within
    /// area. It falls back to the numbers 1..n when there are no categories. When there are fewer
    /// categories than points, every entry is measured as the fixed fallback text. If nothing has
    /// width, including when there are no points, the result is zero wide and one legend text
    /// height tall.
    /// </summary>
    internal static SizeF MeasureRowLabels(Canvas context, ResultSet legend, DataSeries3 series, SizeF area)
    {
        SeriesCollection2 points = series.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ChartData chart = legend.GetLayout().GetChart();
        ArrayList categories;
        if (series.GetAxisKind() != AxisKind.Category)
        {
            categories = chart.GetPictures().GetCategoryValues();
        }
        else
        {
            categories = chart.GetPictures().GetCategoryLabels();
        }
        SizeF size;
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                size = ImageUtil.ToSizeF(TextLayoutHelper.MeasureRotatedText(context, number.ToString(), 0, legend.GetLayout().GetFont(), area, Alignment4.Center, Alignment4.Center));
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int index = 0; index < points.Count; index++)
            {
                if (categories.Count < points.Count)
                {
                    size = context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14), legend.GetLayout().GetFont());
                }
                else
                {
                    TreeNode3 node = (TreeNode3)categories[index];
                    string text = FormatCategory(chart, node, chart.GetIsLocked());
                    size = ImageUtil.ToSizeF(TextLayoutHelper.MeasureRotatedText(context, text, 0, legend.GetLayout().GetFont(), area, Alignment4.Center, Alignment4.Center));
                }
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        // A zero width stands for "nothing measured", and the legend's line height is returned
        // instead so callers still reserve one row.
        if (result.Width != 0f)
        {
            return result;
        }
        return new SizeF(0f, (float)legend.MeasureHeight());
    }

    /// <summary>
    /// Formats one category node using its label as the format string. Date nodes are first
    /// converted from a serial number to a DateTime, with the flag deciding the date base. Callers
    /// pass chart.GetIsLocked() as that flag.
    /// </summary>
    private static string FormatCategory(ChartData chart, TreeNode3 node, bool use1904)
    {
        string format = node.get_Label();
        if (node.IsDateValue())
        {
            double value = Convert.ToDouble(node.GetValue());
            DateTime date = ChartRenderHelper.FromExcelSerialDate(value, use1904);
            return ValueFormatter2.FormatWithEngine(chart.GetPageSetup(), date, format);
        }
        return ValueFormatter2.FormatWithEngine(chart.GetPageSetup(), node.GetValue(), format);
    }

    /// <summary>
    /// Measures all per-point labels laid end to end: widths are summed and the height is the
    /// tallest. Callers add one key width per entry and compare the total with the available width
    /// to decide whether a single row fits. With categories present the loop runs over the category
    /// count, not the point count.
    /// </summary>
    internal static SizeF MeasureHeaderSize(Canvas context, ResultSet legend, DataSeries3 series)
    {
        ChartData chart = legend.GetLayout().GetChart();
        SeriesCollection2 points = series.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (series.GetAxisKind() != AxisKind.Category)
        {
            categories = chart.GetPictures().GetCategoryValues();
        }
        else
        {
            categories = chart.GetPictures().GetCategoryLabels();
        }
        SizeF size;
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                size = context.MeasureString(number.ToString(), legend.GetLayout().GetFont());
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < categories.Count; index++)
        {
            if (categories.Count < points.Count)
            {
                size = context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 9), legend.GetLayout().GetFont());
            }
            else
            {
                TreeNode3 node = (TreeNode3)categories[index];
                string text = FormatCategory(chart, node, chart.GetIsLocked());
                size = context.MeasureString(text, legend.GetLayout().GetFont());
            }
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Key size for the per-point layout: height is the tallest label, measured within the full
    /// owner width and a third of its height, and width is that height * LineHeightRatio.
    /// </summary>
    internal static SizeF MeasureLegend(Canvas context, ResultSet legend, DataSeries3 series)
    {
        SizeF size = MeasureRowLabels(context, legend, series, new SizeF((float)legend.GetOwner().GetWidth(), legend.GetOwner().GetHeight() / 3f));
        float width = size.Height * LineHeightRatio;
        float height = size.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Computes the per-point legend size. Layouts that are not auto-sized return their stored size
    /// unchanged. Top, Bottom, and Custom when the legend is not enabled use horizontal rules: one
    /// row when everything fits, otherwise a grid, trimmed to whole rows within half the chart
    /// area. The other positions stack one entry per row, limited to a third of the owner width and
    /// the chart area height.
    /// </summary>
    internal static Size ComputeLayoutSize(Canvas context, ResultSet legend, DataSeries3 series)
    {
        if (!legend.GetLayout().IsAutoSize())
        {
            return legend.GetLayout().GetSize();
        }
        series.GetPoints();
        int count = legend.GetEntryCount(series);
        ChartData owner = legend.GetOwner();
        Alignment2 position = legend.State();
        int width;
        int height;
        if (position == Alignment2.Top || position == Alignment2.Bottom || (position == Alignment2.Custom && !legend.Enabled()))
        {
            SizeF area = new SizeF((float)(owner.GetWidth() - 2 * ListHelper.Spacing), (float)(owner.GetChartArea().GetHeight() / 2 - ListHelper.Spacing));
            SizeF keySize = MeasureLegend(context, legend, series);
            SizeF labelSize = MeasureRowLabels(context, legend, series, area);
            // One pixel is added to item and total widths, so truncating the float measurements
            // cannot make a cell too narrow.
            int itemWidth = (int)(keySize.Width + labelSize.Width) + 1;
            int available = owner.GetChartArea().GetWidth() - 2 * ListHelper.Spacing - Margin;
            // Integer division gives the whole items that fit, and 0 becomes 1 so a label wider
            // than the area still gets one column.
            int columns = available / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF headerSize = MeasureHeaderSize(context, legend, series);
            int totalWidth = (int)(keySize.Width * count + headerSize.Width) + 1;
            if (totalWidth > available)
            {
                width = Margin + columns * itemWidth;
                // The grid height uses one header text height per row plus a margin top and
                // bottom.
                height = ChartRenderHelper.CeilingToInt((float)count / (float)columns) * (int)headerSize.Height + 2 * Margin;
                int limit = owner.GetChartArea().GetHeight() / 2 - ListHelper.Spacing;
                if (height > limit)
                {
                    // Shrinks an over-tall grid to whole rows. For example, limit 100, row 20,
                    // Margin 4, 3 columns and 20 entries give totals of 8, 28, 48, 68, 88 and 108
                    // as shown grows by 3. The loop stops at 108 with shown = 18 < 20, so height
                    // becomes 108 - 20 = 88, which is four rows.
                    int total = 0;
                    int shown = 0;
                    while (total <= limit && shown <= count)
                    {
                        total = ChartRenderHelper.CeilingToInt((float)shown / (float)columns) * (int)headerSize.Height + 2 * Margin;
                        shown += columns;
                    }
                    if (shown >= count)
                    {
                        height = total;
                    }
                    else if (total == limit)
                    {
                        height = total;
                    }
                    else if (total > limit)
                    {
                        height = total - (int)headerSize.Height;
                    }
                }
            }
            else
            {
                width = Margin + totalWidth;
                height = (int)headerSize.Height + 2 * Margin;
            }
            // Whatever branch was taken, the height never exceeds the chart area minus spacing
            // above and below.
            if (height > owner.GetChartArea().GetHeight() - 2 * ListHelper.Spacing)
            {
                height = owner.GetChartArea().GetHeight() - 2 * ListHelper.Spacing;
            }
        }
        else
        {
            int maxHeight = owner.GetChartArea().GetHeight() - 2 * ListHelper.Spacing;
            int maxWidth = owner.GetWidth() / 3;
            SizeF area = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF keySize = MeasureLegend(context, legend, series);
            SizeF labelSize = MeasureRowLabels(context, legend, series, area);
            width = (int)(2 * Margin + keySize.Width + labelSize.Width) + 1;
            // Vertical layouts need one label height per entry plus both margins, written as the
            // first row plus count - 1 more.
            height = (int)(labelSize.Height + 2 * Margin + (count - 1) * labelSize.Height);
            if (width > maxWidth)
            {
                width = maxWidth;
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Places the per-point legend. It sizes it with ComputeLayoutSize, stores the size on the
    /// frame, and sets the frame's top-left for the legend position. It also takes the legend's
    /// size plus a gap from the plot rectangle on the side the legend occupies. The frame position
    /// is returned as well as stored.
    /// </summary>
    internal static Point PlaceLegendBoxRef(Canvas context, ResultSet legend, DataSeries3 series, ref Rectangle plotArea)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeLayoutSize(context, legend, series);
        int chartHeight = legend.GetOwner().GetHeight();
        int chartWidth = legend.GetOwner().GetWidth();
        int spacing = ListHelper.Spacing;
        int gap = ListHelper.Gap;
        legend.GetLayout().Frame.Size = size;
        switch (legend.State())
        {
            case Alignment2.Bottom:
                // Bottom centres the legend horizontally, keeps it spacing above the chart's
                // bottom edge, and shortens the plot area from below.
                left = (chartWidth - size.Width) / 2;
                top = chartHeight - spacing - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            // Corner sits at the right, spacing from the top, or below the cell-style block plus a
            // gap when that block is shown. The plot narrows, and it also loses height when the
            // legend is less than half its height, but its Y is not moved here.
            case Alignment2.Corner:
                left = chartWidth - spacing - size.Width;
                if (!legend.GetOwner().GetCellStyles().IsShown())
                {
                    top = spacing;
                }
                else
                {
                    top = spacing + legend.GetOwner().GetCellStyles().GetLayout().Frame.Height + gap;
                }
                plotArea.Width -= size.Width + gap;
                if (size.Height * 2 < plotArea.Height)
                {
                    plotArea.Height -= size.Height + gap;
                }
                break;
            case Alignment2.Left:
                left = spacing;
                top = (chartHeight - size.Height) / 2;
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            // Custom positions are stored in 4000ths of the owner size, so 1000 units on an
            // 800-wide chart give x = 200. The plot area is not reduced for Custom.
            case Alignment2.Custom:
                left = legend.GetLayout().GetLeftUnits() * legend.GetOwner().GetWidth() / 4000;
                top = legend.GetLayout().GetTopUnits() * legend.GetOwner().GetHeight() / 4000;
                break;
            case Alignment2.Right:
                left = chartWidth - spacing - size.Width;
                top = (chartHeight - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            // Top places the legend below the cell-style block's frame, whether or not that block
            // is shown, and moves the plot area down by the legend height plus the gap.
            case Alignment2.Top:
                left = (chartWidth - size.Width) / 2;
                top = spacing + legend.GetOwner().GetCellStyles().GetLayout().Frame.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
        }
        legend.GetLayout().Frame.X = (int)left;
        legend.GetLayout().Frame.Y = (int)top;
        legend.GetLayout().Frame.Size = size;
        return new Point(legend.GetLayout().Frame.X, legend.GetLayout().Frame.Y);
    }

    /// <summary>
    /// Returns the widest and the tallest per-point label, each wrapped within area. DrawDataLabels
    /// uses the result to size grid cells. The label choice (numbers, fixed fallback text or
    /// formatted categories) matches the drawing code.
    /// </summary>
    internal static SizeF MeasureTextBlock(Canvas context, ResultSet legend, DataSeries3 series, SizeF area)
    {
        SeriesCollection2 points = series.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ChartData chart = legend.GetLayout().GetChart();
        ArrayList categories;
        if (series.GetAxisKind() != AxisKind.Category)
        {
            categories = chart.GetPictures().GetCategoryValues();
        }
        else
        {
            categories = chart.GetPictures().GetCategoryLabels();
        }
        SizeF size;
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string text = number.ToString();
                size = TextLayoutHelper.MeasureWrappedTextBounds(context, text, legend.GetLayout().GetFont(), area);
                if (size.Width > result.Width)
                {
                    result.Width = size.Width;
                }
                if (size.Height > result.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < points.Count; index++)
        {
            string text;
            if (categories.Count < points.Count)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 13);
            }
            else
            {
                TreeNode3 node = (TreeNode3)categories[index];
                text = FormatCategory(chart, node, chart.GetIsLocked());
            }
            size = TextLayoutHelper.MeasureWrappedTextBounds(context, text, legend.GetLayout().GetFont(), area);
            if (size.Width > result.Width)
            {
                result.Width = size.Width;
            }
            if (size.Height > result.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Measures all per-point labels on one line, each wrapped within the layout bounds and padded
    /// by a span on both sides. Widths are summed and the height is the tallest. DrawDataLabels
    /// compares the sum plus the keys with the bounds to choose single-row mode.
    /// </summary>
    internal static SizeF MeasureSeriesSize(Canvas context, ResultSet legend, DataSeries3 series)
    {
        int span = legend.MeasureSpan();
        ChartData chart = legend.GetLayout().GetChart();
        SeriesCollection2 points = series.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (series.GetAxisKind() != AxisKind.Category)
        {
            categories = chart.GetPictures().GetCategoryValues();
        }
        else
        {
            categories = chart.GetPictures().GetCategoryLabels();
        }
        SizeF size;
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string text = number.ToString();
                size = TextLayoutHelper.MeasureWrappedTextSize(context, text, legend.GetLayout().GetFont(), legend.GetLayout().Bounds.Size);
                size.Width += 2 * span;
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
            return result;
        }
        for (int index = 0; index < categories.Count; index++)
        {
            string text;
            if (categories.Count < points.Count)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
            }
            else
            {
                TreeNode3 node = (TreeNode3)categories[index];
                text = FormatCategory(chart, node, chart.GetIsLocked());
            }
            size = TextLayoutHelper.MeasureWrappedTextSize(context, text, legend.GetLayout().GetFont(), legend.GetLayout().Bounds.Size);
            size.Width += 2 * span;
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Key box for fixed-size per-point legends: one pixel narrower than the legend's label measure
    /// and one legend text height tall.
    /// </summary>
    internal static SizeF GetFrameSize(ResultSet legend)
    {
        return new SizeF((float)(legend.MeasureLabel() - 1), (float)legend.MeasureHeight());
    }

    /// <summary>
    /// Places the per-item legend using ComputeChartSize and the chart's own width and height. It
    /// follows the same position rules as PlaceLegendBoxRef, with two differences. Corner also
    /// moves the plot area down when it has room to spare. Custom takes pixel coordinates directly
    /// from the layout. The frame size is assigned only after the switch.
    /// </summary>
    internal static Point PlaceLegendBox(Canvas context, ResultSet legend, ref Rectangle plotArea)
    {
        float left = 0f;
        float top = 0f;
        Size size = ComputeChartSize(context, legend);
        int chartHeight = legend.GetLayout().GetChart().GetHeight();
        int chartWidth = legend.GetLayout().GetChart().GetWidth();
        int spacing = ListHelper.Spacing;
        int gap = ListHelper.Gap;
        switch (legend.State())
        {
            case Alignment2.Bottom:
                left = (chartWidth - size.Width) / 2;
                top = chartHeight - spacing - size.Height;
                plotArea.Height -= size.Height + gap;
                break;
            case Alignment2.Corner:
                left = chartWidth - spacing - size.Width;
                if (!legend.GetLayout().GetChart().GetCellStyles().IsShown())
                {
                    top = spacing;
                }
                else
                {
                    top = spacing + legend.GetLayout().GetChart().GetCellStyles().GetLayout().Frame.Height + gap;
                }
                plotArea.Width -= size.Width + gap;
                // The plot area loses the legend's height only when it is more than twice that
                // height, so short plot areas keep their full height.
                if (plotArea.Height > size.Height * 2)
                {
                    plotArea.Y += size.Height + gap;
                    plotArea.Height -= size.Height + gap;
                }
                break;
            case Alignment2.Left:
                left = spacing;
                top = (chartHeight - size.Height) / 2;
                plotArea.X += size.Width + gap;
                plotArea.Width -= size.Width + gap;
                break;
            case Alignment2.Custom:
                left = legend.GetLayout().GetCustomX();
                top = legend.GetLayout().GetCustomY();
                break;
            case Alignment2.Right:
                left = chartWidth - spacing - size.Width;
                top = (chartHeight - size.Height) / 2;
                plotArea.Width -= size.Width + gap;
                break;
            case Alignment2.Top:
                left = (chartWidth - size.Width) / 2;
                top = spacing + legend.GetLayout().GetChart().GetCellStyles().GetLayout().Frame.Height + gap;
                plotArea.Y += size.Height + gap;
                plotArea.Height -= size.Height + gap;
                break;
        }
        legend.GetLayout().Frame.X = (int)left;
        legend.GetLayout().Frame.Y = (int)top;
        legend.GetLayout().Frame.Size = size;
        return new Point(legend.GetLayout().Frame.X, legend.GetLayout().Frame.Y);
    }

    /// <summary>
    /// Computes the per-item legend size and records, through legend.IsVisible(bool), a flag that
    /// DrawLegendEntries passes on when collecting visible items. For fixed-size layouts the flag
    /// is true when fewer than two items fit across the stored width. In the horizontal auto rules
    /// it is false when everything fits in one row or when more than one column fits, and a
    /// single-column grid leaves it as it was. Vertical layouts always set it to true.
    /// </summary>
    internal static Size ComputeChartSize(Canvas context, ResultSet legend)
    {
        SizeF keySize = MeasureDefaultSize(context, legend);
        ChartData chart = legend.GetLayout().GetChart();
        if (!legend.GetLayout().IsAutoSize())
        {
            Size size = legend.GetLayout().GetSize();
            SizeF itemSize = MeasureItemSizes(context, legend, new SizeF((float)chart.GetWidth(), (float)chart.GetHeight()));
            int itemWidth = ChartRenderHelper.CeilingToInt(keySize.Width + itemSize.Width);
            // size.Width and itemWidth are both ints, so this divides as integers. For example,
            // 150 / 80 = 1, which is under 2, so the flag is set true.
            if (ChartRenderHelper.FloorToInt(size.Width / itemWidth) < 2)
            {
                legend.IsVisible(true);
            }
            else
            {
                legend.IsVisible(false);
            }
            return size;
        }
        int baseline = legend.MeasureBaseline();
        int span = legend.MeasureSpan();
        chart.GetPictures();
        int count = legend.GetSecondaryList().GetVisibleCount();
        Alignment2 position = legend.State();
        int width;
        int height;
        if (position == Alignment2.Top || position == Alignment2.Bottom || (position == Alignment2.Custom && !legend.Enabled()))
        {
            SizeF area = new SizeF((float)(chart.GetWidth() - 2 * ListHelper.Spacing), (float)(chart.GetChartArea().GetHeight() / 2 - ListHelper.Spacing));
            SizeF itemSize = MeasureItemSizes(context, legend, area);
            int itemWidth = ChartRenderHelper.CeilingToInt(keySize.Width + itemSize.Width);
            // Available width is the area width rounded to the nearest pixel, minus the baseline.
            int available = ChartRenderHelper.RoundToNearestInt(area.Width) - baseline;
            int columns = available / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF textSize = MeasureWrappedText(context, legend, area);
            int totalWidth = ChartRenderHelper.CeilingToInt(keySize.Width * count + textSize.Width);
            if (totalWidth > available)
            {
                if (columns > 1)
                {
                    legend.IsVisible(false);
                }
                // Grid rows are the tallest wrapped item plus a span, with a baseline top and
                // bottom, and the width adds a trailing span after the columns.
                width = baseline + columns * itemWidth + span;
                int rowHeight = ChartRenderHelper.CeilingToInt(itemSize.Height) + span;
                height = ChartRenderHelper.CeilingToInt((float)count / (float)columns) * rowHeight + 2 * baseline;
                int limit = chart.GetChartArea().GetHeight() / 2 - ListHelper.Spacing;
                if (height > limit)
                {
                    // Trims an over-tall grid to whole rows within half the chart area, following
                    // the same stepping as ComputeLayoutSize but with rows of item height plus
                    // span.
                    int total = 0;
                    int shown = 0;
                    while (total <= limit && shown <= count)
                    {
                        total = ChartRenderHelper.CeilingToInt((float)shown / (float)columns) * (ChartRenderHelper.CeilingToInt(itemSize.Height) + span) + 2 * baseline;
                        shown += columns;
                    }
                    if (shown >= count)
                    {
                        height = total;
                    }
                    else if (total == limit)
                    {
                        height = total;
                    }
                    else if (total > limit)
                    {
                        height = total - (ChartRenderHelper.CeilingToInt(itemSize.Height) + span);
                    }
                }
            }
            else
            {
                legend.IsVisible(false);
                width = baseline + totalWidth + span;
                height = ChartRenderHelper.CeilingToInt(textSize.Height + 2 * baseline);
            }
            if (height > chart.GetChartArea().GetHeight() - 2 * ListHelper.Spacing)
            {
                height = chart.GetChartArea().GetHeight() - 2 * ListHelper.Spacing;
            }
        }
        else
        {
            legend.IsVisible(true);
            int maxHeight = chart.GetChartArea().GetHeight() - 2 * ListHelper.Spacing;
            int maxWidth = chart.GetWidth() / 3;
            SizeF area = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF itemSize = MeasureItemSizes(context, legend, area);
            width = ChartRenderHelper.CeilingToInt(baseline + keySize.Width + itemSize.Width);
            // Vertical layouts stack every item at the tallest item height plus a span, inside a
            // baseline top and bottom, capped at a third of the chart width and the chart area
            // height.
            height = ChartRenderHelper.CeilingToInt(2 * baseline + count * (itemSize.Height + span));
            if (width > maxWidth)
            {
                width = maxWidth;
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sums the wrapped widths of all non-deleted items, each padded by a span on both sides, and
    /// keeps the tallest height. An empty or fully deleted list gives 0 x 0.
    /// </summary>
    internal static SizeF MeasureWrappedText(Canvas context, ResultSet legend, SizeF area)
    {
        legend.GetLayout().GetChart();
        ColumnSet items = legend.GetSecondaryList();
        SizeF result = new SizeF(0f, 0f);
        int span = legend.MeasureSpan();
        for (int index = 0; index < items.Count; index++)
        {
            string text = items[index].GetText();
            if (items[index].IsDeleted())
            {
                continue;
            }
            SizeF size = TextLayoutHelper.MeasureWrappedTextBounds(context, text, legend.GetLayout().GetFont(), area);
            size.Width += 2 * span;
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Key size for per-item legends: a custom item list uses the legend's preferred size, and
    /// otherwise the label measure is used at one layout line height.
    /// </summary>
    internal static SizeF MeasureDefaultSize(Canvas context, ResultSet legend)
    {
        if (legend.GetSecondaryList().IsCustom())
        {
            return legend.GetPreferredSize();
        }
        return new SizeF((float)legend.MeasureLabel(), legend.GetLayout().GetLineHeight());
    }

    /// <summary>
    /// Returns the widest padded item and the tallest item, each wrapped within area and skipping
    /// deleted items. The result sizes one grid cell.
    /// </summary>
    internal static SizeF MeasureItemSizes(Canvas context, ResultSet legend, SizeF area)
    {
        ColumnSet items = legend.GetSecondaryList();
        SizeF result = new SizeF(0f, 0f);
        int span = legend.MeasureSpan();
        for (int index = 0; index < items.Count; index++)
        {
            ChartItem item = items[index];
            if (item.IsDeleted())
            {
                continue;
            }
            SizeF size = TextLayoutHelper.MeasureWrappedTextBounds(context, item.GetText(), legend.GetLayout().GetFont(), area);
            size.Width += 2 * span;
            if (result.Width < size.Width)
            {
                result.Width = size.Width;
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Draws the per-item legend: the visible items, filtered by the flag ComputeChartSize stored
    /// and optionally in reverse order, each with its key from DrawSeriesSegment followed by its
    /// text. It uses the same single-row test and grid layout as DrawDataLabels. The grid's
    /// available width does not subtract a span, and the cell width has no span padding.
    /// </summary>
    internal static void DrawLegendEntries(Canvas context, ResultSet legend, bool reverse, DataSeries3 series)
    {
        legend.GetLayout().Prepare();
        ArrayList items = legend.GetSecondaryList().GetVisibleItems(legend.IsVisible(), reverse);
        int count = items.Count;
        ChartData owner = legend.GetOwner();
        ChartPainter.PrepareLayout(context, legend.GetLayout());
        Rectangle bounds = legend.GetLayout().Bounds;
        Font font = legend.GetLayout().GetFont();
        float maxTextHeight = owner.GetHeight() / 3f;
        SizeF keySize = MeasureDefaultSize(context, legend);
        int baseline = legend.MeasureBaseline();
        int span = legend.MeasureSpan();
        float offsetX = legend.GetOffsetX();
        float offsetY = legend.GetOffsetY();
        int lineCount = 1;
        int width = bounds.Width;
        int height = bounds.Height;
        float spaceX = 0f;
        float spaceY = 0f;
        SizeF textSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF allText = MeasureWrappedText(context, legend, new SizeF((float)owner.GetWidth(), (float)owner.GetHeight()));
        int totalWidth = (int)(keySize.Width * count + allText.Width);
        bool singleRow = false;
        int columns;
        int rows;
        if (totalWidth > width - baseline)
        {
            int available = bounds.Width - baseline;
            int textWidth = available - (int)keySize.Width;
            textArea = new SizeF((float)textWidth, maxTextHeight);
            textSize = MeasureItemSizes(context, legend, textArea);
            itemWidth = (int)(keySize.Width + textSize.Width);
            // If every item measures zero width, itemWidth is 0 and one column is used rather than
            // dividing by it.
            if (itemWidth == 0)
            {
                columns = 1;
            }
            else
            {
                columns = ChartRenderHelper.FloorToInt((float)available / (float)itemWidth);
            }
            if (columns < 1)
            {
                columns = 1;
            }
            rows = ChartRenderHelper.CeilingToInt((float)count / (float)columns);
            // Rebalances wide, short grids so the rows are more even. For example, 7 items in 6
            // columns need 2 rows, and ceil(7 / 2) = 4 columns gives rows of 4 and 3 instead of 6
            // and 1.
            if (rows > 1 && columns > rows)
            {
                int balanced = (int)Math.Ceiling((double)((float)count / (float)rows));
                if (balanced < columns)
                {
                    columns = balanced;
                }
            }
            spaceX = (float)(available - itemWidth * columns) / (float)columns;
            spaceY = (float)(height - textSize.Height * rows) / rows;
            lineCount = ChartRenderHelper.CeilingToInt(textSize.Height / legend.GetLayout().GetLineHeight());
        }
        else
        {
            columns = count;
            rows = 1;
            spaceX = (float)(width - baseline - totalWidth) / (float)columns;
            spaceY = (float)(height - legend.MeasureHeight() * rows) / (float)rows;
            singleRow = true;
        }
        if (spaceX < 0f)
        {
            spaceX = 0f;
        }
        if (lineCount <= 1)
        {
            if (spaceY < offsetX)
            {
                spaceY = offsetX;
            }
        }
        else if (spaceY < offsetY)
        {
            spaceY = offsetY;
        }
        float x = bounds.X;
        float y = bounds.Y;
        x += baseline;
        x += (float)spaceX / 2f;
        // The start is moved down by half the magnitude of the gap, so a negative gap still never
        // moves the first row above the bounds top.
        y += (float)Math.Abs(spaceY) / 2f;
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(bounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        for (int index = 0; index < items.Count; index++)
        {
            ChartItem item = (ChartItem)items[index];
            if (y > bounds.Bottom)
            {
                break;
            }
            RectangleF keyBounds = new RectangleF(x, y, keySize.Width, keySize.Height);
            DrawSeriesSegment(context, legend, keyBounds, item);
            string text = item.GetText();
            PointF origin = new PointF(x + keySize.Width + span, y);
            if (singleRow)
            {
                context.DrawString(text, font, new SolidBrush(legend.GetLayout().GetTextColor()), origin.X, origin.Y, format);
                Size textBounds = bounds.Size;
                // In single-row mode the measuring box is at least one line height plus one pixel
                // tall, so a frame shorter than a line still measures a full line of text.
                if (textBounds.Height < legend.GetLayout().GetLineHeight())
                {
                    textBounds.Height = ChartRenderHelper.RoundToNearestInt(legend.GetLayout().GetLineHeight() + 1f);
                }
                SizeF measured = TextLayoutHelper.MeasureWrappedTextSize(context, text, font, textBounds);
                x += keySize.Width + measured.Width + 2 * span;
                x += spaceX;
            }
            else
            {
                float cellWidth = ChartRenderHelper.CeilingToInt(textArea.Width);
                float cellHeight = ChartRenderHelper.CeilingToInt(textArea.Height);
                RectangleF cell = new RectangleF(origin.X, origin.Y, cellWidth, cellHeight);
                context.DrawString(text, font, new SolidBrush(legend.GetLayout().GetTextColor()), cell, format);
                x += itemWidth;
                x += spaceX;
                // The item index is 0-based here, so index + 1 marks the last item of each row.
                if ((index + 1) % columns == 0)
                {
                    x = bounds.X + baseline + (float)spaceX / 2f;
                    y += textSize.Height;
                    y += spaceY;
                }
            }
        }
        context.Restore(state);
    }

    /// <summary>
    /// Draws the key for one legend item. A trendline draws its line through the vertical middle.
    /// Item kinds other than Series draw nothing. Area series draw a square whose side comes from
    /// the legend's label measure. Other non-line series draw a bar that spans the key width and is
    /// label-measure tall. Line series draw their visible line and then their marker, unless its
    /// style is None.
    /// </summary>
    internal static void DrawSeriesSegment(Canvas context, ResultSet legend, RectangleF bounds, ChartItem item)
    {
        if (item.GetKind() == BorderKind.Trendline)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            LineStyleRenderer.DrawLine(context, start, end, item.GetTrendline().GetLine());
            return;
        }
        if (item.GetKind() != BorderKind.Series)
        {
            return;
        }
        DataSeries3 series = item.GetSeries();
        if (series.IsAreaStyle())
        {
            float side = legend.MeasureLabel();
            RectangleF swatch = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            using (Brush brush = BrushFactory2.CreateBrush(series.GetFill(), swatch))
            {
                context.FillRectangle(brush, swatch);
            }
            using (Pen pen = LineStyleRenderer.CreatePen(series.GetLine()))
            {
                context.DrawRectangle(pen, swatch);
            }
            return;
        }
        if (!series.IsLineType())
        {
            float barWidth = bounds.Width;
            float barHeight = legend.MeasureLabel();
            RectangleF bar = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
            BrushFactory2.PaintRectangle(context, bar, series.GetFill());
            LineStyleRenderer.DrawRectangle(context, bar, series.GetLine());
            return;
        }
        if (series.GetLine().IsVisible())
        {
            LineStyleRenderer.DrawLineXY(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.GetLine());
        }
        if (series.GetMarker().GetStyle() == LabelKind.None)
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // The marker size follows the rule in DrawBarBody: the marker's own size while the scaled
        // border weight stays within the key height * LineHeightRatio, otherwise a size grown by
        // the capped weight ratio.
        if (series.GetMarker().GetSize() != 0)
        {
            int weight = (int)(series.GetBorder().GetWeight() * 72 / context.GetDpi());
            if (weight <= bounds.Height * LineHeightRatio)
            {
                markerSize = series.GetMarker().GetSize();
            }
            else
            {
                float scale = weight / series.GetChart().GetDrawing().GetDefaultLineWeight();
                if (scale > 1f)
                {
                    scale = 1f;
                }
                markerSize = bounds.Height * LineHeightRatio * (1f + scale);
                markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * LineHeightRatio;
        }
        DrawMarker(context, centerX, centerY, series.GetMarker(), markerSize, true);
    }

    /// <summary>
    /// Sets the shared defaults once before any static member is used: a margin of 4, a ratio of
    /// 0.4 and a padding of 5.
    /// </summary>
    static CellRenderer2()
    {
        Margin = 4;
        LineHeightRatio = 0.4f;
        DefaultPadding = 5f;
    }
}
