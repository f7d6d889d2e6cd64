/*
 * Draws a data table as a grid. A header band across the top holds category labels in equal-width
 * columns, optional nested category levels can follow, and each series gets a row with its legend
 * key, its name and the formatted value of each point. ComputeHeaderHeight measures the category
 * band and stores the height of the label row on the style through Padding(int). DrawColumnLabels
 * then reads it back as the tick length and label-box height, so ComputeHeaderHeight must run
 * first. MeasureHeaderSize sizes the series-name column and the total height of the rows.
 * DrawCategoryLevels, MeasureLabelList and DrawNestedTicks handle the nested levels and their
 * divider lines.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Holds no state: every member is static and takes the canvas and style as arguments.
/// </summary>
internal struct HeaderLayoutPainter
{
    /// <summary>
    /// left, top and width bound the category columns, and the series-name column extends leftwards
    /// from left by PreferredSize().Width. leftToRight is only passed on to GetEntries to order the
    /// rows.
    /// </summary>
    internal static void DrawColumnLabels(Canvas context, PageScroller style, int left, int top, int width, bool leftToRight)
    {
        // Returning here draws nothing and leaves the text rendering hint unchanged.
        if (!style.Sheet().IsLayoutDirty() || style.Sheet().HeaderAccess().IsHidden())
        {
            return;
        }
        Size sampleSize = TextMeasurer2.MeasureTextSize(context, RecordTableEnumerator.GetString("", 1), style.Font());
        // Integer arithmetic truncates the result; for example, a sample width of 12 with an
        // offset option of 100 gives 12 * 100 / 300 = 4 pixels of gap above the labels.
        int labelOffset = sampleSize.Width * style.Sheet().LeftMargin().LabelOptions().Offset() / 300;
        PageRenderer2 sheet = style.Sheet();
        // The saved hint is restored at the end only when anti-aliasing is on, which is the only
        // case where it is changed here.
        TextRenderingHint previousHint = sheet.Context().GetTextRenderingHint();
        if (sheet.Display().Options().IsAntiAliased())
        {
            sheet.Context().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }
        sheet.ElementKindValue();
        bool reversed = sheet.LeftMargin().IsReversed();
        Size legendSize = style.PreferredSize();
        // headerRect spans the header band plus all rows, while bodyRect starts Indent below top
        // and widens left by the name column so that it covers the series rows.
        int tableHeight = legendSize.Height + style.Indent();
        SizeF keySize = GraphicsHelper.MeasureLegendKey(context, style.Sheet().OverlayAccess());
        ArrayList rows = style.Children().GetEntries(true, leftToRight);
        Rectangle headerRect = new Rectangle(left, top, width, tableHeight);
        Rectangle bodyRect = new Rectangle(left - legendSize.Width, top + style.Indent(), width + legendSize.Width, legendSize.Height);
        if (style.Locked())
        {
            style.Formatter().DrawRectangle(headerRect);
            style.Formatter().DrawRectangle(bodyRect);
        }
        // Rows share the body height equally; with a height of 60 and 3 rows, rowHeight is 20 and
        // separators fall at 20 and 40 below the body top, since the loop starts at 1 and skips
        // the outer edges.
        float rowHeight = (float)legendSize.Height / (float)rows.Count;
        if (style.HasHorizontalBorders())
        {
            for (int row = 1; row < rows.Count; row++)
            {
                float lineY = bodyRect.Top + row * rowHeight;
                style.Formatter().DrawLine(bodyRect.Left, lineY, bodyRect.Right, lineY);
            }
        }

        int columnCount = sheet.Sheets().CategoryCount();
        Font font = style.Font();
        Brush brush = new SolidBrush(style.Color());
        float columnWidth = (float)width / (float)columnCount;
        // Source number formats are used when the labels are linked to the source or when category
        // levels exist, and in both cases only if there is at least one category; otherwise the
        // axis formats each value.
        bool useSourceFormat = false;
        AxisScale3 axis = sheet.LeftMargin();
        ArrayList categories = sheet.Sheets().GetCategories();
        ArrayList[] levels = sheet.Sheets().GetCategoryLevels();
        LabelStyle labelStyle = axis.LabelStyle();
        if (labelStyle.IsLinkedToSource() && categories.Count > 0)
        {
            useSourceFormat = true;
        }
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            useSourceFormat = true;
        }

        for (int column = 0; column < columnCount; column++)
        {
            if (style.Visible())
            {
                // A vertical tick at each column's left edge, as tall as the label row stored in
                // Padding.
                float lineX = left + columnWidth * column;
                style.Formatter().DrawLine(lineX, headerRect.Top, lineX, headerRect.Top + style.Padding());
            }
            int index = column;
            // Reversal maps columns back to front; with 4 columns, column 0 shows category 3.
            if (reversed)
            {
                index = columnCount - column - 1;
            }
            string text = "";
            // Columns past the end of the category list keep empty text but still get a text box
            // drawn.
            if (index <= categories.Count - 1)
            {
                LabelItem item = (LabelItem)categories[index];
                if (useSourceFormat)
                {
                    string numberFormat = index < categories.Count ? item.NumberFormat() : "";
                    bool hasSourceFormat = index < categories.Count && item.HasSourceFormat();
                    text = CellTextRenderer.FormatValue(sheet.PrintOptions(), item.Value(), numberFormat, hasSourceFormat);
                }
                else
                {
                    text = AxisGridPainter.FormatCellValue(axis, item.Value());
                }
            }
            // The label box starts labelOffset below the top and fills the rest of the label row,
            // with the text centred horizontally and aligned to the top.
            RectangleF textRect = new RectangleF(left + column * columnWidth, (float)(top + labelOffset), columnWidth, (float)(style.Padding() - labelOffset));
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.LineAlignment = StringAlignment.Near;
            format.Alignment = StringAlignment.Center;
            context.DrawString(text, font, brush, textRect, format);
        }

        // The nested levels start at the body's top edge and stack upwards, because downward is
        // false. They begin at the right edge when reversed and step leftwards.
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            AxisScale3 levelAxis = sheet.LeftMargin();
            float levelSpacing = labelOffset;
            IList firstLevel = levels[0];
            LabelItem firstItem = (LabelItem)firstLevel[0];
            string firstText = CellTextRenderer.FormatValue(sheet.PrintOptions(), firstItem.Value(), firstItem.NumberFormat(), firstItem.HasSourceFormat());
            TextMeasurer2.MeasureText(levelAxis.Renderer().Context(), firstText, 0, font, new Size(width, style.Indent()), Alignment4.Center, Alignment4.Center);
            float lineTop = top;
            bool downward = false;
            float startY = bodyRect.Top;
            float startX = reversed ? headerRect.Right : headerRect.Left;
            DrawCategoryLevels(context, levels, startX, startY, levelSpacing, downward, levelAxis, (double)columnWidth, style, Alignment4.Center, lineTop, headerRect, false);
        }

        for (int row = 0; row < rows.Count; row++)
        {
            ColumnEntry entry = (ColumnEntry)rows[row];
            DataSeries2 series = entry.Series();
            float rowTop = bodyRect.Top + row * rowHeight;
            float nameOffset = 0f;
            // The key sits Spacing inside the body's left edge, and the name is then shifted right
            // by the key width plus Spacing.
            if (style.ShowLegendKeys())
            {
                RectangleF keyRect = new RectangleF((float)(bodyRect.Left + GraphicsHelper.Spacing), rowTop, keySize.Width, rowHeight);
                GraphicsHelper.DrawLegendKey(context, sheet.OverlayAccess(), keyRect, entry);
                nameOffset = keySize.Width + GraphicsHelper.Spacing;
            }
            string name = series.Name();
            SizeF nameSize = TextMeasurer2.MeasureText(context, name, font);
            // The name is centred vertically in its row from its measured height.
            PointF namePoint = new PointF(left - legendSize.Width + nameOffset, rowTop + rowHeight / 2f - nameSize.Height / 2f);
            context.DrawString(name, font, brush, namePoint);

            for (int column = 0; column < columnCount; column++)
            {
                // Interior separators fall at each column's right edge, and the last column is
                // skipped because the outer rectangle closes it.
                if (style.Visible() && column < columnCount - 1)
                {
                    float lineX = left + (column + 1) * columnWidth;
                    style.Formatter().DrawLine(lineX, rowTop, lineX, rowTop + rowHeight);
                }
                // A series with fewer points than columns leaves its trailing cells empty.
                if (column > series.Points().Count - 1)
                {
                    continue;
                }
                int pointIndex = column;
                // Reversal counts from the series' own point count, so with 5 points, column 0
                // shows point 4.
                if (reversed)
                {
                    pointIndex = series.Points().Count - column - 1;
                }
                DataPoint point = series.Points().GetAt(pointIndex);
                if (point.IsBlank())
                {
                    continue;
                }
                // A cell is also left empty when the point's raw value, as text, equals the fixed
                // comparison string.
                if (point.RawValue() != null && point.RawValue().ToString().Equals(RecordTableEnumerator.GetString("", 1)))
                {
                    continue;
                }
                string valueFormat = point.NumberFormat();
                bool hasSourceFormat = point.HasSourceFormat();
                string valueText = CellTextRenderer.FormatValue(sheet.PrintOptions(), point.Value(), valueFormat, hasSourceFormat);
                SizeF valueSize = TextMeasurer2.MeasureText(context, valueText, font);
                // The value is centred in its cell horizontally and vertically using its measured
                // size.
                PointF valuePoint = new PointF(left + column * columnWidth + columnWidth / 2f - valueSize.Width / 2f, rowTop + rowHeight / 2f - valueSize.Height / 2f);
                context.DrawString(valueText, font, brush, valuePoint, new StringFormat(StringFormat.GenericTypographic));
            }
        }

        // The brush is created in this method, so it is disposed here; the font belongs to the
        // style and is left alone.
        if (brush != null)
        {
            brush.Dispose();
        }
        if (sheet.Display().Options().IsAntiAliased())
        {
            sheet.Context().SetTextRenderingHint(previousHint);
        }
    }

    /// <summary>
    /// Each label covers span * columnWidth, where span comes from CountNestedItems, and is centred
    /// in that span before x moves past it. With columnWidth 50, span 2, x 10 and a label width of
    /// 40, the span is 100 and textLeft = 10 + 50 - 20 = 40. Levels are placed one after another,
    /// each separated by levelSpacing plus the level's tallest label, upwards or downwards.
    /// </summary>
    private static void DrawCategoryLevels(Canvas context, ArrayList[] levels, float startX, float startY, float levelSpacing, bool downward, AxisScale3 axis, double columnWidth, PageScroller style, Alignment4 verticalAlignment, float lineTop, Rectangle bounds, bool flag)
    {
        PageRenderer2 sheet = style.Sheet();
        int rotation = 0;
        float y = startY;
        SizeF maxSize = new SizeF((float)columnWidth, bounds.Height / 2f);
        for (int level = 0; level < levels.Length; level++)
        {
            IList labels = levels[level];
            // Every label in a level shares one box size, the largest found, with each label's
            // measured width limited to one column and its height to half of the bounds.
            Size labelSize = MeasureLabelList(context, labels, rotation, style, maxSize);
            float x = startX;
            for (int index = 0; index < labels.Count; index++)
            {
                LabelItem item = (LabelItem)labels[index];
                string text = CellTextRenderer.FormatValue(sheet.PrintOptions(), item.Value(), item.NumberFormat(), item.HasSourceFormat());
                int span = AxisGridPainter.CountNestedItems((IEntry)item);
                float spanWidth = (float)(span * columnWidth);
                float textLeft;
                if (axis.IsReversed())
                {
                    textLeft = x - spanWidth / 2f - labelSize.Width / 2;
                }
                else
                {
                    textLeft = x + spanWidth / 2f - labelSize.Width / 2;
                }
                float textTop = downward ? y : y - labelSize.Height;
                RectangleF textRect = new RectangleF(textLeft, textTop, (float)labelSize.Width, (float)labelSize.Height);
                AxisGridPainter.DrawTrimmedText(context, Rectangle.Round(textRect), text, rotation, style.Font(), style.Color(), Alignment4.Center, verticalAlignment);
                // When the view is visible, a line runs from lineTop to the current level at the
                // start of each label, and the label's children get ticks reaching one level
                // further.
                if (axis.Renderer().ScrollerView().Visible())
                {
                    style.Formatter().DrawLine(x, lineTop, x, y);
                    float tickBottom = downward ? y + (levelSpacing + labelSize.Height) : y - (levelSpacing + labelSize.Height);
                    DrawNestedTicks(context, item.Children(), x, lineTop, tickBottom, downward, axis, columnWidth);
                }
                if (axis.IsReversed())
                {
                    x -= spanWidth;
                }
                else
                {
                    x += spanWidth;
                }
            }
            // This closes the far edge of the last span in the level.
            if (axis.Renderer().ScrollerView().Visible())
            {
                style.Formatter().DrawLine(x, lineTop, x, y);
            }
            if (downward)
            {
                y += levelSpacing + labelSize.Height;
            }
            else
            {
                y -= levelSpacing + labelSize.Height;
            }
        }
    }

    /// <summary>
    /// Width and height are maximised independently, so the result can combine the width of one
    /// label with the height of another; an empty list gives 0 by 0.
    /// </summary>
    internal static Size MeasureLabelList(Canvas context, IList labels, int rotation, PageScroller style, SizeF maxSize)
    {
        PageRenderer2 sheet = style.Sheet();
        int width = 0;
        int height = 0;
        for (int index = 0; index < labels.Count; index++)
        {
            LabelItem item = (LabelItem)labels[index];
            string text = CellTextRenderer.FormatValue(sheet.PrintOptions(), item.Value(), item.NumberFormat(), item.HasSourceFormat());
            Size size = TextMeasurer2.MeasureText(context, text, rotation, style.Font(), maxSize, Alignment4.Center, Alignment4.Center);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// x advances before each line is drawn, so the lines mark the end of each child span; the
    /// parent has already drawn the start. From x 0, with spans 1 and 2 and a column width of 50,
    /// the lines fall at 50 and 150.
    /// </summary>
    private static void DrawNestedTicks(Canvas context, IEntryList entries, float startX, float top, float bottom, bool downward, AxisScale3 axis, double columnWidth)
    {
        float x = startX;
        for (int index = 0; index < entries.Count; index++)
        {
            LabelItem item = (LabelItem)entries[index];
            int span = AxisGridPainter.CountNestedItems((IEntry)item);
            float spanWidth = (float)(span * columnWidth);
            if (axis.IsReversed())
            {
                x -= spanWidth;
            }
            else
            {
                x += spanWidth;
            }
            axis.Renderer().Scroller().Formatter().DrawLine(x, top, x, bottom);
        }
    }

    /// <summary>
    /// Width covers the widest series name, plus the key and Spacing when keys are shown, plus 1.
    /// Height is one row height multiplied by the SheetsView count.
    /// </summary>
    internal static Size MeasureHeaderSize(Canvas context, PageScroller style)
    {
        int width;
        int height;
        SizeF nameSize = MeasureSeriesNames(context, style);
        if (style.ShowLegendKeys())
        {
            SizeF keySize = GraphicsHelper.MeasureLegendKey(context, style.Sheet().OverlayAccess());
            width = (int)(keySize.Width + nameSize.Width) + GraphicsHelper.Spacing + 1;
        }
        else
        {
            width = (int)nameSize.Width + 1;
            // A zero name width, such as when there are no series, still reserves Spacing.
            if (nameSize.Width == 0f)
            {
                width += GraphicsHelper.Spacing;
            }
        }
        if (nameSize.Height != 0f)
        {
            // Rounding half up, a name height of 14.6 gives 15, then plus 1 and Spacing.
            height = (int)(nameSize.Height + 0.5) + 1 + GraphicsHelper.Spacing;
        }
        else
        {
            // When no name has height, a fixed sample string sets the row height instead.
            SizeF sampleSize = context.MeasureString(RecordTableEnumerator.GetString("", 3), style.Font());
            height = (int)(sampleSize.Height + 0.5) + 1 + GraphicsHelper.Spacing;
        }
        // The width is capped first by the sheet's maximum header width, then by the display width
        // minus DefaultSpacing on both sides.
        if (width > style.Sheet().MaxHeaderWidth())
        {
            width = style.Sheet().MaxHeaderWidth();
        }
        if (width > style.Sheet().Display().Width() - 2 * LayoutSolver.DefaultSpacing)
        {
            width = style.Sheet().Display().Width() - 2 * LayoutSolver.DefaultSpacing;
        }
        return new Size(width, height * style.Sheet().SheetsView().Count);
    }

    /// <summary>
    /// The widest and tallest series names are tracked separately; with no series the result is 0
    /// by 0.
    /// </summary>
    private static SizeF MeasureSeriesNames(Canvas context, PageScroller style)
    {
        SegmentCollection seriesList = style.Sheet().Sheets();
        SizeF result = new SizeF(0f, 0f);
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries2 series = seriesList.GetSeries(index);
            SizeF size = context.MeasureString(series.Name(), style.Font());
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
    /// The total is labelOffset plus the tallest category label, followed for nested levels by
    /// labelOffset per level plus each level's tallest label. With an offset of 4, a label of 16
    /// and two levels of 16 and 18, the total is 20 + 8 + 34 = 62.
    /// </summary>
    internal static int ComputeHeaderHeight(Canvas context, PageScroller style, Rectangle bounds)
    {
        PageRenderer2 sheet = style.Sheet();
        Size sampleSize = TextMeasurer2.MeasureTextSize(context, RecordTableEnumerator.GetString("", 15), style.Font());
        int labelOffset = sampleSize.Width * style.Sheet().LeftMargin().LabelOptions().Offset() / 300;
        int height = 0;
        height += labelOffset;
        Font font = style.Font();
        ArrayList categories = sheet.Sheets().GetCategories();
        ArrayList[] levels = sheet.Sheets().GetCategoryLevels();
        float columnWidth = (float)bounds.Width / (float)categories.Count;
        SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2f);
        Size labelSize = new Size(0, 0);
        // With no categories, a fixed sample string stands in for the label height.
        if (categories.Count <= 0)
        {
            labelSize = TextMeasurer2.MeasureText(context, RecordTableEnumerator.GetString("", 15), 0, font, maxSize, Alignment4.Center, Alignment4.Center);
        }
        else
        {
            for (int index = 0; index < categories.Count; index++)
            {
                LabelItem item = (LabelItem)categories[index];
                string text = CellTextRenderer.FormatValue(sheet.PrintOptions(), item.Value(), item.NumberFormat(), item.HasSourceFormat());
                Size size = TextMeasurer2.MeasureText(context, text, 0, font, maxSize, Alignment4.Center, Alignment4.Center);
                if (size.Width > labelSize.Width)
                {
                    labelSize.Width = size.Width;
                }
                if (size.Height > labelSize.Height)
                {
                    labelSize.Height = size.Height;
                }
            }
        }
        height += labelSize.Height;
        // This is the label-row height that DrawColumnLabels reads back for its ticks and label
        // boxes.
        style.Padding(height);
        int levelsHeight = 0;
        // Nested levels are counted only when categories exist, matching the condition
        // DrawColumnLabels uses to draw them.
        if (levels != null && levels.Length > 0 && categories.Count > 0)
        {
            height += labelOffset * levels.Length;
            for (int level = 0; level < levels.Length; level++)
            {
                IList labels = levels[level];
                Size levelSize = MeasureLabelList(context, labels, 0, style, maxSize);
                levelsHeight += levelSize.Height;
            }
        }
        height += levelsHeight;
        return height;
    }
}
