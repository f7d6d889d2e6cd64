/*
 * Builds the on-screen rectangle for every data point of one chart series group and returns label
 * entries for them. The group's axis kind picks the axis layouts, the count of matching groups and
 * the category values. Each point is placed in its category slot, offset sideways by the group's
 * position among matching groups, and stacked vertically on earlier groups' values of the same
 * sign. Error bars, fills and connectors are drawn as each point is handled, and the leader bounds
 * list is shared across all calls to DrawConnector.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    private static ArrayList BuildSegments(Canvas canvas, ChartSeriesGroup group, Rectangle area)
    {
        ChartView view = group.lcm();
        AxisKind axisKind = group.GetLayoutMode();
        PatternKind2 tag = PatternKind2.All;
        ElementList elements = view.GetDataSeries();
        // Overlap and gap width are read as percentages and turned into fractions, so 150 becomes
        // 1.5.
        float overlap = group.Overlap() / 100f;
        float gapWidth = group.GapWidth() / 100f;

        ChartLayout valueAxis;
        ChartLayout scale;
        int groupCount;
        ArrayList categoryLayouts;
        if (axisKind == AxisKind.Primary)
        {
            valueAxis = view.GetXAxis();
            scale = view.GetTitleBox();
            groupCount = elements.CountByKindAndTag(AxisKind.Primary, tag);
            categoryLayouts = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), group.lcm().IsDirty());
        }
        else
        {
            valueAxis = view.GetYAxis();
            scale = view.GetLegend();
            groupCount = elements.CountByKindAndTag(AxisKind.Secondary, tag);
            categoryLayouts = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), group.lcm().IsDirty());
        }

        // The baseline sits at a fraction of the area height given by LeftMargin over (LeftMargin
        // - BottomMargin), measured from the bottom when FitToPage is set and from the top
        // otherwise. For example, 100 and -50 give 100/150, so an area at Y=0 with height 300 gets
        // a baseline of 200 when not fitted.
        float baseline;
        if (scale.FitToPage())
        {
            baseline = area.Bottom - (float)scale.LeftMargin() / (float)(scale.LeftMargin() - scale.BottomMargin()) * area.Height;
        }
        else
        {
            baseline = area.Y + (float)scale.LeftMargin() / (float)(scale.LeftMargin() - scale.BottomMargin()) * area.Height;
        }

        ArrayList result = new ArrayList();
        int count = categoryLayouts.Count;
        ValueRange unit = valueAxis.PrimaryUnit();
        int lower = (int)valueAxis.BottomMargin();
        int upper = (int)valueAxis.LeftMargin();

        // Between categories or when printing, the slot count includes both ends of the unit
        // range. Otherwise the plain difference is used, raised to at least 1 so the width
        // division below never divides by zero.
        int categoryCount;
        if (valueAxis.IsBetweenCategories() || view.IsPrinting())
        {
            categoryCount = CellRenderer3.GetUnitDifference(unit, upper, lower, group.lcm().IsDirty()) + 1;
        }
        else
        {
            categoryCount = CellRenderer3.GetUnitDifference(unit, upper, lower, group.lcm().IsDirty());
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        double categoryWidth = (double)area.Width / (double)categoryCount;
        ArrayList leaderBounds = new ArrayList();
        for (int index = 0; index < count; index++)
        {
            ShapeElement point = group.lcu().ncx(index);
            // The bar width shares the category width among the groups, less their overlap, plus
            // one gap. For example, width 120, three groups, overlap 0 and gap 1.5 give 120/4.5,
            // about 26.67, with a gap space of 40.
            float barWidth = (float)(categoryWidth / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            int category = int.Parse(categoryLayouts[index].ToString());
            category = CellRenderer3.TruncateToUnit(unit, category, group.lcm().IsDirty());
            int position = CellRenderer3.GetUnitDifference(unit, category, lower, group.lcm().IsDirty());
            float offset = (float)(categoryWidth * position);
            // Without between-category placement, values fall on slot centres, so the slot start
            // moves back half a category.
            if (!valueAxis.IsBetweenCategories() && !view.IsPrinting())
            {
                offset -= (float)(categoryWidth / 2d);
            }

            float left;
            if (!valueAxis.FitToPage())
            {
                left = area.X + offset + gapSpace / 2f + 1f;
            }
            else
            {
                // When the value axis is FitToPage, positions are mirrored from the right edge,
                // and the bar width is subtracted so that left stays the bar's left edge.
                left = area.X + area.Width - offset - gapSpace / 2f - barWidth - 1f;
            }

            IList groups = elements.CollectMatches(axisKind, new PatternKind2[] { tag });
            int groupIndex = elements.IndexOfMatch(group, axisKind, new PatternKind2[] { tag });
            // If this group is not among the matching groups, the method returns the entries
            // collected so far and no connectors are drawn for the remaining points.
            if (groupIndex == -1)
            {
                return result;
            }

            int seriesIndex = group.GetIndex();
            if (!valueAxis.FitToPage())
            {
                // Each earlier group shifts the bar by one bar width less the overlapping part.
                left += groupIndex * (barWidth - overlapWidth);
            }
            else
            {
                left -= groupIndex * (barWidth - overlapWidth);
            }

            ArrayList leaderRects = new ArrayList();
            if (point != null)
            {
                double value = point.GetWidthValue();
                double stacked = value;
                // Only earlier groups with the same sign are stacked: positive values add earlier
                // positive values, and negative ones add earlier values at or below zero. With
                // earlier values 10 and -4, a value of 5 stacks to 15 and a value of -3 stacks to
                // -7.
                if (value >= 0d)
                {
                    for (int col = 0; col < groupIndex; col++)
                    {
                        ShapeElement previous = ((ChartSeriesGroup)groups[col]).lcu().ncx(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetWidthValue();
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int dot = 0; dot < groupIndex; dot++)
                    {
                        ShapeElement previous = ((ChartSeriesGroup)groups[dot]).lcu().ncx(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetWidthValue();
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }

                // Height is this point's own extent and top is the extent of the whole stack, both
                // scaled by the same span as the baseline.
                float height = (float)Math.Abs(value) / (float)(scale.LeftMargin() - scale.BottomMargin()) * area.Height;
                float top = (float)Math.Abs(stacked) / (float)(scale.LeftMargin() - scale.BottomMargin()) * area.Height;
                bool skipFill = false;
                if (height == 0f)
                {
                    skipFill = true;
                }

                ChartSeries3 errorBars = group.GetFillSeries();
                if (errorBars != null && errorBars.Kind() != ChartKind.None)
                {
                    // The error bar is anchored at the bar's horizontal centre and moved from the
                    // baseline to the end of the stack, in the direction set by the value's sign
                    // and the scale's FitToPage.
                    PointF anchor = new PointF(left + barWidth / 2f, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            // Custom amounts come from this point's position in the Items and
                            // Values lists and fall back to 0 when a list is too short.
                            plus = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percent:
                            // A percent bound scales with the point's magnitude, so a weight of 10
                            // on a value of 50 gives 5 each way.
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusLength = (float)plus / (float)(scale.LeftMargin() - scale.BottomMargin()) * area.Height;
                    float minusLength = (float)minus / (float)(scale.LeftMargin() - scale.BottomMargin()) * area.Height;
                    if (scale.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= top;
                        }
                        else
                        {
                            anchor.Y += top;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += top;
                        }
                        else
                        {
                            anchor.Y -= top;
                        }
                    }

                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                // Converts the stack extent into the bar's top y: a positive bar ends at the stack
                // end, and a negative one reaches the stack end from its top edge.
                if (scale.FitToPage())
                {
                    top = value < 0d ? baseline - top : baseline + top - height;
                }
                else
                {
                    top = value < 0d ? baseline + top - height : baseline - top;
                }

                if (point.CommandQueue().HasMode())
                {
                    height--;
                }

                // One pixel is added to the height. When HasMode is true, the decrement above
                // cancels it out.
                RectangleF bounds = new RectangleF(left, top, barWidth, height + 1f);
                if (bounds.Y < area.Y)
                {
                    bounds.Height -= area.Y - bounds.Y;
                    bounds.Y = area.Y;
                }

                // The bottom check allows one pixel of overshoot before trimming, but the trim
                // then clips to area.Bottom exactly.
                if (bounds.Bottom > area.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - area.Bottom;
                }

                // Bars lying entirely outside the area horizontally are skipped, so no fill, entry
                // or leader is made for them.
                if (bounds.Right >= area.X && bounds.Left <= area.Right)
                {
                    if (bounds.X < area.X)
                    {
                        bounds.Width -= area.X - bounds.X;
                        bounds.X = area.X;
                    }
                    else if (bounds.Right > area.Right)
                    {
                        bounds.Width -= bounds.Right - area.Right;
                    }

                    // Bars clipped to less than about a third of their width are dropped. With a
                    // bar width of 31, the clipped width plus 1 must reach 10.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!skipFill)
                        {
                            DrawLabelCell(canvas, point, bounds, view.GetPalette(group.IsSelected()).GetColor(seriesIndex), baseline, scale);
                        }

                        object[] entry = new object[5];
                        bool isAbove;
                        // A bar whose centre is above the baseline is above it. A zero-valued bar
                        // has no extent, so the scale's FitToPage decides instead.
                        if (bounds.Y + bounds.Height / 2f < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value == 0d)
                        {
                            isAbove = !scale.FitToPage();
                        }
                        else
                        {
                            isAbove = false;
                        }

                        // Entries hold the series index, the point index, the bounds, the value
                        // axis layout and the above flag, in that order. Pinned points are left
                        // out of the result but can still get a leader.
                        entry[0] = seriesIndex;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = valueAxis;
                        entry[4] = isAbove;
                        if (!point.GetIsPinned())
                        {
                            result.Add(entry);
                        }

                        if (group.ShowLeaderLines())
                        {
                            // The leader list alternates bounds with their above flag, so
                            // DrawConnector receives pairs.
                            leaderRects.Add(bounds);
                            leaderRects.Add(isAbove);
                        }
                    }
                }
            }

            // DrawConnector is called for every category, even when the list is empty. The leader
            // bounds list is passed by reference so that it carries over from one point to the
            // next.
            DrawConnector(canvas, group, ref leaderBounds, leaderRects);
        }

        return result;
    }
}
