internal partial struct CellRenderer3
{
    /// <summary>
    /// Draws the category axis line, possibly shifted by a cross offset, then one label box per
    /// entry of layout.tickValues, then calls StrokeDashedPath. gridPosition[0] and gridPosition[1]
    /// are the two endpoints of the axis that every later position is measured from.
    /// </summary>
    private static void DrawCategoryLabels(Canvas canvas, ChartLayout layout)
    {
        ChartView activeGrid;
        System.Drawing.PointF[] gridPosition;
        bool flag;
        activeGrid = layout.Model();
        activeGrid.GetGridStyle();
        gridPosition = ChartLabelLayout.GetRotatedCorners(activeGrid);
        flag = false;
        // flag is set only when the title box's BottomMargin equals its ZoomLevel. In the negative
        // legend width branch below, it stops any label box from being set.
        if (activeGrid.GetTitleBox().BottomMargin() == activeGrid.GetTitleBox().ZoomLevel())
        {
            flag = true;
        }

        // crossDistance is measured from LeftMargin when FitToPage is set, otherwise from
        // BottomMargin. Example: LeftMargin 100, BottomMargin 0, ZoomLevel 25, no FitToPage gives
        // 25 - 0 = 25.
        double crossDistance;
        if (activeGrid.GetTitleBox().FitToPage())
        {
            crossDistance = activeGrid.GetTitleBox().LeftMargin() - activeGrid.GetTitleBox().ZoomLevel();
        }
        else
        {
            crossDistance = activeGrid.GetTitleBox().ZoomLevel() - activeGrid.GetTitleBox().BottomMargin();
        }
        // The distance is divided by the LeftMargin - BottomMargin span and scaled by the grid
        // style's Margin, then truncated toward zero. Example: 25 / 100 * 200 = 50.
        int crossOffset = (int)(crossDistance / (activeGrid.GetTitleBox().LeftMargin() - activeGrid.GetTitleBox().BottomMargin()) * activeGrid.GetGridStyle().Margin());
        if (crossOffset != 0 || activeGrid.GetLegendWidth() < 0)
        {
            // The shifted copy of the axis line is skipped for a zero offset only when the
            // unshifted line below is drawn, so the same line is not drawn twice.
            LineStyleRenderer.DrawLineCoords(canvas, gridPosition[0].X, gridPosition[0].Y - crossOffset, gridPosition[1].X, gridPosition[1].Y - crossOffset, layout.PrimaryAxis());
        }
        // With a non-negative legend width, the unshifted axis line is always drawn, whether or
        // not the shifted copy was drawn as well.
        if (activeGrid.GetLegendWidth() >= 0)
        {
            LineStyleRenderer.DrawLineCoords(canvas, gridPosition[0].X, gridPosition[0].Y, gridPosition[1].X, gridPosition[1].Y, layout.PrimaryAxis());
        }
        // For NextToAxis, the endpoints themselves move by crossOffset, so every label below
        // follows the shifted line rather than the original one.
        if (layout.Scaling() == Alignment6.NextToAxis)
        {
            gridPosition[0].Y -= crossOffset;
            gridPosition[1].Y -= crossOffset;
        }

        activeGrid.GetDataSeries();
        TextStyle horizonralLineInfo = layout.Renderer();
        System.Collections.ArrayList gridLines = activeGrid.GetDataSeries().FirstGroups();
        // labelGap is the space kept between the axis line and the near edge of each label box.
        float labelGap = layout.Renderer().MeasuredWidth();

        double num2;
        // A vertical axis is special-cased to π/2 so the slope division below never divides by
        // zero.
        if (gridPosition[1].X == gridPosition[0].X)
        {
            num2 = System.Math.PI / 2.0;
        }
        else
        {
            // num2 is the axis angle from horizontal in radians, within 0 to π/2 because of the
            // absolute value. Example: endpoints (0,0) and (100,-100) give atan(1) = π/4.
            num2 = System.Math.Atan(System.Math.Abs((gridPosition[0].Y - gridPosition[1].Y) / (gridPosition[1].X - gridPosition[0].X)));
        }
        // The angle is rounded to whole degrees, 45 in the example. isShallow holds when that
        // value is no more than DrawingUtils.DefaultHeight.
        int value = DrawingUtils.RoundHalfUp(180d * num2 / System.Math.PI);
        bool isShallow = value <= DrawingUtils.DefaultHeight;

        int leftMargin = (int)layout.LeftMargin();
        int bottomMargin = (int)layout.BottomMargin();
        ValueRange unit = layout.PrimaryUnit();
        bool onTickMarks = layout.IsBetweenCategories() || activeGrid.IsPrinting();

        int num4;
        // When onTickMarks holds, there is one more slot than the unit difference. Example: a
        // difference of 4 gives 5 slots when onTickMarks holds and 4 otherwise.
        if (onTickMarks)
        {
            num4 = GetUnitDifference(unit, leftMargin, bottomMargin, layout.Model().IsDirty()) + 1;
        }
        else
        {
            num4 = GetUnitDifference(unit, leftMargin, bottomMargin, layout.Model().IsDirty());
            // A zero slot count is raised to 1 so num6 and num7 below never divide by zero.
            if (num4 == 0)
            {
                num4 = 1;
            }
        }

        // num6 and num7 are the per-slot steps along the axis, and their signs give its direction.
        // Example: x from 0 to 100 with 5 slots gives num6 = 20.
        float num6 = (float)(gridPosition[1].X - gridPosition[0].X) / num4;
        float num7 = (float)(gridPosition[1].Y - gridPosition[0].Y) / num4;
        System.Collections.ArrayList labels = layout.tickValues;
        for (int i = 0; i < labels.Count; i++)
        {
            int index = i;
            // With FitToPage, values are read in reverse order while the slot position i still
            // advances, so the labels come out reversed along the axis.
            if (layout.FitToPage())
            {
                index = labels.Count - 1 - i;
            }
            object value2 = layout.tickValues[index];
            string text = "";
            System.Drawing.Color color = horizonralLineInfo.ForeColor();
            // The formatted tick value and the renderer's color are the defaults, used when no
            // group below matches.
            text = FormatAxisLabel(layout, value2);
            color = CellRenderer2.PickColor(value2, horizonralLineInfo.Caption(), color);
            // Only when the renderer is active and the series is sorted, the first group whose
            // value converts to the same int as the tick value supplies the label text and color.
            if (horizonralLineInfo.IsActive() && activeGrid.GetDataSeries().isSorted)
            {
                foreach (TreeNode3 current in gridLines)
                {
                    if (AxisScaleSolver.ConvertToInt(current.Value, activeGrid.IsDirty()) != System.Convert.ToInt32(value2))
                    {
                        continue;
                    }
                    string text2 = current.GetName();
                    bool hasValue = current.HasValue();
                    text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value2, text2, hasValue);
                    color = CellRenderer2.PickColor(value2, text2, color);
                    break;
                }
            }

            // With Scaling None, the text is still formatted but no box is placed or drawn.
            if (layout.Scaling() == Alignment6.None)
            {
                continue;
            }

            System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
            PatternKind hAlignStyle = PatternKind.Center;
            PatternKind vAlignStyle = PatternKind.Center;
            // centerX is the middle of slot i. Example: num6 = 20 and i = 2 give 0 + 40 + 10 = 50.
            float centerX = gridPosition[0].X + i * num6 + num6 / 2f;

            // A negative legend width places labels on the smaller-Y side of the axis. Otherwise
            // they go on the larger-Y side. If flag is set or Scaling is not NextToAxis, the box
            // stays Empty and is skipped at the draw step.
            if (activeGrid.GetLegendWidth() < 0)
            {
                if (!flag && layout.Scaling() == Alignment6.NextToAxis)
                {
                    // On a horizontal axis, the box is centered on centerX and its far edge sits
                    // labelGap away from the line.
                    if (gridPosition[0].Y == gridPosition[1].Y)
                    {
                        rectangleF.X = centerX - layout.tickWidth / 2f;
                        rectangleF.Y = gridPosition[0].Y - layout.tickHeight - labelGap;
                        vAlignStyle = PatternKind.Bottom;
                        // Without onTickMarks, the half-step shift moves the label center back to
                        // start + i * num6, onto division i instead of the slot middle.
                        if (!onTickMarks)
                        {
                            rectangleF.X -= num6 / 2f;
                        }
                        rectangleF.Width = layout.tickWidth;
                        rectangleF.Height = layout.tickHeight;
                    }
                    else
                    {
                        if (isShallow)
                        {
                            rectangleF.X = centerX - layout.tickWidth / 2f;
                            // On a shallow slanted axis, the box still hangs horizontally
                            // centered, but from the axis Y at the slot middle.
                            rectangleF.Y = gridPosition[0].Y + i * num7 + num7 / 2f;
                            rectangleF.Y -= labelGap;
                            rectangleF.Y -= layout.tickHeight;
                            vAlignStyle = PatternKind.Bottom;
                            rectangleF.Width = layout.tickWidth;
                            rectangleF.Height = layout.tickHeight;
                        }
                        else
                        {
                            // The horizontal clearance keeps the box off a steep slanted line:
                            // half the box height over tan plus the gap over sin. Example: at 45°
                            // with tickHeight 20 and gap 4, this is 10 + about 5.66, roughly
                            // 15.66.
                            float offset = (float)(layout.tickHeight / 2f / System.Math.Tan(num2) + labelGap / System.Math.Sin(num2));
                            // The step signs decide which side of the line the box goes on. A box
                            // to the left is right-aligned and one to the right is left-aligned.
                            // Zero steps fall to the last case.
                            if (num6 > 0f && num7 < 0f)
                            {
                                rectangleF.X = centerX - offset - layout.tickWidth;
                                hAlignStyle = PatternKind.Right;
                            }
                            else if (num6 < 0f && num7 < 0f)
                            {
                                rectangleF.X = centerX + offset;
                                hAlignStyle = PatternKind.Left;
                            }
                            else if (num6 < 0f && num7 > 0f)
                            {
                                rectangleF.X = centerX - offset - layout.tickWidth;
                                hAlignStyle = PatternKind.Right;
                            }
                            else
                            {
                                rectangleF.X = centerX + offset;
                                hAlignStyle = PatternKind.Left;
                            }
                            // On steep axes, the box is vertically centered on the axis Y at the
                            // slot middle.
                            rectangleF.Y = gridPosition[0].Y + i * num7 + num7 / 2f - layout.tickHeight / 2f;
                            rectangleF.Width = layout.tickWidth;
                            rectangleF.Height = layout.tickHeight;
                        }
                        // Without onTickMarks, both coordinates shift back half a step, so on
                        // slanted axes the label follows the line to division i.
                        if (!onTickMarks)
                        {
                            rectangleF.X -= num6 / 2f;
                            rectangleF.Y -= num7 / 2f;
                        }
                    }
                }
            }
            else
            {
                if (gridPosition[0].Y == gridPosition[1].Y)
                {
                    rectangleF.X = centerX - layout.tickWidth / 2f;
                    rectangleF.Y = gridPosition[0].Y + labelGap;
                    vAlignStyle = PatternKind.Top;
                    if (!onTickMarks)
                    {
                        rectangleF.X -= num6 / 2f;
                    }
                    rectangleF.Width = layout.tickWidth;
                    rectangleF.Height = layout.tickHeight;
                }
                else
                {
                    if (isShallow)
                    {
                        rectangleF.X = centerX - layout.tickWidth / 2f;
                        rectangleF.Y = gridPosition[0].Y + i * num7 + num7 / 2f;
                        rectangleF.Y += labelGap;
                        vAlignStyle = PatternKind.Top;
                        rectangleF.Width = layout.tickWidth;
                        rectangleF.Height = layout.tickHeight;
                    }
                    else
                    {
                        float offset = (float)(layout.tickHeight / 2f / System.Math.Tan(num2) + labelGap / System.Math.Sin(num2));
                        // The sign pairs here are the mirror of the upper-side branch, so the box
                        // ends up on the opposite side of the line.
                        if (num6 > 0f && num7 > 0f)
                        {
                            rectangleF.X = centerX - offset - layout.tickWidth;
                            hAlignStyle = PatternKind.Right;
                        }
                        else if (num6 < 0f && num7 > 0f)
                        {
                            rectangleF.X = centerX + offset;
                            hAlignStyle = PatternKind.Left;
                        }
                        else if (num6 < 0f && num7 < 0f)
                        {
                            rectangleF.X = centerX - offset - layout.tickWidth;
                            hAlignStyle = PatternKind.Right;
                        }
                        else
                        {
                            rectangleF.X = centerX + offset;
                            hAlignStyle = PatternKind.Left;
                        }
                        rectangleF.Y = gridPosition[0].Y + i * num7 + num7 / 2f - layout.tickHeight / 2f;
                        rectangleF.Width = layout.tickWidth;
                        rectangleF.Height = layout.tickHeight;
                    }
                    if (!onTickMarks)
                    {
                        rectangleF.X -= num6 / 2f;
                        rectangleF.Y -= num7 / 2f;
                    }
                }
            }

            // Empty or non-positive boxes are skipped, which includes every label left unplaced
            // above. The float box is rounded to whole pixels before the text is drawn.
            if (!rectangleF.IsEmpty && rectangleF.Width > 0f && rectangleF.Height > 0f)
            {
                DrawAlignedText(canvas, System.Drawing.Rectangle.Round(rectangleF), text, horizonralLineInfo.GetDepth(), horizonralLineInfo.TextFont(), color, hAlignStyle, vAlignStyle);
            }
        }
        // The dashed path is drawn after all labels and uses the same crossOffset as the shifted
        // axis line.
        StrokeDashedPath(canvas, layout, crossOffset);
    }
}
