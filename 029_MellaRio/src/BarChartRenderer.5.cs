/*
 * Lays out one series group as horizontal bars in a percentage-stacked chart, where each bar's
 * length is the series' share of the category's absolute total, scaled by the value axis span. It
 * picks the category and value axes by the group's layout mode, finds the pixel origin of the
 * value axis, and hands off to LayoutSeries when the category axis scale is vertical. For each
 * category it stacks the bar after earlier matching series of the same sign, registers an
 * error-bar point, clips the bar to the plot area, draws its caption and calls DrawSeriesLine. It
 * returns an ArrayList of label slots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

internal partial struct BarChartRenderer
{
    internal static System.Collections.ArrayList LayoutBars(Canvas canvas, ChartView view, ChartSeriesGroup group, System.Drawing.Rectangle plotArea, int categoryCount)
    {
        AxisKind kind = group.GetLayoutMode();
        PatternKind2 pattern = PatternKind2.Bar;
        ElementList elements = view.GetDataSeries();
        ChartLayout categoryAxis;
        ChartLayout valueAxis;
        int barCount;
        // The primary mode uses the X axis with the title box as value axis, and the other mode
        // uses the Y axis with the legend; barCount only counts series of the same mode and Bar
        // pattern, so other series take no space in a band.
        if (kind == AxisKind.Primary)
        {
            categoryAxis = view.GetXAxis();
            valueAxis = view.GetTitleBox();
            barCount = elements.CountByKindAndTag(AxisKind.Primary, pattern);
        }
        else
        {
            categoryAxis = view.GetYAxis();
            valueAxis = view.GetLegend();
            barCount = elements.CountByKindAndTag(AxisKind.Secondary, pattern);
        }

        float origin = 0f;
        // The origin is the pixel where the value axis reads zero, measured from the left or the
        // right edge depending on FitToPage. For example, LeftMargin 20, BottomMargin -80 and
        // Width 400 give 20 / 100 * 400 = 80 px from that edge.
        if (valueAxis.FitToPage())
        {
            origin = plotArea.X + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
        }
        else
        {
            origin = plotArea.Right - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
        }

        if (categoryAxis.PrimaryScale() == Orientation2.Vertical)
        {
            return LayoutSeries(canvas, view, group, plotArea, origin);
        }

        float overlap = group.Overlap() / 100f;
        float gapWidth = group.GapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int slots = 0;
        // When bars sit on tick marks rather than between them and the view is not printing, there
        // is one band fewer, with at least one to avoid dividing by zero, and each bar is shifted
        // up half a band below.
        if (categoryAxis.IsBetweenCategories() || view.IsPrinting())
        {
            slots = categoryCount;
        }
        else
        {
            slots = categoryCount - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double bandHeight = (double)plotArea.Height / (double)slots;
        float offset = 0f;
        // seriesIndex is this group's position among the matching series; the stacking loops below
        // only add series with a lower index, so earlier series sit nearer the origin.
        System.Collections.IList matches = elements.CollectMatches(kind, new PatternKind2[] { pattern });
        int seriesIndex = elements.IndexOfMatch(group, kind, new PatternKind2[] { pattern });
        if (seriesIndex == -1)
        {
            return result;
        }

        int groupIndex = group.GetIndex();
        System.Collections.ArrayList labelRows = new System.Collections.ArrayList();
        SampleCollection samples = group.lcu();
        for (int category = 0; category < samples.Count; category++)
        {
            ShapeElement point = samples.ncx(category);
            // Bars in a band share its height, with overlap and gap given in percent of a bar. For
            // example, a band of 50, two bars, overlap 0 and gap 150 give 50 / (2 + 1.5) ≈ 14.29,
            // a gap of ≈ 21.43 split half above and half below, and the second bar offset by
            // 14.29.
            float barHeight = (float)bandHeight / (barCount - overlap * (barCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)bandHeight * category + gapHeight / 2f + offset;
            if (!categoryAxis.IsBetweenCategories() && !view.IsPrinting())
            {
                top -= (float)(bandHeight / 2d);
            }

            // Without FitToPage, categories run from the bottom of the plot area upward, so the
            // top edge is mirrored and the bar height subtracted.
            if (categoryAxis.FitToPage())
            {
                top = plotArea.Y + top;
            }
            else
            {
                top = plotArea.Y + plotArea.Height - top - barHeight;
            }

            System.Collections.ArrayList leaderRects = new System.Collections.ArrayList();
            if (point != null)
            {
                double value = point.GetWidthValue();
                double stackEnd = value;
                double total = 0d;
                // stackEnd is the far end of this bar: its own value plus earlier series of the
                // same sign. Positive values stack only on positives and others only on
                // non-positives, so both directions grow away from the origin independently.
                if (value >= 0d)
                {
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        ShapeElement other = ((ChartSeriesGroup)matches[previous]).lcu().ncx(category);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue > 0d)
                            {
                                stackEnd += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        ShapeElement other = ((ChartSeriesGroup)matches[previous]).lcu().ncx(category);
                        if (other != null)
                        {
                            double otherValue = other.GetWidthValue();
                            if (otherValue <= 0d)
                            {
                                stackEnd += otherValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values in this category over all matching
                // series, so each bar is a percentage of the whole category.
                for (int column = 0; column < matches.Count; column++)
                {
                    ShapeElement cell = ((ChartSeriesGroup)matches[column]).lcu().ncx(category);
                    if (cell != null)
                    {
                        double cellValue = cell.GetWidthValue();
                        total += System.Math.Abs(cellValue);
                    }
                }

                float barWidth = 0f;
                float barEnd = 0f;
                if (total != 0d)
                {
                    // Value 30 with total 120 is 25 percent; with an axis span of 100 and width
                    // 400 the bar is 25 / 100 * 400 = 100 px. With a zero total both widths stay 0
                    // and the bar counts as empty.
                    barWidth = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    barEnd = (float)System.Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                }

                bool isEmpty = barWidth == 0f;
                ChartSeries3 errorBars = group.GetFillSeries();
                System.Drawing.PointF anchor = new System.Drawing.PointF(origin, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // Custom takes the plus amount from Items() and the minus amount from Values()
                    // at this category, using 0 when a list is shorter. Fixed uses Weight() for
                    // both, and Percentage takes Weight() percent of the bar's absolute value.
                    switch (errorBars.Bounds())
                    {
                    case StepKind2.Custom:
                    {
                        double plusValue;
                        if (errorBars.Items().Count > category)
                        {
                            plusValue = errorBars.ToDouble(errorBars.Items()[category]);
                        }
                        else
                        {
                            plusValue = 0d;
                        }

                        plus = plusValue;
                        double minusValue;
                        if (errorBars.Values().Count > category)
                        {
                            minusValue = errorBars.ToDouble(errorBars.Values()[category]);
                        }
                        else
                        {
                            minusValue = 0d;
                        }

                        minus = minusValue;
                    }
                    break;
                    case StepKind2.Fixed:
                    {
                        plus = errorBars.Weight();
                        minus = plus;
                    }
                    break;
                    case StepKind2.Percentage:
                    {
                        plus = errorBars.Weight() * System.Math.Abs(value) / 100d;
                        minus = plus;
                    }
                    break;
                    }

                    // Error amounts are in data units, so they are turned into percent of the
                    // category total first, then into pixels with the same scale used for the
                    // bars.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    minusLength = (float)minus / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * plotArea.Width;
                    // The anchor moves from the origin to the bar's outer end, in the direction
                    // the axis and the sign of the value point to, so error bars start at the tip
                    // of the stack.
                    if (valueAxis.FitToPage())
                    {
                        if (value < 0d)
                        {
                            anchor.X += barEnd;
                        }
                        else
                        {
                            anchor.X -= barEnd;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= barEnd;
                        }
                        else
                        {
                            anchor.X += barEnd;
                        }
                    }

                    errorBars.AddPoint(anchor, plusLength, minusLength);
                }

                float barLeft;
                // The bar's left edge depends on which side of the origin it grows toward. barEnd
                // reaches the outer end, and barWidth is taken back from it when the outer end is
                // on the right.
                if (valueAxis.FitToPage())
                {
                    if (value >= 0d)
                    {
                        barLeft = origin - barEnd;
                    }
                    else
                    {
                        barLeft = origin + barEnd - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barLeft = origin + barEnd - barWidth;
                    }
                    else
                    {
                        barLeft = origin - barEnd;
                    }
                }

                System.Drawing.RectangleF bar = new System.Drawing.RectangleF(barLeft, top, barWidth, barHeight);
                // Horizontal clipping is always applied. A bar outside the plot area vertically is
                // skipped completely, and one that only crosses an edge is trimmed on that side.
                if (bar.X < plotArea.X)
                {
                    bar.Width -= plotArea.X - bar.X;
                    bar.X = plotArea.X;
                }

                if (bar.Right > plotArea.Right + 1)
                {
                    bar.Width -= bar.Right - plotArea.Right;
                }

                if ((bar.Bottom >= plotArea.Y) && (bar.Y <= plotArea.Bottom))
                {
                    if (bar.Y < plotArea.Y)
                    {
                        bar.Height -= plotArea.Y - bar.Y;
                        bar.Y = plotArea.Y;
                    }
                    else if (bar.Bottom > plotArea.Bottom)
                    {
                        bar.Height -= bar.Bottom - plotArea.Bottom;
                    }

                    // A bar trimmed to less than about a third of its full height gets no caption,
                    // slot or leader rectangle.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            DrawCaption(canvas, point, bar, view.GetPalette(group.IsSelected()).GetColor(groupIndex), origin, valueAxis);
                        }

                        object[] slot = new object[4];
                        bool labelOnRight;
                        // A label goes to the left when the bar's centre lies left of the origin.
                        // A zero-valued bar follows the axis direction instead, which puts it left
                        // when FitToPage is set.
                        if (bar.X + bar.Width / 2f < origin)
                        {
                            labelOnRight = false;
                        }
                        else if (value != 0d)
                        {
                            labelOnRight = true;
                        }
                        else if (valueAxis.FitToPage())
                        {
                            labelOnRight = false;
                        }
                        else
                        {
                            labelOnRight = true;
                        }

                        // Each slot holds the group index, category index, clipped rectangle and
                        // label side in that order. Pinned points are left out of the result but
                        // can still get leader rectangles.
                        slot[0] = groupIndex;
                        slot[1] = category;
                        slot[2] = bar;
                        slot[3] = labelOnRight;
                        if (!point.GetIsPinned())
                        {
                            result.Add(slot);
                        }

                        if (group.ShowLeaderLines())
                        {
                            leaderRects.Add(bar);
                            leaderRects.Add(labelOnRight);
                        }
                    }
                }
            }

            // This is called for every category, including those with no point, in which case
            // leaderRects is empty. labelRows is shared across iterations by reference.
            DrawSeriesLine(canvas, group, ref labelRows, leaderRects);
        }

        return result;
    }
}
