/*
 * Computes the rectangles of a stacked horizontal bar series, one per category: categories run
 * down the plot height and values run across its width from the origin x-coordinate. It first
 * picks the category axis, value axis, series count and category list for the series' axis group,
 * then splits the height into slots. For each category it stacks the point on the earlier bar
 * series of that group, registers any error bar, and clips the bar to the plot area. It collects
 * [series number, category index, bounds, right-side flag] for each bar that is still visible and
 * not zero length. Label data for each category goes to DrawGuideLine.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    private static ArrayList LayoutLabels(Canvas context, PageRenderer2 page, DataSeries2 series, Rectangle plotArea, float origin)
    {
        AxisKind axisKind = series.AxisGroup();
        TokenKind5 chartKind = TokenKind5.Bar;
        SegmentCollection segments = page.Sheets();

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        int seriesCount;
        ArrayList categories;
        // The primary group uses the left and top margin scales and the secondary group uses the
        // right and bottom ones, so both axes and the category list always come from the same
        // group.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = page.LeftMargin();
            valueAxis = page.TopMargin();
            seriesCount = segments.CountSeries(AxisKind.Primary, chartKind);
            categories = LayoutSolver.CollectNodes(page.Sheets().PrimaryCategories(), page.IsPrintable());
        }
        else
        {
            categoryAxis = page.RightMargin();
            valueAxis = page.BottomMargin();
            seriesCount = segments.CountSeries(AxisKind.Secondary, chartKind);
            categories = LayoutSolver.CollectNodes(page.Sheets().SecondaryCategories(), page.IsPrintable());
        }

        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        ScaleInfo baseUnit = categoryAxis.BaseUnit();
        int axisMin = (int)categoryAxis.Minimum();
        int axisMax = (int)categoryAxis.Maximum();

        int slotCount;
        // When bars sit between tick marks, or the layout is dirty, one more slot is needed than
        // the span counted between minimum and maximum. Otherwise the span is used as is but never
        // drops below 1, so the slot height division cannot be by zero.
        if (categoryAxis.CrossesBetween() || page.IsLayoutDirty())
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, page.IsPrintable()) + 1;
        }
        else
        {
            slotCount = AxisGridPainter.CountMonthsBetween(baseUnit, axisMax, axisMin, page.IsPrintable());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList guideLines = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint point = series.Points().GetPoint(index);
            // The bar height divides the slot among the series, less the overlapped parts, plus
            // the gap. For example, slot 100, two series, overlap 100% and gap 150% give 100 / (2
            // - 1 + 1.5) = 40, which leaves a 60 gap split above and below.
            float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            int category = int.Parse(categories[index].ToString());
            category = AxisGridPainter.TruncateDate(baseUnit, category, page.IsPrintable());
            // The category is truncated to the base unit first, so a value inside a unit maps to
            // that unit's slot.
            int slot = AxisGridPainter.CountMonthsBetween(baseUnit, category, axisMin, page.IsPrintable());
            float slotOffset = (float)(slotHeight * slot);
            // When bars are centred on ticks, the offset moves back half a slot. For example, slot
            // 2 at slot height 50 gives 100 - 25 = 75.
            if (!categoryAxis.CrossesBetween() && !page.IsLayoutDirty())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }

            float top;
            // A reversed category axis counts from the top of the plot area. Otherwise it counts
            // up from the bottom, so barHeight is subtracted to get the top edge.
            if (categoryAxis.IsReversed())
            {
                top = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                top = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            }

            IList seriesList = segments.GetSeries(axisKind, new TokenKind5[] { chartKind });
            int seriesIndex = segments.IndexOfSeries(series, axisKind, new TokenKind5[] { chartKind });
            // If the series is not among this group's bar series, the whole result is discarded
            // and an empty list is returned.
            if (seriesIndex == -1)
            {
                return new ArrayList();
            }

            int seriesNumber = series.Index();
            // Each earlier series shifts the bar by its height minus the overlap. At 100% overlap
            // the shift is zero, so all series share one row, as stacking needs.
            if (categoryAxis.IsReversed())
            {
                top += seriesIndex * (barHeight - overlapHeight);
            }
            else
            {
                top -= seriesIndex * (barHeight - overlapHeight);
            }

            ArrayList labelInfo = new ArrayList();
            if (point != null)
            {
                double value = point.Value();
                double stackedValue = value;
                // Positive values stack only on earlier positive values, and negative or zero
                // values stack only on earlier non-positive ones. For example, earlier values 3
                // and -2 with a current value of 5 give a stacked end of 8.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint previous = ((DataSeries2)seriesList[i]).Points().GetPoint(index);
                        if (previous != null)
                        {
                            double previousValue = previous.Value();
                            if (previousValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint previous = ((DataSeries2)seriesList[i]).Points().GetPoint(index);
                        if (previous != null)
                        {
                            double previousValue = previous.Value();
                            if (previousValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }

                // barLength is this point's own share of the value range in pixels, and barEnd is
                // the distance from the origin to the far end of the stack. For example, range
                // 0..10, width 200, value 5 and stack 8 give lengths 100 and 160.
                float barLength = (float)Math.Abs(value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                float barEnd = (float)Math.Abs(stackedValue) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                bool zeroLength = barLength == 0f;

                DrawingSurface errorBars = series.ErrorBars();
                PointF anchor = new PointF(origin, top + barHeight / 2f);
                if (errorBars != null)
                {
                    double plus = 0d;
                    double minus = 0d;
                    // Custom error bars read per-category plus and minus items, using 0 where the
                    // lists are too short. A fixed value uses the same amount both ways. A
                    // percentage is taken of |value|, so 10% of 5 gives 0.5.
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            plus = errorBars.Items().Count > index ? errorBars.ConvertToDouble(errorBars.Items()[index]) : 0d;
                            minus = errorBars.MinusItems().Count > index ? errorBars.ConvertToDouble(errorBars.MinusItems()[index]) : 0d;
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

                    float plusLength = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;
                    float minusLength = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * plotArea.Width;

                    // The error bar anchor moves from the origin to the stack's outer end, toward
                    // the side that the value's sign and the axis direction point to. It is
                    // vertically centred on the bar.
                    if (valueAxis.IsReversed())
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

                    errorBars.AddShape(anchor, plusLength, minusLength);
                }

                float left;
                // The bar starts at the stack end minus its own length, on the side given by the
                // sign and the axis direction. With the numbers above, a non-reversed axis gives
                // left = origin + 60.
                if (valueAxis.IsReversed())
                {
                    left = value >= 0d ? origin - barEnd : origin + barEnd - barLength;
                }
                else
                {
                    left = value >= 0d ? origin + barEnd - barLength : origin - barEnd;
                }

                RectangleF bounds = new RectangleF(left, top, barLength, barHeight);
                // Vertical clipping trims whatever extends above the plot top. The bottom is
                // trimmed only when it passes by more than one pixel.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // A bar wholly outside the plot horizontally gets no entry and no label data; one
                // that overlaps is trimmed to the plot's edges.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float)plotArea.X;
                    }
                    if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // Only a bar with about a third of its height still visible is kept. For a bar
                    // 40 high the visible height must reach 12, since 12 + 1 >= 39 / 3.
                    if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!zeroLength)
                        {
                            FitCellBounds(context, point, bounds, origin, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool isRightSide;
                        // The label side follows where the bar's centre falls relative to the
                        // origin. A zero value falls to the right unless the value axis is
                        // reversed.
                        if (bounds.X + bounds.Width / 2f < origin)
                        {
                            isRightSide = false;
                        }
                        else if (value == 0d)
                        {
                            isRightSide = !valueAxis.IsReversed();
                        }
                        else
                        {
                            isRightSide = true;
                        }

                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = bounds;
                        entry[3] = isRightSide;
                        // Zero-length bars are left out of the result but can still supply label
                        // bounds.
                        if (!zeroLength)
                        {
                            result.Add(entry);
                        }

                        if (series.ShowDataLabels())
                        {
                            labelInfo.Add(bounds);
                            labelInfo.Add(isRightSide);
                        }
                    }
                }
            }

            // The guide line call runs for every category, also with an empty label list when the
            // point is null or the bar was dropped. guideLines carries state across the loop by
            // reference.
            DrawGuideLine(context, series, ref guideLines, labelInfo);
        }

        return result;
    }
}
