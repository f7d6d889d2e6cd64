/*
 * Lays out the horizontal bars of one bar series group inside the given bounds and draws their
 * captions and series lines. It picks the category axis, value scale and category list by the
 * group's axis kind, splits the bounds height into category slots, and places each bar in its slot
 * by the group's position among the view's bar groups of the same kind. Bar length and end come
 * from the point value plus the same-sign values of earlier sibling groups, scaled from the
 * scale's LeftMargin-minus-BottomMargin range into the bounds width. Error-bar points are added,
 * bars are clipped to the bounds, and unpinned bars are returned as entries.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartRenderer
{
    /// <summary>
    /// Returns one object[4] per kept, unpinned bar: group index, category index, clipped
    /// RectangleF, and whether the bar's end lies to the right. The origin parameter is the x
    /// coordinate that bar lengths are measured from.
    /// </summary>
    private static ArrayList LayoutBars(Canvas canvas, ChartView view, ChartSeriesGroup group, Rectangle bounds, float origin)
    {
        AxisKind kind = group.GetLayoutMode();
        PatternKind2 tag = PatternKind2.Bar;
        ElementList elements = view.GetDataSeries();

        ChartLayout axis;
        ChartLayout scale;
        int groupCount;
        ArrayList categories;
        // Primary groups use the X axis with the title box as value scale; all others use the Y
        // axis with the legend.
        if (kind == AxisKind.Primary)
        {
            axis = view.GetXAxis();
            scale = view.GetTitleBox();
            groupCount = elements.CountByKindAndTag(AxisKind.Primary, tag);
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        }
        else
        {
            axis = view.GetYAxis();
            scale = view.GetLegend();
            groupCount = elements.CountByKindAndTag(AxisKind.Secondary, tag);
            categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().SecondGroups(), view.IsDirty());
        }

        scale.BottomMargin();
        scale.LeftMargin();
        // Overlap and gap width arrive as percentages; 100 becomes 1.0.
        float overlap = group.Overlap() / 100f;
        float gapWidth = group.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ValueRange unit = axis.PrimaryUnit();
        // The axis bounds are truncated to whole numbers before unit differences are taken.
        int minimum = (int)axis.BottomMargin();
        int maximum = (int)axis.LeftMargin();

        int slotCount;
        // When values fall between categories there is one slot per unit step plus one; otherwise
        // bars are centred on ticks, so the last slot is dropped and offsets shift back half a
        // slot. Zero is raised to 1 so the division below stays defined.
        if (axis.IsBetweenCategories() || view.IsPrinting())
        {
            slotCount = CellRenderer3.GetUnitDifference(unit, maximum, minimum, view.IsDirty()) + 1;
        }
        else
        {
            slotCount = CellRenderer3.GetUnitDifference(unit, maximum, minimum, view.IsDirty());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / slotCount;
        ArrayList drawn = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            ShapeElement point = group.lcu().ncx(index);
            // Each slot holds groupCount bars, less overlaps, plus one gap. Example: slot 60, two
            // groups, overlap 0, gap 1.0 gives 60 / 3 = 20 per bar and a 20 gap.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are parsed from their string form, so a non-integer entry makes int.Parse
            // throw.
            int category = int.Parse(categories[index].ToString());
            category = CellRenderer3.TruncateToUnit(unit, category, view.IsDirty());
            int slot = CellRenderer3.GetUnitDifference(unit, category, minimum, view.IsDirty());
            float offset = (float)(slotHeight * slot);
            if (!axis.IsBetweenCategories() && !view.IsPrinting())
            {
                offset -= (float)(slotHeight / 2d);
            }

            float top;
            // With FitToPage, slots run downward from the top; otherwise upward from the bottom.
            // Half the gap sits before the first bar.
            if (axis.FitToPage())
            {
                top = (float)(bounds.Y + offset + gapHeight / 2f);
            }
            else
            {
                top = bounds.Y + bounds.Height - barHeight - offset - gapHeight / 2f;
            }

            IList siblings = elements.CollectMatches(kind, new PatternKind2[] { tag });
            int position = elements.IndexOfMatch(group, kind, new PatternKind2[] { tag });
            // If this group is not among the matching groups, entries from earlier categories are
            // returned as they are and the rest are skipped.
            if (position == -1)
            {
                return result;
            }

            int groupIndex = group.GetIndex();
            // Each earlier sibling pushes the bar one step of barHeight minus overlap; with
            // barHeight 20 and overlap 0.25 the step is 15.
            if (axis.FitToPage())
            {
                top += position * (barHeight - overlapHeight);
            }
            else
            {
                top -= position * (barHeight - overlapHeight);
            }

            ArrayList labels = new ArrayList();
            if (point != null)
            {
                double value = point.GetWidthValue();
                double start = value;
                // Stacking: a non-negative value adds the positive values of earlier siblings, a
                // negative one adds their non-positive values. Example: earlier 3 and -2, value 4
                // gives start 7.
                if (value >= 0d)
                {
                    for (int i = 0; i < position; i++)
                    {
                        ShapeElement previous = ((ChartSeriesGroup)siblings[i]).lcu().ncx(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetWidthValue();
                            if (previousValue > 0d)
                            {
                                start += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < position; i++)
                    {
                        ShapeElement previous = ((ChartSeriesGroup)siblings[i]).lcu().ncx(index);
                        if (previous != null)
                        {
                            double previousValue = previous.GetWidthValue();
                            if (previousValue <= 0d)
                            {
                                start += previousValue;
                            }
                        }
                    }
                }

                // Example: scale range 0..10, width 200, value 4 and start 7 give length 80 and
                // left 140, so a non-mirrored bar spans origin+60 to origin+140.
                float length = (float)Math.Abs(value) / (float)(scale.LeftMargin() - scale.BottomMargin()) * bounds.Width;
                float left = (float)Math.Abs(start) / (float)(scale.LeftMargin() - scale.BottomMargin()) * bounds.Width;
                bool empty = length == 0f;

                ChartSeries3 errorBars = group.GetFillSeries();
                if (errorBars != null)
                {
                    // The error bar is anchored at the bar's vertical centre and moved from the
                    // origin to the far end of the stacked extent.
                    PointF anchor = new PointF(origin, top + barHeight / 2f);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Bounds())
                    {
                        case StepKind2.Custom:
                            // Custom takes plus from Items and minus from Values at this index,
                            // using 0 when a list is too short. Any other bound kind leaves both
                            // at 0.
                            plus = errorBars.Items().Count > index ? errorBars.ToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.Values().Count > index ? errorBars.ToDouble(errorBars.Values()[index]) : 0d;
                            break;
                        case StepKind2.Fixed:
                            plus = errorBars.Weight();
                            minus = plus;
                            break;
                        case StepKind2.Percentage:
                            plus = errorBars.Weight() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusLength = (float)plus / (float)(scale.LeftMargin() - scale.BottomMargin()) * bounds.Width;
                    float minusLength = (float)minus / (float)(scale.LeftMargin() - scale.BottomMargin()) * bounds.Width;
                    // A FitToPage scale mirrors the direction, so positive values grow to the
                    // left.
                    if (scale.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }

                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                if (scale.FitToPage())
                {
                    left = value >= 0d ? origin - left : origin + left - length;
                }
                else
                {
                    left = value >= 0d ? origin + left - length : origin - left;
                }

                RectangleF barBounds = new RectangleF(left, top, length, barHeight);
                // Vertical clipping trims the top to the bounds; the bottom is trimmed only when
                // it overflows by more than one pixel.
                if (barBounds.Y < bounds.Y)
                {
                    barBounds.Height -= bounds.Y - barBounds.Y;
                    barBounds.Y = bounds.Y;
                }
                if (barBounds.Bottom > bounds.Bottom + 1)
                {
                    barBounds.Height -= barBounds.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside horizontally are skipped. Bars that are partly outside
                // are trimmed on each side they overflow.
                if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
                {
                    if (barBounds.X < bounds.X)
                    {
                        barBounds.Width -= bounds.X - barBounds.X;
                        barBounds.X = bounds.X;
                    }
                    if (barBounds.Right > bounds.Right)
                    {
                        barBounds.Width -= barBounds.Right - bounds.Right;
                    }

                    // A bar is kept only if its clipped height is about a third of its full height
                    // or more. Example: barHeight 19 gives a threshold of 6, so the height must
                    // reach 5.
                    if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!empty)
                        {
                            DrawCaption(canvas, point, barBounds, view.GetPalette(group.IsSelected()).GetColor(groupIndex), origin, scale);
                        }

                        bool toRight;
                        // A bar whose centre is left of the origin points left. A zero-value bar
                        // points away from the scale's mirrored side.
                        if (barBounds.X + barBounds.Width / 2f < origin)
                        {
                            toRight = false;
                        }
                        else if (value != 0d)
                        {
                            toRight = true;
                        }
                        else
                        {
                            toRight = !scale.FitToPage();
                        }

                        object[] entry = new object[4];
                        entry[0] = groupIndex;
                        entry[1] = index;
                        entry[2] = barBounds;
                        entry[3] = toRight;
                        // Pinned points are left out of the result but can still add leader-line
                        // labels.
                        if (!point.GetIsPinned())
                        {
                            result.Add(entry);
                        }

                        // Labels alternate a RectangleF and its direction flag.
                        if (group.ShowLeaderLines())
                        {
                            labels.Add(barBounds);
                            labels.Add(toRight);
                        }
                    }
                }
            }

            // Called for every category, even when the point is null. The drawn list is shared
            // across iterations by ref.
            DrawSeriesLine(canvas, group, ref drawn, labels);
        }

        return result;
    }
}
