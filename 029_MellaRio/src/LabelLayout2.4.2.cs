/*
 * Lays out the bars of one horizontally drawn series for labelling, with each value stacked after
 * earlier series and scaled to its share of the summed absolute values at its category. BuildRows
 * picks the category and value axes from the series' axis group and finds the pixel position of
 * zero on the value axis. It then walks the points, sizing each bar's slot, stacking the bar after
 * earlier series, clipping it to the bounds and recording it. Along the way it draws the series'
 * error bars and passes each point's rectangles to DrawConnector, which reuses one connector list
 * across all points. A vertical category axis is handed to CollectLabelRects instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Returns object[4] entries of series number, point index, clipped RectangleF and
    /// positive-side flag. Zero-width bars, points whose absolute total is zero and bars that are
    /// mostly clipped away are left out.
    /// </summary>
    internal static ArrayList BuildRows(Canvas context, SheetPreview preview, DataPoint series, Rectangle bounds, int categoryCount)
    {
        AxisKind axisGroup = series.GetAxisGroup();
        TokenKind kind = TokenKind.Bar;
        RowCollection rows = preview.GetRowCollection();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        // A non-primary group takes its category axis from the column header bar and its value
        // axis from the vertical scroll, and counts secondary bar series only.
        if (axisGroup != AxisKind.Primary)
        {
            categoryAxis = preview.GetColumnHeaderBar();
            valueAxis = preview.GetVerticalScroll();
            seriesCount = rows.CountSeries(AxisKind.Secondary, kind);
        }
        else
        {
            categoryAxis = preview.GetRowHeaderBar();
            valueAxis = preview.GetHorizontalScroll();
            seriesCount = rows.CountSeries(AxisKind.Primary, kind);
        }

        // zeroX is the pixel where value 0 falls. For example, with min -50, max 100, Width 300
        // and Right 400, it is 400 - 100/150*300 = 200. A reversed axis measures the same 200 from
        // X instead.
        float zeroX;
        if (!valueAxis.IsReversed())
        {
            zeroX = bounds.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
        }
        else
        {
            zeroX = bounds.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
        }

        if (categoryAxis.GetOrientation() == Orientation.Vertical)
        {
            return CollectLabelRects(context, preview, series, bounds, zeroX);
        }

        float gapRatio = series.GetGapWidth() / 100f;
        float overlapRatio = series.GetOverlap() / 100f;
        ArrayList result = new ArrayList();
        int slotCount;
        // When categories sit on the ticks, the first and last bars are half slots, so the height
        // is split into categoryCount - 1 slots. A single category would give 0, so it is raised
        // to 1.
        if (categoryAxis.IsBetweenCategories() || preview.IsReady())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        IList seriesList = rows.GetSeries(axisGroup, new TokenKind[] { kind });
        int seriesIndex = rows.GetSeriesIndex(series, axisGroup, new TokenKind[] { kind });
        // A series that is not among the group's bar series gets no rectangles.
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int seriesNumber = series.GetIndex();
        PointList points = series.GetPoints();
        // connectors is passed by ref to every DrawConnector call, so it carries state from one
        // point to the next.
        ArrayList connectors = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DrawingElement point = points.GetItem(pointIndex);
            // For example, slotHeight 60, three series, a 50% gap and no overlap give 60 / (3 -
            // 0.5*2 + 0) = 30. Each later series then moves down by 30 - 15 = 15.
            float barHeight = (float)slotHeight / (seriesCount - gapRatio * (seriesCount - 1) + overlapRatio);
            float gapHeight = barHeight * gapRatio;
            float overlapHeight = barHeight * overlapRatio;
            float offset = seriesIndex * (barHeight - gapHeight);
            float barTop = (float)slotHeight * pointIndex + overlapHeight / 2f + offset;
            // Slots are centred on the ticks here, so the bar moves back by half a slot.
            if (!categoryAxis.IsBetweenCategories() && !preview.IsReady())
            {
                barTop -= (float)(slotHeight / 2d);
            }
            // Unless the category axis is reversed, positions are flipped from the bottom so that
            // point 0 sits lowest.
            if (categoryAxis.IsReversed())
            {
                barTop = bounds.Y + barTop;
            }
            else
            {
                barTop = bounds.Y + bounds.Height - barTop - barHeight;
            }

            ArrayList lines = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackedTotal = value;
                double absoluteTotal = 0d;
                // Only earlier series whose values have the same sign as this one add to the
                // stack, so positive and negative stacks grow apart from zero.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DrawingElement other = ((DataPoint)seriesList[i]).GetPoints().GetItem(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                stackedTotal += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DrawingElement other = ((DataPoint)seriesList[i]).GetPoints().GetItem(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                stackedTotal += otherValue;
                            }
                        }
                    }
                }

                // The total includes this series, so the stack ends at 100 when every value has
                // one sign.
                for (int i = 0; i < seriesList.Count; i++)
                {
                    DrawingElement other = ((DataPoint)seriesList[i]).GetPoints().GetItem(pointIndex);
                    if (other != null)
                    {
                        absoluteTotal += Math.Abs(other.GetValue());
                    }
                }

                // continue also skips DrawConnector for this point.
                if (absoluteTotal == 0d)
                {
                    continue;
                }

                // For example, values 30 then 10, a 0..100 axis and Width 200 give barWidth
                // 10*100/40/100*200 = 50 and stackLength 200. The bar ends at the far end of the
                // stack.
                float barWidth = (float)Math.Abs(value) * 100f / (float)absoluteTotal / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                float stackLength = (float)Math.Abs(stackedTotal) * 100f / (float)absoluteTotal / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                bool isEmpty = barWidth == 0f;

                BarSeries errorBars = series.GetErrorBars();
                PointF anchor = new PointF(zeroX, barTop + barHeight / 2f);
                if (errorBars != null)
                {
                    double plus = 0d;
                    double minus = 0d;
                    // Custom reads per-point values, with 0 when a list is too short. Percentage
                    // takes its share of |value|. Any other kind leaves both lengths at 0.
                    switch (errorBars.GetKind())
                    {
                        case SeriesKind.Custom:
                            plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.GetNumber(errorBars.GetPlusValues()[pointIndex]) : 0d;
                            minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.GetNumber(errorBars.GetMinusValues()[pointIndex]) : 0d;
                            break;

                        case SeriesKind.Fixed:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;

                        case SeriesKind.Percentage:
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts go through the same percentage scaling as the bars so that
                    // their pixel lengths match.
                    minus = minus * 100d / absoluteTotal;
                    plus = plus * 100d / absoluteTotal;
                    float plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    float minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;

                    // The anchor moves from zeroX to the outer end of the stack, toward the side
                    // that the sign and the axis direction give.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.X += stackLength;
                        }
                        else
                        {
                            anchor.X -= stackLength;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= stackLength;
                        }
                        else
                        {
                            anchor.X += stackLength;
                        }
                    }

                    errorBars.Draw(anchor, plusLength, minusLength);
                }

                // The bar always ends stackLength from zeroX and extends barWidth back toward
                // zero.
                float barLeft;
                if (valueAxis.IsReversed())
                {
                    barLeft = value >= 0d ? zeroX - stackLength : zeroX + stackLength - barWidth;
                }
                else
                {
                    barLeft = value >= 0d ? zeroX + stackLength - barWidth : zeroX - stackLength;
                }

                RectangleF rect = new RectangleF(barLeft, barTop, barWidth, barHeight);
                // The left edge is clipped to the bounds.
                if (rect.X < bounds.X)
                {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = bounds.X;
                }
                // The right edge has a one-pixel tolerance before it is clipped exactly to
                // bounds.Right.
                if (rect.Right > bounds.Right + 1)
                {
                    rect.Width -= rect.Right - bounds.Right;
                }

                // Only bars that overlap the bounds vertically are kept. Only the top or the
                // bottom is trimmed, not both.
                if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                {
                    if (rect.Y < bounds.Y)
                    {
                        rect.Height -= bounds.Y - rect.Y;
                        rect.Y = bounds.Y;
                    }
                    else if (rect.Bottom > bounds.Bottom)
                    {
                        rect.Height -= rect.Bottom - bounds.Bottom;
                    }

                    // At least about a third of the bar height must stay visible. For barHeight 30
                    // the clipped height must be at least 29/3 - 1 ≈ 8.67.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ApplyBorderInset(context, point, rect, zeroX, valueAxis);
                        }

                        // A bar whose centre is left of zeroX is false. A zero value elsewhere is
                        // true unless the value axis is reversed.
                        bool isPositiveSide;
                        if (rect.X + rect.Width / 2f < zeroX)
                        {
                            isPositiveSide = false;
                        }
                        else if (value != 0d)
                        {
                            isPositiveSide = true;
                        }
                        else
                        {
                            isPositiveSide = !valueAxis.IsReversed();
                        }

                        object[] entry = new object[4];
                        entry[0] = seriesNumber;
                        entry[1] = pointIndex;
                        entry[2] = rect;
                        entry[3] = isPositiveSide;
                        // A zero-width bar is not returned but can still feed the series lines.
                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        // lines holds pairs of rectangle and flag.
                        if (series.HasSeriesLines())
                        {
                            lines.Add(rect);
                            lines.Add(isPositiveSide);
                        }
                    }
                }
            }

            // This is called for null points too, with an empty lines list.
            DrawConnector(context, series, ref connectors, lines);
        }

        return result;
    }
}
