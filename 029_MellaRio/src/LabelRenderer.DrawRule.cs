using System;
using System.Collections;
using System.Drawing;


internal partial struct LabelRenderer
{

    /// <summary>
    /// Draws one short tick at x, reaching RowCount() units along y on one or both sides of the
    /// baseline at y. The side depends on the axis tick kind, whether the axis is flipped, and
    /// whether the resolved style is highlighted.
    /// </summary>
    private static void DrawRule(Canvas canvas, LogarithmicAxis axis, bool flipped, float x, float y, System.Drawing.Rectangle bounds)
    {
        LogarithmicAxis style;
        bool drawBefore;
        bool drawAfter;
        PaneKind tickKind;
        // The style comes from ResolveCellStyle rather than from the axis itself, so its
        // isHighlighted flag can differ from the axis being drawn.
        style = ResolveCellStyle(axis);
        drawBefore = false;
        drawAfter = false;
        tickKind = axis.PrintRange();
        switch (tickKind)
        {
            // Cross draws both segments, so the tick straddles the baseline.
            case PaneKind.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            // Inside puts the tick before the baseline, or after it when flipped. A highlighted
            // style then inverts that choice: not flipped gives after, flipped gives before.
            case PaneKind.Inside:
                drawBefore = true;
                if (flipped)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (style.isHighlighted)
                {
                    if (flipped)
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                    else
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                }
                break;
            // None leaves both flags false, so nothing is drawn.
            case PaneKind.None:
                break;
            // Outside is the mirror of Inside. The tick goes after the baseline, or before it when
            // flipped, and a highlighted style inverts that again.
            case PaneKind.Outside:
                drawAfter = true;
                if (flipped)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (style.isHighlighted)
                {
                    if (flipped)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    else
                    {
                        drawBefore = true;
                        drawAfter = false;
                    }
                }
                break;
        }
        if (drawBefore)
        {
            // The segment ends at y and spans RowCount() units toward smaller y.
            axis.MajorAxis().DrawLine(x, (y - axis.RowCount()), x, y);
        }
        if (drawAfter)
        {
            // The segment starts at y and spans RowCount() units toward larger y.
            axis.MajorAxis().DrawLine(x, y, x, (y + axis.RowCount()));
        }
    }

    /// <summary>
    /// Draws the baseline across bounds at position, then a label and an optional guide for each
    /// entry in axis.values, and finally a run of rules at the smaller interval. All horizontal
    /// placement comes from one per-unit step, which is bounds.Width divided by the unit span
    /// between BottomMargin() and LeftMargin().
    /// </summary>
    private static void DrawCells(Canvas canvas, LogarithmicAxis axis, bool flipped, float position, System.Drawing.Rectangle bounds)
    {
        float textY;
        ItemTextFormat format;
        System.Collections.ArrayList items;
        ArrayList[] groups;
        bool useNames;
        int span;
        int lastIndex;
        int firstIndex;
        ValueRange range;
        double step;
        float cellWidth;
        float labelX;
        float anchorX;
        float guideX;
        SizeF labelArea;
        float offset;
        string text;
        Color color;
        string name;
        bool hasValue;
        float height;
        Size measured;
        RectangleF labelRect;
        float ruleX;
        bool drawRule;
        int previous;
        int limit;
        int next;
        float ruleWidth;
        int value;
        int spanIndex;
        System.Collections.ArrayList values;
        PagePreview preview;
        float labelTop;
        float spacing;

        values = axis.values;
        preview = axis.Owner2();
        axis.MajorAxis().DrawLine(((float)bounds.X), position, ((float)bounds.Right), position);
        labelTop = (float)(0.0d);
        spacing = axis.Painter().GetPointSize();
        // Non-zero indexes add ColumnCount() to the gap between the bounds or baseline and the
        // text.
        if (axis.index != 0)
        {
            spacing += axis.ColumnCount();
        }
        textY = 0f;
        // Index 1 places labels below the bounds, and index 2 places them above it, shifted up by
        // the label height rightMargin. Index 3 places them beside the baseline: above when
        // flipped, below otherwise. Index 0 leaves both at 0 and is never labelled, because of the
        // index != 0 test below.
        if (axis.index == 1)
        {
            labelTop = bounds.Bottom + spacing;
            textY = bounds.Bottom + spacing;
        }
        else if (axis.index == 2)
        {
            labelTop = bounds.Y - spacing - axis.rightMargin;
            textY = bounds.Y - spacing;
        }
        else if (axis.index == 3)
        {
            if (flipped)
            {
                labelTop = position - spacing - axis.rightMargin;
                textY = position - spacing;
            }
            else
            {
                labelTop = position + spacing;
                textY = position + spacing;
            }
        }
        format = axis.Painter();
        // A non-zero Mode2() reads names and buckets from the secondary lists, and zero reads them
        // from the primary ones.
        if (axis.Mode2() != 0)
        {
            items = preview.PageListHost().SecondaryList;
            groups = preview.PageListHost().SecondaryBuckets;
        }
        else
        {
            items = preview.PageListHost().PrimaryList;
            groups = preview.PageListHost().PrimaryBuckets;
        }
        useNames = false;
        // Names are used when auto text is on or buckets exist, but only if the item list is
        // non-empty.
        if (format.IsAutoText && items.Count > 0)
        {
            useNames = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0)
        {
            useNames = true;
        }
        lastIndex = (int)axis.LeftMargin();
        firstIndex = (int)axis.BottomMargin();
        range = axis.Kind();
        // Between-category or printing layouts reserve one extra slot, so that values can sit in
        // slot centres. Otherwise a zero span is raised to 1 so the division below has a non-zero
        // divisor. For example, with a width of 300 and a unit difference of 4, the
        // between-category span is 5 and step is 60.
        if (preview.HorizontalBar().IsBetweenCategories() || preview.IsPrinting())
        {
            span = GetUnitDifference(range, lastIndex, firstIndex, axis.Owner2().IsDirty()) + 1;
        }
        else
        {
            span = GetUnitDifference(range, lastIndex, firstIndex, axis.Owner2().IsDirty());
            if (span == 0)
            {
                span = 1;
            }
        }
        step = ((double)bounds.Width) / ((double)span);
        cellWidth = (float)(0.0d);
        labelX = (float)(0.0d);
        anchorX = (float)(0.0d);
        // FitToPage() lays the axis out from the right edge leftward, and every x computation
        // below mirrors this.
        if (axis.FitToPage())
        {
            guideX = bounds.X + bounds.Width;
        }
        else
        {
            guideX = bounds.X;
        }
        labelArea = new SizeF(axis.leftMargin, axis.rightMargin);
        for (int index = 0; index < values.Count; index++)
        {
            value = System.Convert.ToInt32(axis.values[index]);
            spanIndex = GetUnitDifference(range, value, firstIndex, axis.Owner2().IsDirty());
            offset = (float)(step * spanIndex);
            // cellWidth is the width in pixels of one major interval that starts at this value.
            // guideX accumulates these widths, so guides follow the running sum instead of each
            // value's own offset.
            cellWidth = (float)(step * GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), value, axis.Owner2().IsDirty()), value, axis.Owner2().IsDirty()));
            if (axis.IsBetweenCategories() || preview.IsPrinting())
            {
                // This shifts the value by half a slot to the slot centre. Continuing the example,
                // spanIndex 2 gives 120 + 30 = 150.
                offset += (float)(step / 2d);
            }
            if (axis.FitToPage())
            {
                labelX = bounds.X + bounds.Width - offset;
                anchorX = labelX;
                guideX -= cellWidth;
            }
            else
            {
                labelX = bounds.X + offset;
                anchorX = labelX;
                guideX += cellWidth;
            }
            // Only every Copies()-th value gets a label.
            if (axis.index != 0 && index % axis.Copies() == 0)
            {
                color = format.ForeColor();
                if (useNames)
                {
                    // Indexes past the end of the item list fall back to an empty name and no
                    // value.
                    name = index < items.Count ? ((ModelNode)items[index]).GetName() : "";
                    hasValue = index < items.Count ? ((ModelNode)items[index]).HasValue() : false;
                    text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[index], name, hasValue);
                    color = CellTextRenderer.PickHighlightColor(axis.values[index], name, color);
                }
                else
                {
                    text = FormatAxisValue(axis, axis.values[index]);
                    color = CellTextRenderer.PickHighlightColor(axis.values[index], format.Caption(), color);
                }
                height = axis.rightMargin;
                measured = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, format.Depth(), format.Font(), labelArea, PatternKind.Center, PatternKind.Center);
                // The label height is the measured text height, capped at rightMargin.
                if (measured.Height < axis.rightMargin)
                {
                    height = measured.Height;
                }
                // The label box is leftMargin wide and is centred horizontally on labelX.
                labelRect = new RectangleF(labelX - axis.leftMargin / 2f, labelTop, axis.leftMargin, height);
                // Upright and quarter-turn text is trimmed into the box, while other angles are
                // drawn around the anchor point at textY.
                if (format.Depth() == 0 || format.Depth() == 90 || format.Depth() == -90)
                {
                    DrawRotatedTrimmedText(canvas, Rectangle.Round(labelRect), text, format.Depth(), format.Font(), color, PatternKind.Center, PatternKind.Center);
                }
                else
                {
                    DrawAngledText(canvas, text, new PointF(anchorX, textY), new SizeF(axis.leftMargin, height), format.Depth(), format.Font(), color, axis.Pane());
                }
            }
            // Every FirstPageNumber()-th value gets a guide, but only while guideX is still inside
            // the bounds.
            if (index % axis.FirstPageNumber() == 0 && guideX >= bounds.X && guideX <= bounds.X + bounds.Width)
            {
                DrawGuide(canvas, axis, flipped, guideX, position, bounds);
            }
        }
        if (axis.FitToPage())
        {
            ruleX = bounds.X + bounds.Width;
        }
        else
        {
            ruleX = bounds.X;
        }
        // The walk starts at firstIndex and steps by the minor interval from
        // PaperSource()/RightMargin(). limit tracks the next major boundary from
        // PaperSize()/TopMargin().
        previous = firstIndex;
        limit = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), firstIndex, axis.Owner2().IsDirty());
        do
        {
            drawRule = true;
            next = AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), previous, axis.Owner2().IsDirty());
            // A minor step that lands exactly on the major boundary is not drawn, and limit moves
            // on to the following boundary.
            if (next == limit)
            {
                drawRule = false;
                limit = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), limit, axis.Owner2().IsDirty());
            }
            // A step that passes the boundary also advances limit, so the comparison keeps
            // tracking the boundary ahead.
            if (next >= limit)
            {
                limit = AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), limit, axis.Owner2().IsDirty());
            }
            ruleWidth = (float)(step * GetUnitDifference(range, next, previous, axis.Owner2().IsDirty()));
            if (axis.FitToPage())
            {
                ruleX -= ruleWidth;
            }
            else
            {
                ruleX += ruleWidth;
            }
            if (drawRule && ruleX >= bounds.X && ruleX <= bounds.X + bounds.Width)
            {
                DrawRule(canvas, axis, flipped, ruleX, position, bounds);
            }
            // A zero step or a non-advancing interval would never move ruleX, so the loop stops
            // here rather than repeating forever.
            if (step == 0d || next == previous)
            {
                break;
            }
            previous = next;
        }
        while (step > 0 && ruleX >= bounds.X && ruleX <= bounds.X + bounds.Width);
    }

}
