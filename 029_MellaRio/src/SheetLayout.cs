/// <summary>
/// Lays out and paints a legend-style block of markers and labels inside a page preview. Text and
/// marker sizes are measured first. From those sizes it chooses between one packed row and a
/// column/row grid. It then positions the block by docking mode and paints each entry. One path
/// works from a single series' points and category lists; a parallel path works from the element's
/// SecondSet items. The placement methods write the chosen rectangle into
/// element.Metrics().OriginalBounds and shrink the caller's remaining-area rectangle through a ref
/// parameter. The drawing methods read Metrics().Bounds after UpdateBounds and ApplyBounds have
/// run. CellPadding and ContentRatio are shared by every method here.
/// </summary>
struct SheetLayout
{
    /// <summary>
    /// Both fields are mutable statics, so changing either one affects every layout computed
    /// afterwards. CellPadding is a pixel inset that is subtracted from available widths and added
    /// around heights. ContentRatio is the fraction of a marker's height used for shapes and for
    /// the allowed vertical overlap.
    /// </summary>
    internal static int CellPadding = 4; internal static float ContentRatio = 0.4f;
    /// <summary>
    /// Tracks the widest name and the tallest name independently, so the result need not match any
    /// single name. For example, names measuring 30x12 and 20x14 give 30x14. An empty segment
    /// collection returns 0x0.
    /// </summary>
    private static System.Drawing.SizeF MeasureMaxNameSize(Canvas canvas, LayoutElement element)
    {
        SegmentCollection segments = element.Metrics().Preview().PageListHost();
        System.Drawing.SizeF result = new System.Drawing.SizeF(0.0f, 0.0f);
        for (int index = 0; index < segments.Count; index++)
        {
            ChartSeries2 series = segments.SegmentAt(index);
            System.Drawing.SizeF size = canvas.MeasureString(series.Name(), element.Metrics().Font());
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
    /// Adds up the widths of all series names and keeps only the largest height. For example, names
    /// measuring 30x12 and 20x14 give 50x14. Zero segments give 0x0.
    /// </summary>
    internal static System.Drawing.SizeF MeasureItemsWidth(Canvas canvas, LayoutElement element)
    {
        SegmentCollection segments = element.Metrics().Preview().PageListHost();
        System.Drawing.SizeF result = new System.Drawing.SizeF(0.0f, 0.0f);
        for (int index = 0; index < segments.Count; index++)
        {
            ChartSeries2 series = segments.SegmentAt(index);
            System.Drawing.SizeF size = canvas.MeasureString(series.Name(), element.Metrics().Font());
            result.Width = (result.Width + size.Width);
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }
    /// <summary>
    /// Stops at the first series whose marker format has a kind and that is a prefix operator. An
    /// empty collection returns false.
    /// </summary>
    private static bool ContainsPrefixOperator(SegmentCollection segments)
    {
        for (int index = 0; index < segments.Count; index++)
        {
            ChartSeries2 series = segments.SegmentAt(index);
            if (series.MarkerFormat().HasKind() && series.IsPrefixOperator())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the size of the marker cell that precedes each label. When no name has any measured
    /// width (no segments, or only empty names), the height falls back to the font height. In that
    /// case the width is DefaultCount if a prefix-operator series exists, otherwise the element's
    /// label width.
    /// </summary>
    internal static System.Drawing.SizeF MeasureContentSize(Canvas canvas, LayoutElement element)
    {
        System.Drawing.SizeF nameSize = MeasureMaxNameSize(canvas, element);
        bool hasPrefix = ContainsPrefixOperator(element.Metrics().Preview().PageListHost());
        if (nameSize.Width == 0.0f)
        {
            if (hasPrefix)
            {
                return new System.Drawing.SizeF(DefaultValues.DefaultCount, element.Metrics().GetFontHeight());
            }
            return new System.Drawing.SizeF(element.GetLabelWidth(), element.Metrics().GetFontHeight());
        }
        // Width is derived from the tallest name's height, not its width, so the marker keeps a
        // fixed proportion to the text line. A name height of 14 gives 14 times DefaultRatio.
        float width = nameSize.Height * DefaultValues.DefaultRatio;
        float height = nameSize.Height;
        // Prefix-operator series override the proportional width with DefaultCount, while keeping
        // the measured height.
        if (hasPrefix)
        {
            width = DefaultValues.DefaultCount;
        }
        return new System.Drawing.SizeF(width, height);
    }
    /// <summary>
    /// Centers the element along one axis only: horizontally for Top and Bottom, vertically for
    /// Left and Right. Modes without a case, such as Corner and NotDocked, are left untouched.
    /// Integer division truncates: a cell at X 10 that is 101 wide, with an element 40 wide, gives
    /// 10 + 61 / 2 = 40. An element larger than the cell gets a negative offset and starts before
    /// the cell.
    /// </summary>
    internal static void CenterInCell(LayoutElement element, System.Drawing.Rectangle cell)
    {
        System.Drawing.Size size = element.Metrics().OriginalBounds.Size;
        int height = cell.Height;
        int width = cell.Width;
        LayoutMode2 mode = element.Mode();
        switch (mode)
        {
            case LayoutMode2.Bottom:
                element.Metrics().OriginalBounds.X = (cell.X + ((width - size.Width) / 2));
                break;
            case LayoutMode2.Left:
                element.Metrics().OriginalBounds.Y = (cell.Y + ((height - size.Height) / 2));
                break;
            case LayoutMode2.Right:
                element.Metrics().OriginalBounds.Y = (cell.Y + ((height - size.Height) / 2));
                break;
            case LayoutMode2.Top:
                element.Metrics().OriginalBounds.X = (cell.X + ((width - size.Width) / 2));
                break;
        }
    }
    /// <summary>
    /// Paints one series-level marker in the given bounds. Boolean-token series get a filled
    /// circle, other non-prefix series get a filled square, and prefix-operator series get an
    /// optional horizontal line plus an optional shape. The error-bar format supplies the fill and
    /// the capped marker line draws the outline.
    /// </summary>
    internal static void DrawMarker(Canvas canvas, System.Drawing.RectangleF bounds, ChartSeries2 series)
    {
        series.NextToken();
        // The width cap below is applied to the object returned by Clone, not to MarkerFormat()
        // itself.
        LineFormat line = ((LineFormat)(series.MarkerFormat().Clone()));
        int lineWidth = line.ComputeWidth();
        // The outline width is capped at 2: a computed width of 5 becomes 2, while 1 stays 1.
        if (lineWidth > 2)
        {
            lineWidth = 2;
        }
        line.Ends().Width(lineWidth);
        if (series.IsBooleanToken())
        {
            float diameter = bounds.Width;
            // The circle's diameter equals the bounds width, and it is centered vertically. If the
            // bounds are wider than they are tall, the offset is negative and the circle extends
            // above the bounds.
            System.Drawing.RectangleF ellipseBounds = new System.Drawing.RectangleF(bounds.X, (bounds.Y + ((bounds.Height - diameter) / 2.0f)), diameter, diameter);
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(ellipseBounds);
            series.ErrorBars().FillArea(path);
            line.DrawPath(path);
            return;
        }
        if (!series.IsPrefixOperator())
        {
            float side = bounds.Width;
            // The square uses the bounds width for both sides, so only its vertical position
            // depends on the bounds height.
            System.Drawing.RectangleF squareBounds = new System.Drawing.RectangleF(bounds.X, (bounds.Y + ((bounds.Height - side) / 2.0f)), side, side);
            series.ErrorBars().FillArea(squareBounds);
            line.DrawRectangle(squareBounds);
            return;
        }
        if (series.MarkerFormat().HasKind())
        {
            // The line runs the full bounds width through the vertical midpoint. It is drawn only
            // when the marker format has a kind.
            line.DrawLine(new System.Drawing.PointF(bounds.X, (bounds.Y + (bounds.Height / 2.0f))), new System.Drawing.PointF((bounds.X + bounds.Width), (bounds.Y + (bounds.Height / 2.0f))));
        }
        if (series.ShapeProperties().HasShape())
        {
            float centerX = (bounds.X + (bounds.Width / 2.0f));
            float centerY = (bounds.Y + (bounds.Height / 2.0f));
            // The shape size is the series scale, capped at the bounds height times DefaultRatio.
            // It is centered on the bounds midpoint.
            float maxSize = (bounds.Height * DefaultValues.DefaultRatio);
            float size = series.ShapeProperties().Scale();
            if (size > maxSize)
            {
                size = maxSize;
            }
            series.ShapeProperties().DrawShape(centerX, centerY, size);
        }
    }
    /// <summary>
    /// Maps a series and a point index to an image kind. An index of -1 always yields Kind3, and a
    /// series whose next token is Kind12 always yields Kind7. Any other index cycles through nine
    /// kinds.
    /// </summary>
    internal static ImageFormat2 ResolveKind(ChartSeries2 series, int index)
    {
        if ((index == -1))
        {
            return ImageFormat2.Kind3;
        }
        if ((series.NextToken() == PatternKind2.Kind12))
        {
            return ImageFormat2.Kind7;
        }
        // Non-negative indices cycle with period 9: index 0 gives case 2 (Kind2), index 8 gives
        // case 10 (Kind10), and index 9 wraps back to Kind2. C# remainder keeps the sign, so index
        // -3 gives -3 + 2 = -1, matches no case, and falls through to Kind1.
        switch ((index % 9) + 2)
        {
            case 2:
                return ImageFormat2.Kind2;
            case 3:
                return ImageFormat2.Kind3;
            case 4:
                return ImageFormat2.Kind4;
            case 5:
                return ImageFormat2.Kind5;
            case 6:
                return ImageFormat2.Kind6;
            case 7:
                return ImageFormat2.Kind7;
            case 8:
                return ImageFormat2.Kind8;
            case 9:
                return ImageFormat2.Kind9;
            case 10:
                return ImageFormat2.Kind10;
        }
        return ImageFormat2.Kind1;
    }
    /// <summary>
    /// Returns true only for a single-series preview whose series token appears in the list below.
    /// That series must also either have its inverted flag set or contain points that are not all
    /// styled alike. Any other series count returns false at once.
    /// </summary>
    internal static bool IsSupportedType(PagePreview preview)
    {
        if ((preview.PageListHost().Count != 1))
        {
            return false;
        }
        ChartSeries2 series = preview.PageListHost().SegmentAt(0);
        PatternKind2[] kinds = new PatternKind2[] {
            PatternKind2.Kind14, PatternKind2.Kind16, PatternKind2.Kind17, PatternKind2.Kind20, PatternKind2.Kind18, PatternKind2.Kind19, PatternKind2.Kind15, PatternKind2.Kind6, PatternKind2.Kind8, PatternKind2.Kind11,
            PatternKind2.Kind9, PatternKind2.Kind7, PatternKind2.Kind37, PatternKind2.Kind39, PatternKind2.Kind42, PatternKind2.Kind43, PatternKind2.Kind38, PatternKind2.Kind41, PatternKind2.Kind40, PatternKind2.Kind60,
            PatternKind2.Kind61, PatternKind2.Kind62, PatternKind2.Kind63, PatternKind2.Kind64, PatternKind2.Kind57, PatternKind2.Kind59, PatternKind2.Kind58, PatternKind2.Kind12, PatternKind2.Kind13, PatternKind2.Kind28,
            PatternKind2.Kind30, PatternKind2.Kind31, PatternKind2.Kind33, PatternKind2.Kind32, PatternKind2.Kind34, PatternKind2.Kind29, PatternKind2.Kind21, PatternKind2.Kind23, PatternKind2.Kind22, PatternKind2.Kind24,
            PatternKind2.Kind26, PatternKind2.Kind25, PatternKind2.Kind27, PatternKind2.Kind50, PatternKind2.Kind52, PatternKind2.Kind53, PatternKind2.Kind55, PatternKind2.Kind54, PatternKind2.Kind56, PatternKind2.Kind51
        };
        int index = 0;
        // A linear search over the list. NextToken() is evaluated again for each entry compared,
        // and reaching kinds.Length means no entry matched.
        while ((index < kinds.Length) && (series.NextToken() != kinds[index]))
        {
            index = (index + 1);
        }
        if ((index == kinds.Length))
        {
            return false;
        }
        SampleCollection2 samples = series.Points();
        series.NextToken();
        // The inverted flag alone is enough to accept the series, even with no points.
        if (series.IsInvertedFlag())
        {
            return true;
        }
        // With the flag unset, a series with no points is rejected.
        if ((samples.Count <= 0))
        {
            return false;
        }
        // Accepts the series only when at least one point differs from the first in fill, main
        // line or secondary shape.
        return !AllSamplesMatch(samples);
    }
    /// <summary>
    /// Compares every sample against sample 0 on three properties and stops at the first mismatch.
    /// Zero or one sample counts as all matching.
    /// </summary>
    private static bool AllSamplesMatch(SampleCollection2 samples)
    {
        for (int index = 1; index < samples.Count; index++)
        {
            if (!samples.GetSample(0).GetChildLayoutField().HasSameFill(samples.GetSample(index).GetChildLayoutField()))
            {
                return false;
            }
            if (!samples.GetSample(0).GetMainController().IsSameAs(samples.GetSample(index).GetMainController()))
            {
                return false;
            }
            if (!samples.GetSample(0).GetSecondaryHandler().IsSameAs(samples.GetSample(index).GetSecondaryHandler()))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Paints one marker and one label per point of the series inside Metrics().Bounds. It measures
    /// the marker cell and the widest label, then picks a grid of equal cells. If every item fits
    /// side by side at its natural width, it switches to a single packed row instead. Drawing stops
    /// early once the next marker would start below the bounds.
    /// </summary>
    internal static void RenderItems(Canvas canvas, LayoutElement element, ChartSeries2 series)
    {
        element.Metrics().UpdateBounds();
        PagePreview preview = element.Metrics().Preview();
        preview.ViewModeValue();
        SampleCollection2 samples = series.Points();
        preview.RulerTopHost().FitToPage();
        element.Metrics().ApplyBounds();
        // The item width is the marker cell plus the widest label. For example, a 6 px marker and
        // a 54 px label give 60 per column.
        System.Drawing.SizeF markerSize = MeasureContentSize(canvas, element);
        System.Drawing.SizeF labelSize = MeasureLabelsSize(canvas, element, series);
        int itemWidth = ((int)((markerSize.Width + labelSize.Width)));
        int boundsWidth = element.Metrics().Bounds.Width;
        int boundsHeight = element.Metrics().Bounds.Height;
        int columns;
        // A zero item width would divide by zero, so the grid falls back to one column.
        if (itemWidth == 0)
        {
            columns = 1;
        }
        else
        {
            // With bounds 200 wide and items 60 wide, the grid has (200 - 4) / 60 = 3 columns. The
            // guard below raises a zero or negative result to 1.
            columns = (boundsWidth - CellPadding) / itemWidth;
        }
        if (columns <= 0)
        {
            columns = 1;
        }
        // Rows are rounded up: 7 samples in 3 columns need 3 rows.
        int rows = RenderHelpers.CeilingToInt((float)samples.Count / (float)columns);
        // All operands are integers, so the spare width per column is truncated before conversion.
        // For example, (200 - 180) / 3 gives 6, not 6.67.
        float spaceX = (boundsWidth - itemWidth * columns) / columns;
        if (spaceX < 0f)
        {
            spaceX = 0f;
        }
        // Vertical spacing per row after the padding and label heights, truncated to an int. For
        // example, height 100, label 14 and 3 rows give (100 - 8 - 42) / 3 = 16.
        float spaceY = (int)((boundsHeight - 2 * CellPadding - labelSize.Height * rows) / rows);
        // Negative spacing lets rows overlap, but only up to the part of the marker above
        // ContentRatio. With marker height 20 and ratio 0.4, spacing can drop no lower than -12.
        if ((spaceY < 0f) && (-spaceY > markerSize.Height * (1f - ContentRatio)))
        {
            spaceY = -markerSize.Height * (1f - ContentRatio);
        }
        System.Drawing.SizeF groupSize = MeasureGroupSize(canvas, element, series);
        // The total is the width of all items drawn at their natural label widths, used to test
        // whether a single packed row fits.
        int totalWidth = (int)(markerSize.Width * samples.Count + groupSize.Width);
        // In single-row mode the leftover width is shared out evenly per sample, using integer
        // division. With zero samples, the zero branch avoids dividing by zero.
        if (totalWidth <= boundsWidth - CellPadding)
        {
            columns = 1;
            rows = 1;
            spaceX = samples.Count > 0 ? (boundsWidth - CellPadding - totalWidth) / samples.Count : 0;
            spaceY = (int)((boundsHeight - labelSize.Height * rows) / rows);
        }
        // Half the spacing is added on each axis, so the gaps are centered around the items.
        float x = element.Metrics().Bounds.X + CellPadding;
        float y = element.Metrics().Bounds.Y;
        x += (float)spaceX / 2f;
        y += (float)spaceY / 2f;
        System.Collections.ArrayList categories;
        // Any visibility other than Primary reads the secondary category list.
        if ((series.Visibility() != AxisKind.Primary))
        {
            categories = preview.PageListHost().SecondaryList;
        }
        else
        {
            categories = preview.PageListHost().PrimaryList;
        }
        // number is 1-based because it doubles as the fallback label text.
        for (int number = 1; number <= samples.Count; number++)
        {
            // Stops once the part of the marker above ContentRatio would start below the bottom of
            // the bounds.
            if (y + markerSize.Height * (1f - ContentRatio) > element.Metrics().Bounds.Y + element.Metrics().Bounds.Height)
            {
                return;
            }
            System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(x, y, markerSize.Width, markerSize.Height);
            DrawSampleMarker(canvas, markerBounds, series, number - 1);
            string text = number.ToString();
            // Label text comes from the category at the same index. When categories exist but run
            // out, a fixed text from GetString is used instead. Only an empty category list leaves
            // the plain point number.
            if (number - 1 < categories.Count)
            {
                text = FormatCategoryText(preview, (ModelNode)categories[number - 1], preview.IsDirty());
            }
            else if (categories.Count != 0)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 16);
            }
            // Each label is given a full column's share of width, even in single-row mode.
            float textWidth = (boundsWidth - CellPadding) / columns;
            float textHeight = labelSize.Height;
            // When the marker runs past the bottom of the bounds, the label rectangle is shortened
            // by the overflow, so the text is clipped there.
            if (y + markerSize.Height > element.Metrics().Bounds.Y + element.Metrics().Bounds.Height)
            {
                textHeight -= y + markerSize.Height - (element.Metrics().Bounds.Y + element.Metrics().Bounds.Height);
            }
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(x + markerSize.Width, y, textWidth, textHeight);
            System.Drawing.SizeF textSize = canvas.MeasureString(text, element.Metrics().Font());
            canvas.DrawString(text, element.Metrics().Font(), new System.Drawing.SolidBrush(element.Metrics().Color()), textBounds);
            // In grid mode x advances by a fixed cell, and every columns-th item wraps to a new
            // row, for example after items 3, 6 and 9 with 3 columns. In single-row mode x
            // advances by the actual text width, so the items stay packed.
            if (totalWidth > boundsWidth - CellPadding)
            {
                x += itemWidth;
                x += spaceX;
                if (number % columns == 0)
                {
                    x = element.Metrics().Bounds.X + CellPadding + (float)spaceX / 2f;
                    y += labelSize.Height;
                    y += spaceY;
                }
            }
            else
            {
                x += markerSize.Width + textSize.Width;
                x += spaceX;
            }
        }
    }
    /// <summary>
    /// Draws the marker for one point, taking fill, line and shape from that point. It falls back
    /// to the series' current point when GetSample returns null. The shape selection follows
    /// DrawMarker, but the sizes differ, as described below.
    /// </summary>
    internal static void DrawSampleMarker(Canvas canvas, System.Drawing.RectangleF bounds, ChartSeries2 series, int index)
    {
        series.NextToken();
        LayoutNode point = series.Points().GetSample(index);
        if ((point == null))
        {
            point = series.CurrentPoint();
        }
        if (series.IsBooleanToken())
        {
            // The circle's diameter comes from the workbook toolbar's label width, not from the
            // bounds.
            float diameter = series.Workbook().ToolbarHost().GetLabelWidth();
            System.Drawing.RectangleF ellipseBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(ellipseBounds);
            point.GetChildLayoutField().FillArea(path);
            point.GetMainController().DrawPath(path);
            return;
        }
        if (!series.IsPrefixOperator())
        {
            float width = bounds.Width;
            // The square's height equals the bounds width, and it is centered on the vertical
            // midpoint.
            float height = bounds.Width;
            System.Drawing.RectangleF squareBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            point.GetChildLayoutField().FillArea(squareBounds);
            point.GetMainController().DrawRectangle(squareBounds);
            return;
        }
        if (series.MarkerFormat().HasKind())
        {
            point.GetMainController().DrawLine(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        if (point.GetSecondaryHandler().HasShape())
        {
            float centerX = bounds.X + (bounds.Width / 2.0f);
            float centerY = bounds.Y + (bounds.Height / 2.0f);
            float size;
            // The shape size is the bounds height times ContentRatio when the scale is 0, and the
            // scale itself when it fits within that limit. Larger scales grow the base size by up
            // to double.
            if (series.ShapeProperties().Scale() == 0)
            {
                size = (bounds.Height * ContentRatio);
            }
            else if (series.ShapeProperties().Scale() <= bounds.Height * ContentRatio)
            {
                size = series.ShapeProperties().Scale();
            }
            else
            {
                // The growth factor is scale divided by font height, capped at 1. With bounds
                // height 20 and ratio 0.4 the base is 8. A scale of 12 with font height 16 gives 8
                // * 1.75 = 14, and a scale of 30 is capped at 16.
                float scale = series.ShapeProperties().Scale() / series.Workbook().CanvasHost().GetFontHeight();
                if (scale > 1f)
                {
                    scale = 1f;
                }
                size = bounds.Height * ContentRatio * (1.0f + scale);
            }
            point.GetSecondaryHandler().DrawShape(centerX, centerY, size);
        }
    }
    /// <summary>
    /// Returns the largest label width and the largest label height among the labels RenderItems
    /// would draw for this series. Without categories, it measures the numbers 1 to count. When
    /// there are fewer categories than samples, every sample is measured using the same fixed text.
    /// </summary>
    internal static System.Drawing.SizeF MeasureLabelsSize(Canvas canvas, LayoutElement element, ChartSeries2 series)
    {
        SampleCollection2 samples = series.Points();
        System.Drawing.SizeF result = new System.Drawing.SizeF(0f, 0f);
        PagePreview preview = element.Metrics().Preview();
        System.Collections.ArrayList categories;
        if ((series.Visibility() != AxisKind.Primary))
        {
            categories = preview.PageListHost().SecondaryList;
        }
        else
        {
            categories = preview.PageListHost().PrimaryList;
        }
        if ((categories.Count <= 0))
        {
            for (int number = 1; number <= samples.Count; number++)
            {
                System.Drawing.SizeF size = canvas.MeasureString(number.ToString(), element.Metrics().Font());
                if ((result.Width < size.Width))
                {
                    result.Width = size.Width;
                }
                if ((result.Height < size.Height))
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            // Iterates over samples, not categories, so when categories outnumber samples the
            // extra categories are ignored.
            for (int index = 0; index < samples.Count; index++)
            {
                System.Drawing.SizeF size;
                if ((categories.Count < samples.Count))
                {
                    size = canvas.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), element.Metrics().Font());
                }
                else
                {
                    ModelNode category = ((ModelNode)(categories[index]));
                    string text = FormatCategoryText(preview, category, preview.IsDirty());
                    size = canvas.MeasureString(text, element.Metrics().Font());
                }
                if ((result.Width < size.Width))
                {
                    result.Width = size.Width;
                }
                if ((result.Height < size.Height))
                {
                    result.Height = size.Height;
                }
            }
        }
        // No label width, as with zero samples, still reserves one font-height line, so the layout
        // keeps a usable row height.
        if ((result.Width == 0f))
        {
            return new System.Drawing.SizeF(0f, element.Metrics().GetFontHeight());
        }
        return result;
    }
    /// <summary>
    /// Builds the label for a category by following the GetChild chain. Each deeper value is
    /// prefixed with the separator text from GetString. A holder A whose child is B, whose child is
    /// C, yields C, separator, B, separator, A.
    /// </summary>
    private static string FormatCategoryText(PagePreview preview, IValueHolder holder, bool dateFlag)
    {
        string text = FormatValueText(preview, holder, dateFlag);
        while (holder.GetChild() != null)
        {
            holder = holder.GetChild();
            text = FormatValueText(preview, holder, dateFlag) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10) + text;
        }
        return text;
    }
    /// <summary>
    /// The holder's name is used as the format string. When the holder has a value, that value is
    /// converted to a double and turned into a DateTime by FromExcelSerial, using dateFlag.
    /// Otherwise the raw value is formatted directly.
    /// </summary>
    private static string FormatValueText(PagePreview preview, IValueHolder holder, bool dateFlag)
    {
        string format = holder.GetName();
        if (holder.HasValue())
        {
            double serial = System.Convert.ToDouble(holder.GetValue());
            System.DateTime date = RenderHelpers.FromExcelSerial(serial, dateFlag);
            return NumberFormatter.FormatWithContext(preview.RendererHost(), date, format);
        }
        return NumberFormatter.FormatWithContext(preview.RendererHost(), holder.GetValue(), format);
    }
    /// <summary>
    /// Like MeasureLabelsSize, but sums the widths instead of taking the maximum, giving the width
    /// of all labels laid side by side. Unlike that method, it loops over categories, and it has no
    /// fallback, so empty input returns 0x0.
    /// </summary>
    internal static System.Drawing.SizeF MeasureGroupSize(Canvas canvas, LayoutElement element, ChartSeries2 series)
    {
        PagePreview preview = element.Metrics().Preview();
        SampleCollection2 samples = series.Points();
        System.Drawing.SizeF result = new System.Drawing.SizeF(0f, 0f);
        System.Collections.ArrayList categories;
        if ((series.Visibility() != AxisKind.Primary))
        {
            categories = preview.PageListHost().SecondaryList;
        }
        else
        {
            categories = preview.PageListHost().PrimaryList;
        }
        if ((categories.Count <= 0))
        {
            for (int number = 1; number <= samples.Count; number++)
            {
                System.Drawing.SizeF size = canvas.MeasureString(number.ToString(), element.Metrics().Font());
                result.Width = (result.Width + size.Width);
                if ((result.Height < size.Height))
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int index = 0; index < categories.Count; index++)
            {
                System.Drawing.SizeF size;
                // When categories are fewer than samples, each category slot is measured using the
                // same fixed text, so the sum equals that text's width times the category count.
                if ((categories.Count < samples.Count))
                {
                    size = canvas.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 12), element.Metrics().Font());
                }
                else
                {
                    ModelNode category = ((ModelNode)(categories[index]));
                    string text = FormatCategoryText(preview, category, preview.IsDirty());
                    size = canvas.MeasureString(text, element.Metrics().Font());
                }
                result.Width = (result.Width + size.Width);
                if ((result.Height < size.Height))
                {
                    result.Height = size.Height;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns a marker size proportioned to the label height. A label height of 15 with ratio 0.4
    /// gives 6x15. A zero label width falls back to the label width by font height.
    /// </summary>
    internal static System.Drawing.SizeF MeasureScaledSize(Canvas canvas, LayoutElement element, ChartSeries2 series)
    {
        System.Drawing.SizeF labelsSize = MeasureLabelsSize(canvas, element, series);
        if ((labelsSize.Width == 0.0f))
        {
            return new System.Drawing.SizeF(element.GetLabelWidth(), element.Metrics().GetFontHeight());
        }
        float width = (labelsSize.Height * ContentRatio);
        float height = labelsSize.Height;
        return new System.Drawing.SizeF(width, height);
    }
    /// <summary>
    /// Computes the pixel size of the block for the series path. A disabled element returns its
    /// stored pixel size unchanged. Top and Bottom layouts spread horizontally across the canvas
    /// width less the margins. Other layouts stack one label per line. The height is always capped
    /// to the canvas height less both margins.
    /// </summary>
    internal static System.Drawing.Size ComputeGridSize(Canvas canvas, LayoutElement element, ChartSeries2 series)
    {
        if (!element.Metrics().IsEnabled())
        {
            return element.Metrics().GetPixelSize();
        }
        SampleCollection2 samples = series.Points();
        int width;
        int height;
        if ((element.Mode() == LayoutMode2.Top) || (element.Mode() == LayoutMode2.Bottom))
        {
            System.Drawing.SizeF contentSize = MeasureContentSize(canvas, element);
            System.Drawing.SizeF labelsSize = MeasureLabelsSize(canvas, element, series);
            // The +1 pixels absorb rounding from the float-to-int truncation.
            int itemWidth = ((int)((contentSize.Width + labelsSize.Width))) + 1;
            int availableWidth = element.Metrics().Preview().CanvasHost().Width - (2 * ArrayConstantReader.Margin) - CellPadding;
            int columns = (availableWidth / itemWidth);
            if (columns == 0)
            {
                columns = 1;
            }
            System.Drawing.SizeF groupSize = MeasureGroupSize(canvas, element, series);
            int totalWidth = ((int)((contentSize.Width * series.Points().Count + groupSize.Width))) + 1;
            // When the packed row is too wide, the rows are computed first and the items are then
            // spread evenly across them. For example, 5 items in 4 columns need 2 rows and
            // ceiling(5 / 2) = 3 per row, so the width is CellPadding + 3 * itemWidth rather than
            // 4 cells.
            if (totalWidth > availableWidth)
            {
                int rows = RenderHelpers.CeilingToInt((double)series.Points().Count / (double)columns);
                int perRow = RenderHelpers.CeilingToInt((double)series.Points().Count / (double)rows);
                // The height is one group-label line per row plus padding above and below.
                width = CellPadding + perRow * itemWidth;
                height = rows * (int)groupSize.Height + 2 * CellPadding;
            }
            else
            {
                // When the row fits, the block is exactly the packed width plus CellPadding and
                // one line high.
                width = CellPadding + totalWidth;
                height = (int)groupSize.Height + 2 * CellPadding;
            }
        }
        else
        {
            System.Drawing.SizeF contentSize = MeasureContentSize(canvas, element);
            System.Drawing.SizeF labelsSize = MeasureLabelsSize(canvas, element, series);
            width = ((int)((CellPadding + contentSize.Width + labelsSize.Width))) + 1;
            // Adding one label height to count - 1 label heights gives count lines. For example, 5
            // labels of height 14 with padding 4 give 70 + 8 = 78, and zero samples give just 8.
            height = (int)((labelsSize.Height + ((2 * CellPadding) + ((samples.Count - 1) * labelsSize.Height))));
            // A vertical block is never wider than the preview.
            if (width > element.Metrics().Preview().Width())
            {
                width = element.Metrics().Preview().Width();
            }
        }
        if (height > element.Metrics().Preview().CanvasHost().Height - (2 * ArrayConstantReader.Margin))
        {
            height = element.Metrics().Preview().CanvasHost().Height - (2 * ArrayConstantReader.Margin);
        }
        return new System.Drawing.Size(width, height);
    }
    /// <summary>
    /// Sizes the block with ComputeGridSize, then positions it relative to preview.CenteredBounds()
    /// according to the docking mode. It reduces the ref bounds on the docked side by the block
    /// size plus spacing, leaving the remaining area for the caller. The final position and size
    /// are stored in OriginalBounds and returned.
    /// </summary>
    internal static System.Drawing.Point PlaceAnchored(Canvas canvas, LayoutElement element, ChartSeries2 series, ref System.Drawing.Rectangle bounds)
    {
        PagePreview preview = element.Metrics().Preview();
        float x = 0.0f;
        float y = 0.0f;
        System.Drawing.Size size = ComputeGridSize(canvas, element, series);
        int margin = ArrayConstantReader.Margin;
        int spacing = ArrayConstantReader.Spacing;
        element.Metrics().OriginalBounds.Size = size;
        LayoutMode2 mode = element.Mode();
        switch (mode)
        {
            case LayoutMode2.Bottom:
                // Horizontal centering for Bottom uses preview.Width(), while the vertical
                // position uses CenteredBounds().
                x = ((preview.Width() - size.Width) / 2);
                y = (preview.CenteredBounds().Bottom - margin - size.Height);
                bounds.Height -= size.Height + spacing;
                break;
            case LayoutMode2.Corner:
                x = (preview.CenteredBounds().Right - margin - size.Width);
                // Corner sits below the zoom control's box, plus spacing, only when that control
                // has text. Top, below, always leaves room for that box.
                if (element.Metrics().Preview().ZoomControlHost().HasText())
                {
                    y = (preview.CenteredBounds().Y + margin + element.Metrics().Preview().ZoomControlHost().Context().OriginalBounds.Height + spacing);
                }
                else
                {
                    y = (preview.CenteredBounds().Y + margin);
                }
                bounds.Width -= size.Width + spacing;
                break;
            case LayoutMode2.Left:
                x = (preview.CenteredBounds().X + margin);
                y = ((preview.Height() - size.Height) / 2);
                // Left both moves the origin of the remaining area and narrows it, while Right
                // only narrows it.
                bounds.X += size.Width + spacing;
                bounds.Width -= size.Width + spacing;
                break;
            case LayoutMode2.NotDocked:
                int positionX = element.Metrics().Left;
                // A NotDocked element's position is a fraction out of 4000 of the centered area.
                // Left 1000 on an area 800 wide gives 200. The remaining-area bounds are not
                // changed in this mode.
                x = (positionX * preview.CenteredBounds().Width / 4000);
                int positionY = element.Metrics().GetLineCount();
                y = (positionY * preview.CenteredBounds().Height / 4000);
                element.Metrics().OriginalBounds.X = ((int)((x)));
                element.Metrics().OriginalBounds.Y = ((int)((y)));
                element.Metrics().OriginalBounds.Size = size;
                return new System.Drawing.Point(element.Metrics().OriginalBounds.X, element.Metrics().OriginalBounds.Y);
            case LayoutMode2.Right:
                x = (preview.CenteredBounds().Right - margin - size.Width);
                y = ((preview.Height() - size.Height) / 2);
                bounds.Width -= size.Width + spacing;
                break;
            case LayoutMode2.Top:
                x = ((preview.Width() - size.Width) / 2);
                y = (preview.CenteredBounds().Y + margin + element.Metrics().Preview().ZoomControlHost().Context().OriginalBounds.Height + spacing);
                bounds.Y += size.Height + spacing;
                bounds.Height -= size.Height + spacing;
                break;
        }
        // A mode matching no case leaves x and y at 0 and does not change the remaining bounds.
        element.Metrics().OriginalBounds.X = ((int)((x)));
        element.Metrics().OriginalBounds.Y = ((int)((y)));
        element.Metrics().OriginalBounds.Size = size;
        return new System.Drawing.Point(element.Metrics().OriginalBounds.X, element.Metrics().OriginalBounds.Y);
    }
    /// <summary>
    /// The item-path counterpart of PlaceAnchored. It sizes the block with ComputeCellSize and
    /// measures positions from the preview origin, 0 to Width() and Height(), instead of from
    /// CenteredBounds(). NotDocked uses the stored pixel left and top directly.
    /// </summary>
    internal static System.Drawing.Point PlaceInsideBounds(Canvas canvas, LayoutElement element, ref System.Drawing.Rectangle bounds)
    {
        float x = 0.0f;
        float y = 0.0f;
        System.Drawing.Size size = ComputeCellSize(canvas, element);
        int height = element.Metrics().Preview().Height();
        int width = element.Metrics().Preview().Width();
        int margin = ArrayConstantReader.Margin;
        int spacing = ArrayConstantReader.Spacing;
        LayoutMode2 mode = element.Mode();
        switch (mode)
        {
            case LayoutMode2.Bottom:
                x = ((width - size.Width) / 2);
                y = (height - margin - size.Height);
                bounds.Height -= size.Height + spacing;
                break;
            case LayoutMode2.Corner:
                x = (width - margin - size.Width);
                if (element.Metrics().Preview().ZoomControlHost().HasText())
                {
                    y = (margin + element.Metrics().Preview().ZoomControlHost().Context().OriginalBounds.Height + spacing);
                }
                else
                {
                    y = margin;
                }
                bounds.Width -= size.Width + spacing;
                // A Corner block also pushes the remaining area down, but only when that area is
                // more than three block-heights tall. With a block height 30 and a remaining
                // height 100, Y moves down by 30 plus spacing; with a remaining height 90 nothing
                // moves.
                if (bounds.Height > size.Height * 3)
                {
                    bounds.Y += size.Height + spacing;
                    bounds.Height -= size.Height + spacing;
                }
                break;
            case LayoutMode2.Left:
                x = margin;
                y = ((height - size.Height) / 2);
                bounds.X += size.Width + spacing;
                bounds.Width -= size.Width + spacing;
                break;
            case LayoutMode2.NotDocked:
                x = element.Metrics().GetPixelLeft();
                y = element.Metrics().GetPixelTop();
                element.Metrics().OriginalBounds.X = ((int)((x)));
                element.Metrics().OriginalBounds.Y = ((int)((y)));
                element.Metrics().OriginalBounds.Size = size;
                return new System.Drawing.Point(element.Metrics().OriginalBounds.X, element.Metrics().OriginalBounds.Y);
            case LayoutMode2.Right:
                x = (width - margin - size.Width);
                y = ((height - size.Height) / 2);
                bounds.Width -= size.Width + spacing;
                break;
            case LayoutMode2.Top:
                x = ((width - size.Width) / 2);
                y = (margin + element.Metrics().Preview().ZoomControlHost().Context().OriginalBounds.Height + spacing);
                bounds.Y += size.Height + spacing;
                bounds.Height -= size.Height + spacing;
                break;
        }
        element.Metrics().OriginalBounds.X = ((int)((x)));
        element.Metrics().OriginalBounds.Y = ((int)((y)));
        element.Metrics().OriginalBounds.Size = size;
        return new System.Drawing.Point(element.Metrics().OriginalBounds.X, element.Metrics().OriginalBounds.Y);
    }
    /// <summary>
    /// Computes the pixel size of the block for the item path and records through IsVisible(bool)
    /// whether items are laid out vertically. DrawGroupLabels later reads that flag back through
    /// IsVisible() when building groups. Horizontal layouts (Top, Bottom, or NotDocked while not
    /// visible) are limited to half the canvas height. Vertical layouts are limited to a third of
    /// the preview width.
    /// </summary>
    internal static System.Drawing.Size ComputeCellSize(Canvas canvas, LayoutElement element)
    {
        System.Drawing.SizeF preferredSize = GetPreferredSize(canvas, element);
        PagePreview preview = element.Metrics().Preview();
        CellViewport metrics = element.Metrics();
        // A disabled element keeps its saved pixel size, but its layout flag is still updated for
        // the current mode.
        if (!metrics.IsEnabled())
        {
            System.Drawing.Size savedSize = metrics.GetPixelSize();
            System.Drawing.SizeF fitSize = MeasureFitSize(canvas, element, new System.Drawing.SizeF(preview.Width(), preview.Height()));
            RenderHelpers.CeilingToInt(preferredSize.Width + fitSize.Width);
            switch (element.Mode())
            {
                case LayoutMode2.Bottom:
                case LayoutMode2.Top:
                    element.IsVisible(false);
                    break;
                case LayoutMode2.Corner:
                case LayoutMode2.Left:
                case LayoutMode2.Right:
                    element.IsVisible(true);
                    break;
                case LayoutMode2.NotDocked:
                    // NotDocked keeps the flag equal to the element's Visible() value.
                    element.IsVisible(element.Visible());
                    break;
            }
            return savedSize;
        }
        int innerPadding = element.GetInnerPadding();
        int outerPadding = element.GetOuterPadding();
        element.Metrics().Preview().PageListHost();
        int itemCount = element.SecondSet().VisibleCount;
        int width;
        int height;
        if ((element.Mode() == LayoutMode2.Top) || (element.Mode() == LayoutMode2.Bottom)
            || ((element.Mode() == LayoutMode2.NotDocked) && !element.Visible()))
        {
            // The horizontal area is the preview width less both margins, by half the canvas
            // height less one margin.
            System.Drawing.SizeF area = new System.Drawing.SizeF((float)(preview.Width() - 2 * ArrayConstantReader.Margin), (float)(preview.CanvasHost().Height / 2 - ArrayConstantReader.Margin));
            System.Drawing.SizeF fitSize = MeasureFitSize(canvas, element, area);
            int itemWidth = RenderHelpers.CeilingToInt(preferredSize.Width + fitSize.Width);
            int availableWidth = RenderHelpers.RoundToInt(area.Width) - innerPadding;
            // The column count comes from the widest single item, swatch included. For example, an
            // available width of 300 and an item width of 70 give 4 columns.
            int columns = availableWidth / itemWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            System.Drawing.SizeF wrappedSize = MeasureWrappedSize(canvas, element, area);
            // The packed width is one swatch per visible item plus all texts laid side by side.
            int totalWidth = RenderHelpers.CeilingToInt(preferredSize.Width * itemCount + wrappedSize.Width);
            if (totalWidth > availableWidth)
            {
                element.IsVisible(false);
                width = innerPadding + columns * itemWidth + outerPadding;
                // The grid height is the rounded-up rows times one line plus outer padding, plus
                // inner padding top and bottom. For example, 10 items in 2 columns, lines of 20
                // and inner padding 4 give 5 * 20 + 8 = 108.
                height = RenderHelpers.CeilingToInt((float)itemCount / (float)columns) * (RenderHelpers.CeilingToInt(fitSize.Height) + outerPadding) + 2 * innerPadding;
                int maxHeight = preview.CanvasHost().Height / 2 - ArrayConstantReader.Margin;
                if (height > maxHeight)
                {
                    // Grows the grid a row at a time until it is taller than maxHeight or all
                    // items are counted. total lags shown by one step. For example, with 10 items,
                    // 2 columns, row height 20, padding 4 and maxHeight 50, the loop reaches total
                    // 68 with shown 8.
                    int total = 0;
                    int shown = 0;
                    while ((total <= maxHeight) && (shown <= itemCount))
                    {
                        total = RenderHelpers.CeilingToInt((float)shown / (float)columns) * (RenderHelpers.CeilingToInt(fitSize.Height) + outerPadding) + 2 * innerPadding;
                        shown += columns;
                    }
                    // An exact fit, or a loop that covered every item, keeps total as it is.
                    // Otherwise the overshooting last row is removed. In the example, 68 - 20 =
                    // 48.
                    if ((shown >= itemCount) || (total == maxHeight))
                    {
                        height = total;
                    }
                    else if (total > maxHeight)
                    {
                        height = total - (RenderHelpers.CeilingToInt(fitSize.Height) + outerPadding);
                    }
                }
            }
            else
            {
                element.IsVisible(false);
                // Packed single row: the width is the packed text and swatch width plus padding on
                // both sides.
                width = innerPadding + totalWidth + outerPadding;
                height = RenderHelpers.CeilingToInt(wrappedSize.Height + 2 * innerPadding);
            }
            if (height > preview.CanvasHost().Height - 2 * ArrayConstantReader.Margin)
            {
                height = preview.CanvasHost().Height - 2 * ArrayConstantReader.Margin;
            }
        }
        else
        {
            // In the vertical layout each item gets its own line. The width is swatch plus widest
            // text, capped at a third of the preview width. The height is count times (line +
            // outer padding) plus inner padding, capped at the canvas height less margins.
            element.IsVisible(true);
            int maxHeight = preview.CanvasHost().Height - 2 * ArrayConstantReader.Margin;
            int maxWidth = preview.Width() / 3;
            System.Drawing.SizeF area = new System.Drawing.SizeF((float)maxWidth, (float)maxHeight);
            System.Drawing.SizeF fitSize = MeasureFitSize(canvas, element, area);
            width = RenderHelpers.CeilingToInt(innerPadding + preferredSize.Width + fitSize.Width);
            height = RenderHelpers.CeilingToInt(2 * innerPadding + itemCount * (fitSize.Height + outerPadding));
            if (width > maxWidth)
            {
                width = maxWidth;
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
        }
        return new System.Drawing.Size(width, height);
    }
    /// <summary>
    /// Sums the widths of all non-active items as if laid side by side, keeping the tallest height.
    /// Each text is measured ellipsized within the area, with outer padding added on both sides.
    /// </summary>
    internal static System.Drawing.SizeF MeasureWrappedSize(Canvas canvas, LayoutElement element, System.Drawing.SizeF area)
    {
        element.Metrics().Preview();
        ItemCollection2 items = element.SecondSet();
        System.Drawing.SizeF result = new System.Drawing.SizeF(0, 0);
        int outerPadding = element.GetOuterPadding();
        for (int index = 0; index < items.Count; index++)
        {
            string text = items[index].Text();
            if (items[index].Active())
            {
                // Active items take no space in the measurement.
                continue;
            }
            System.Drawing.SizeF size = RotatedTextHelper.MeasureEllipsizedText(canvas, text, element.Metrics().Font(), area);
            size.Width = (size.Width + 2 * outerPadding);
            result.Width = (result.Width + size.Width);
            if ((result.Height < size.Height))
            {
                result.Height = size.Height;
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the swatch box size drawn before each label. The element's own preferred size is
    /// used while SecondSet has pending items; otherwise it is the label width by font height.
    /// </summary>
    internal static System.Drawing.SizeF GetPreferredSize(Canvas canvas, LayoutElement element)
    {
        if (element.SecondSet().HasPendingItems)
        {
            return element.GetPreferredSize();
        }
        return new System.Drawing.SizeF(element.GetLabelWidth(), element.Metrics().GetFontHeight());
    }
    /// <summary>
    /// Like MeasureWrappedSize, but keeps the widest single item instead of the sum. This gives the
    /// text part of one grid cell.
    /// </summary>
    internal static System.Drawing.SizeF MeasureFitSize(Canvas canvas, LayoutElement element, System.Drawing.SizeF area)
    {
        area = new System.Drawing.SizeF(area.Width, area.Height);
        ItemCollection2 items = element.SecondSet();
        System.Drawing.SizeF result = new System.Drawing.SizeF(0, 0);
        int outerPadding = element.GetOuterPadding();
        for (int index = 0; index < items.Count; index++)
        {
            CellTextStyle item = items[index];
            if (item.Active())
            {
                continue;
            }
            System.Drawing.SizeF size = RotatedTextHelper.MeasureEllipsizedText(canvas, item.Text(), element.Metrics().Font(), area);
            size.Width = (size.Width + 2 * outerPadding);
            if ((result.Width < size.Width))
            {
                result.Width = size.Width;
            }
            if ((result.Height < size.Height))
            {
                result.Height = size.Height;
            }
        }
        return result;
    }
    /// <summary>
    /// Paints the item-path block: a swatch and text for each built group, clipped to
    /// Metrics().Bounds. When the swatches and texts do not fit side by side, a grid is used, with
    /// text limited to the width beside the swatch and a third of the preview height. The canvas
    /// state is saved before clipping and restored at the end.
    /// </summary>
    internal static void DrawGroupLabels(Canvas canvas, LayoutElement element, bool includeHidden, ChartSeries2 series)
    {
        element.Metrics().UpdateBounds();
        System.Collections.ArrayList items = element.SecondSet().BuildGroups(element.IsVisible(), includeHidden);
        int itemCount = items.Count;
        PagePreview preview = element.Metrics().Preview();
        element.Metrics().ApplyBounds();
        float maxTextHeight = (preview.Height() / 3.0f);
        System.Drawing.SizeF boxSize = GetPreferredSize(canvas, element);
        int innerPadding = element.GetInnerPadding();
        int outerPadding = element.GetOuterPadding();
        float offsetX = element.GetOffsetX();
        float offsetY = element.GetOffsetY();
        int lineCount = 1;
        int boundsWidth = element.Metrics().Bounds.Width;
        int boundsHeight = element.Metrics().Bounds.Height;
        float spaceX = 0.0f;
        float spaceY = 0.0f;
        System.Drawing.SizeF textSize = System.Drawing.SizeF.Empty;
        int cellWidth = 0;
        System.Drawing.SizeF textArea = System.Drawing.SizeF.Empty;
        System.Drawing.SizeF wrappedSize = MeasureWrappedSize(canvas, element, new System.Drawing.SizeF(preview.Width(), preview.Height()));
        // boxSize is multiplied by the number of built groups, while wrappedSize covers every
        // non-active SecondSet item.
        int totalWidth = ((int)((boxSize.Width * itemCount + wrappedSize.Width)));
        bool singleRow = false;
        int columns;
        int rows;
        if (totalWidth > boundsWidth - innerPadding)
        {
            int availableWidth = element.Metrics().Bounds.Width - innerPadding;
            int textWidth = availableWidth - (int)boxSize.Width;
            textArea = new System.Drawing.SizeF(textWidth, maxTextHeight);
            textSize = MeasureFitSize(canvas, element, textArea);
            cellWidth = (int)(boxSize.Width + textSize.Width);
            // The column count is rounded down and then raised to at least 1.
            columns = RenderHelpers.FloorToInt((float)availableWidth / (float)cellWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = RenderHelpers.CeilingToInt((float)itemCount / (float)columns);
            // Columns are rebalanced so rows fill evenly. For example, 7 items with 5 columns need
            // 2 rows, and ceiling(7 / 2) = 4 is fewer than 5, so 4 columns are used.
            if ((rows > 1) && (columns > rows))
            {
                int balanced = (int)System.Math.Ceiling((double)((float)itemCount / (float)rows));
                if (balanced < columns)
                {
                    columns = balanced;
                }
            }
            spaceX = (float)(availableWidth - cellWidth * columns) / (float)columns;
            spaceY = (float)(boundsHeight - textSize.Height * rows) / rows;
            // lineCount is the number of font lines in the tallest wrapped text. A text height of
            // 30 with a font height of 14 gives 3.
            lineCount = RenderHelpers.CeilingToInt(textSize.Height / element.Metrics().GetFontHeight());
        }
        else
        {
            columns = itemCount;
            rows = 1;
            spaceX = (float)(boundsWidth - innerPadding - totalWidth) / (float)columns;
            spaceY = (float)(boundsHeight - element.Metrics().GetFontHeight() * rows) / rows;
            singleRow = true;
        }
        if (spaceX < 0f)
        {
            spaceX = 0f;
        }
        // Vertical spacing has a floor: offsetX when the text fits on one line, offsetY for
        // multi-line text.
        if (lineCount <= 1)
        {
            if (spaceY < offsetX)
            {
                spaceY = offsetX;
            }
        }
        else
        {
            if (spaceY < offsetY)
            {
                spaceY = offsetY;
            }
        }
        float x = element.Metrics().Bounds.X;
        float y = element.Metrics().Bounds.Y;
        x += innerPadding;
        x += (float)spaceX / 2f;
        y += (float)spaceY / 2f;
        // The state is saved before clipping so that Restore at the end undoes the clip for later
        // drawing.
        System.Drawing.Drawing2D.GraphicsState state = canvas.Save();
        canvas.ClipBounds();
        canvas.SetClip(element.Metrics().Bounds);
        // GenericTypographic formatting avoids the default extra padding that StringFormat adds,
        // so text starts right after the swatch.
        System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        for (int index = 0; index < items.Count; index++)
        {
            CellTextStyle item = (CellTextStyle)items[index];
            // Groups below the bottom of the bounds are skipped entirely.
            if (y > element.Metrics().Bounds.Bottom)
            {
                break;
            }
            System.Drawing.RectangleF boxBounds = new System.Drawing.RectangleF(x, y, boxSize.Width, boxSize.Height);
            DrawLabelBox(canvas, element, boxBounds, item);
            string text = item.Text();
            System.Drawing.PointF textOrigin = new System.Drawing.PointF(x + boxSize.Width + outerPadding, y);
            if (singleRow)
            {
                canvas.DrawString(text, item.Font(), new System.Drawing.SolidBrush(item.Color()), textOrigin.X, textOrigin.Y, format);
                System.Drawing.Size layoutSize = element.Metrics().Bounds.Size;
                // The measuring area is given at least one line of height. For example, a font
                // height of 14.2 makes it RoundToInt(15.2) = 15.
                if (layoutSize.Height < element.Metrics().GetFontHeight())
                {
                    layoutSize.Height = RenderHelpers.RoundToInt(element.Metrics().GetFontHeight() + 1f);
                }
                System.Drawing.SizeF measured = RotatedTextHelper.MeasureEllipsizedText(canvas, text, item.Font(), layoutSize);
                // In single-row mode x moves by the swatch, the measured text and both outer
                // paddings, so the entries stay packed.
                x += boxSize.Width + measured.Width + 2 * outerPadding;
                x += spaceX;
            }
            else
            {
                float textWidth = RenderHelpers.CeilingToInt(textArea.Width);
                float textHeight = RenderHelpers.CeilingToInt(textArea.Height);
                System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
                canvas.DrawString(text, item.Font(), new System.Drawing.SolidBrush(item.Color()), textBounds, format);
                // In grid mode x moves by a fixed cell width, and every columns-th group starts a
                // new row.
                x += cellWidth;
                x += spaceX;
                if ((index + 1) % columns == 0)
                {
                    x = element.Metrics().Bounds.X + innerPadding + (float)spaceX / 2f;
                    y += textSize.Height;
                    y += spaceY;
                }
            }
        }
        canvas.Restore(state);
    }
    /// <summary>
    /// Paints the swatch for one item. A Line layout draws a horizontal line with the item's
    /// binding style. A Marker layout draws the series marker as DrawMarker does, but sized from
    /// the element's label width. Any other layout draws nothing.
    /// </summary>
    internal static void DrawLabelBox(Canvas canvas, LayoutElement element, System.Drawing.RectangleF bounds, CellTextStyle style)
    {
        int lineWidth = ComputeLineWidth(element);
        if (style.Layout() == BorderKind2.Line)
        {
            System.Drawing.PointF start = new System.Drawing.PointF(bounds.X, (bounds.Y + (bounds.Height / 2.0f)));
            System.Drawing.PointF end = new System.Drawing.PointF(bounds.Right, (bounds.Y + (bounds.Height / 2.0f)));
            LineFormat line = ((LineFormat)(style.DataBinding().Style.Clone()));
            // The line width is capped at ComputeLineWidth, so thick styles do not overwhelm small
            // fonts.
            if ((line.ComputeWidth() > lineWidth))
            {
                line.Ends().Width(lineWidth);
            }
            line.DrawLine(start, end);
            return;
        }
        if (style.Layout() != BorderKind2.Marker)
        {
            return;
        }
        ChartSeries2 series = style.Series();
        LineFormat markerLine = ((LineFormat)(series.MarkerFormat().Clone()));
        // Prefix-operator series keep their full line width. Only the other marker kinds are
        // capped.
        if ((markerLine.ComputeWidth() > lineWidth) && !series.IsPrefixOperator())
        {
            markerLine.Ends().Width(lineWidth);
        }
        if (series.IsBooleanToken())
        {
            float diameter = element.GetLabelWidth();
            System.Drawing.RectangleF ellipseBounds = new System.Drawing.RectangleF(bounds.X, (bounds.Y + ((bounds.Height - diameter) / 2.0f)), diameter, diameter);
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(ellipseBounds);
            series.ErrorBars().FillArea(path);
            markerLine.DrawPath(path);
            return;
        }
        if (!series.IsPrefixOperator())
        {
            float width = bounds.Width;
            // The box takes the full bounds width but only the label width in height, centered
            // vertically.
            float height = element.GetLabelWidth();
            System.Drawing.RectangleF boxBounds = new System.Drawing.RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            series.ErrorBars().FillArea(boxBounds);
            markerLine.DrawRectangle(boxBounds);
            return;
        }
        if (markerLine.HasKind())
        {
            markerLine.DrawLine(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        // Kind1 means no shape is drawn after the line.
        if (series.ShapeProperties().GetShape() == ImageFormat2.Kind1)
        {
            return;
        }
        float centerX = (bounds.X + (bounds.Width / 2.0f));
        float centerY = (bounds.Y + (bounds.Height / 2.0f));
        float size;
        // A non-zero scale is used when it fits within the bounds height times DefaultRatio.
        // Otherwise that limit itself is used as the size.
        if ((series.ShapeProperties().Scale() != 0) && (series.ShapeProperties().Scale() <= bounds.Height * DefaultValues.DefaultRatio))
        {
            size = series.ShapeProperties().Scale();
        }
        else
        {
            size = bounds.Height * DefaultValues.DefaultRatio;
        }
        series.ShapeProperties().DrawShape(centerX, centerY, size);
    }
    /// <summary>
    /// Maps the font to a swatch line width. A font height of 8 or less gives 1. Otherwise points =
    /// rounded font size - 8, the base is ceiling(points / 5) * 2, and a remainder of 1 or 2 keeps
    /// the base while any other remainder adds 1. Size 12 gives points 4, base 2, remainder 4, so
    /// 3. Size 14 gives points 6, base 4, remainder 1, so 4. Size 13 gives points 5, base 2,
    /// remainder 0, so 3.
    /// </summary>
    private static int ComputeLineWidth(LayoutElement element)
    {
        if (element.Metrics().GetFontHeight() <= 8f)
        {
            return 1;
        }
        int points = RenderHelpers.RoundToInt(element.Metrics().Font().Size) - 8;
        int width = RenderHelpers.CeilingToInt(points / 5d) * 2;
        int remainder = points % 5;
        switch (remainder)
        {
            case 1:
            case 2:
                return width;
        }
        return width + 1;
    }
}
