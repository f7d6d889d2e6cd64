/*
 * Draws a horizontal category axis: its line, one label per category slot, major and minor tick
 * marks, and optional rows of category levels; vertical axes are handed to DrawSeries instead.
 * DrawAxisLabels splits the bounds width into equal slots and walks them in order. For each slot
 * it places and draws the label by TickLabelPosition and rotation, then calls DrawTickMarks for
 * major marks and DrawLabelRow for minor ones. Those two helpers share one rule for which side of
 * the axis line a mark goes on. Level rows are drawn last through DrawLevel, using the offset
 * worked out at the start.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
    /// <summary>
    /// axisPosition is the y of the axis line; isOpposite selects the placement used when labels
    /// sit next to the line (position 3) and flips tick sides; drawLevelBorders is only passed
    /// through to DrawLevel.
    /// </summary>
    internal static void DrawAxisLabels(Canvas context, AxisScale2 axis, bool isOpposite, float axisPosition, Rectangle bounds, int categoryCount, bool drawLevelBorders)
    {
        // An empty plot rectangle draws nothing: no line, labels or ticks.
        if (ChartRenderHelper.IsRectangleEmpty(bounds))
            return;

        // Only horizontal axes are laid out here; a vertical axis is fully handled by DrawSeries.
        if (axis.GetOrientation() == Orientation2.Vertical)
        {
            DrawSeries(context, axis, isOpposite, axisPosition, bounds);
            return;
        }

        // The axis line spans the whole bounds width at axisPosition, drawn before labels and
        // ticks so they paint over it.
        LineStyleRenderer.DrawLineXY(context, bounds.X, axisPosition, bounds.Right, axisPosition, axis.GetLineStyle());

        float labelTop = 0f;
        Alignment4 alignment = Alignment4.Top;
        // The gap between the reference edge and the labels; when labels are shown it also clears
        // both tick lengths, so labels never overlap the marks.
        float offset = axis.GetTextLabel().GetOffset();
        if (axis.TickLabelPosition != 0)
            offset += axis.GetMajorTickLength() + axis.GetMinorTickLength();

        float textTop = 0f;
        // Position 1 puts labels below the bounds, 2 above them, 3 beside the axis line; 0 leaves
        // labelTop at 0 and draws no labels.
        if (axis.TickLabelPosition == 1)
        {
            labelTop = bounds.Bottom + offset;
            textTop = bounds.Bottom + offset;
        }
        else if (axis.TickLabelPosition == 2)
        {
            // For labels above, labelTop is the top of a LabelHeight box ending offset above the
            // edge, while textTop stays at that lower reference edge for the anchored trimmed-text
            // path.
            alignment = Alignment4.Bottom;
            labelTop = bounds.Y - offset - axis.LabelHeight;
            textTop = bounds.Y - offset;
        }
        else if (axis.TickLabelPosition == 3)
        {
            // Next to the line, an opposite axis stacks its labels above the line and a normal one
            // below it.
            if (isOpposite)
            {
                labelTop = axisPosition - offset - axis.LabelHeight;
                textTop = axisPosition - offset;
                alignment = Alignment4.Bottom;
            }
            else
            {
                labelTop = axisPosition + offset;
                textTop = axisPosition + offset;
            }
        }

        ChartData chartData = axis.GetChartData();
        chartData.GetPictures();
        TextLabel textLabel = axis.GetTextLabel();

        ArrayList categories;
        ArrayList[] levels;
        // A nonzero category source reads the secondary categories and levels; zero reads the
        // primary ones.
        if (axis.GetCategorySource() != 0)
        {
            categories = chartData.GetPictures().GetSecondaryCategories();
            levels = chartData.GetPictures().GetSecondaryLevels();
        }
        else
        {
            categories = chartData.GetPictures().GetPrimaryCategories();
            levels = chartData.GetPictures().GetPrimaryLevels();
        }

        // Multi-level formatting is used when the label asks for it or when level data exists, but
        // in both cases only if there is at least one category.
        bool multiLevel = false;
        if (textLabel.GetIsMultiLevel() && categories.Count > 0)
            multiLevel = true;
        if (levels != null && levels.Length > 0 && categories.Count > 0)
            multiLevel = true;

        // An explicit category count on the axis overrides the categoryCount argument.
        int count = categoryCount;
        if (axis.HasCategoryCount)
            count = (int)axis.GetCategoryCount();

        // Labels between categories (or auto-scaled data) give one slot per category; otherwise
        // categories sit on slot boundaries, so there is one gap fewer. Example: width 400 and 5
        // categories gives step 80 in the first case and 100 in the second.
        int segments;
        if (axis.IsBetweenCategories() || chartData.GetIsAutoScale())
        {
            segments = count;
        }
        else
        {
            // A single category would give zero gaps; forcing 1 keeps the division below from
            // producing an infinite step.
            segments = count - 1;
            if (segments == 0)
                segments = 1;
        }

        double step = (double)bounds.Width / (double)segments;
        SizeF labelSize = new SizeF(axis.LabelWidth, axis.LabelHeight);
        // The last drawn major and minor x, starting at -1 so the first mark always passes the
        // closeness check.
        float lastMajorTick = -1f;
        float lastMinorTick = -1f;

        for (int index = 0; index < count; index++)
        {
            // position is the trailing edge of slot index; for on-boundary categories it moves
            // back half a step. Example: step 100, index 0 gives 50, so labelLeft is X-50 and
            // labelCenter is X, centring the first label on the left edge.
            double position = (index + 1) * step;
            if (!axis.IsBetweenCategories() && !axis.GetChartData().GetIsAutoScale())
                position -= step / 2d;

            float tickX;
            float labelLeft;
            float labelCenter;
            // Reversed axes mirror every x from the right edge; tickX is the slot's trailing edge
            // in drawing order and labelCenter the centre of the label box.
            if (axis.IsReversed())
            {
                tickX = (float)(bounds.X + bounds.Width - (index + 1) * step);
                labelLeft = (float)(bounds.X + bounds.Width - position);
                labelCenter = (float)(bounds.X + bounds.Width - position + step / 2d);
            }
            else
            {
                tickX = (float)(bounds.X + (index + 1) * step);
                labelLeft = (float)(bounds.X + position - step);
                labelCenter = (float)(bounds.X + position - step / 2d);
            }

            // A label is drawn only when labels are on, the index falls on the label interval, and
            // a value exists for it; tick marks below are drawn for every slot regardless.
            if (axis.TickLabelPosition != 0 && index % axis.GetLabelInterval() == 0 && index < axis.Values.Count)
            {
                string text = "";
                Color color = textLabel.GetForeColor();
                if (multiLevel)
                {
                    // In multi-level mode the category node's label acts as the format string and
                    // its visibility flag goes to the formatter; indexes past the category list
                    // get an empty format and false.
                    string format = index < categories.Count ? ((TreeNode3)categories[index]).get_Label() : "";
                    bool visible = index < categories.Count ? ((TreeNode3)categories[index]).get_Visible() : false;
                    text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), axis.Values[index], format, visible);
                    color = CellTextLayout.PickColorForValue(axis.Values[index], format, color);
                }
                else
                {
                    text = FormatCellValue(axis, axis.Values[index]);
                    color = CellTextLayout.PickColorForValue(axis.Values[index], textLabel.GetText(), color);
                }

                // The label box keeps LabelHeight unless the measured text is shorter, so short
                // text does not claim the full height.
                float height = axis.LabelHeight;
                Size measured = TextLayoutHelper.MeasureRotatedText(context, text, textLabel.GetRotation(), textLabel.GetFont(), labelSize, Alignment4.Center, Alignment4.Center);
                if (measured.Height < axis.LabelHeight)
                    height = measured.Height;

                // labelLeft plus half a step is the slot centre in both directions, so the box is
                // LabelWidth wide and centred on the slot.
                RectangleF labelRect = new RectangleF((float)(labelLeft + step / 2d - axis.LabelWidth / 2f), labelTop, axis.LabelWidth, height);

                if (textLabel.GetRotation() == 0 || textLabel.GetRotation() == 90 || textLabel.GetRotation() == -90)
                {
                    Alignment4 horizontal = Alignment4.Center;
                    Alignment4 vertical = Alignment4.Center;
                    // Vertical text is measured rotated and also wrapped with width and height
                    // swapped; the box is centred on the slot at the rotated width.
                    if (textLabel.GetRotation() == 90 || textLabel.GetRotation() == -90)
                    {
                        Size rotatedSize = TextLayoutHelper.MeasureRotatedText(context, text, textLabel.GetRotation(), textLabel.GetFont(), labelRect.Size, horizontal, vertical);
                        SizeF wrappedSize = TextLayoutHelper.MeasureWrappedTextBounds(context, text, textLabel.GetFont(), new SizeF(labelRect.Height, labelRect.Width));
                        RectangleF rotatedRect = new RectangleF((float)(labelLeft + step / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
                        // Moves the box up by half the gap between the rotated height and the
                        // wrapped text's width, so the visible text sits where the unrotated box
                        // would start.
                        rotatedRect.Y -= (rotatedSize.Height - wrappedSize.Width) / 2f;
                        DrawRotatedText(context, Rectangle.Round(rotatedRect), text, textLabel.GetRotation(), textLabel.GetFont(), color, horizontal, vertical);
                    }
                    else
                    {
                        DrawRotatedText(context, Rectangle.Round(labelRect), text, textLabel.GetRotation(), textLabel.GetFont(), color, horizontal, vertical);
                    }
                }
                else if (textLabel.GetRotation() == 255)
                {
                    // Rotation 255 is handled as stacked text, placed from the slot centre and
                    // labelTop in a full LabelWidth by LabelHeight area.
                    TextLayoutHelper.DrawStackedText(context, text, textLabel.GetFont(), color, labelCenter, labelTop, axis.LabelWidth, axis.LabelHeight);
                }
                else
                {
                    // Any other angle is drawn through DrawTrimmedText, anchored at the slot
                    // centre and textTop rather than at a box, with the axis trimming mode
                    // applied.
                    DrawTrimmedText(context, text, new PointF(labelCenter, textTop), new SizeF(axis.LabelWidth, height), textLabel.GetRotation(), textLabel.GetFont(), color, axis.GetTextTrimming());
                }
            }

            if (index == 0)
            {
                // On the first slot an extra major mark goes at the starting edge (right edge when
                // reversed), because the loop below only marks trailing slot edges.
                float firstTick;
                if (axis.IsReversed())
                    firstTick = bounds.Right;
                else
                    firstTick = bounds.X;

                if (firstTick >= bounds.X && firstTick <= bounds.X + bounds.Width)
                    DrawTickMarks(context, axis, isOpposite, firstTick, axisPosition, bounds);

                // A minor mark sits half a tick interval before the starting edge, toward the
                // outside; the strict bounds check drops it whenever that lands on or past the
                // edge.
                float firstMinorTick = firstTick;
                if (axis.IsReversed())
                    firstMinorTick += (float)(step * axis.GetTickMarkInterval() / 2d);
                else
                    firstMinorTick -= (float)(step * axis.GetTickMarkInterval() / 2d);

                if (firstMinorTick > bounds.X && firstMinorTick < bounds.X + bounds.Width)
                    DrawLabelRow(context, axis, isOpposite, firstMinorTick, axisPosition, bounds);
            }

            if ((index + 1) % axis.GetTickMarkInterval() == 0)
            {
                // Major marks go on every tick-interval-th trailing edge, within bounds inclusive,
                // and are skipped when within half a pen width of the last one drawn, so
                // coinciding marks are not drawn twice.
                if (tickX >= bounds.X && tickX <= bounds.X + bounds.Width
                    && Math.Abs(lastMajorTick - tickX) > (float)axis.GetLineStyle().GetPen().GetWidth() / 2f)
                {
                    DrawTickMarks(context, axis, isOpposite, tickX, axisPosition, bounds);
                    lastMajorTick = tickX;
                }

                // The matching minor mark is half a tick interval back toward the start, i.e.
                // between two major marks; it must be strictly inside bounds and not repeat the
                // last minor x.
                float minorTick = tickX;
                if (axis.IsReversed())
                    minorTick += (float)(step * axis.GetTickMarkInterval() / 2d);
                else
                    minorTick -= (float)(step * axis.GetTickMarkInterval() / 2d);

                if (minorTick > bounds.X && minorTick < bounds.X + bounds.Width
                    && Math.Abs(lastMinorTick - minorTick) > (float)axis.GetLineStyle().GetPen().GetWidth() / 2f)
                {
                    DrawLabelRow(context, axis, isOpposite, minorTick, axisPosition, bounds);
                    lastMinorTick = minorTick;
                }
            }
        }

        // Level rows need level data, at least one category and visible labels; their placement
        // reuses the offset computed before the loop.
        if (levels != null && levels.Length > 0 && categories.Count > 0 && axis.TickLabelPosition != 0)
        {
            // The level rows reserve one offset per level plus one more. Example: 2 levels and
            // offset 10 give 30.
            float levelsHeight = (levels.Length + 1) * offset;
            IList firstLevel = levels[0];
            TreeNode3 firstNode = (TreeNode3)firstLevel[0];
            string firstText = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), firstNode.GetValue(), firstNode.get_Label(), firstNode.get_Visible());
            Canvas measureContext = axis.GetChartData().GetRenderContext();
            // Only the first node of the first level is measured, unrotated, in the label font;
            // its height adjusts the placement beside the axis line.
            Size firstSize = TextLayoutHelper.MeasureRotatedText(measureContext, firstText, 0, textLabel.GetFont(), new SizeF(bounds.Size.Width, (float)bounds.Size.Height), Alignment4.Center, Alignment4.Center);
            float levelGap = 0f;
            bool levelsAbove = true;

            // levelGap records the edge the rows grow from (bottom of bounds, top of bounds, or
            // the axis line) and levelsAbove their direction.
            if (axis.TickLabelPosition == 1)
            {
                labelTop = bounds.Bottom + levelsHeight + axis.LabelOffset;
                levelGap = bounds.Bottom;
                levelsAbove = false;
            }
            else if (axis.TickLabelPosition == 2)
            {
                labelTop = bounds.Y - levelsHeight - axis.LabelOffset;
                levelGap = bounds.Y;
                levelsAbove = true;
            }
            else if (axis.TickLabelPosition == 3)
            {
                if (isOpposite)
                {
                    // Beside the line, the first node's height is added back when rows go up and
                    // subtracted when they go down, pulling the start one text row toward the
                    // line.
                    labelTop = axisPosition - levelsHeight - axis.LabelOffset + firstSize.Height;
                    levelsAbove = true;
                }
                else
                {
                    labelTop = axisPosition + levelsHeight + axis.LabelOffset - firstSize.Height;
                    levelsAbove = false;
                }
                levelGap = axisPosition;
            }

            // Level rows start from the same edge as the category slots, mirrored for a reversed
            // axis.
            float levelStart;
            if (axis.IsReversed())
                levelStart = bounds.Right;
            else
                levelStart = bounds.X;

            // The step from the slot layout and the top-or-bottom alignment chosen at the start
            // are passed on, so level cells line up with the category slots.
            DrawLevel(context, levels, levelStart, labelTop, offset, levelsAbove, axis, step, textLabel, alignment, levelGap, bounds, drawLevelBorders);
        }
    }

    /// <summary>
    /// Draws one major tick mark of major tick length at x on the line at y; "before" means the
    /// segment from y minus the length up to y, and "after" means the segment from y down to y plus
    /// the length.
    /// </summary>
    private static void DrawTickMarks(Canvas context, AxisScale2 axis, bool isOpposite, float x, float y, Rectangle bounds)
    {
        AxisScale2 style = ResolveStyle(axis);
        bool drawBefore = false;
        bool drawAfter = false;

        // Cross draws both segments; any direction other than the three handled cases draws
        // nothing.
        switch (axis.GetMajorTickMark())
        {
            case Direction.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            // Inside starts above the line and moves below for an opposite axis; when the resolved
            // style crosses at maximum, the side flips in both cases.
            case Direction.Inside:
                drawBefore = true;
                if (isOpposite)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                // Crossing at maximum puts the axis at the far edge of the plot, so the meaning of
                // inside is mirrored.
                if (style.CrossesAtMaximum)
                {
                    if (isOpposite)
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
            // Outside mirrors Inside: below by default, above for an opposite axis, and flipped
            // again when the style crosses at maximum.
            case Direction.Outside:
                drawAfter = true;
                if (isOpposite)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (style.CrossesAtMaximum)
                {
                    if (isOpposite)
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

        // Both segments use the axis line style, so marks match the axis line drawn by
        // DrawAxisLabels.
        if (drawBefore)
            LineStyleRenderer.DrawLineXY(context, x, y - axis.GetMajorTickLength(), x, y, axis.GetLineStyle());
        if (drawAfter)
            LineStyleRenderer.DrawLineXY(context, x, y, x, y + axis.GetMajorTickLength(), axis.GetLineStyle());
    }

    /// <summary>
    /// Applies the same side rules as DrawTickMarks, but for the minor mark setting and the minor
    /// tick length; DrawAxisLabels calls it at the half-interval points between major marks.
    /// </summary>
    private static void DrawLabelRow(Canvas context, AxisScale2 axis, bool isOpposite, float x, float y, Rectangle bounds)
    {
        AxisScale2 style = ResolveStyle(axis);
        bool drawBefore = false;
        bool drawAfter = false;

        // Cross, Inside and Outside resolve exactly as in DrawTickMarks, including the flip when
        // the resolved style crosses at maximum.
        switch (axis.GetMinorTickMark())
        {
            case Direction.Cross:
                drawBefore = true;
                drawAfter = true;
                break;
            case Direction.Inside:
                drawBefore = true;
                if (isOpposite)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (style.CrossesAtMaximum)
                {
                    if (isOpposite)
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
            case Direction.Outside:
                drawAfter = true;
                if (isOpposite)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (style.CrossesAtMaximum)
                {
                    if (isOpposite)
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
            LineStyleRenderer.DrawLineXY(context, x, y - axis.GetMinorTickLength(), x, y, axis.GetLineStyle());
        if (drawAfter)
            LineStyleRenderer.DrawLineXY(context, x, y, x, y + axis.GetMinorTickLength(), axis.GetLineStyle());
    }
}
