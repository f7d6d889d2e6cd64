/*
 * Draws a vertical axis: the axis line, one label per item, major and minor tick marks, and
 * optional grouped category labels beside the item labels. LayoutItems works out where labels go
 * from the label position code and side, and splits the bounds height into equal item slots. It
 * then walks the items, drawing labels and ticks at slot boundaries. When the owner's sheets
 * supply level lists, LayoutColumn draws each level as a column of 90-degree text with separator
 * lines, and MeasureItemTree adds the child boundary lines. DrawBranch draws each minor tick,
 * using the tick mark direction, side and crossing state to pick which way it points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// Entry point for one axis; itemCount sets how many slots the height is split into, while
    /// labels are also limited by axis.Values.Count.
    /// </summary>
    internal static void LayoutItems(Canvas context, AxisScale3 axis, bool isRightSide, float axisX, Rectangle bounds, int itemCount)
    {
        // Empty bounds draw nothing, not even the axis line.
        if (GeometryHelper2.IsEmpty(bounds))
        {
            return;
        }
        // Horizontal axes are handed to PaintRows, so everything below assumes a vertical axis
        // drawn at axisX.
        if (axis.GetOrientation() == Orientation2.Horizontal)
        {
            PaintRows(context, axis, isRightSide, axisX, bounds);
            return;
        }

        axis.GetLinePainter().DrawLine(axisX, (float)bounds.Y, axisX, (float)bounds.Bottom);
        PageRenderer2 renderer = axis.GetOwner();
        float labelX = 0f;
        float anchorX = 0f;
        // Horizontal distance from the plot edge or axis to the label text: line offset, then tick
        // length, then the style's label offset.
        float gap = axis.GetLineOffset() + axis.GetTickLength() + axis.GetLabelStyle().GetLabelOffset();
        float halfSpacing = axis.LabelSpacing / 2f;
        Alignment4 alignment = Alignment4.Right;
        float labelExtent = 0f;

        // Only unrotated labels use LabelSpacing and only plus or minus 90 degree labels use
        // LabelMargin; other angles leave labelExtent at 0, so they stay right-aligned unless
        // position 2 or 3 below sets Left.
        if (axis.GetLabelStyle().GetRotation() == 0)
        {
            labelExtent = axis.LabelSpacing;
        }
        else if (Math.Abs(axis.GetLabelStyle().GetRotation()) == 90)
        {
            labelExtent = axis.LabelMargin;
        }
        if (labelExtent > axis.GetLabelStyle().GetFont().Height * 1.5f)
        {
            alignment = Alignment4.Center;
        }

        // Position 1 puts labels left of bounds, 2 right of bounds, and 3 beside the axis line on
        // the side given by isRightSide; any other value leaves labelX and anchorX at 0.
        if (axis.LabelPosition == 1)
        {
            labelX = bounds.X - axis.LabelWidth - gap;
            anchorX = bounds.X - gap;
        }
        else if (axis.LabelPosition == 2)
        {
            labelX = bounds.Right + gap;
            anchorX = bounds.Right + gap;
            alignment = Alignment4.Left;
        }
        else if (axis.LabelPosition == 3)
        {
            if (isRightSide)
            {
                labelX = axisX + gap;
                anchorX = axisX + gap;
                alignment = Alignment4.Left;
            }
            else
            {
                labelX = axisX - gap - axis.LabelWidth;
                anchorX = axisX - gap;
            }
        }

        int divisions;
        // When labels sit between ticks (or the layout is dirty) each item gets its own slot;
        // otherwise items sit on the boundaries, so there is one fewer slot. With Height 300 and 4
        // items that gives 75 or 100 units, and a single item still gets one slot to avoid
        // dividing by zero.
        if (axis.IsBetweenTicks() || renderer.IsLayoutDirty())
        {
            divisions = itemCount;
        }
        else
        {
            divisions = itemCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double unitHeight = (double)bounds.Height / (double)divisions;
        LabelStyle style = axis.GetLabelStyle();
        ArrayList items;
        ArrayList[] levels;
        if ((int)axis.GetSourceKind() == 0)
        {
            items = renderer.Sheets().GetPrimaryItems();
            levels = renderer.Sheets().GetPrimaryLevels();
        }
        else
        {
            items = renderer.Sheets().GetSecondaryItems();
            levels = renderer.Sheets().GetSecondaryLevels();
        }

        // Per-item number formats and date flags are used only when the style is visible and the
        // sheets supplied items.
        bool useItemFormats = style.IsVisible() && items.Count > 0;

        for (int index = 0; index < itemCount; index++)
        {
            // Slot centre one unit ahead, plus half a unit between ticks; subtracting a unit below
            // puts the label on the boundary (index 0 at the edge) or mid-slot.
            double center = (index + 1) * unitHeight;
            if (axis.IsBetweenTicks() || axis.GetOwner().IsLayoutDirty())
            {
                center += unitHeight / 2d;
            }

            float tickY;
            float labelY;
            float anchorY;
            // Reversed axes count down from the top edge; otherwise positions count up from the
            // bottom edge.
            if (axis.IsReversed())
            {
                tickY = (float)(bounds.Y + (index + 1) * unitHeight);
                labelY = (float)(bounds.Y + center - unitHeight);
                anchorY = (float)(bounds.Y + center - unitHeight);
            }
            else
            {
                tickY = (float)(bounds.Y + bounds.Height - (index + 1) * unitHeight);
                labelY = (float)(bounds.Y + bounds.Height - center + unitHeight);
                anchorY = (float)(bounds.Y + bounds.Height - center + unitHeight);
            }

            // Labels are drawn only when shown, only on every GetLabelInterval-th item, and only
            // while a value exists for the index.
            if (axis.LabelPosition != 0
                && index % axis.GetLabelInterval() == 0
                && index < axis.Values.Count)
            {
                string text;
                Color color = style.GetColor();
                if (useItemFormats)
                {
                    // Items past the end of the item list fall back to an empty format and a
                    // non-date value.
                    string numberFormat = index < items.Count ? ((LabelItem)items[index]).GetNumberFormat() : "";
                    bool isDate = index < items.Count && ((LabelItem)items[index]).IsDateValue();
                    text = CellTextRenderer.FormatValue(renderer.PrintOptions(), axis.Values[index], numberFormat, isDate);
                    color = CellTextRenderer.ChooseTextColor(axis.Values[index], numberFormat, color);
                }
                else
                {
                    text = FormatCellValue(axis, axis.Values[index]);
                    color = CellTextRenderer.ChooseTextColor(axis.Values[index], style.GetNumberFormat(), color);
                }

                // Subtracting half of LabelSpacing centres the label box vertically on labelY.
                RectangleF labelRect = new RectangleF(labelX, labelY - halfSpacing, axis.LabelWidth, axis.LabelHeight);
                // Exactly 0 or 90 degrees goes through the box-based path; any other angle,
                // including -90, is drawn around the anchor point.
                if (style.GetRotation() == 0 || style.GetRotation() == 90)
                {
                    DrawRotatedText(context, Rectangle.Round(labelRect), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
                }
                else
                {
                    DrawAngledText(context, text, new PointF(anchorX, anchorY), new SizeF(axis.LabelWidth, axis.LabelHeight), style.GetRotation(), style.GetFont(), color, axis.GetTextFormat());
                }
            }

            // The first item also draws a major tick at the starting edge, because the loop below
            // only marks slot ends.
            if (index == 0)
            {
                float edgeY = axis.IsReversed() ? bounds.Y : bounds.Bottom;
                if (edgeY >= bounds.Y && edgeY <= bounds.Y + bounds.Height)
                {
                    DrawSegment(context, axis, isRightSide, axisX, edgeY);
                }

                float minorY = edgeY;
                if (axis.IsReversed())
                {
                    // A minor tick sits half a tick interval from the major tick; the bounds check
                    // skips any that fall outside.
                    minorY -= (float)(unitHeight * axis.GetTickInterval() / 2d);
                }
                else
                {
                    minorY += (float)(unitHeight * axis.GetTickInterval() / 2d);
                }
                if (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height)
                {
                    DrawBranch(context, axis, isRightSide, axisX, minorY, bounds);
                }
            }

            // Major ticks mark every GetTickInterval-th slot end, e.g. with interval 2 they fall
            // after indexes 1 and 3.
            if ((index + 1) % axis.GetTickInterval() == 0)
            {
                if (tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
                {
                    DrawSegment(context, axis, isRightSide, axisX, tickY);
                }

                // The minor tick is placed half an interval back toward the previous major tick,
                // midway between the two.
                float minorY = tickY;
                if (axis.IsReversed())
                {
                    minorY -= (float)(unitHeight * axis.GetTickInterval() / 2d);
                }
                else
                {
                    minorY += (float)(unitHeight * axis.GetTickInterval() / 2d);
                }
                if (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height)
                {
                    DrawBranch(context, axis, isRightSide, axisX, minorY, bounds);
                }
            }
        }

        // Grouped levels are drawn only when levels and items exist and labels are shown.
        if (levels == null || levels.Length <= 0 || items.Count <= 0 || axis.LabelPosition == 0)
        {
            return;
        }

        // Reserves one gap per level plus one, so the grouped columns start beyond the item labels
        // and LabelMargin.
        float levelsWidth = gap * (levels.Length + 1);
        bool leftSide = false;
        float lineX = bounds.X;
        if (axis.LabelPosition == 1)
        {
            labelX = bounds.X - axis.LabelMargin - levelsWidth;
            leftSide = true;
            lineX = bounds.X;
        }
        else if (axis.LabelPosition == 2)
        {
            labelX = bounds.Right + levelsWidth + axis.LabelMargin;
            leftSide = false;
            lineX = bounds.Right;
        }
        else if (axis.LabelPosition == 3)
        {
            if (isRightSide)
            {
                labelX = axisX + levelsWidth + axis.LabelMargin;
                leftSide = false;
            }
            else
            {
                labelX = axisX - levelsWidth - axis.LabelMargin;
                leftSide = true;
            }
            lineX = axisX;
        }

        // Groups are stacked from the same edge the item slots start at.
        float startY = axis.IsReversed() ? bounds.Y : bounds.Bottom;
        LayoutColumn(context, levels, leftSide, axis, style, unitHeight, bounds, gap, lineX, labelX, startY);
    }

    /// <summary>
    /// Draws each level as a column. Within a level, entries take consecutive spans of the axis,
    /// and startY is reset for every level so all levels cover the same range.
    /// </summary>
    private static void LayoutColumn(Canvas context, ArrayList[] levels, bool leftSide, AxisScale3 axis, LabelStyle style, double unitHeight, Rectangle bounds, float gap, float lineX, float labelX, float startY)
    {
        PageRenderer2 renderer = axis.GetOwner();
        float firstY = startY;

        for (int level = 0; level < levels.Length; level++)
        {
            Size textSize = new Size(0, 0);
            IList entries = levels[level];

            for (int index = 0; index < entries.Count; index++)
            {
                LabelItem item = (LabelItem)entries[index];
                // A group's height is its nested item count times the slot height, so a group of 3
                // items with 100-unit slots spans 300.
                int span = CountNestedItems((IEntry)item);
                float height = (float)(span * unitHeight);
                string text = CellTextRenderer.FormatValue(renderer.PrintOptions(), item.GetValue(), item.GetNumberFormat(), item.IsDateValue());
                textSize = TextMeasurer2.MeasureText(axis.GetOwner().GetMeasureContext(), text, 90, style.GetFont(), new SizeF(bounds.Size.Width, bounds.Size.Height), Alignment4.Center, Alignment4.Center);

                // Left-side text starts at labelX; right-side text ends there.
                float textX = leftSide ? labelX : labelX - textSize.Width;
                float textY;
                if (axis.IsReversed())
                {
                    // Centres the text vertically within the group's span.
                    textY = startY + height / 2f - textSize.Height / 2;
                }
                else
                {
                    textY = startY - height / 2f - textSize.Height / 2;
                }

                RectangleF textRect = new RectangleF(textX, textY, (float)textSize.Width, (float)textSize.Height);
                DrawRotatedText(context, Rectangle.Round(textRect), text, 90, style.GetFont(), style.GetColor(), Alignment4.Center, Alignment4.Top);
                // Separator at the group's starting boundary, drawn from the plot edge or axis out
                // to the column.
                axis.GetLinePainter().DrawLine(lineX, startY, labelX, startY);

                if (axis.GetGroupTickMark() != Direction.None)
                {
                    // Child boundary lines reach past this column's text by one gap.
                    float childX = leftSide ? labelX + (gap + textSize.Width) : labelX - (gap + textSize.Width);
                    MeasureItemTree(context, item.GetChildren(), lineX, childX, startY, axis, unitHeight);
                }

                if (axis.IsReversed())
                {
                    startY += height;
                }
                else
                {
                    startY -= height;
                }
            }

            // Closes the last group of the level with a final boundary line.
            axis.GetLinePainter().DrawLine(lineX, startY, labelX, startY);
            startY = firstY;
            // The next column shifts by the last measured text width plus a gap; an empty level
            // resets textSize to zero, so it shifts by the gap alone.
            labelX = leftSide ? labelX + textSize.Width + gap : labelX - textSize.Width - gap;
        }
    }

    /// <summary>
    /// Draws a horizontal line at each child's far boundary; the spans are added up from the
    /// parent's start, so the last line falls on the parent's end.
    /// </summary>
    private static void MeasureItemTree(Canvas context, IEntryList entries, float startX, float endX, float startY, AxisScale3 axis, double unitHeight)
    {
        float y = startY;
        for (int index = 0; index < entries.Count; index++)
        {
            LabelItem item = (LabelItem)entries[index];
            int span = CountNestedItems((IEntry)item);
            float height = (float)(span * unitHeight);
            if (axis.IsReversed())
            {
                y += height;
            }
            else
            {
                y -= height;
            }
            axis.GetLinePainter().DrawLine(startX, y, endX, y);
        }
    }

    /// <summary>
    /// Draws a minor tick at (x, y). Forward draws toward larger x and backward toward smaller x,
    /// and each covers one tick length.
    /// </summary>
    private static void DrawBranch(Canvas context, AxisScale3 axis, bool isRightSide, float x, float y, Rectangle bounds)
    {
        AxisScale3 tickAxis = ResolveCellStyle(axis);
        bool drawForward = false;
        bool drawBackward = false;

        // Cross draws both ways. Inside points forward on the left side and backward on the right
        // side. Outside does the opposite. If the resolved axis is crossed, Inside and Outside
        // swap direction, and any other mark draws nothing.
        switch (axis.GetMinorTickMark())
        {
            case Direction.Cross:
                drawForward = true;
                drawBackward = true;
                break;
            case Direction.Inside:
                drawForward = true;
                if (isRightSide)
                {
                    drawForward = false;
                    drawBackward = true;
                }
                if (tickAxis.IsCrossed)
                {
                    if (isRightSide)
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                    else
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                }
                break;
            case Direction.Outside:
                drawBackward = true;
                if (isRightSide)
                {
                    drawBackward = false;
                    drawForward = true;
                }
                if (tickAxis.IsCrossed)
                {
                    if (isRightSide)
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    else
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                }
                break;
        }

        if (drawForward)
        {
            axis.GetLinePainter().DrawLine(x, y, x + axis.GetTickLength(), y);
        }
        if (drawBackward)
        {
            axis.GetLinePainter().DrawLine(x - axis.GetTickLength(), y, x, y);
        }
    }
}
