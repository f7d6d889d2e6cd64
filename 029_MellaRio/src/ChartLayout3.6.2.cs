/*
 * Lays out the bars of one column series, stacking each value on the same-sign values of earlier
 * series of the same kind on the same axis. It picks the axis pair for the series, finds the zero
 * line and the width of one category slot, then places each category's bar using slot offset, gap,
 * overlap and series position. Each bar is clipped to the plot bounds, and its error bar and label
 * are placed from the same figures. Each category's visible bars go to BuildSegmentPoints, and the
 * method returns one five-element row per drawn, non-empty point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    private static ArrayList BuildRows(Canvas context, DataSeries2 series, Rectangle bounds)
    {
        PageRenderer2 page = series.Renderer();
        AxisKind axisKind = series.GetAxisKind();
        TokenKind5 kind = TokenKind5.Column;
        SegmentCollection sheets = page.Sheets();
        // Overlap and gap width arrive as percentages; dividing by 100 turns 50 into 0.5 bar
        // widths for the width formula below.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        int seriesCount;
        ArrayList categories;
        // Primary series take their category axis from LeftMargin and their value axis from
        // TopMargin; other series use RightMargin and BottomMargin. The series count and category
        // list follow the same choice.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = page.LeftMargin();
            valueAxis = page.TopMargin();
            seriesCount = sheets.CountSeries(AxisKind.Primary, kind);
            categories = LayoutSolver.CollectNodes(page.Sheets().PrimaryCategories(), page.IsPrintable());
        }
        else
        {
            categoryAxis = page.RightMargin();
            valueAxis = page.BottomMargin();
            seriesCount = sheets.CountSeries(AxisKind.Secondary, kind);
            categories = LayoutSolver.CollectNodes(page.Sheets().SecondaryCategories(), page.IsPrintable());
        }

        float zeroLine;
        // The zero line lies Maximum/(Maximum-Minimum) of the height from the top, or from the
        // bottom when reversed: with minimum -20, maximum 80, Y 10 and height 100, zero sits at 10
        // + 0.8*100 = 90.
        if (valueAxis.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }

        ArrayList rows = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        int minimum = (int)categoryAxis.Minimum();
        int maximum = (int)categoryAxis.Maximum();

        int slotCount;
        // Between-tick layout, or a dirty layout, adds one slot to the count, so a span of 4 units
        // gives 5 slots. On-tick layout keeps 4 slots, with a floor of 1, and later shifts bars
        // back half a slot so they centre on ticks.
        if (categoryAxis.IsBetweenTicks() || page.IsLayoutDirty())
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maximum, minimum, page.IsPrintable()) + 1;
        }
        else
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, maximum, minimum, page.IsPrintable());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList segmentPoints = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.Points().GetItem(index);
            // The slot holds seriesCount bars, less the shared overlaps, plus one gap: a slot of
            // 100 with 3 series, overlap 0.5 and gap 1.5 gives 100/(3 - 1 + 1.5) ≈ 28.57.
            float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // The category node's text must parse as an integer; it is truncated to the base unit
            // and measured in units from the axis minimum to find its slot.
            int category = int.Parse(categories[index].ToString());
            category = AxisGridPainter.TruncateDate(baseUnit, category, page.IsPrintable());
            int offsetUnits = AxisGridPainter.CountMonthsBetween(baseUnit, category, minimum, page.IsPrintable());
            float offset = (float)(slotWidth * offsetUnits);
            if (!categoryAxis.IsBetweenTicks() && !page.IsLayoutDirty())
            {
                offset -= (float)(slotWidth / 2d);
            }

            float left;
            // The bar starts half a gap plus one pixel inside its slot. On a reversed axis it is
            // mirrored from the right edge, and barWidth is subtracted so the position is still
            // the left edge.
            if (!categoryAxis.IsReversed())
            {
                left = bounds.X + offset + gapSize / 2f + 1f;
            }
            else
            {
                left = bounds.X + bounds.Width - offset - gapSize / 2f - barWidth - 1f;
            }

            IList stacked = sheets.GetSeries(axisKind, new TokenKind5[] { kind });
            int seriesIndex = sheets.IndexOf(series, axisKind, new TokenKind5[] { kind });
            // A series missing from its axis list ends the layout early and returns the rows built
            // so far, skipping BuildSegmentPoints for this and later categories.
            if (seriesIndex == -1)
            {
                return rows;
            }

            int seriesNumber = series.Index();
            if (!categoryAxis.IsReversed())
            {
                // Each earlier series of the same kind pushes this bar one bar width along, less
                // the overlap.
                left += seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                left -= seriesIndex * (barWidth - overlapWidth);
            }

            ArrayList bars = new ArrayList();
            if (point != null)
            {
                double value = point.Value();
                double total = value;
                // Zero or positive values stack only on earlier positive values, and negatives
                // only on earlier non-positive ones. With earlier values 5 and -3, a value of 4
                // gets a total of 9.
                if (value >= 0d)
                {
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DataPoint other = ((DataSeries2)stacked[previous]).Points().GetItem(index);
                        if (other != null)
                        {
                            double otherValue = other.Value();
                            if (otherValue > 0d)
                            {
                                total += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int previous = 0; previous < seriesIndex; previous++)
                    {
                        DataPoint other = ((DataSeries2)stacked[previous]).Points().GetItem(index);
                        if (other != null)
                        {
                            double otherValue = other.Value();
                            if (otherValue <= 0d)
                            {
                                total += otherValue;
                            }
                        }
                    }
                }

                // height is this bar's own size in pixels; top is the pixel distance from the zero
                // line to the far end of the stack.
                float height = (float)Math.Abs(value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                float top = (float)Math.Abs(total) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                bool isFlat = height == 0f;

                DrawingSurface errorBars = series.ErrorBars();
                if (errorBars != null && errorBars.Mode() != LabelPosition3.None)
                {
                    // The error bar starts at the bar's centre on the zero line and moves by top
                    // to the end of the stack, in the direction the axis and sign dictate.
                    PointF anchor = new PointF(left + barWidth / 2f, zeroLine);
                    double plus = 0d;
                    double minus = 0d;
                    // Custom reads the per-point plus and minus lists and uses 0 where a list is
                    // too short. Fixed uses Scale for both, and Percentage takes Scale percent of
                    // |value|. Any other tool leaves both at 0.
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.SecondaryItems().Count > index ? errorBars.ConvertToDouble(errorBars.SecondaryItems()[index]) : 0d;
                            break;
                        case LabelPosition.FixedValue:
                            plus = errorBars.Scale();
                            minus = plus;
                            break;
                        case LabelPosition.Percentage:
                            plus = errorBars.Scale() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    float plusHeight = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    float minusHeight = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                    if (valueAxis.IsReversed())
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

                    errorBars.AddShape(anchor, plusHeight, minusHeight);
                }

                // This turns the distance top into a y coordinate for the bar's upper edge. On a
                // normal axis a positive stack ending 30 above a zero line at 90 gives 60. A
                // negative one starts at its stack's end minus its own height.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        top = zeroLine - top;
                    }
                    else
                    {
                        top = zeroLine + top - height;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        top = zeroLine + top - height;
                    }
                    else
                    {
                        top = zeroLine - top;
                    }
                }

                // Together with the +1 below, bordered bars keep their computed height and
                // unbordered bars gain one pixel.
                if (point.Format().HasBorder())
                {
                    height--;
                }

                RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
                // The unclipped rectangle is kept for the row, while the clipped one is drawn.
                RectangleF original = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
                if (bar.Y < bounds.Y)
                {
                    bar.Height -= bounds.Y - bar.Y;
                    bar.Y = (float)bounds.Y;
                }

                // The bottom edge may overrun the bounds by one pixel before it is trimmed.
                if (bar.Bottom > bounds.Bottom + 1)
                {
                    bar.Height -= bar.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside the bounds horizontally produce neither a row nor a
                // drawn bar.
                if (bar.Right >= bounds.X && bar.Left <= bounds.Right)
                {
                    if (bar.X < bounds.X)
                    {
                        bar.Width -= bounds.X - bar.X;
                        bar.X = (float)bounds.X;
                    }
                    else if (bar.Right > bounds.Right)
                    {
                        bar.Width -= bar.Right - bounds.Right;
                    }

                    // A bar clipped to under about a third of its width is dropped.
                    if (bar.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isFlat)
                        {
                            // Zero-height bars get no label fitting.
                            FitLabelToBounds(context, point, bar, zeroLine, valueAxis, bounds);
                        }

                        object[] row = new object[5];
                        bool isAbove;
                        // A bar is above the zero line when its centre is. A zero value has no
                        // direction, so it counts as above unless the value axis is reversed.
                        if (bar.Y + bar.Height / 2f < zeroLine)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = !valueAxis.IsReversed();
                        }

                        // The row holds the series number, the category index, the unclipped
                        // rectangle, the category axis and the above flag.
                        row[0] = seriesNumber;
                        row[1] = index;
                        row[2] = original;
                        row[3] = categoryAxis;
                        row[4] = isAbove;
                        // Empty points are still drawn when the series is visible, but they add no
                        // row.
                        if (!point.IsEmpty())
                        {
                            rows.Add(row);
                        }

                        if (series.IsVisible())
                        {
                            bars.Add(bar);
                            bars.Add(isAbove);
                        }
                    }
                }
            }

            // This runs for every category, even with no bars, and adds to the shared
            // segmentPoints list passed by reference.
            BuildSegmentPoints(context, series, ref segmentPoints, bars);
        }

        return rows;
    }
}
