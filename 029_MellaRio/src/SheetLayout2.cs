/*
 * Lays out and paints a panel of chart keys, each a swatch, line or marker followed by a text
 * label. There are two variants: one for the points of a single series (DrawTextItems,
 * DrawTextBlock, DrawItemAtIndex) and one for the entries held by layout.PendingShapes()
 * (DrawEntries, DrawEntry). The Measure methods size keys and labels, and MeasureLayoutSize and
 * MeasureCellSize turn those sizes into a panel size for the current docking mode.
 * PositionItemInRect and PositionCellContent then place the panel and shrink the caller's
 * remaining area. The Draw methods read layout.Metrics().currentBounds, choose between one row and
 * a grid of columns, clip to those bounds and draw each key and label. State passes between calls
 * through the ShapeLayout: the positioning methods write initialBounds, and DrawEntries reads back
 * the AutoSize flag that MeasureCellSize sets.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Carries no instance data; every member is static, so all shared state lives in the three static
/// fields and in the ShapeLayout handed to each method.
/// </summary>
internal struct SheetLayout2
{
    /// <summary>
    /// Inner margin used by the per-point layout. It is subtracted from the panel width before
    /// columns are fitted and added above and below in panel heights, so a 204-wide panel leaves
    /// 200 for entries.
    /// </summary>
    internal static int CellPadding;
    /// <summary>
    /// Ratio applied to a text or key height. A key box is 0.4 of the label height wide, a marker
    /// defaults to 0.4 of the key height, and DrawTextItems stops once less than 0.6 of a key would
    /// remain visible.
    /// </summary>
    internal static float LineSpacingFactor;
    internal static float DefaultIndent;

    /// <summary>
    /// Runs once, before any member is first used. The fields are not readonly, so code elsewhere
    /// in the assembly can change them for every later layout.
    /// </summary>
    static SheetLayout2()
    {
        CellPadding = 4;
        LineSpacingFactor = 0.4f;
        DefaultIndent = 5f;
    }

    /// <summary>
    /// Takes the largest width and the largest height among all series names in the cell font,
    /// chosen independently, so the two may come from different names. With no series the result is
    /// (0, 0), which MeasureContent treats as having no text.
    /// </summary>
    private static SizeF MeasureWidestSeriesName(Canvas canvas, ShapeLayout layout)
    {
        ElementList series = layout.Metrics().GetSheet().GetDataSeries();
        SizeF result = new SizeF(0f, 0f);
        for (int index = 0; index < series.Count; index++)
        {
            ChartSeriesGroup group = series.ElementAt(index);
            SizeF size = canvas.MeasureString(group.Name(), layout.Metrics().CellFont());
            if (result.Width < size.Width)
                result.Width = size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Decides whether any key will be drawn as a line rather than a swatch. HasCollectedChildren
    /// short-circuits to true. Otherwise a series qualifies only if its line format is visible, its
    /// token is not a filled type and it is not a grouped type. An empty list without collected
    /// children gives false.
    /// </summary>
    private static bool HasLineKeys(ElementList series)
    {
        if (series.HasCollectedChildren())
            return true;
        for (int index = 0; index < series.Count; index++)
        {
            ChartSeriesGroup group = series.ElementAt(index);
            if (!group.GetLineFormat().IsVisible())
                continue;
            if (IsFilledType(group.NextToken()))
                continue;
            if (group.IsGroupedType())
                continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Computes the key box that precedes each label. Example: names 15 high give 6 x 15 (15 x
    /// 0.4), or 22.5 x 15 (3 x 15 / 2) when line keys exist, which leaves room for a line segment.
    /// When no name has any width, the box falls back to a width of 28 for line keys or the layout
    /// padding otherwise, with the layout row height.
    /// </summary>
    internal static SizeF MeasureContent(Canvas canvas, ShapeLayout layout)
    {
        SizeF nameSize = MeasureWidestSeriesName(canvas, layout);
        bool lineKeys = HasLineKeys(layout.Metrics().GetSheet().GetDataSeries());
        if (nameSize.Width == 0f)
        {
            if (lineKeys)
                return new SizeF(28f, layout.GetRowHeight());
            return new SizeF((float)layout.GetPadding(), (float)layout.GetRowHeight());
        }
        float width = nameSize.Height * LineSpacingFactor;
        float height = nameSize.Height;
        if (lineKeys)
            width = 3f * height / 2f;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Centers the panel along its docked edge within rect and leaves the other axis alone. Top and
    /// bottom panels move in X, left and right panels in Y, and other modes not at all. A panel at
    /// least as large as rect keeps its position. Example: rect X 10 and width 200 with a panel 100
    /// wide gives X = 10 + 100 / 2 = 60, using integer division.
    /// </summary>
    internal static void CenterInRect(ShapeLayout layout, Rectangle rect)
    {
        Size size = layout.Metrics().initialBounds.Size;
        int height = rect.Height;
        int width = rect.Width;
        switch (layout.Mode())
        {
            case LayoutMode2.Bottom:
            case LayoutMode2.Top:
                if (width > size.Width)
                    layout.Metrics().initialBounds.X = rect.X + (width - size.Width) / 2;
                break;
            case LayoutMode2.Left:
            case LayoutMode2.Right:
                if (height > size.Height)
                    layout.Metrics().initialBounds.Y = rect.Y + (height - size.Height) / 2;
                break;
        }
    }

    /// <summary>
    /// Returns false for the listed kinds and true for every other kind. Any kind not listed is
    /// therefore drawn as a filled square by DrawItemLine and DrawItemAtIndex, and HasLineKeys
    /// excludes such series from line keys.
    /// </summary>
    private static bool IsFilledType(PatternKind2 kind)
    {
        switch (kind)
        {
            case PatternKind2.Kind37:
            case PatternKind2.Kind40:
            case PatternKind2.Kind41:
            case PatternKind2.Kind42:
            case PatternKind2.Kind38:
            case PatternKind2.Kind39:
            case PatternKind2.Kind60:
            case PatternKind2.Kind63:
            case PatternKind2.Kind64:
            case PatternKind2.Kind61:
            case PatternKind2.Kind62:
            case PatternKind2.Kind57:
            case PatternKind2.Kind12:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true only for the listed kinds. DrawItemLine and DrawItemAtIndex draw a marker on
    /// the line key only for these kinds.
    /// </summary>
    internal static bool IsDelimiterToken(PatternKind2 kind)
    {
        switch (kind)
        {
            case PatternKind2.Kind40:
            case PatternKind2.Kind41:
            case PatternKind2.Kind42:
            case PatternKind2.Kind60:
            case PatternKind2.Kind63:
            case PatternKind2.Kind61:
            case PatternKind2.Kind58:
            case PatternKind2.Kind12:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Draws a series-level key into bounds using the series' own formatting, not a point's:
    /// GetErrorBars() supplies the fill and GetLineFormat() the line.
    /// </summary>
    internal static void DrawItemLine(Canvas canvas, RectangleF bounds, ChartSeriesGroup group)
    {
        PatternKind2 kind = group.NextToken();
        // Filled kinds get a square as wide as bounds, centered vertically, and nothing else is
        // drawn.
        if (IsFilledType(kind))
        {
            float side = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory3.FillRectangle(canvas, box, group.GetErrorBars());
            LineStyleRenderer.DrawRectangleOutline(canvas, box, group.GetLineFormat());
            return;
        }
        // The line runs through the vertical middle across the full width, whether or not a marker
        // follows.
        if (group.GetLineFormat().IsVisible())
            LineStyleRenderer.DrawLineCoords(canvas, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, group.GetLineFormat());
        if (!IsDelimiterToken(kind))
            return;
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // Marker size rule. A nonzero marker scale is kept while the line width stays within 0.4
        // of the key height. A thicker line grows the marker to between 1 and 2 times 0.4 of the
        // height, which is then scaled by PageScale / 72 and rounded. Example: a height of 20
        // gives a threshold of 8; a lineWidth of 12 with a chart-area scale of 10 caps the ratio
        // at 1, so 20 x 0.4 x 2 = 16, which stays 16 when PageScale is 72.
        if (group.GetMarker().Scale != 0)
        {
            int lineWidth = (int)(group.ShapePropertiesRef().Scale() * 72 / canvas.PageScale());
            if (lineWidth <= bounds.Height * LineSpacingFactor)
            {
                markerSize = group.GetMarker().Scale;
            }
            else
            {
                float ratio = lineWidth / group.GetChart().GetChartArea().ComputeScale();
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = bounds.Height * LineSpacingFactor * (1f + ratio);
                // Adding 0.5 before the int cast rounds the positive size to the nearest whole
                // number.
                markerSize = (int)(markerSize * canvas.PageScale() / 72f + 0.5);
            }
        }
        else
        {
            // With a zero scale the marker takes 0.4 of the key height, for example 8 for a
            // 20-high key.
            markerSize = bounds.Height * LineSpacingFactor;
        }
        // Stores the computed size back into the series marker, so later calls see a nonzero scale
        // and take the first branch. DrawItemAtIndex and DrawEntry compute the size the same way
        // but do not store it.
        group.GetMarker().SetScale((int)markerSize);
        DrawMarkerShape(canvas, centerX, centerY, group.GetMarker(), group.GetMarker().Scale, true);
    }

    /// <summary>
    /// Picks a default marker shape for a series position. Index -1 gives a square, a series whose
    /// token is Kind12 always gets a circle, and other indices cycle through nine shapes. Example:
    /// index 7 gives 7 % 9 + 2 = 9, ShortBar; index 10 gives 1 + 2 = 3, Square.
    /// </summary>
    internal static ImageFormat2 GetMarkerKind(ChartSeriesGroup group, int index)
    {
        if (index == -1)
            return ImageFormat2.Square;
        if (group.NextToken() == PatternKind2.Kind12)
            return ImageFormat2.Circle;
        // The C# remainder keeps the sign of the dividend, so a negative index other than -1 ends
        // below 2 and falls through to None; -2 gives 0.
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return ImageFormat2.Diamond;
            case 3:
                return ImageFormat2.Square;
            case 4:
                return ImageFormat2.Triangle;
            case 5:
                return ImageFormat2.Cross;
            case 6:
                return ImageFormat2.Star;
            case 7:
                return ImageFormat2.Circle;
            case 8:
                return ImageFormat2.Plus;
            case 9:
                return ImageFormat2.ShortBar;
            case 10:
                return ImageFormat2.LongBar;
        }
        return ImageFormat2.None;
    }

    /// <summary>
    /// Draws one marker centered on (x, y), filled with the renderer's secondary color and outlined
    /// in the layout color. The solid brush is used only by the two bar shapes, and all three GDI
    /// objects are disposed on exit. Most shapes first shrink size by 1 or 2 so the outline stays
    /// within the requested size. Style None returns before any object is created.
    /// </summary>
    internal static void DrawMarkerShape(Canvas canvas, float x, float y, RenderContext marker, float size, bool compact)
    {
        if (marker.GetStyle() == ImageFormat2.None)
            return;
        using (Brush fill = new SolidBrush(marker.GetRendererInternal().SecondaryColor))
        using (Pen pen = new Pen(marker.GetLayoutInternal().GetColor()))
        using (Brush solid = new SolidBrush(marker.GetLayoutInternal().GetColor()))
        {
            float width;
            float height;
            switch (marker.GetStyle())
            {
                // Four points at half the reduced size to the left, above, right and below the
                // center; size 9 becomes 8, so each point lies 4 from the center.
                case ImageFormat2.Diamond:
                    size--;
                    PointF[] diamond = new PointF[4];
                    diamond[0].X = x - size / 2f;
                    diamond[0].Y = y;
                    diamond[1].X = x;
                    diamond[1].Y = y - size / 2f;
                    diamond[2].X = x + size / 2f;
                    diamond[2].Y = y;
                    diamond[3].X = x;
                    diamond[3].Y = y + size / 2f;
                    canvas.FillPolygon(fill, diamond);
                    canvas.DrawPolygon(pen, diamond);
                    break;
                // Size 10 becomes an 8 x 8 square starting at (x - 4, y - 4).
                case ImageFormat2.Square:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    canvas.FillRectangle(fill, x, y, width, height);
                    canvas.DrawRectangle(pen, x, y, width, height);
                    break;
                // The base runs along the bottom edge and the apex sits at top center.
                case ImageFormat2.Triangle:
                    size--;
                    PointF[] triangle = new PointF[3];
                    triangle[0].X = x - size / 2f;
                    triangle[0].Y = y + size / 2f;
                    triangle[1].X = x;
                    triangle[1].Y = y - size / 2f;
                    triangle[2].X = x + size / 2f;
                    triangle[2].Y = y + size / 2f;
                    canvas.FillPolygon(fill, triangle);
                    canvas.DrawPolygon(pen, triangle);
                    break;
                // Uses the full size; both diagonals are inset 2 from the corners of the filled
                // square.
                case ImageFormat2.Cross:
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    canvas.FillRectangle(fill, x, y, width, height);
                    canvas.DrawLine(pen, x + 2f, y + 2f, x + size - 2f, y + size - 2f);
                    canvas.DrawLine(pen, x + 2f, y + size - 2f, x + size - 2f, y + 2f);
                    break;
                // A filled square crossed by both diagonals and a vertical center line.
                case ImageFormat2.Star:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    canvas.FillRectangle(fill, x, y, width, height);
                    canvas.DrawLine(pen, x, y, x + width, y + height);
                    canvas.DrawLine(pen, x, y + height, x + width, y);
                    canvas.DrawLine(pen, x + width / 2f, y, x + width / 2f, y + height);
                    break;
                // Compact circles lose 2 above size 4 but only 1 at 4 or below; non-compact
                // circles always lose 1. For example, compact size 10 gives a diameter of 8 and
                // size 4 gives 3.
                case ImageFormat2.Circle:
                    if (!compact)
                        size--;
                    else if (size <= 4f)
                        size--;
                    else
                        size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    canvas.FillEllipse(fill, x, y, width, height);
                    canvas.DrawEllipse(pen, x, y, width, height);
                    break;
                // A filled square with horizontal and vertical lines through its center.
                case ImageFormat2.Plus:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    canvas.FillRectangle(fill, x, y, width, height);
                    canvas.DrawLine(pen, x, y + height / 2f, x + width, y + height / 2f);
                    canvas.DrawLine(pen, x + width / 2f, y, x + width / 2f, y + height);
                    break;
                // Width is half the rounded-up size plus one, truncated. Height is a fifth of the
                // size truncated down to an even number, with a floor of 2. Only y is centered, so
                // the bar starts at x and extends right. Size 23 gives 12 x 4.
                case ImageFormat2.ShortBar:
                    width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                    height = (int)(size / 5f) / 2 * 2;
                    if (height < 2f)
                        height = 2f;
                    y -= height / 2f;
                    canvas.FillRectangle(solid, x, y, width, height);
                    break;
                // Twice the ShortBar width and centered on both axes, so size 23 gives a 24 x 4
                // bar starting at x - 12.
                case ImageFormat2.LongBar:
                    width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                    width *= 2f;
                    height = (int)(size / 5f) / 2 * 2;
                    if (height < 2f)
                        height = 2f;
                    x -= width / 2f;
                    y -= height / 2f;
                    canvas.FillRectangle(solid, x, y, width, height);
                    break;
            }
        }
    }

    /// <summary>
    /// True only when the chart has exactly one data series, its token is one of the listed kinds,
    /// and either IsInvertedFlag is set or the series has points that do not all look alike. Zero
    /// points, or a single point (which AllPointsAlike always accepts), give false unless the flag
    /// is set.
    /// </summary>
    internal static bool IsSimpleFormula(ChartView chart)
    {
        if (chart.GetDataSeries().Count != 1)
            return false;
        ChartSeriesGroup group = chart.GetDataSeries().ElementAt(0);
        PatternKind2[] kinds = new PatternKind2[]
        {
            PatternKind2.Kind14, PatternKind2.Kind16, PatternKind2.Kind17, PatternKind2.Kind20,
            PatternKind2.Kind18, PatternKind2.Kind19, PatternKind2.Kind15, PatternKind2.Kind6,
            PatternKind2.Kind8, PatternKind2.Kind11, PatternKind2.Kind9, PatternKind2.Kind7,
            PatternKind2.Kind37, PatternKind2.Kind39, PatternKind2.Kind42, PatternKind2.Kind43,
            PatternKind2.Kind38, PatternKind2.Kind41, PatternKind2.Kind40, PatternKind2.Kind60,
            PatternKind2.Kind61, PatternKind2.Kind62, PatternKind2.Kind63, PatternKind2.Kind64,
            PatternKind2.Kind57, PatternKind2.Kind59, PatternKind2.Kind58, PatternKind2.Kind12,
            PatternKind2.Kind13, PatternKind2.Kind28, PatternKind2.Kind30, PatternKind2.Kind31,
            PatternKind2.Kind33, PatternKind2.Kind32, PatternKind2.Kind34, PatternKind2.Kind29,
            PatternKind2.Kind21, PatternKind2.Kind23, PatternKind2.Kind22, PatternKind2.Kind24,
            PatternKind2.Kind26, PatternKind2.Kind25, PatternKind2.Kind27, PatternKind2.Kind50,
            PatternKind2.Kind52, PatternKind2.Kind53, PatternKind2.Kind55, PatternKind2.Kind54,
            PatternKind2.Kind56, PatternKind2.Kind51
        };
        // Linear search; running past the end leaves index equal to the array length, which means
        // no match.
        int index = 0;
        while (index < kinds.Length)
        {
            if (group.NextToken() == kinds[index])
                break;
            index++;
        }
        if (index == kinds.Length)
            return false;
        SampleCollection points = group.GetPoints();
        group.NextToken();
        if (group.IsInvertedFlag())
            return true;
        if (points.Count <= 0)
            return false;
        if (AllPointsAlike(points))
            return false;
        return true;
    }

    /// <summary>
    /// Compares every point with the first on PageSetup, CommandQueue and FormatCache, the values
    /// DrawItemAtIndex uses for fill, outline and marker. The first difference returns false. With
    /// zero or one point the loop body never runs and the result is true.
    /// </summary>
    private static bool AllPointsAlike(SampleCollection points)
    {
        for (int index = 1; index < points.Count; index++)
        {
            if (!points.GetItem(0).PageSetup().IsSameAppearance(points.GetItem(index).PageSetup()))
                return false;
            if (!points.GetItem(0).CommandQueue().IsSameAs(points.GetItem(index).CommandQueue()))
                return false;
            if (!points.GetItem(0).FormatCache().IsSameAppearance(points.GetItem(index).FormatCache()))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Draws one key and label per point of group inside currentBounds. When the metrics are
    /// disabled it hands off to DrawTextBlock, which spaces entries with the layout's border and
    /// marker values instead of CellPadding.
    /// </summary>
    internal static void DrawTextItems(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group)
    {
        if (!layout.Metrics().IsEnabled())
        {
            DrawTextBlock(canvas, layout, group);
            return;
        }
        layout.Metrics().Layout();
        int count = layout.GetEntryCount(group);
        ChartView chart = layout.Metrics().GetSheet();
        chart.GetChartType();
        SampleCollection points = group.GetPoints();
        chart.GetTitleBox().FitToPage();
        RoundedPainter.PaintRoundedBorder(canvas, layout.Metrics());
        // Labels may wrap to at most a third of the chart height.
        float maxTextHeight = chart.get_Height() / 3f;
        SizeF keySize = MeasureContent(canvas, layout);
        // The text width is what remains of the panel after CellPadding and one key box.
        int textWidth = layout.Metrics().currentBounds.Width - CellPadding - (int)keySize.Width;
        SizeF textBox = new SizeF(textWidth, maxTextHeight);
        SizeF itemSize = MeasureItemsInBox(canvas, layout, group, textBox);
        int entryWidth = (int)(keySize.Width + itemSize.Width);
        int areaWidth = layout.Metrics().currentBounds.Width;
        int areaHeight = layout.Metrics().currentBounds.Height;
        // Grid fit: columns is the number of whole entries that fit across the padded width, at
        // least 1, and rows follow from the entry count. Example: a panel 204 wide, entries 50
        // wide and 10 entries give columns floor(200 / 50) = 4 and rows ceil(10 / 4) = 3.
        int columns = DrawingUtils.RoundDown((float)(areaWidth - CellPadding) / (float)entryWidth);
        if (columns < 1)
            columns = 1;
        int rows = DrawingUtils.RoundUp((float)count / (float)columns);
        // All operands are ints, so the per-column gap is truncated before conversion; a negative
        // gap is clamped to 0 below.
        float columnGap = (areaWidth - CellPadding - entryWidth * columns) / columns;
        if (columnGap < 0f)
            columnGap = 0f;
        float rowGap = (int)((areaHeight - 2 * CellPadding - itemSize.Height * rows) / rows);
        if (rowGap < 0f)
            rowGap = 0f;
        // If every key plus the summed width of all labels fits on one padded line, the grid gives
        // way to a single row. The leftover width is spread evenly per entry: keys 6 wide for 5
        // entries plus 120 of labels gives 150, so each gap is (200 - 150) / 5 = 10.
        SizeF columnSize = MeasureTextColumn(canvas, layout, group);
        int totalWidth = (int)(keySize.Width * count + columnSize.Width);
        if (totalWidth <= areaWidth - CellPadding)
        {
            columns = 1;
            rows = 1;
            columnGap = (areaWidth - CellPadding - totalWidth) / count;
            rowGap = (int)((areaHeight - itemSize.Height * rows) / rows);
        }
        // Starting half a gap in and half a row gap down splits each gap evenly on both sides of
        // an entry.
        float left = layout.Metrics().currentBounds.X + CellPadding;
        float top = layout.Metrics().currentBounds.Y;
        left += (float)columnGap / 2f;
        top += (float)rowGap / 2f;
        // The state saved here is restored after the loop, so clipping to currentBounds does not
        // carry over into the caller's later drawing.
        GraphicsState state = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(layout.Metrics().currentBounds);
        // Inset between the key and its label, applied on both sides when fitting the text into a
        // cell.
        float textInset = CellPadding;
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        // Height of one typographic line in the cell font, used to center the label's first line
        // on the middle of the key.
        SizeF lineSize = canvas.MeasureString(RecordTableEnumerator.GetString("", 13), layout.Metrics().CellFont(), int.MaxValue, format);
        float lineHeight = lineSize.Height;
        ArrayList categories;
        // Points on a non-primary axis take labels from the second category groups; all others
        // take them from the first.
        if (group.GetLayoutMode() != AxisKind.Primary)
            categories = chart.GetDataSeries().SecondGroups();
        else
            categories = chart.GetDataSeries().FirstGroups();
        float bottom = layout.Metrics().currentBounds.Y + layout.Metrics().currentBounds.Height;
        // The 1-based number serves both as the default label and as the counter for row wraps, so
        // hidden points still count toward filling a row.
        for (int number = 1; number <= points.Count; number++)
        {
            if (layout.IsEntryHidden(number - 1))
                continue;
            // Stops once less than 60 percent of the next key's height would remain above the
            // bottom edge.
            if (top + keySize.Height * (1f - LineSpacingFactor) > bottom)
                break;
            RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
            DrawItemAtIndex(canvas, keyBounds, group, number - 1);
            string text = number.ToString();
            // A category at this index is formatted as the label. If categories exist but run
            // short, a fixed RecordTableEnumerator string is used. With no categories at all, the
            // label stays as the point number.
            if (number - 1 < categories.Count)
                text = FormatCategory(chart, (TreeNode3)categories[number - 1], chart.IsDirty());
            else if (categories.Count != 0)
                text = RecordTableEnumerator.GetString("", 13);
            float cellWidth = (areaWidth - CellPadding) / columns;
            float cellHeight = itemSize.Height;
            // When the key overhangs the bottom edge, the cell height is reduced by the overhang.
            if (top + keySize.Height > bottom)
                cellHeight -= top + keySize.Height - bottom;
            RectangleF cell = new RectangleF(left + keySize.Width, top, cellWidth, cellHeight);
            // textSize is measured with the default format at the full text width and is used only
            // to advance in single-row mode. fitSize uses the typographic format within the cell
            // minus both insets and sizes the drawn rectangle.
            SizeF textSize = canvas.MeasureString(text, layout.Metrics().CellFont(), new SizeF(textWidth, maxTextHeight));
            SizeF fitSize = canvas.MeasureString(text, layout.Metrics().CellFont(), new SizeF(cellWidth - textInset * 2f, maxTextHeight), format);
            float middle = cell.Y + keySize.Height / 2f;
            // The label box starts half a line above the key's middle, less another 0.5, and the
            // next line makes it 1 taller.
            RectangleF textBounds = new RectangleF(cell.X + textInset, middle - lineHeight / 2f - 0.5f, fitSize.Width, fitSize.Height);
            textBounds.Height += 1f;
            canvas.DrawString(text, layout.Metrics().CellFont(), new SolidBrush(layout.Metrics().FontColor()), textBounds, format);
            // In grid mode each entry advances by the entry width plus the gap, and after every
            // columns-th point the position returns to the left edge and drops one item height
            // plus the row gap. In single-row mode it advances by the key plus this label's own
            // width.
            if (totalWidth > areaWidth - CellPadding)
            {
                left += entryWidth;
                left += columnGap;
                if (number % columns == 0)
                {
                    left = layout.Metrics().currentBounds.X + CellPadding + (float)columnGap / 2f;
                    top += itemSize.Height;
                    top += rowGap;
                }
            }
            else
            {
                left += keySize.Width + textSize.Width;
                left += columnGap;
            }
        }
        canvas.Restore(state);
    }

    /// <summary>
    /// Per-point drawing as in DrawTextItems, but spaced with the layout's border, marker spacing,
    /// offset and spacing values, and with its key box taken from GetInnerSize.
    /// </summary>
    internal static void DrawTextBlock(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group)
    {
        layout.Metrics().Layout();
        int count = layout.GetEntryCount(group);
        ChartView chart = layout.Metrics().GetSheet();
        chart.GetChartType();
        SampleCollection points = group.GetPoints();
        chart.GetTitleBox().FitToPage();
        RoundedPainter.PaintRoundedBorder(canvas, layout.Metrics());
        float maxTextHeight = chart.get_Height() / 3f;
        SizeF keySize = GetInnerSize(layout);
        int border = layout.GetBorderWidth();
        int markerSize = layout.GetMarkerSize();
        float offset = layout.GetOffset();
        float spacing = layout.GetSpacing();
        int lineCount = 1;
        int areaWidth = layout.Metrics().currentBounds.Width;
        int areaHeight = layout.Metrics().currentBounds.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF itemSize = SizeF.Empty;
        int entryWidth = 0;
        SizeF textBox = SizeF.Empty;
        // For the single-row test, each label's wrapped width plus two marker spacings is summed,
        // then one key per entry is added.
        SizeF labelSize = MeasureLabelSize(canvas, layout, group);
        int totalWidth = (int)(keySize.Width * count + labelSize.Width);
        bool singleRow = false;
        int columns;
        int rows;
        // Grid branch: the available width loses one marker spacing, and each entry takes a key,
        // the widest label and two marker spacings. lineCount divides the tallest label by
        // ComputeScale() and rounds up, so a height of 30 against 14 gives 3.
        if (totalWidth > areaWidth - border)
        {
            int availableWidth = layout.Metrics().currentBounds.Width - border - markerSize;
            int textWidth = availableWidth - (int)keySize.Width;
            textBox = new SizeF(textWidth, maxTextHeight);
            itemSize = MeasureWithinSize(canvas, layout, group, textBox);
            entryWidth = (int)(keySize.Width + itemSize.Width + 2 * markerSize);
            columns = DrawingUtils.RoundDown((float)availableWidth / (float)entryWidth);
            if (columns < 1)
                columns = 1;
            rows = DrawingUtils.RoundUp((float)count / (float)columns);
            columnGap = (float)(availableWidth - entryWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - itemSize.Height * rows) / rows;
            lineCount = DrawingUtils.RoundUp(itemSize.Height / layout.Metrics().ComputeScale());
        }
        else
        {
            columns = count;
            rows = 1;
            columnGap = (float)(areaWidth - border - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - layout.GetRowHeight() * rows) / (float)rows;
            singleRow = true;
        }
        if (columnGap < 0f)
            columnGap = 0f;
        // The minimum row gap is offset when labels fit on one line and spacing when any label
        // wraps.
        if (lineCount <= 1)
        {
            if (rowGap < offset)
                rowGap = offset;
        }
        else if (rowGap < spacing)
        {
            rowGap = spacing;
        }
        float left = layout.Metrics().currentBounds.X;
        float top = layout.Metrics().currentBounds.Y;
        left += border;
        left += (float)columnGap / 2f;
        // Top moves down only for a positive gap; DrawEntries uses the absolute value instead.
        if (rowGap > 0f)
            top += (float)rowGap / 2f;
        GraphicsState state = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(layout.Metrics().currentBounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        ArrayList categories;
        if (group.GetLayoutMode() != AxisKind.Primary)
            categories = chart.GetDataSeries().SecondGroups();
        else
            categories = chart.GetDataSeries().FirstGroups();
        for (int number = 1; number <= points.Count; number++)
        {
            if (layout.IsEntryHidden(number - 1))
                continue;
            // Stops only after top has passed the bottom edge, so an entry that starts just above
            // the edge is still drawn and then clipped.
            if (top > layout.Metrics().currentBounds.Bottom)
                break;
            RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
            DrawItemAtIndex(canvas, keyBounds, group, number - 1);
            string text = number.ToString();
            if (number - 1 < categories.Count)
                text = FormatCategory(chart, (TreeNode3)categories[number - 1], chart.IsDirty());
            else if (categories.Count != 0)
                text = RecordTableEnumerator.GetString("", 1);
            // The label starts one marker spacing to the right of the key.
            PointF textOrigin = new PointF(left + keySize.Width + markerSize, top);
            if (!singleRow)
            {
                // Grid labels are drawn into the text box rounded up, so they wrap at the same
                // width used when measuring.
                float cellWidth = DrawingUtils.RoundUp(textBox.Width);
                float cellHeight = DrawingUtils.RoundUp(textBox.Height);
                RectangleF cell = new RectangleF(textOrigin.X, textOrigin.Y, cellWidth, cellHeight);
                canvas.DrawString(text, layout.Metrics().CellFont(), new SolidBrush(layout.Metrics().FontColor()), cell, format);
                left += entryWidth;
                left += columnGap;
                if (number % columns == 0)
                {
                    left = layout.Metrics().currentBounds.X + border + (float)columnGap / 2f;
                    top += itemSize.Height;
                    top += rowGap;
                }
            }
            else
            {
                // Single-row labels are drawn at a point without wrapping. The advance uses the
                // label wrapped within the panel size, plus the key and two marker spacings.
                canvas.DrawString(text, layout.Metrics().CellFont(), new SolidBrush(layout.Metrics().FontColor()), textOrigin.X, textOrigin.Y, format);
                SizeF textSize = TextMeasure.MeasureWrappedTextInSize(canvas, text, layout.Metrics().CellFont(), layout.Metrics().currentBounds.Size);
                left += keySize.Width + textSize.Width + 2 * markerSize;
                left += columnGap;
            }
        }
        canvas.Restore(state);
    }

    /// <summary>
    /// Draws the key for one point with the point's own formatting, falling back to the series
    /// shape when the point at index is null. Checks run in order: grouped type, then filled type,
    /// then a line with an optional marker. A grouped series therefore never reaches the
    /// filled-square case.
    /// </summary>
    internal static void DrawItemAtIndex(Canvas canvas, RectangleF bounds, ChartSeriesGroup group, int index)
    {
        PatternKind2 kind = group.NextToken();
        group.GetChart().GetPalette(group.IsSelected()).GetColor(group.GetIndex());
        ShapeElement point = group.GetPoints().GetItem(index);
        if (point == null)
            point = group.GetShape();
        if (group.IsGroupedType())
        {
            // The square's side comes from the chart border padding, and the square is centered
            // vertically at the left of bounds; the brush and pen are disposed right after use.
            float side = group.GetChart().GetChartBorder().GetPadding();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            using (Brush brush = BrushFactory3.CreateBrush(point.PageSetup(), box))
            {
                canvas.FillRectangle(brush, box);
            }
            using (Pen pen = LineStyleRenderer.CreateDashedPen(point.CommandQueue()))
            {
                canvas.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
            }
            return;
        }
        if (IsFilledType(kind))
        {
            float side = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory3.FillRectangle(canvas, box, point.PageSetup());
            LineStyleRenderer.DrawRectangleOutline(canvas, box, point.CommandQueue());
            return;
        }
        // The line is left out for Kind12 and Kind13 even when the line format is visible.
        if (group.GetLineFormat().IsVisible() && group.NextToken() != PatternKind2.Kind12 && group.NextToken() != PatternKind2.Kind13)
            LineStyleRenderer.DrawLineCoords(canvas, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, point.CommandQueue());
        if (!IsDelimiterToken(kind))
            return;
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // Same marker size rule as DrawItemLine, but the result only goes to DrawMarkerShape and
        // the series marker's scale is left unchanged.
        if (group.GetMarker().Scale != 0)
        {
            int lineWidth = (int)(group.ShapePropertiesRef().Scale() * 72 / canvas.PageScale());
            if (lineWidth <= bounds.Height * LineSpacingFactor)
            {
                markerSize = group.GetMarker().Scale;
            }
            else
            {
                float ratio = lineWidth / group.GetChart().GetChartArea().ComputeScale();
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = bounds.Height * LineSpacingFactor * (1f + ratio);
                markerSize = (int)(markerSize * canvas.PageScale() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * LineSpacingFactor;
        }
        // The point's FormatCache supplies the marker style and both colors.
        DrawMarkerShape(canvas, centerX, centerY, point.FormatCache(), markerSize, true);
    }

    /// <summary>
    /// Returns the widest and the tallest label, taken separately, each fitted into box with no
    /// rotation and centered alignment. With no points the width stays 0 and the result becomes (0,
    /// row height), so callers always get a usable height.
    /// </summary>
    internal static SizeF MeasureItemsInBox(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group, SizeF box)
    {
        SampleCollection points = group.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ChartView chart = layout.Metrics().GetSheet();
        ArrayList categories;
        if (group.GetLayoutMode() != AxisKind.Primary)
            categories = chart.GetDataSeries().SecondGroups();
        else
            categories = chart.GetDataSeries().FirstGroups();
        // With no categories, the labels are the point numbers 1 to Count.
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = GraphicsUtilities.ToSizeF(TextMeasure.MeasureRotatedSize(canvas, number.ToString(), 0, layout.Metrics().CellFont(), box, PatternKind.Center, PatternKind.Center));
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int index = 0; index < points.Count; index++)
            {
                SizeF size;
                // When there are fewer categories than points, every point is measured as the same
                // fixed string, so no category is read past the end of the list.
                if (categories.Count < points.Count)
                {
                    size = canvas.MeasureString(RecordTableEnumerator.GetString("", 0), layout.Metrics().CellFont());
                }
                else
                {
                    TreeNode3 category = (TreeNode3)categories[index];
                    string text = FormatCategory(chart, category, chart.IsDirty());
                    size = GraphicsUtilities.ToSizeF(TextMeasure.MeasureRotatedSize(canvas, text, 0, layout.Metrics().CellFont(), box, PatternKind.Center, PatternKind.Center));
                }
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        if (result.Width != 0f)
            return result;
        return new SizeF(0f, layout.GetRowHeight());
    }

    private static string FormatCategory(ChartView chart, TreeNode3 category, bool use1904)
    {
        string format = category.GetName();
        if (category.HasValue())
        {
            double serial = Convert.ToDouble(category.Value);
            DateTime date = DrawingUtils.ConvertFromSerialDate(serial, use1904);
            return NumberFormatter.FormatWithContext(chart.RendererHost(), date, format);
        }
        return NumberFormatter.FormatWithContext(chart.RendererHost(), category.Value, format);
    }

    /// <summary>
    /// Sums the label widths and keeps the tallest height, giving the length of all labels on one
    /// line. DrawTextItems and MeasureLayoutSize compare this length with the panel width to choose
    /// a single row. Unlike MeasureItemsInBox, it walks the categories rather than the points once
    /// categories exist.
    /// </summary>
    internal static SizeF MeasureTextColumn(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group)
    {
        ChartView chart = layout.Metrics().GetSheet();
        SampleCollection points = group.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (group.GetLayoutMode() != AxisKind.Primary)
            categories = chart.GetDataSeries().SecondGroups();
        else
            categories = chart.GetDataSeries().FirstGroups();
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = canvas.MeasureString(number.ToString(), layout.Metrics().CellFont());
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int index = 0; index < categories.Count; index++)
            {
                SizeF size;
                // With fewer categories than points, each category counts as the fixed string's
                // width, so the sum covers categories.Count entries.
                if (categories.Count < points.Count)
                {
                    size = canvas.MeasureString(RecordTableEnumerator.GetString("", 16), layout.Metrics().CellFont());
                }
                else
                {
                    TreeNode3 category = (TreeNode3)categories[index];
                    string text = FormatCategory(chart, category, chart.IsDirty());
                    size = canvas.MeasureString(text, layout.Metrics().CellFont());
                }
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Key box for the widest label fitted into the full chart width and a third of its height: 0.4
    /// of the label height wide and the label height tall, for example 6 x 15. With no points it
    /// uses the row height.
    /// </summary>
    internal static SizeF MeasureBulletArea(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group)
    {
        SizeF size = MeasureItemsInBox(canvas, layout, group, new SizeF(layout.Workbook().Width, layout.Workbook().get_Height() / 3f));
        float width = size.Height * LineSpacingFactor;
        float height = size.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Panel size for per-point drawing. Disabled metrics return their fixed ComputeSize. Top,
    /// Bottom and floating panels whose Visible() is false lay out horizontally, with height
    /// limited to half the plot area. All others stack vertically within a third of the chart
    /// width.
    /// </summary>
    internal static Size MeasureLayoutSize(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group)
    {
        if (!layout.Metrics().IsEnabled())
            return layout.Metrics().ComputeSize();
        group.GetPoints();
        int count = layout.GetEntryCount(group);
        int width;
        int height;
        int plotHeight = layout.Workbook().GetChartArea().BoundsHeight();
        bool horizontal = layout.Mode() == LayoutMode2.Top
            || layout.Mode() == LayoutMode2.Bottom
            || (layout.Mode() == LayoutMode2.Floating && !layout.Visible());
        if (horizontal)
        {
            SizeF box = new SizeF((float)(layout.Workbook().Width - 2 * AxisScaleSolver.EdgeMargin), (float)(plotHeight / 2 - AxisScaleSolver.EdgeMargin));
            SizeF keySize = MeasureContent(canvas, layout);
            SizeF itemSize = MeasureItemsInBox(canvas, layout, group, box);
            // The added 1 keeps entryWidth at least 1 for non-negative measurements, so the
            // division below never divides by zero.
            int entryWidth = (int)(keySize.Width + itemSize.Width) + 1;
            int available = layout.Workbook().GetChartArea().BoundsWidth() - 2 * AxisScaleSolver.EdgeMargin - CellPadding;
            int perRow = available / entryWidth;
            if (perRow == 0)
                perRow = 1;
            SizeF columnSize = MeasureTextColumn(canvas, layout, group);
            int totalWidth = (int)(keySize.Width * count + columnSize.Width) + 1;
            // On overflow, the panel uses as many rows of perRow entries as needed, each one label
            // line high, plus CellPadding above and below.
            if (totalWidth > available)
            {
                width = CellPadding + perRow * entryWidth;
                height = DrawingUtils.RoundUp((float)count / (float)perRow) * (int)columnSize.Height + 2 * CellPadding;
                int maxHeight = plotHeight / 2 - AxisScaleSolver.EdgeMargin;
                // If that is taller than half the plot, the entry count grows a row at a time
                // until the height passes the limit or all entries are counted, and the last row
                // is dropped if entries remain. Example: perRow 3, 20 entries, line height 15 and
                // a limit of 50 give heights 8, 23, 38 and 53; 53 passes the limit with 12
                // counted, fewer than 20, so the height becomes 38.
                if (height > maxHeight)
                {
                    int total = 0;
                    int shown = 0;
                    while (total <= maxHeight && shown <= count)
                    {
                        total = DrawingUtils.RoundUp((float)shown / (float)perRow) * (int)columnSize.Height + 2 * CellPadding;
                        shown += perRow;
                    }
                    if (shown >= count)
                        height = total;
                    else
                        height = total - (int)columnSize.Height;
                }
            }
            else
            {
                width = CellPadding + totalWidth;
                height = (int)columnSize.Height + 2 * CellPadding;
            }
            // Final clamp to the plot height less both edge margins.
            if (height > plotHeight - 2 * AxisScaleSolver.EdgeMargin)
                height = plotHeight - 2 * AxisScaleSolver.EdgeMargin;
        }
        else
        {
            int maxHeight = plotHeight - 2 * AxisScaleSolver.EdgeMargin;
            int maxWidth = layout.Workbook().Width / 3;
            SizeF box = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF keySize = MeasureContent(canvas, layout);
            SizeF itemSize = MeasureItemsInBox(canvas, layout, group, box);
            width = (int)(2 * CellPadding + keySize.Width + itemSize.Width) + 1;
            // Vertical layout: one item height per entry plus CellPadding top and bottom, so 5
            // entries 15 high give 75 + 8 = 83.
            height = (int)(itemSize.Height + 2 * CellPadding + (count - 1) * itemSize.Height);
            if (width > maxWidth)
                width = maxWidth;
            if (height > maxHeight)
                height = maxHeight;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the per-point panel, places it by docking mode and removes its size plus ControlGap
    /// from area so the caller can lay out the rest; Floating leaves area unchanged. Position and
    /// size are stored in initialBounds and the position is returned.
    /// </summary>
    internal static Point PositionItemInRect(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group, ref Rectangle area)
    {
        float x = 0f;
        float y = 0f;
        Size size = MeasureLayoutSize(canvas, layout, group);
        int chartHeight = layout.Workbook().get_Height();
        int chartWidth = layout.Workbook().Width;
        int margin = AxisScaleSolver.EdgeMargin;
        int gap = AxisScaleSolver.ControlGap;
        layout.Metrics().initialBounds.Size = size;
        switch (layout.Mode())
        {
            case LayoutMode2.Bottom:
                // Centered horizontally with integer division, with the bottom edge one EdgeMargin
                // above the chart bottom; only the area's height shrinks.
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                area.Height -= size.Height + gap;
                break;
            // Placed at the right edge, either EdgeMargin from the top or below the series factory
            // renderer's bounds when HasLabel is true. The area's height also shrinks only when
            // the area is more than twice the panel height, and area.Y does not move, unlike in
            // PositionCellContent.
            case LayoutMode2.Corner:
                x = chartWidth - margin - size.Width;
                if (!layout.Workbook().GetSeriesFactory().HasLabel())
                    y = margin;
                else
                    y = margin + layout.Workbook().GetSeriesFactory().GetRenderer().initialBounds.Height + gap;
                area.Width -= size.Width + gap;
                if (size.Height * 2 < area.Height)
                    area.Height -= size.Height + gap;
                break;
            case LayoutMode2.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                area.X += size.Width + gap;
                area.Width -= size.Width + gap;
                break;
            case LayoutMode2.Floating:
                // Floating position is scaled from the metrics' stored values by chart size over
                // 4000; BoundsLeft 1000 on an 800-wide chart gives x 200.
                x = layout.Metrics().BoundsLeft() * layout.Workbook().Width / 4000;
                y = layout.Metrics().GetLineCount() * layout.Workbook().get_Height() / 4000;
                break;
            case LayoutMode2.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                area.Width -= size.Width + gap;
                break;
            case LayoutMode2.Top:
                x = (chartWidth - size.Width) / 2;
                // Top is always placed below the series factory renderer's height plus the gap,
                // whatever HasLabel returns, and the area moves down by the panel height plus the
                // gap.
                y = margin + layout.Workbook().GetSeriesFactory().GetRenderer().initialBounds.Height + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
        }
        // The int casts truncate any fractional part of the position.
        layout.Metrics().initialBounds.X = (int)x;
        layout.Metrics().initialBounds.Y = (int)y;
        layout.Metrics().initialBounds.Size = size;
        return new Point(layout.Metrics().initialBounds.X, layout.Metrics().initialBounds.Y);
    }

    /// <summary>
    /// Widest and tallest wrapped label within box. Unlike MeasureItemsInBox, it returns (0, 0)
    /// when there are no points.
    /// </summary>
    internal static SizeF MeasureWithinSize(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group, SizeF box)
    {
        SampleCollection points = group.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ChartView chart = layout.Metrics().GetSheet();
        ArrayList categories;
        if (group.GetLayoutMode() != AxisKind.Primary)
            categories = chart.GetDataSeries().SecondGroups();
        else
            categories = chart.GetDataSeries().FirstGroups();
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string label = number.ToString();
                SizeF size = TextMeasure.MeasureWrappedText(canvas, label, layout.Metrics().CellFont(), box);
                if (size.Width > result.Width)
                    result.Width = size.Width;
                if (size.Height > result.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int index = 0; index < points.Count; index++)
            {
                string text;
                if (categories.Count < points.Count)
                {
                    text = RecordTableEnumerator.GetString("", 5);
                }
                else
                {
                    TreeNode3 category = (TreeNode3)categories[index];
                    text = FormatCategory(chart, category, chart.IsDirty());
                }
                SizeF size = TextMeasure.MeasureWrappedText(canvas, text, layout.Metrics().CellFont(), box);
                if (size.Width > result.Width)
                    result.Width = size.Width;
                if (size.Height > result.Height)
                    result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// One-line length used by DrawTextBlock: each label is wrapped within the panel size and
    /// widened by two marker spacings, the widths are summed and the tallest height is kept. It
    /// iterates categories when present, as MeasureTextColumn does.
    /// </summary>
    internal static SizeF MeasureLabelSize(Canvas canvas, ShapeLayout layout, ChartSeriesGroup group)
    {
        int markerSize = layout.GetMarkerSize();
        ChartView chart = layout.Metrics().GetSheet();
        SampleCollection points = group.GetPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (group.GetLayoutMode() != AxisKind.Primary)
            categories = chart.GetDataSeries().SecondGroups();
        else
            categories = chart.GetDataSeries().FirstGroups();
        if (categories.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string label = number.ToString();
                SizeF size = TextMeasure.MeasureWrappedTextInSize(canvas, label, layout.Metrics().CellFont(), layout.Metrics().currentBounds.Size);
                size.Width += 2 * markerSize;
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int index = 0; index < categories.Count; index++)
            {
                string text;
                if (categories.Count < points.Count)
                {
                    text = RecordTableEnumerator.GetString("", 11);
                }
                else
                {
                    TreeNode3 category = (TreeNode3)categories[index];
                    text = FormatCategory(chart, category, chart.IsDirty());
                }
                SizeF size = TextMeasure.MeasureWrappedTextInSize(canvas, text, layout.Metrics().CellFont(), layout.Metrics().currentBounds.Size);
                size.Width += 2 * markerSize;
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Key box for DrawTextBlock: one less than the layout padding wide and one row height tall.
    /// </summary>
    internal static SizeF GetInnerSize(ShapeLayout layout)
    {
        return new SizeF((float)(layout.GetPadding() - 1), (float)layout.GetRowHeight());
    }

    /// <summary>
    /// Same placement as PositionItemInRect, but for the entry-based panel sized by
    /// MeasureCellSize, with the chart size taken from Metrics().GetSheet(). Floating uses
    /// ComputeLeft and ComputeTop, and initialBounds gets the size only after the switch.
    /// </summary>
    internal static Point PositionCellContent(Canvas canvas, ShapeLayout layout, ref Rectangle area)
    {
        float x = 0f;
        float y = 0f;
        Size size = MeasureCellSize(canvas, layout);
        int chartHeight = layout.Metrics().GetSheet().get_Height();
        int chartWidth = layout.Metrics().GetSheet().Width;
        int margin = AxisScaleSolver.EdgeMargin;
        int gap = AxisScaleSolver.ControlGap;
        switch (layout.Mode())
        {
            case LayoutMode2.Bottom:
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                area.Height -= size.Height + gap;
                break;
            case LayoutMode2.Corner:
                x = chartWidth - margin - size.Width;
                if (!layout.Metrics().GetSheet().GetSeriesFactory().HasLabel())
                    y = margin;
                else
                    y = margin + layout.Metrics().GetSheet().GetSeriesFactory().GetRenderer().initialBounds.Height + gap;
                area.Width -= size.Width + gap;
                // When the area is more than twice the panel height, the panel height plus the gap
                // is taken off its top.
                if (area.Height > size.Height * 2)
                {
                    area.Y += size.Height + gap;
                    area.Height -= size.Height + gap;
                }
                break;
            case LayoutMode2.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                area.X += size.Width + gap;
                area.Width -= size.Width + gap;
                break;
            case LayoutMode2.Floating:
                x = layout.Metrics().ComputeLeft();
                y = layout.Metrics().ComputeTop();
                break;
            case LayoutMode2.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                area.Width -= size.Width + gap;
                break;
            case LayoutMode2.Top:
                x = (chartWidth - size.Width) / 2;
                y = margin + layout.Metrics().GetSheet().GetSeriesFactory().GetRenderer().initialBounds.Height + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
        }
        layout.Metrics().initialBounds.X = (int)x;
        layout.Metrics().initialBounds.Y = (int)y;
        layout.Metrics().initialBounds.Size = size;
        return new Point(layout.Metrics().initialBounds.X, layout.Metrics().initialBounds.Y);
    }

    /// <summary>
    /// Panel size for entry-based drawing. Besides returning the size, it sets the layout's
    /// AutoSize flag, which DrawEntries later passes to OrderedElements. The entry count comes from
    /// PendingShapes().InactiveCount().
    /// </summary>
    internal static Size MeasureCellSize(Canvas canvas, ShapeLayout layout)
    {
        SizeF spacing = MeasureSpacing(canvas, layout);
        ChartView chart = layout.Metrics().GetSheet();
        // Disabled metrics keep their fixed size. The flag becomes true when fewer than two
        // chart-wide entries fit across it: a fixed width of 150 with entries 80 wide gives 1, so
        // the flag is true.
        if (!layout.Metrics().IsEnabled())
        {
            Size fixedSize = layout.Metrics().ComputeSize();
            SizeF entries = MeasureEntries(canvas, layout, new SizeF((float)chart.Width, (float)chart.get_Height()));
            int entryWidth = DrawingUtils.RoundUp(spacing.Width + entries.Width);
            if (DrawingUtils.RoundDown(fixedSize.Width / entryWidth) < 2)
                layout.AutoSize(true);
            else
                layout.AutoSize(false);
            return fixedSize;
        }
        int border = layout.GetBorderWidth();
        int markerSize = layout.GetMarkerSize();
        chart.GetDataSeries();
        int count = layout.PendingShapes().InactiveCount();
        int plotHeight = chart.GetChartArea().BoundsHeight();
        int width;
        int height;
        bool horizontal = layout.Mode() == LayoutMode2.Top
            || layout.Mode() == LayoutMode2.Bottom
            || (layout.Mode() == LayoutMode2.Floating && !layout.Visible());
        if (horizontal)
        {
            SizeF box = new SizeF((float)(chart.Width - 2 * AxisScaleSolver.EdgeMargin), (float)(plotHeight / 2 - AxisScaleSolver.EdgeMargin));
            SizeF entrySize = MeasureEntries(canvas, layout, box);
            int entryWidth = DrawingUtils.RoundUp(spacing.Width + entrySize.Width);
            // Available width is the box width rounded half up, less the border.
            int available = DrawingUtils.RoundHalfUp(box.Width) - border;
            int perRow = available / entryWidth;
            if (perRow == 0)
                perRow = 1;
            SizeF textSize = MeasureStrings(canvas, layout, box);
            int totalWidth = DrawingUtils.RoundUp(spacing.Width * count + textSize.Width);
            // On overflow, the flag is cleared only when more than one entry fits per row; a
            // single-column overflow leaves it as it was. Each row costs the entry height rounded
            // up plus one marker spacing, with the border added top and bottom.
            if (totalWidth > available)
            {
                if (perRow > 1)
                    layout.AutoSize(false);
                width = border + perRow * entryWidth + markerSize;
                height = DrawingUtils.RoundUp((float)count / (float)perRow) * (DrawingUtils.RoundUp(entrySize.Height) + markerSize) + 2 * border;
                int maxHeight = plotHeight / 2 - AxisScaleSolver.EdgeMargin;
                // Same row trimming as MeasureLayoutSize, here with a row height of the rounded-up
                // entry height plus one marker spacing.
                if (height > maxHeight)
                {
                    int total = 0;
                    int shown = 0;
                    while (total <= maxHeight && shown <= count)
                    {
                        total = DrawingUtils.RoundUp((float)shown / (float)perRow) * (DrawingUtils.RoundUp(entrySize.Height) + markerSize) + 2 * border;
                        shown += perRow;
                    }
                    if (shown >= count)
                        height = total;
                    else
                        height = total - (DrawingUtils.RoundUp(entrySize.Height) + markerSize);
                }
            }
            else
            {
                // Single row: the flag is cleared and the width covers the border, all keys and
                // labels, and one marker spacing.
                layout.AutoSize(false);
                width = border + totalWidth + markerSize;
                height = DrawingUtils.RoundUp(textSize.Height + 2 * border);
            }
            if (height > plotHeight - 2 * AxisScaleSolver.EdgeMargin)
                height = plotHeight - 2 * AxisScaleSolver.EdgeMargin;
        }
        else
        {
            // Vertical layout always sets the flag. Each entry costs its height plus one marker
            // spacing, with the border on both sides: 4 entries 14 high with marker 2 and border 3
            // give 6 + 64 = 70.
            layout.AutoSize(true);
            int maxHeight = plotHeight - 2 * AxisScaleSolver.EdgeMargin;
            int maxWidth = chart.Width / 3;
            SizeF box = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF entrySize = MeasureEntries(canvas, layout, box);
            width = DrawingUtils.RoundUp(border + spacing.Width + entrySize.Width);
            height = DrawingUtils.RoundUp(2 * border + count * (entrySize.Height + markerSize));
            if (width > maxWidth)
                width = maxWidth;
            if (height > maxHeight)
                height = maxHeight;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sums the wrapped widths, each widened by two marker spacings, and keeps the tallest height.
    /// Only cells whose get_Visible() returns false are counted.
    /// </summary>
    internal static SizeF MeasureStrings(Canvas canvas, ShapeLayout layout, SizeF box)
    {
        layout.Metrics().GetSheet();
        ElementCollection2 cells = layout.PendingShapes();
        SizeF result = new SizeF(0f, 0f);
        int markerSize = layout.GetMarkerSize();
        for (int index = 0; index < cells.Count; index++)
        {
            string text = cells[index].get_Text();
            if (cells[index].get_Visible())
                continue;
            SizeF size = TextMeasure.MeasureWrappedText(canvas, text, layout.Metrics().CellFont(), box);
            size.Width += 2 * markerSize;
            result.Width += size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Key box for entries: the layout's own GetSize() when PendingShapes().HasMatch() is true,
    /// otherwise the padding wide by ComputeScale() high.
    /// </summary>
    internal static SizeF MeasureSpacing(Canvas canvas, ShapeLayout layout)
    {
        if (layout.PendingShapes().HasMatch())
            return layout.GetSize();
        return new SizeF(layout.GetPadding(), layout.Metrics().ComputeScale());
    }

    /// <summary>
    /// Widest and tallest wrapped entry text, each widened by two marker spacings, over the same
    /// cells MeasureStrings counts; with no such cells the result is (0, 0).
    /// </summary>
    internal static SizeF MeasureEntries(Canvas canvas, ShapeLayout layout, SizeF box)
    {
        ElementCollection2 cells = layout.PendingShapes();
        SizeF result = new SizeF(0f, 0f);
        int markerSize = layout.GetMarkerSize();
        for (int index = 0; index < cells.Count; index++)
        {
            TextCell cell = cells[index];
            if (cell.get_Visible())
                continue;
            SizeF size = TextMeasure.MeasureWrappedText(canvas, cell.get_Text(), layout.Metrics().CellFont(), box);
            size.Width += 2 * markerSize;
            if (result.Width < size.Width)
                result.Width = size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Draws the entry-based panel. Entries come from OrderedElements using the AutoSize flag set
    /// by MeasureCellSize and the reverse argument. The layout follows DrawTextBlock, with the key
    /// box taken from MeasureSpacing.
    /// </summary>
    internal static void DrawEntries(Canvas canvas, ShapeLayout layout, bool reverse, ChartSeriesGroup group)
    {
        layout.Metrics().Layout();
        ArrayList entries = layout.PendingShapes().OrderedElements(layout.AutoSize(), reverse);
        int count = entries.Count;
        ChartView chart = layout.Workbook();
        RoundedPainter.PaintRoundedBorder(canvas, layout.Metrics());
        float maxTextHeight = chart.get_Height() / 3f;
        SizeF keySize = MeasureSpacing(canvas, layout);
        int border = layout.GetBorderWidth();
        int markerSize = layout.GetMarkerSize();
        float offset = layout.GetOffset();
        float spacing = layout.GetSpacing();
        int lineCount = 1;
        int areaWidth = layout.Metrics().currentBounds.Width;
        int areaHeight = layout.Metrics().currentBounds.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF itemSize = SizeF.Empty;
        int entryWidth = 0;
        SizeF textBox = SizeF.Empty;
        // The single-row test measures label text against the full chart size.
        SizeF textSize = MeasureStrings(canvas, layout, new SizeF((float)chart.Width, (float)chart.get_Height()));
        int totalWidth = (int)(keySize.Width * count + textSize.Width);
        bool singleRow = false;
        int columns;
        int rows;
        if (totalWidth > areaWidth - border)
        {
            // Unlike DrawTextBlock, the marker spacing is neither subtracted here nor added to
            // entryWidth, because MeasureEntries already includes two per label.
            int availableWidth = layout.Metrics().currentBounds.Width - border;
            int textWidth = availableWidth - (int)keySize.Width;
            textBox = new SizeF(textWidth, maxTextHeight);
            itemSize = MeasureEntries(canvas, layout, textBox);
            entryWidth = (int)(keySize.Width + itemSize.Width);
            // A zero entry width means a single column, which avoids dividing by that width.
            if (entryWidth == 0)
                columns = 1;
            else
                columns = DrawingUtils.RoundDown((float)availableWidth / (float)entryWidth);
            if (columns < 1)
                columns = 1;
            rows = DrawingUtils.RoundUp((float)count / (float)columns);
            // Balances the rows when there are more columns than rows: 7 entries with 6 columns
            // make 2 rows, so the columns drop to ceil(7 / 2) = 4 and the rows fill 4 and 3
            // instead of 6 and 1.
            if (rows > 1 && columns > rows)
            {
                int balanced = (int)Math.Ceiling((double)((float)count / (float)rows));
                if (balanced < columns)
                    columns = balanced;
            }
            columnGap = (float)(availableWidth - entryWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - itemSize.Height * rows) / rows;
            lineCount = DrawingUtils.RoundUp(itemSize.Height / layout.Metrics().ComputeScale());
        }
        else
        {
            columns = count;
            rows = 1;
            columnGap = (float)(areaWidth - border - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - layout.GetRowHeight() * rows) / (float)rows;
            singleRow = true;
        }
        if (columnGap < 0f)
            columnGap = 0f;
        if (lineCount <= 1)
        {
            if (rowGap < offset)
                rowGap = offset;
        }
        else if (rowGap < spacing)
        {
            rowGap = spacing;
        }
        float left = layout.Metrics().currentBounds.X;
        float top = layout.Metrics().currentBounds.Y;
        left += border;
        left += (float)columnGap / 2f;
        // The absolute gap keeps the first row from starting above the panel top.
        top += (float)Math.Abs(rowGap) / 2f;
        GraphicsState state = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(layout.Metrics().currentBounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        for (int index = 0; index < entries.Count; index++)
        {
            TextCell entry = (TextCell)entries[index];
            if (top > layout.Metrics().currentBounds.Bottom)
                break;
            RectangleF keyBounds = new RectangleF(left, top, keySize.Width, keySize.Height);
            DrawEntry(canvas, layout, keyBounds, entry);
            string text = entry.get_Text();
            PointF textOrigin = new PointF(left + keySize.Width + markerSize, top);
            if (!singleRow)
            {
                float cellWidth = DrawingUtils.RoundUp(textBox.Width);
                float cellHeight = DrawingUtils.RoundUp(textBox.Height);
                RectangleF cell = new RectangleF(textOrigin.X, textOrigin.Y, cellWidth, cellHeight);
                canvas.DrawString(text, layout.Metrics().CellFont(), new SolidBrush(layout.Metrics().FontColor()), cell, format);
                left += entryWidth;
                left += columnGap;
                // The wrap counts every ordered entry, since no entries are skipped in this loop.
                if ((index + 1) % columns == 0)
                {
                    left = layout.Metrics().currentBounds.X + border + (float)columnGap / 2f;
                    top += itemSize.Height;
                    top += rowGap;
                }
            }
            else
            {
                canvas.DrawString(text, layout.Metrics().CellFont(), new SolidBrush(layout.Metrics().FontColor()), textOrigin.X, textOrigin.Y, format);
                Size measureBox = layout.Metrics().currentBounds.Size;
                // When the panel is shorter than ComputeScale(), the measuring box is raised to
                // ComputeScale() + 1, rounded half up, before the advance is measured.
                if (measureBox.Height < layout.Metrics().ComputeScale())
                    measureBox.Height = DrawingUtils.RoundHalfUp(layout.Metrics().ComputeScale() + 1f);
                SizeF textExtent = TextMeasure.MeasureWrappedTextInSize(canvas, text, layout.Metrics().CellFont(), measureBox);
                left += keySize.Width + textExtent.Width + 2 * markerSize;
                left += columnGap;
            }
        }
        canvas.Restore(state);
    }

    /// <summary>
    /// Draws one entry's key according to its formatter. Line draws a horizontal stroke across
    /// bounds with the style's view options, Series draws the series key, and any other formatter
    /// draws nothing.
    /// </summary>
    internal static void DrawEntry(Canvas canvas, ShapeLayout layout, RectangleF bounds, TextCell entry)
    {
        if (entry.get_Formatter() == BorderKind2.Line)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            LineStyleRenderer.DrawLineBetween(canvas, start, end, entry.get_Style().GetViewOptions());
            return;
        }
        if (entry.get_Formatter() != BorderKind2.Series)
            return;
        ChartSeriesGroup group = entry.get_SeriesGroup();
        // Grouped series get a square as wide as the padding, centered vertically at the left,
        // filled from GetErrorBars() with a dashed outline; the brush and pen are disposed after
        // use.
        if (group.IsGroupedType())
        {
            float side = layout.GetPadding();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            using (Brush brush = BrushFactory3.CreateBrush(group.GetErrorBars(), box))
            {
                canvas.FillRectangle(brush, box);
            }
            using (Pen pen = LineStyleRenderer.CreateDashedPen(group.GetLineFormat()))
            {
                canvas.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
            }
            return;
        }
        // Series that are not text types get a band across the full width, one padding high and
        // centered vertically.
        if (!group.IsTextType())
        {
            float width = bounds.Width;
            float height = layout.GetPadding();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            BrushFactory3.FillRectangle(canvas, box, group.GetErrorBars());
            LineStyleRenderer.DrawRectangleOutline(canvas, box, group.GetLineFormat());
            return;
        }
        if (group.GetLineFormat().IsVisible())
            LineStyleRenderer.DrawLineCoords(canvas, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, group.GetLineFormat());
        // Text series draw an optional line, then a marker unless its style is None. The marker
        // size follows DrawItemLine's rule but is not stored in the marker.
        if (group.GetMarker().GetStyle() == ImageFormat2.None)
            return;
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        if (group.GetMarker().Scale != 0)
        {
            int lineWidth = (int)(group.ShapePropertiesRef().Scale() * 72 / canvas.PageScale());
            if (lineWidth <= bounds.Height * LineSpacingFactor)
            {
                markerSize = group.GetMarker().Scale;
            }
            else
            {
                float ratio = lineWidth / group.GetChart().GetChartArea().ComputeScale();
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = bounds.Height * LineSpacingFactor * (1f + ratio);
                markerSize = (int)(markerSize * canvas.PageScale() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * LineSpacingFactor;
        }
        DrawMarkerShape(canvas, centerX, centerY, group.GetMarker(), markerSize, true);
    }
}
