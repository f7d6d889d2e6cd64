/*
 * Draws the axis decorations of a chart pane. DrawColumnRun places repeated tick marks along a
 * horizontal run. DrawHeaderBand handles a vertical category axis and passes the horizontal case
 * to RenderNodes. For the vertical case it draws the axis line, splits bounds.Height into equal
 * cells, and for each index places a label, plus group separators through DrawSegment and
 * DrawEdges. When the data series has nested groups, DrawNestedCells then draws one rotated text
 * column per level, each node spanning as many cells as CountLeaves reports, and DrawCellList adds
 * separators for a node's children. FitToPage lays positions out from the top edge downward;
 * otherwise they run upward from the bottom edge.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;

internal partial struct CellRenderer3
{
    /// <summary>
    /// Draws vertical ticks of length LabelDigits() at baseY, along x from start to end; PrintRange
    /// decides whether they point up, down or both ways.
    /// </summary>
    private static void DrawColumnRun(Canvas canvas, ChartLayout layout, bool reversed, float baseY, float start, float end, Rectangle bounds)
    {
        if (layout.PrintRange() == PaneKind.None)
        {
            return;
        }

        ChartLayout styleSource = ResolveStyleSource(layout);
        bool drawUp = false;
        bool drawDown = false;
        switch (layout.PrintRange())
        {
            case PaneKind.Cross:
                drawUp = true;
                drawDown = true;
                break;
            case PaneKind.Outside:
                drawUp = true;
                if (reversed)
                {
                    drawUp = false;
                    drawDown = true;
                }
                // needsRefresh on the resolved style source inverts the direction once more, so it
                // and reversed cancel out: with both set the ticks point up again.
                if (styleSource.needsRefresh)
                {
                    if (reversed)
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                    else
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                }
                break;
            case PaneKind.Inside:
                drawDown = true;
                if (reversed)
                {
                    drawDown = false;
                    drawUp = true;
                }
                // Mirror of the Outside case: down by default, with reversed and needsRefresh each
                // flipping the direction once.
                if (styleSource.needsRefresh)
                {
                    if (reversed)
                    {
                        drawUp = false;
                        drawDown = true;
                    }
                    else
                    {
                        drawUp = true;
                        drawDown = false;
                    }
                }
                break;
        }

        // Spacing is RightMargin / (LeftMargin - BottomMargin) of the run length; for example 10 /
        // (100 - 0) over a run from 0 to 200 gives a step of 20 and ticks at 0, 20, ..., 200.
        float step = (float)(layout.RightMargin() / (layout.LeftMargin() - layout.BottomMargin()) * (end - start));
        float first;
        // Under FitToPage the walk starts at end and steps backwards, so the ticks are anchored on
        // the end of the run rather than its start.
        if (layout.FitToPage())
        {
            first = end;
            step = -step;
        }
        else
        {
            first = start;
        }

        float x = first;
        // The do-while draws the first tick even when step is zero; the step != 0 test then ends
        // the loop, which would otherwise never leave the range.
        do
        {
            if (drawUp)
            {
                LineStyleRenderer.DrawLineCoords(canvas, x, baseY, x, baseY - layout.LabelDigits(), layout.PrimaryAxis());
            }
            if (drawDown)
            {
                LineStyleRenderer.DrawLineCoords(canvas, x, baseY, x, baseY + layout.LabelDigits(), layout.PrimaryAxis());
            }
            x += step;
        }
        while (step != 0f && start <= x && x <= end);
    }

    /// <summary>
    /// count is the number of category cells. selectedIndex picks label placement: 0 draws no
    /// labels or level columns, 1 puts them left of bounds, 2 right of bounds, and 3 beside axisX
    /// on the side given by flipped.
    /// </summary>
    internal static void DrawHeaderBand(Canvas canvas, ChartLayout layout, bool flipped, float axisX, Rectangle bounds, int count)
    {
        if (DrawingUtils.IsDegenerate(bounds))
        {
            return;
        }

        if (layout.PrimaryScale() == Orientation2.Horizontal)
        {
            RenderNodes(canvas, layout, flipped, axisX, bounds);
            return;
        }

        LineStyleRenderer.DrawLineCoords(canvas, axisX, bounds.Y, axisX, bounds.Bottom, layout.PrimaryAxis());
        ChartView view = layout.Model();
        float textX = 0f;
        float rotatedX = 0f;
        // offset is the gap between the axis and the label column: label precision, plus tick
        // length, plus the style's measured width.
        float offset = layout.LabelPrecision() + layout.LabelDigits() + layout.Renderer().MeasuredWidth();
        float halfHeight = layout.tickHeight / 2f;
        PatternKind alignment = PatternKind.Right;
        float labelExtent = 0f;

        // Only unrotated or ±90° labels take a tick dimension as their extent; other angles keep 0
        // and so never switch to Center.
        if (layout.Renderer().GetDepth() == 0)
        {
            labelExtent = layout.tickHeight;
        }
        else if (Math.Abs(layout.Renderer().GetDepth()) == 90)
        {
            labelExtent = layout.tickWidth;
        }

        // Labels are centred only when the available space exceeds one and a half lines of text.
        if (labelExtent > layout.Renderer().TextFont().Height * 1.5f)
        {
            alignment = PatternKind.Center;
        }

        if (layout.selectedIndex == 1)
        {
            textX = bounds.X - layout.gapY - offset;
            rotatedX = bounds.X - offset;
        }
        else if (layout.selectedIndex == 2)
        {
            textX = bounds.Right + offset;
            rotatedX = bounds.Right + offset;
            alignment = PatternKind.Left;
        }
        else if (layout.selectedIndex == 3)
        {
            if (flipped)
            {
                textX = axisX + offset;
                rotatedX = axisX + offset;
                alignment = PatternKind.Left;
            }
            else
            {
                textX = axisX - offset - layout.gapY;
                rotatedX = axisX - offset;
            }
        }

        // Between categories, or when printing, each label owns a cell, so there are count cells;
        // otherwise labels sit on boundaries and span count - 1 gaps. For example, height 200 with
        // count 5 gives cellHeight 50. The minimum of 1 keeps a single label from dividing by
        // zero.
        int divisions;
        if (layout.IsBetweenCategories() || view.IsPrinting())
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double cellHeight = (double)bounds.Height / (double)divisions;
        TextStyle style = layout.Renderer();
        ArrayList labels;
        ArrayList[] levels;
        // A nonzero Connection switches both the labels and the levels to the series' second
        // grouping.
        if (layout.Connection() != 0)
        {
            labels = view.GetDataSeries().SecondGroups();
            levels = view.GetDataSeries().SecondBuckets();
        }
        else
        {
            labels = view.GetDataSeries().FirstGroups();
            levels = view.GetDataSeries().FirstBuckets();
        }

        bool useSourceText = false;
        if (style.IsActive() && labels.Count > 0)
        {
            useSourceText = true;
        }

        for (int index = 0; index < count; index++)
        {
            // Subtracting one cellHeight later puts label i at i cells from the start edge, plus
            // half a cell between categories. With the bottom at 200 and cellHeight 50, label 1
            // sits at 150, or at 125 when centred in its cell.
            double labelOffset = (index + 1) * cellHeight;
            if (layout.IsBetweenCategories() || layout.Model().IsPrinting())
            {
                labelOffset += cellHeight / 2d;
            }

            float tickY;
            float labelY;
            // tickY marks the far edge of cell index: it moves down from the top under FitToPage,
            // or up from the bottom otherwise.
            if (layout.FitToPage())
            {
                tickY = (float)(bounds.Y + (index + 1) * cellHeight);
                labelY = (float)(bounds.Y + labelOffset - cellHeight);
            }
            else
            {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * cellHeight);
                labelY = (float)(bounds.Y + bounds.Height - labelOffset + cellHeight);
            }

            //Draw text.
            if (layout.selectedIndex != 0 && index % layout.Copies() == 0 && index < layout.tickValues.Count)
            {
                string text;
                Color color = style.ForeColor();
                if (useSourceText)
                {
                    // Source labels supply a per-index format name; indices past the end of the
                    // label list fall back to an empty format with no value.
                    string format = index < labels.Count ? ((TreeNode3)labels[index]).GetName() : "";
                    bool hasValue = index < labels.Count ? ((TreeNode3)labels[index]).HasValue() : false;
                    text = CellRenderer2.FormatValue(layout.Model().RendererHost(), layout.tickValues[index], format, hasValue);
                    color = CellRenderer2.PickColor(layout.tickValues[index], format, color);
                }
                else
                {
                    text = FormatAxisLabel(layout, layout.tickValues[index]);
                    color = CellRenderer2.PickColor(layout.tickValues[index], style.Caption(), color);
                }

                // The box is vertically centred on labelY, using half the tick height.
                RectangleF textBounds = new RectangleF(textX, labelY - halfHeight, layout.gapY, layout.gapX);
                // Only 0 and exactly 90 take the aligned path; any other depth, including -90, is
                // drawn rotated about (rotatedX, labelY).
                if (style.GetDepth() == 0 || style.GetDepth() == 90)
                {
                    DrawAlignedText(canvas, Rectangle.Round(textBounds), text, style.GetDepth(), style.TextFont(), color, alignment, PatternKind.Center);
                }
                else
                {
                    DrawRotatedText(canvas, text, new PointF(rotatedX, labelY), new SizeF(layout.tickWidth, layout.tickHeight), style.GetDepth(), style.TextFont(), color, layout.Palette());
                }
            }

            // The first iteration also marks the start edge, which gets no tick of its own
            // elsewhere in the loop.
            if (index == 0)
            {
                float firstY;
                if (layout.FitToPage())
                {
                    firstY = bounds.Y;
                }
                else
                {
                    firstY = bounds.Bottom;
                }

                if (firstY >= bounds.Y && firstY <= bounds.Y + bounds.Height)
                {
                    DrawSegment(canvas, layout, flipped, axisX, firstY);
                }

                float firstMiddle = firstY;
                if (layout.FitToPage())
                {
                    firstMiddle -= (float)(cellHeight * layout.FirstPageNumber() / 2d);
                }
                else
                {
                    firstMiddle += (float)(cellHeight * layout.FirstPageNumber() / 2d);
                }

                if (firstMiddle >= bounds.Y && firstMiddle <= bounds.Y + bounds.Height)
                {
                    DrawEdges(canvas, layout, flipped, axisX, firstMiddle, bounds);
                }
            }

            // Group boundaries fall every FirstPageNumber cells; with 2 they follow indices 1, 3,
            // 5. DrawEdges is placed half a group back toward the previous boundary, and each
            // point is drawn only if it lies inside bounds.
            if ((index + 1) % layout.FirstPageNumber() == 0)
            {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
                {
                    DrawSegment(canvas, layout, flipped, axisX, tickY);
                }

                float middle = tickY;
                if (layout.FitToPage())
                {
                    middle -= (float)(cellHeight * layout.FirstPageNumber() / 2d);
                }
                else
                {
                    middle += (float)(cellHeight * layout.FirstPageNumber() / 2d);
                }

                if (middle >= bounds.Y && middle <= bounds.Y + bounds.Height)
                {
                    DrawEdges(canvas, layout, flipped, axisX, middle, bounds);
                }
            }
        }

        // Level columns need both nested levels and source labels, and are skipped when labels are
        // hidden.
        if (levels == null || levels.Length <= 0 || labels.Count <= 0 || layout.selectedIndex == 0)
        {
            return;
        }

        // levelWidth reserves one offset per level, plus one. textX starts that far beyond the
        // tick labels, so the first level is outermost and later levels step back toward the axis.
        float levelWidth = offset * (levels.Length + 1);
        bool levelFlipped = false;
        float levelStart = bounds.X;
        if (layout.selectedIndex == 1)
        {
            textX = bounds.X - layout.tickWidth - levelWidth;
            levelFlipped = true;
            levelStart = bounds.X;
        }
        else if (layout.selectedIndex == 2)
        {
            textX = bounds.Right + levelWidth + layout.tickWidth;
            levelFlipped = false;
            levelStart = bounds.Right;
        }
        else if (layout.selectedIndex == 3)
        {
            if (flipped)
            {
                textX = axisX + levelWidth + layout.tickWidth;
                levelFlipped = false;
            }
            else
            {
                textX = axisX - levelWidth - layout.tickWidth;
                levelFlipped = true;
            }
            levelStart = axisX;
        }

        float levelY;
        if (layout.FitToPage())
        {
            levelY = bounds.Y;
        }
        else
        {
            levelY = bounds.Bottom;
        }

        DrawNestedCells(canvas, levels, levelFlipped, layout, style, cellHeight, bounds, offset, levelStart, textX, levelY);
    }

    /// <summary>
    /// levels[0] is drawn first, at levelX. When flipped, text starts at levelX and later levels
    /// move right; otherwise text ends at levelX and later levels move left. Each level starts
    /// again from startY.
    /// </summary>
    private static void DrawNestedCells(Canvas canvas, ArrayList[] levels, bool flipped, ChartLayout layout, TextStyle style, double cellHeight, Rectangle bounds, float offset, float axisX, float levelX, float startY)
    {
        float levelStartY = startY;

        //Calculate the size of text of every level.
        for (int level = 0; level < levels.Length; level++)
        {
            Size textSize = new Size(0, 0);
            IList nodes = levels[level];

            for (int index = 0; index < nodes.Count; index++)
            {
                TreeNode3 node = (TreeNode3)nodes[index];
                // A node spans as many cells as CountLeaves reports; for example, 3 leaves at
                // cellHeight 50 give 150 pixels.
                int span = CountLeaves(node);
                float spanHeight = (float)(span * cellHeight);
                string text = CellRenderer2.FormatValue(layout.Model().RendererHost(), node.Value, node.GetName(), node.HasValue());
                textSize = TextMeasure.MeasureRotatedSize(layout.Model().GetCanvas(), text, 90, style.TextFont(), new SizeF(bounds.Size.Width, bounds.Size.Height), PatternKind.Center, PatternKind.Center);

                float textX;
                if (flipped)
                {
                    textX = levelX;
                }
                else
                {
                    textX = levelX - textSize.Width;
                }

                // textY centres the measured text within the node's span. Going bottom-up from
                // 400, a 150-pixel node centres at 325 and the next node starts at 250.
                float textY;
                if (layout.FitToPage())
                {
                    textY = startY + spanHeight / 2f - textSize.Height / 2;
                }
                else
                {
                    textY = startY - spanHeight / 2f - textSize.Height / 2;
                }

                //Draw level category.
                RectangleF textBounds = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
                DrawAlignedText(canvas, Rectangle.Round(textBounds), text, 90, style.TextFont(), style.ForeColor(), PatternKind.Center, PatternKind.Distributed);
                // A line from the axis to levelX marks where each node begins; the line after the
                // loop closes the last node.
                LineStyleRenderer.DrawLineCoords(canvas, axisX, startY, levelX, startY, layout.PrimaryAxis());

                // When Fill is set, the node's children get separators running from the axis to
                // the far side of this level's text.
                if (layout.Fill() != PaneKind.None)
                {
                    float childX;
                    if (flipped)
                    {
                        childX = levelX + (offset + textSize.Width);
                    }
                    else
                    {
                        childX = levelX - (offset + textSize.Width);
                    }
                    DrawCellList(canvas, node.Info, axisX, childX, startY, layout, cellHeight);
                }

                //Update the position coordinate.
                if (layout.FitToPage())
                {
                    startY += spanHeight;
                }
                else
                {
                    startY -= spanHeight;
                }
            }

            LineStyleRenderer.DrawLineCoords(canvas, axisX, startY, levelX, startY, layout.PrimaryAxis());
            // Each level restarts at the band edge, since its nodes cover the same cells.
            startY = levelStartY;

            // The next level's position uses the width of the last node measured in this level; an
            // empty level leaves textSize at zero, so the position moves only by offset.
            if (flipped)
            {
                levelX = levelX + textSize.Width + offset;
            }
            else
            {
                levelX = levelX - textSize.Width - offset;
            }
        }
    }

    /// <summary>
    /// Draws a line at the end of each child's leaf span, starting from startY and moving in the
    /// same direction as DrawNestedCells, so the last line meets the parent's end.
    /// </summary>
    private static void DrawCellList(Canvas canvas, ItemList2 items, float startX, float endX, float startY, ChartLayout layout, double cellHeight)
    {
        float y = startY;
        for (int index = 0; index < items.Count; index++)
        {
            TreeNode3 node = (TreeNode3)items[index];
            int span = CountLeaves(node);
            float spanHeight = (float)(span * cellHeight);
            if (layout.FitToPage())
            {
                y += spanHeight;
            }
            else
            {
                y -= spanHeight;
            }
            LineStyleRenderer.DrawLineCoords(canvas, startX, y, endX, y, layout.PrimaryAxis());
        }
    }
}
