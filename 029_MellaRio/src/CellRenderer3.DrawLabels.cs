/*
 * Draws a chart's category axis line and its labels onto a canvas, and hands radial layouts to
 * DrawCategoryLabels. It turns the title box limits into a pixel offset for where the axis crosses
 * and draws one or two axis lines. It then steps along the segment between two rotated corner
 * points, placing one label box per tick. Labels go below the axis when GetLegendWidth is
 * non-negative and above it otherwise. After the labels it draws the dashed path, and on a
 * horizontal axis it lays out grouped labels through LayoutItemGroups.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    internal static void DrawLabels(Canvas canvas, ChartLayout layout, int count, Rectangle bounds, bool clip)
    {
        // A degenerate bounds rectangle draws nothing at all, not even the axis line.
        if (DrawingUtils.IsDegenerate(bounds))
        {
            return;
        }
        if (layout.PrimaryScale() == Orientation2.Radial)
        {
            DrawCategoryLabels(canvas, layout);
            return;
        }

        ChartView view = layout.Model();
        view.GetGridStyle();
        PointF[] corners = ChartLabelLayout.GetRotatedCorners(view);
        ChartLayout titleBox = view.GetTitleBox();
        // The crossing point is the zoom level's distance from one limit as a fraction of the
        // range, scaled by the grid margin. For example, with lower 0, upper 100, zoom 25, not
        // FitToPage and margin 200, position is -75, the fraction is -75 / -100 = 0.75, and
        // lineOffset is 150.
        double lower = titleBox.EffectiveLowerLimit();
        double upper = titleBox.EffectiveUpperLimit();
        double position = titleBox.EffectiveZoomLevel();
        bool sameBounds = false;
        // When the bottom margin equals the zoom level, labels above the axis are suppressed
        // further down.
        if (titleBox.BottomMargin() == titleBox.ZoomLevel())
        {
            sameBounds = true;
        }
        if (titleBox.FitToPage())
        {
            position = lower - position;
        }
        else
        {
            position -= upper;
        }
        int lineOffset = (int)(position / (lower - upper) * view.GetGridStyle().Margin());
        // A second line is drawn when the crossing point is moved off the base edge, or when the
        // base edge line below is not drawn.
        if (lineOffset != 0 || view.GetLegendWidth() < 0)
        {
            LineStyleRenderer.DrawLineCoords(canvas, corners[0].X, corners[0].Y - lineOffset, corners[1].X, corners[1].Y - lineOffset, layout.PrimaryAxis());
        }
        if (view.GetLegendWidth() >= 0)
        {
            LineStyleRenderer.DrawLineCoords(canvas, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, layout.PrimaryAxis());
        }
        // With NextToAxis scaling the corners move to the shifted line, so the labels and baseY
        // follow the offset line rather than the base edge.
        if (layout.Scaling() == Alignment6.NextToAxis)
        {
            corners[0].Y -= lineOffset;
            corners[1].Y -= lineOffset;
        }

        view.GetDataSeries();
        TextStyle style = layout.Renderer();
        ArrayList categories = view.GetDataSeries().FirstGroups();
        ArrayList[] levels = view.GetDataSeries().FirstBuckets();
        float spacing = layout.Renderer().MeasuredWidth();
        bool betweenCategories = layout.IsBetweenCategories() || view.IsPrinting();

        // Between categories, each label is centred in one of count equal slots; otherwise labels
        // sit on count - 1 intervals. With a single tick, steps is forced to 1 so the division by
        // steps stays finite.
        int steps;
        if (betweenCategories)
        {
            steps = count;
        }
        else
        {
            steps = count - 1;
            if (steps == 0)
            {
                steps = 1;
            }
        }

        double angle;
        // The angle is the axis slope against the horizontal, folded into 0 to π/2 by Abs; a
        // vertical axis takes π/2 directly, avoiding a division by zero.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int degrees = DrawingUtils.RoundHalfUp(angle * 180d / Math.PI);
        bool isShallow = degrees <= DrawingUtils.DefaultHeight;

        // For example, corners at X 0 and 300 with count 4 give stepX 75 between categories, so
        // centres are at 37.5, 112.5 and so on. Otherwise stepX is 100, and the later half-step
        // shift puts labels at 0, 100, 200 and 300.
        float stepX = (float)(corners[1].X - corners[0].X) / steps;
        float stepY = (float)(corners[1].Y - corners[0].Y) / steps;

        for (int index = 0; index < count; index++)
        {
            int item = index;
            // FitToPage reverses which tick value is shown, but the position still comes from
            // index, so values run backwards along the axis.
            if (layout.FitToPage())
            {
                item = count - 1 - index;
            }

            string text = "";
            Color color = style.ForeColor();
            // Items past the end of tickValues keep empty text and the style colour.
            if (item < layout.tickValues.Count)
            {
                text = FormatAxisLabel(layout, layout.tickValues[item]);
                color = CellRenderer2.PickColor(layout.tickValues[item], style.Caption(), color);
                // An active style with categories replaces the tick text with the category name
                // formatted against the value; missing categories fall back to an empty name and
                // no value.
                if (style.IsActive() && categories.Count > 0)
                {
                    string name = item < categories.Count ? ((TreeNode3)categories[item]).GetName() : "";
                    bool hasValue = item < categories.Count ? ((TreeNode3)categories[item]).HasValue() : false;
                    text = CellRenderer2.FormatValue(layout.Model().RendererHost(), layout.tickValues[item], name, hasValue);
                    color = CellRenderer2.PickColor(layout.tickValues[item], name, color);
                }
            }

            // Only every Copies-th item gets a box; Copies must be nonzero for the remainder. Text
            // is formatted before this test even for skipped items.
            if (layout.Scaling() == Alignment6.None || item % layout.Copies() != 0)
            {
                continue;
            }

            RectangleF rect = RectangleF.Empty;
            PatternKind hAlign = PatternKind.Center;
            PatternKind vAlign = PatternKind.Center;

            if (view.GetLegendWidth() >= 0)
            {
                // Labels below the axis.
                if (corners[0].Y == corners[1].Y)
                {
                    // On a horizontal axis the box is centred on the slot and hangs spacing below
                    // the line; gapY is used as the box width and gapX as its height.
                    rect.X = corners[0].X + index * stepX + stepX / 2f - layout.gapY / 2f;
                    rect.Y = corners[0].Y + spacing;
                    vAlign = PatternKind.Top;
                    if (!betweenCategories)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = layout.gapY;
                    rect.Height = layout.gapX;
                }
                else
                {
                    if (isShallow)
                    {
                        // On a shallow slope the box's top-centre sits on the axis point for the
                        // slot, pushed down by spacing.
                        rect.X = corners[0].X + index * stepX + stepX / 2f - layout.gapY / 2f;
                        rect.Y = corners[0].Y + index * stepY + stepY / 2f;
                        rect.Y += spacing;
                        vAlign = PatternKind.Top;
                        rect.Width = layout.gapY;
                        rect.Height = layout.gapX;
                    }
                    else
                    {
                        // On a steep slope the box is pushed sideways by half its height over
                        // tan(angle) plus spacing over sin(angle). For angle 60°, gapX 20 and
                        // spacing 4, that is 5.77 + 4.62, about 10.4.
                        float offset = (float)(layout.gapX / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                        // The signs of stepX and stepY give the axis direction and pick the side
                        // the box goes on. A box to the left is right-aligned and shifted by its
                        // width; a box to the right is left-aligned.
                        if (stepX > 0f && stepY > 0f)
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f - offset - layout.gapY;
                            hAlign = PatternKind.Right;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                            hAlign = PatternKind.Left;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f - offset - layout.gapY;
                            hAlign = PatternKind.Right;
                        }
                        else
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                            hAlign = PatternKind.Left;
                        }
                        rect.Y = corners[0].Y + index * stepY + stepY / 2f - layout.gapX / 2f;
                        rect.Width = layout.gapY;
                        rect.Height = layout.gapX;
                    }
                    // Without between-categories spacing, both coordinates go back half a step so
                    // labels sit on tick points rather than slot centres.
                    if (!betweenCategories)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }
            else if (!sameBounds && layout.Scaling() == Alignment6.NextToAxis)
            {
                // Labels above the axis.
                if (corners[0].Y == corners[1].Y)
                {
                    rect.X = corners[0].X + index * stepX + stepX / 2f - layout.gapY / 2f;
                    // The box is lifted by its own height plus spacing so its bottom edge rests
                    // above the line.
                    rect.Y = corners[0].Y - layout.gapX - spacing;
                    vAlign = PatternKind.Bottom;
                    if (!betweenCategories)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = layout.gapY;
                    rect.Height = layout.gapX;
                }
                else
                {
                    if (isShallow)
                    {
                        rect.X = corners[0].X + index * stepX + stepX / 2f - layout.gapY / 2f;
                        rect.Y = corners[0].Y + index * stepY + stepY / 2f;
                        rect.Y -= spacing;
                        // Subtracting gapX makes the box's bottom edge, not its top, sit spacing
                        // above the axis point.
                        rect.Y -= layout.gapX;
                        vAlign = PatternKind.Bottom;
                        rect.Width = layout.gapY;
                        rect.Height = layout.gapX;
                    }
                    else
                    {
                        float offset = (float)(layout.gapX / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                        // The sign tests mirror the below-axis case, because the label now goes on
                        // the opposite side of the line.
                        if (stepX > 0f && stepY < 0f)
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f - offset - layout.gapY;
                            hAlign = PatternKind.Right;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                            hAlign = PatternKind.Left;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f - offset - layout.gapY;
                            hAlign = PatternKind.Right;
                        }
                        else
                        {
                            rect.X = corners[0].X + index * stepX + stepX / 2f + offset;
                            hAlign = PatternKind.Left;
                        }
                        rect.Y = corners[0].Y + index * stepY + stepY / 2f - layout.gapX / 2f;
                        rect.Width = layout.gapY;
                        rect.Height = layout.gapX;
                    }
                    if (!betweenCategories)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }

            // If neither branch placed the box, rect stays empty and no text is drawn for the
            // item.
            if (!rect.IsEmpty && rect.Width > 0f && rect.Height > 0f)
            {
                DrawAlignedText(canvas, Rectangle.Round(rect), text, style.GetDepth(), style.TextFont(), color, hAlign, vAlign);
            }
        }

        // The dashed path is drawn after all labels, using the same crossing offset and tick
        // count.
        DrawDashedPath(canvas, layout, lineOffset, count);
        view.GetTitleBox().FitToPage();
        // baseY reflects any NextToAxis shift applied to the corners earlier.
        float baseY = corners[0].Y;

        // Grouped labels need at least one level, at least one category and a scaling other than
        // None.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0 || layout.Scaling() == Alignment6.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        // The first entry of the first level is assumed to exist once levels is non-empty.
        TreeNode3 first = (TreeNode3)firstLevel[0];
        string sample = CellRenderer2.FormatValue(layout.Model().RendererHost(), first.Value, first.GetName(), first.HasValue());
        TextMeasure.MeasureRotatedSize(layout.Model().GetCanvas(), sample, 0, style.TextFont(), new SizeF((float)bounds.Width, (float)bounds.Height), PatternKind.Center, PatternKind.Center);

        float startX;
        // When reversed, groups start from the far corner, matching the reversed tick values.
        if (layout.FitToPage())
        {
            startX = corners[1].X;
        }
        else
        {
            startX = corners[0].X;
        }

        // Groups start below the axis by one spacing per level plus one and by the tick height.
        // For example, baseY 100, spacing 4, two levels and tickHeight 5 give 117.
        float groupTop = baseY + spacing * (levels.Length + 1) + layout.tickHeight;
        // Grouped labels are laid out only for a horizontal axis.
        if (corners[0].Y != corners[1].Y)
        {
            return;
        }
        // stepX goes in as the width of one category slot, and baseY is the line the groups hang
        // from.
        LayoutItemGroups(canvas, levels, startX, groupTop, spacing, false, layout, (double)stepX, style, PatternKind.Top, baseY, bounds, clip);
    }
}
