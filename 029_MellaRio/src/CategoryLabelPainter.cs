/*
 * Paints a printed data-table grid for a chart. It draws a header band of column labels, optional
 * grouped bucket headers, and one row per series with an optional marker box, the series name and
 * each point's formatted value in its column. Draw is the painting entry point, and the other
 * methods size the pieces it lays out. ComputeHeaderHeight stores the column-label band height
 * through SetIndent, and Draw reads it back through Indent for the label cells and the column
 * ticks. Columns share the given width equally. Column order, point order and bucket direction all
 * flip when the horizontal axis reports FitToPage.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct CategoryLabelPainter
{
    /// <summary>
    /// Does nothing unless the sheet is printing and its overlay bounds are not empty. The column
    /// grid starts at left, and the series-name column lies to the left of it, because rowBounds
    /// starts at left minus the row-header width. includeAll is only passed on to BuildGroups,
    /// which yields one entry per row.
    /// </summary>
    internal static void Draw(Canvas graphics, CellStyle11 style, int left, int top, int width, bool includeAll)
    {
        if (!style.GetSheet().IsPrinting())
            return;
        if (style.GetSheet().OverlayHost().IsBoundsEmpty())
            return;

        System.Drawing.Size markerSize = RotatedTextHelper.MeasureTextSize(graphics, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), style.Font());
        // Integer arithmetic multiplies before dividing. For example, a marker 12 wide with a
        // printer width of 600 gives 12*600/300 = 24. This offset pads the top of each
        // column-label cell and is also the gap between bucket levels.
        int headerOffset = markerSize.Width * style.GetSheet().HorizontalBar().Printer().Width() / 300;
        PagePreview sheet = style.GetSheet();
        // The hint is swapped and restored under the same transparent-fill test, so the two steps
        // stay paired.
        System.Drawing.Text.TextRenderingHint savedHint = sheet.Canvas.TextRenderingHint();
        if (sheet.CanvasHost().Fill().IsTransparent)
            sheet.Canvas.SetTextRenderingHint(System.Drawing.Text.TextRenderingHint.AntiAlias);

        sheet.ViewModeValue();
        bool reversed = sheet.HorizontalBar().FitToPage();
        System.Drawing.Size rowHeaderSize = style.Size();
        // The outer header box spans the row area plus the spacing above it, so one rectangle
        // encloses both.
        int totalHeight = rowHeaderSize.Height + style.Spacing();
        System.Drawing.SizeF boxSize = SheetLayout.MeasureContentSize(graphics, style.GetSheet().ToolbarHost());
        ArrayList rows = style.GetShadow().BuildGroups(true, includeAll);
        System.Drawing.Rectangle headerBounds = new System.Drawing.Rectangle(left, top, width, totalHeight);
        // The row area sits Spacing below top and is widened on the left by the row-header width,
        // so the name column falls inside the bordered rectangle.
        System.Drawing.Rectangle rowBounds = new System.Drawing.Rectangle(left - rowHeaderSize.Width, top + style.Spacing(), width + rowHeaderSize.Width, rowHeaderSize.Height);

        if (style.IsUnderlined())
        {
            style.GetBorders().DrawRectangle(headerBounds);
            style.GetBorders().DrawRectangle(rowBounds);
        }

        // Every row gets an equal share of the row area. For example, a height of 60 with 3 rows
        // gives rows 20 high.
        float rowHeight = (float)rowHeaderSize.Height / (float)rows.Count;

        if (style.IsWrapped())
        {
            // Starting at 1 draws only the interior separators, so n rows give n-1 horizontal
            // lines.
            for (int i = 1; i < rows.Count; i++)
            {
                float lineLeft = rowBounds.Left;
                float lineY = rowBounds.Top + i * rowHeight;
                float lineRight = rowBounds.Right;
                style.GetBorders().DrawLine(lineLeft, lineY, lineRight, lineY);
            }
        }

        int columnCount = sheet.PageListHost().MaxSegmentCount();
        Font font = style.Font();
        System.Drawing.Brush brush = new System.Drawing.SolidBrush(style.ForeColor());
        // Every column has the same width. For example, a width of 400 over 5 columns gives 80 per
        // column.
        float columnWidth = (float)width / (float)columnCount;
        bool useFormattedValues = false;
        LogarithmicAxis axis = sheet.HorizontalBar();
        ArrayList items = sheet.PageListHost().PrimaryList;
        ArrayList[] buckets = sheet.PageListHost().PrimaryBuckets;
        ItemTextFormat painter = axis.Painter();

        // Labels go through CellTextRenderer when the axis painter uses auto text or bucket groups
        // exist, and only if there are items. Otherwise the plain axis formatting is used.
        if (painter.IsAutoText && items.Count > 0)
            useFormattedValues = true;
        if (buckets != null && buckets.Length > 0 && items.Count > 0)
            useFormattedValues = true;

        for (int column = 0; column < columnCount; column++)
        {
            if (style.IsItalic())
            {
                // When the style is italic, a short tick marks each column's left edge, running
                // down only through the label band whose height is Indent.
                float lineX = left + columnWidth * column;
                float lineTop = headerBounds.Top;
                float lineBottom = lineTop + style.Indent();
                style.GetBorders().DrawLine(lineX, lineTop, lineX, lineBottom);
            }

            int index = column;
            // In reversed order the first column shows the last item. For example, with 4 columns,
            // column 0 shows item 3.
            if (reversed)
                index = columnCount - column - 1;

            string text = "";
            // Columns beyond the item list still get a cell drawn, but with empty text.
            if (index <= items.Count - 1)
            {
                ModelNode item = (ModelNode)items[index];
                if (useFormattedValues)
                    text = CellTextRenderer.FormatValue(sheet.RendererHost(), item.GetValue(), item.GetName(), item.HasValue());
                else
                    text = LabelRenderer.FormatAxisValue(axis, item.GetValue());
            }

            // The label cell starts headerOffset below top and is Indent minus headerOffset tall,
            // which matches the band measured in ComputeHeaderHeight.
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(left + column * columnWidth, top + headerOffset, columnWidth, style.Indent() - headerOffset);
            System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
            format.LineAlignment = System.Drawing.StringAlignment.Near;
            format.Alignment = System.Drawing.StringAlignment.Center;
            graphics.DrawString(text, font, brush, textBounds, format);
        }

        // This uses the same condition under which ComputeHeaderHeight adds bucket-level heights,
        // so bucket headers are drawn only when space was counted for them.
        if (buckets != null && buckets.Length > 0 && sheet.PageListHost().PrimaryList.Count > 0)
        {
            LogarithmicAxis bucketAxis = sheet.HorizontalBar();
            float bucketSpacing = headerOffset;
            IList firstBucket = buckets[0];
            ModelNode firstItem = (ModelNode)firstBucket[0];
            string firstText = CellTextRenderer.FormatValue(sheet.RendererHost(), firstItem.GetValue(), firstItem.GetName(), firstItem.HasValue());
            RotatedTextHelper.MeasureRotatedText(bucketAxis.Owner2().Canvas, firstText, 0, font, new System.Drawing.Size(width, style.Spacing()), PatternKind.Center, PatternKind.Center);
            float lineTop = top;
            bool downwards = false;
            float bucketTop = rowBounds.Top;
            float bucketLeft = 0f;
            // DrawBucketHeaders moves leftwards when FitToPage is set, so in reversed order it
            // must start from the right edge.
            if (reversed)
                bucketLeft = headerBounds.Right;
            else
                bucketLeft = headerBounds.Left;

            // With downwards false, each bucket level is placed above the previous one, starting
            // from the top of the row area.
            DrawBucketHeaders(graphics, buckets, bucketLeft, bucketTop, bucketSpacing, downwards, bucketAxis, (double)columnWidth, style,
                              PatternKind.Center, lineTop, headerBounds, false);
        }

        for (int row = 0; row < rows.Count; row++)
        {
            CellTextStyle rowStyle = (CellTextStyle)rows[row];
            ChartSeries2 series = rowStyle.Series();
            float rowTop = rowBounds.Top + row * rowHeight;
            float nameOffset = 0f;

            // When the marker box is shown, the name is shifted right by the box width plus
            // padding so the two do not overlap.
            if (style.IsShown())
            {
                System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(rowBounds.Left + SheetLayout.CellPadding, rowTop, boxSize.Width, rowHeight);
                SheetLayout.DrawLabelBox(graphics, sheet.ToolbarHost(), markerBounds, rowStyle);
                nameOffset = boxSize.Width + SheetLayout.CellPadding;
            }

            string name = series.Name();
            System.Drawing.SizeF nameSize = RotatedTextHelper.MeasureUnwrappedText(graphics, name, font);
            // The name is vertically centred in its row. For example, a rowTop of 100, a rowHeight
            // of 20 and a text height of 14 give y = 100 + 10 - 7 = 103.
            System.Drawing.PointF namePosition = new System.Drawing.PointF(left - rowHeaderSize.Width + nameOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
            graphics.DrawString(name, font, brush, namePosition);

            for (int column = 0; column < columnCount; column++)
            {
                // Vertical separators go at each column's right edge except the last one, which is
                // left to the outer border.
                if (style.IsItalic() && column < columnCount - 1)
                {
                    float lineX = left + (column + 1) * columnWidth;
                    float lineBottom = rowTop + rowHeight;
                    style.GetBorders().DrawLine(lineX, rowTop, lineX, lineBottom);
                }

                // A series with fewer points than columns leaves its trailing cells blank.
                if (column > series.Points().Count - 1)
                    continue;

                int pointIndex = column;
                // The reversal uses the series' own point count, not the column count. For
                // example, with 3 points, columns 0, 1 and 2 show points 2, 1 and 0.
                if (reversed)
                    pointIndex = series.Points().Count - column - 1;

                LayoutNode point = series.Points().GetSample(pointIndex);
                // Expanded points are skipped. So are points whose tag text equals the same string
                // measured for the header marker.
                if (point.GetIsExpanded())
                    continue;
                if (point.GetTagObject() != null && point.GetTagObject().ToString().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
                    continue;

                string subtitle = point.GetSubtitleText();
                bool enabled = point.GetIsEnabled();
                string valueText = CellTextRenderer.FormatValue(sheet.RendererHost(), point.GetWidthValue(), subtitle, enabled);
                System.Drawing.SizeF valueSize = RotatedTextHelper.MeasureUnwrappedText(graphics, valueText, font);
                // The value is centred both horizontally and vertically inside its column cell.
                System.Drawing.PointF valuePosition = new System.Drawing.PointF(left + column * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
                graphics.DrawString(valueText, font, brush, valuePosition, new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic));
            }
        }

        if (brush != null)
            brush.Dispose();

        if (sheet.CanvasHost().Fill().IsTransparent)
            sheet.Canvas.SetTextRenderingHint(savedHint);
    }

    /// <summary>
    /// Lays out each level of grouped headers. Every item spans as many columns as CountLeaves
    /// reports, and its label is centred over that span. The running position advances by the span
    /// width, backwards when FitToPage is set. Successive levels step by spacing plus that level's
    /// label height, up or down depending on downwards.
    /// </summary>
    private static void DrawBucketHeaders(Canvas graphics, ArrayList[] buckets, float left, float top, float spacing, bool downwards,
                                          LogarithmicAxis axis, double unitWidth, CellStyle11 style, PatternKind textRender,
                                          float lineTop, System.Drawing.Rectangle bounds, bool redraw)
    {
        PagePreview sheet = style.GetSheet();
        int angle = 0;
        float levelTop = top;
        // Labels are measured against a cell one column wide and half the bounds' height.
        System.Drawing.SizeF cellSize = new System.Drawing.SizeF((float)unitWidth, bounds.Height / 2f);

        for (int level = 0; level < buckets.Length; level++)
        {
            IList bucket = buckets[level];
            // Every label in a level uses the largest measured size, so all labels in that level
            // share one height and box width.
            System.Drawing.Size labelSize = MeasureLargestLabel(graphics, bucket, angle, style, cellSize);
            float position = left;

            for (int i = 0; i < bucket.Count; i++)
            {
                ModelNode item = (ModelNode)bucket[i];
                string text = CellTextRenderer.FormatValue(sheet.RendererHost(), item.GetValue(), item.GetName(), item.HasValue());
                int span = LabelRenderer.CountLeaves(item);
                float spanWidth = (float)(span * unitWidth);

                float textLeft;
                // When FitToPage is set, position is the span's right edge, so the centre lies
                // half a span to the left. For example, a position of 300 and a span of 80 put the
                // centre at 260.
                if (axis.FitToPage())
                    textLeft = position - spanWidth / 2f - labelSize.Width / 2;
                else
                    textLeft = position + spanWidth / 2f - labelSize.Width / 2;

                float textTop;
                if (downwards)
                    textTop = levelTop;
                else
                    textTop = levelTop - labelSize.Height;

                System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textLeft, textTop, (float)labelSize.Width, (float)labelSize.Height);
                LabelRenderer.DrawRotatedTrimmedText(graphics, System.Drawing.Rectangle.Round(textBounds), text, angle, style.Font(), style.ForeColor(),
                                                     PatternKind.Center, textRender);

                // A separator is drawn at the span's starting edge, from lineTop down to the
                // current level.
                if (axis.Owner2().RendererStyle.IsItalic())
                    style.GetBorders().DrawLine(position, lineTop, position, levelTop);

                if (axis.Owner2().RendererStyle.IsItalic())
                {
                    float childBottom;
                    if (downwards)
                        childBottom = levelTop + (spacing + labelSize.Height);
                    else
                        childBottom = levelTop - (spacing + labelSize.Height);
                    // The child separators reach one level step beyond this level, toward the
                    // direction the levels grow.
                    DrawChildSeparators(graphics, item.Children(), position, lineTop, childBottom, downwards, axis, unitWidth);
                }

                if (axis.FitToPage())
                    position -= spanWidth;
                else
                    position += spanWidth;
            }

            // After the loop, position is the far edge of the last span, so this line closes the
            // final group.
            if (axis.Owner2().RendererStyle.IsItalic())
                style.GetBorders().DrawLine(position, lineTop, position, levelTop);

            if (downwards)
                levelTop += spacing + labelSize.Height;
            else
                levelTop -= spacing + labelSize.Height;
        }
    }

    /// <summary>
    /// Width and height are maximised separately, so they may come from different labels. An empty
    /// list gives 0 by 0.
    /// </summary>
    internal static System.Drawing.Size MeasureLargestLabel(Canvas graphics, IList items, int angle, CellStyle11 style, System.Drawing.SizeF cellSize)
    {
        PagePreview sheet = style.GetSheet();
        int width = 0;
        int height = 0;

        for (int i = 0; i < items.Count; i++)
        {
            ModelNode item = (ModelNode)items[i];
            string text = CellTextRenderer.FormatValue(sheet.RendererHost(), item.GetValue(), item.GetName(), item.HasValue());
            System.Drawing.Size size = RotatedTextHelper.MeasureRotatedTextArea(graphics, text, angle, style.Font(), cellSize, PatternKind.Center, PatternKind.Center);

            if (size.Width > width)
                width = size.Width;

            if (size.Height > height)
                height = size.Height;
        }

        return new System.Drawing.Size(width, height);
    }

    /// <summary>
    /// The position is advanced before each line is drawn, so lines fall at the end edge of each
    /// child span. The last of these coincides with the parent's end edge.
    /// </summary>
    private static void DrawChildSeparators(Canvas graphics, ItemList2 children, float left, float lineTop, float bottom, bool downwards,
                                            LogarithmicAxis axis, double unitWidth)
    {
        float position = left;

        for (int i = 0; i < children.Count; i++)
        {
            ModelNode child = (ModelNode)(object)children[i];
            int span = LabelRenderer.CountLeaves(child);
            float spanWidth = (float)(span * unitWidth);

            if (axis.FitToPage())
                position -= spanWidth;
            else
                position += spanWidth;

            axis.Owner2().RendererStyle.GetBorders().DrawLine(position, lineTop, position, bottom);
        }
    }

    /// <summary>
    /// The width covers the widest series name, plus the marker box and padding when boxes are
    /// shown. The height is one row per entry in PageListView.
    /// </summary>
    internal static System.Drawing.Size GetRowHeaderSize(Canvas graphics, CellStyle11 style)
    {
        System.Drawing.SizeF namesSize = MeasureSeriesNames(graphics, style);
        int width;
        int height;

        if (style.IsShown())
        {
            System.Drawing.SizeF boxSize = SheetLayout.MeasureContentSize(graphics, style.GetSheet().ToolbarHost());
            width = (int)(boxSize.Width + namesSize.Width) + SheetLayout.CellPadding + 1;
        }
        else
        {
            width = (int)namesSize.Width + 1;
            // With no measurable names, the width would be just 1, so padding is added to keep a
            // usable column.
            if (namesSize.Width == 0f)
                width += SheetLayout.CellPadding;
        }

        if (namesSize.Height != 0f)
        {
            // The height is rounded to nearest, then 1 and the padding are added. For example, a
            // height of 13.6 gives 14 + 1 + padding.
            height = (int)(namesSize.Height + 0.5) + 1 + SheetLayout.CellPadding;
        }
        else
        {
            // When no series name has a height, a fixed string is measured instead so each row
            // keeps a text-sized height.
            System.Drawing.SizeF textSize = graphics.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), style.Font());
            height = (int)(textSize.Height + 0.5) + 1 + SheetLayout.CellPadding;
        }

        // The width is first capped at the sheet width, then at the canvas width minus a margin on
        // each side.
        if (width > style.GetSheet().Width())
            width = style.GetSheet().Width();

        if (width > style.GetSheet().CanvasHost().Width - 2 * ArrayConstantReader.Margin)
            width = style.GetSheet().CanvasHost().Width - 2 * ArrayConstantReader.Margin;

        return new System.Drawing.Size(width, height * style.GetSheet().PageListView().Count);
    }

    /// <summary>
    /// Returns the widest and tallest series names, taken independently. The result is zero when
    /// there are no series.
    /// </summary>
    private static System.Drawing.SizeF MeasureSeriesNames(Canvas graphics, CellStyle11 style)
    {
        SegmentCollection seriesList = style.GetSheet().PageListHost();
        System.Drawing.SizeF maxSize = new System.Drawing.SizeF(0f, 0f);

        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartSeries2 series = seriesList.SegmentAt(i);
            System.Drawing.SizeF size = graphics.MeasureString(series.Name(), style.Font());

            if (maxSize.Width < size.Width)
                maxSize.Width = size.Width;

            if (maxSize.Height < size.Height)
                maxSize.Height = size.Height;
        }

        return maxSize;
    }

    /// <summary>
    /// Returns the total header height: headerOffset plus the tallest column label, then, when
    /// buckets exist, one headerOffset and one tallest-label height per bucket level. It must run
    /// before Draw, because it sets the style's Indent.
    /// </summary>
    internal static int ComputeHeaderHeight(Canvas graphics, CellStyle11 style, System.Drawing.Rectangle bounds)
    {
        PagePreview sheet = style.GetSheet();
        System.Drawing.Size markerSize = RotatedTextHelper.MeasureTextSize(graphics, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), style.Font());
        int headerOffset = markerSize.Width * sheet.HorizontalBar().Printer().Width() / 300;
        int height = 0;
        height += headerOffset;
        Font font = style.Font();
        ArrayList items = sheet.PageListHost().PrimaryList;
        ArrayList[] buckets = sheet.PageListHost().PrimaryBuckets;
        float columnWidth = (float)bounds.Width / (float)items.Count;
        System.Drawing.SizeF cellSize = new System.Drawing.SizeF(columnWidth, bounds.Height / 2f);
        System.Drawing.Size labelSize = new System.Drawing.Size(0, 0);

        // With no items, a fixed string is measured so the label band still has a text height.
        if (items.Count <= 0)
        {
            labelSize = RotatedTextHelper.MeasureRotatedTextArea(graphics, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 0, font, cellSize, PatternKind.Center, PatternKind.Center);
        }
        else
        {
            for (int i = 0; i < items.Count; i++)
            {
                ModelNode item = (ModelNode)items[i];
                string text = CellTextRenderer.FormatValue(sheet.RendererHost(), item.GetValue(), item.GetName(), item.HasValue());
                System.Drawing.Size size = RotatedTextHelper.MeasureRotatedTextArea(graphics, text, 0, font, cellSize, PatternKind.Center, PatternKind.Center);

                if (size.Width > labelSize.Width)
                    labelSize.Width = size.Width;

                if (size.Height > labelSize.Height)
                    labelSize.Height = size.Height;
            }
        }

        height += labelSize.Height;
        // Indent is stored before the bucket heights are added, so it covers only the offset and
        // the column-label band that Draw fills.
        style.SetIndent(height);

        int bucketsHeight = 0;
        if (buckets != null && buckets.Length > 0 && items.Count > 0)
        {
            // Each bucket level adds an offset plus its tallest label. For example, 2 levels with
            // an offset of 24 and heights of 15 and 18 add 48 + 33 = 81.
            height += headerOffset * buckets.Length;
            for (int level = 0; level < buckets.Length; level++)
            {
                IList bucket = buckets[level];
                System.Drawing.Size size = MeasureLargestLabel(graphics, bucket, 0, style, cellSize);
                bucketsHeight += size.Height;
            }
        }

        height += bucketsHeight;
        return height;
    }
}
