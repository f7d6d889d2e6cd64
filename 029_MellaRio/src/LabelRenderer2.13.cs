/*
 * Draws one axis of a chart: its axis line, a parallel line where the other axis crosses it, a
 * text label for each category, a dash pattern and, for a horizontal axis with grouped categories,
 * the group levels. The method first finds the crossing offset from the other axis's range and
 * crossing value. It then splits the axis line between its two end corners into equal steps and
 * places one label box per step. Boxes go below the line, above it, or to its side, depending on
 * the chart margin, the label position setting and the line's slope. Series-oriented axes skip all
 * of this and go to DrawDataLabels.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Drawing;

internal partial struct LabelRenderer2
{
    internal static void LayoutLabels(Canvas context, AxisScale2 axis, int count, Rectangle area, bool shadow)
    {
        // An empty area draws nothing at all, not even the axis line.
        if (ChartRenderHelper.IsRectangleEmpty(area))
        {
            return;
        }
        // Series-oriented axes return here, so none of the crossing, slot or level layout below
        // applies to them.
        if (axis.__n4e07408562bedb8b60ce05c1() == Orientation2.Series)
        {
            DrawDataLabels(context, axis);
            return;
        }

        ChartData chart = axis.ncy();
        chart.GetHeader();
        // corners[0] and corners[1] are the two ends of the axis line; every label slot is
        // interpolated between them.
        PointF[] corners = ChartLayout.GetInnerCorners(chart);
        AxisScale2 section = chart.GetRightSection();
        double maxValue = section.nde();
        double minValue = section.ndf();
        double position = section.__nd4735e3a265e16eee03f5971();
        // The crossing position is measured from where the other axis starts: with min 0, max 100
        // and crossing 25, a normal axis gives 25, a reversed one gives 100 - 25 = 75.
        bool crossesAtEdge = section.__nf5ca38f748a1d6eaf726b8a4() == section.__n5f9c4ab08cac7457e9111a30();
        if (section.__n2c624232cdd221771294dfbb())
        {
            position = maxValue - position;
        }
        else
        {
            position -= minValue;
        }

        // Scales that distance into pixels; for example min 0, max 100, position 25 and a size of
        // 200 give an offset of 50. The cast truncates toward zero, and maxValue equal to minValue
        // gives no offset.
        int offset = maxValue == minValue ? 0 : (int)(position / (maxValue - minValue) * chart.GetHeader().fzz());
        // The crossing line is drawn only when it differs from the base line, so a crossing at the
        // axis start is not drawn twice.
        if (offset != 0)
        {
            LineStyleRenderer.DrawLineXY(context, corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset, axis.ndb());
        }
        if (chart.GetMargin() >= 0)
        {
            LineStyleRenderer.DrawLineXY(context, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, axis.ndb());
        }
        // Moving both corners up by the offset makes the labels, the dash pattern and the levels
        // follow the crossing line instead of the base line; a positive offset moves them up the
        // screen.
        if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.NextToAxis)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
        }

        chart.GetPictures();
        TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
        ArrayList nodes = chart.GetPictures().apav();
        ArrayList[] levels = chart.GetPictures().apaz();
        float labelOffset = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        bool betweenTicks = axis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale();

        // Between ticks, each label gets its own slot, so there are count divisions; on ticks,
        // count labels sit on count - 1 gaps, and a single label still gets 1 so the step division
        // below never divides by zero.
        int divisions;
        if (betweenTicks)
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

        double angle;
        // A vertical axis gets π/2 directly, since the slope would divide by zero.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            // Using the absolute slope keeps the angle between 0 and π/2 whatever direction the
            // line runs; the step signs below carry the direction.
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = ChartRenderHelper.RoundToNearestInt(angle * 180d / Math.PI);
        // Lines whose rounded angle is at or below the threshold get labels centred under or over
        // each slot, like a horizontal axis.
        bool nearlyHorizontal = !(degrees > ChartRenderHelper.HeaderRowHeight);

        // For corners (0,100) and (200,100) with 4 slots between ticks, stepX is 50 and stepY is
        // 0.
        float stepX = (float)(corners[1].X - corners[0].X) / divisions;
        float stepY = (float)(corners[1].Y - corners[0].Y) / divisions;

        for (int index = 0; index < count; index++)
        {
            int itemIndex = index;
            // On a reversed axis, only the item read is flipped; the slot position below still
            // uses index, so the last item lands in the first slot.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                itemIndex = count - 1 - index;
            }

            string text = "";
            Color color = label.GetForeColor();
            // Slots past the end of the value list keep empty text and the label's default colour
            // but are still placed.
            if (itemIndex < axis.nce.Count)
            {
                text = FormatCellValue(axis, axis.nce[itemIndex]);
                color = CellTextLayout.PickColorForValue(axis.nce[itemIndex], label.GetText(), color);
                if (label.__n4e07408562bedb8b60ce05c1() && nodes.Count > 0)
                {
                    string nodeLabel = itemIndex < nodes.Count ? ((TreeNode3)nodes[itemIndex]).get_Label() : "";
                    bool nodeVisible = itemIndex < nodes.Count ? ((TreeNode3)nodes[itemIndex]).get_Visible() : false;
                    text = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), axis.nce[itemIndex], nodeLabel, nodeVisible);
                    color = CellTextLayout.PickColorForValue(axis.nce[itemIndex], nodeLabel, color);
                }
            }

            // The interval test uses itemIndex, so on a reversed axis the skipping counts from the
            // last item.
            if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None || itemIndex % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF bounds = RectangleF.Empty;
            Alignment4 horizontalAlign = Alignment4.Center;
            Alignment4 verticalAlign = Alignment4.Center;
            // Slot centre: with stepX 50, slots centre at 25, 75, 125 and 175.
            float centerX = corners[0].X + index * stepX + stepX / 2f;
            float centerY = corners[0].Y + index * stepY + stepY / 2f;

            // A non-negative margin puts labels on the outer side of the line: below it,
            // top-aligned, or beside it for steep lines.
            if (chart.GetMargin() >= 0)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    bounds.X = centerX - axis.ncb / 2f;
                    bounds.Y = corners[0].Y + labelOffset;
                    verticalAlign = Alignment4.Top;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = axis.ncb;
                    bounds.Height = axis.nca;
                }
                else
                {
                    if (nearlyHorizontal)
                    {
                        bounds.X = centerX - axis.ncb / 2f;
                        bounds.Y = centerY;
                        bounds.Y += labelOffset;
                        verticalAlign = Alignment4.Top;
                        bounds.Width = axis.ncb;
                        bounds.Height = axis.nca;
                    }
                    else
                    {
                        // The horizontal clearance grows as the line flattens: half the box height
                        // over tan(angle) keeps the box corner off the line, and labelOffset over
                        // sin(angle) adds the gap.
                        float shift = (float)(axis.nca / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                        // The signs of the two steps give the direction the line runs, which picks
                        // the side the box goes on and its alignment.
                        if (stepX > 0f && stepY > 0f)
                        {
                            bounds.X = centerX - shift - axis.ncb;
                            horizontalAlign = Alignment4.Right;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            bounds.X = centerX + shift;
                            horizontalAlign = Alignment4.Left;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            bounds.X = centerX - shift - axis.ncb;
                            horizontalAlign = Alignment4.Right;
                        }
                        else
                        {
                            bounds.X = centerX + shift;
                            horizontalAlign = Alignment4.Left;
                        }
                        bounds.Y = centerY - axis.nca / 2f;
                        bounds.Width = axis.ncb;
                        bounds.Height = axis.nca;
                    }
                    // On ticks, half a step moves each box back from the slot centre onto the
                    // tick: with 4 labels over 200 pixels, stepX is 66.67 and the centres 33.3,
                    // 100, 166.7 and 233.3 become 0, 66.7, 133.3 and 200.
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }
            else if (!crossesAtEdge && axis.__n6f4b6612125fb3a0daecd279() == Orientation.NextToAxis)
            {
                // Here boxes sit above the line, bottom-aligned, which mirrors the branch for a
                // non-negative margin.
                if (corners[0].Y == corners[1].Y)
                {
                    bounds.X = centerX - axis.ncb / 2f;
                    bounds.Y = corners[0].Y - axis.nca - labelOffset;
                    verticalAlign = Alignment4.Bottom;
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                    }
                    bounds.Width = axis.ncb;
                    bounds.Height = axis.nca;
                }
                else
                {
                    if (nearlyHorizontal)
                    {
                        bounds.X = centerX - axis.ncb / 2f;
                        bounds.Y = centerY;
                        bounds.Y -= labelOffset;
                        bounds.Y -= axis.nca;
                        verticalAlign = Alignment4.Bottom;
                        bounds.Width = axis.ncb;
                        bounds.Height = axis.nca;
                    }
                    else
                    {
                        float shift = (float)(axis.nca / 2f / Math.Tan(angle) + labelOffset / Math.Sin(angle));
                        // The step-sign tests mirror those above, with stepY's sign flipped, so
                        // steep labels go on the opposite side.
                        if (stepX > 0f && stepY < 0f)
                        {
                            bounds.X = centerX - shift - axis.ncb;
                            horizontalAlign = Alignment4.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            bounds.X = centerX + shift;
                            horizontalAlign = Alignment4.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            bounds.X = centerX - shift - axis.ncb;
                            horizontalAlign = Alignment4.Right;
                        }
                        else
                        {
                            bounds.X = centerX + shift;
                            horizontalAlign = Alignment4.Left;
                        }
                        bounds.Y = centerY - axis.nca / 2f;
                        bounds.Width = axis.ncb;
                        bounds.Height = axis.nca;
                    }
                    if (!betweenTicks)
                    {
                        bounds.X -= stepX / 2f;
                        bounds.Y -= stepY / 2f;
                    }
                }
            }

            // Labels whose box has no width or height are not drawn.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                // The float box is rounded to whole pixels before drawing.
                DrawRotatedText(context, Rectangle.Round(bounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), color, horizontalAlign, verticalAlign);
            }
        }

        // The dash pattern is drawn after all labels and uses the same crossing offset.
        DrawDashPattern(context, axis, offset, count);
        chart.GetRightSection().__n2c624232cdd221771294dfbb();
        float baseY = corners[0].Y;
        Alignment4 levelAlign = Alignment4.Top;
        // Levels need a level array, at least one node and a visible label position; otherwise
        // layout ends here.
        if (levels == null || levels.Length <= 0 || nodes.Count <= 0 || axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        // Only the first node of the first level is formatted and measured; the measured size is
        // not kept.
        TreeNode3 firstNode = (TreeNode3)firstLevel[0];
        string firstText = CellTextLayout.FormatValue(axis.ncy().GetPageSetup(), firstNode.__n5feceb66ffc86f38d952786c(), firstNode.get_Label(), firstNode.get_Visible());
        TextLayoutHelper.MeasureRotatedText(axis.ncy().__nd59eced1ded07f84c145592f(), firstText, 0, label.GetFont(), new SizeF((float)area.Width, (float)area.Height), Alignment4.Center, Alignment4.Center);

        // A reversed axis starts its levels from the far corner, the same one that holds the first
        // item.
        float levelX = axis.__n2c624232cdd221771294dfbb() ? corners[1].X : corners[0].X;
        // Levels start below the possibly shifted base line: one labelOffset per level plus one
        // more, plus the axis value added after it.
        float levelY = baseY + labelOffset * (levels.Length + 1) + axis.nbz;
        float levelTop = baseY;
        // Levels are drawn only for a horizontal axis line; slanted or vertical lines get no level
        // rows.
        if (corners[0].Y == corners[1].Y)
        {
            DrawLevel(context, levels, levelX, levelY, labelOffset, false, axis, (double)stepX, label, levelAlign, levelTop, area, shadow);
        }
    }
}
