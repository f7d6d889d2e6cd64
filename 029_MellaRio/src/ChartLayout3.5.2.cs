internal partial struct ChartLayout3
{
    /// <summary>
    /// Lays out the bars of one column-type series and returns an ArrayList of object[5] entries,
    /// one per kept non-blank point; along the way it records error-bar shapes on the series
    /// surface and hands each point's clipped rectangle to BuildSegmentPoints.
    /// </summary>
    internal static System.Collections.ArrayList ComputeLayout(Canvas context, DataSeries2 series, System.Drawing.Rectangle area, int categoryCount)
    {
        PageRenderer2 renderer = series.Renderer();
        TokenKind5 chartType = TokenKind5.Column;
        SegmentCollection seriesCollection = renderer.Sheets();
        AxisKind axis = series.Axis();

        AxisScale3 categoryAxis;
        AxisScale3 valueAxis;
        int seriesCount;
        // Any axis value other than Primary takes the right/bottom scales and counts Secondary
        // series; seriesCount is the number of same-axis column series that share each category
        // slot.
        if (axis != AxisKind.Primary)
        {
            categoryAxis = renderer.RightMargin();
            valueAxis = renderer.BottomMargin();
            seriesCount = seriesCollection.CountSeries(AxisKind.Secondary, chartType);
        }
        else
        {
            categoryAxis = renderer.LeftMargin();
            valueAxis = renderer.TopMargin();
            seriesCount = seriesCollection.CountSeries(AxisKind.Primary, chartType);
        }

        // A horizontal category axis means bars run sideways, so BuildRows produces the whole
        // result instead.
        if (categoryAxis.Orientation() == Orientation2.Horizontal)
        {
            return BuildRows(context, series, area);
        }

        float baseLine;
        // baseLine is the pixel y of value zero, measured from the top edge, or from the bottom
        // when the value axis is reversed; e.g. min -50, max 100, Y 0, height 300 gives
        // 100/150*300 = 200.
        if (valueAxis.IsReversed())
        {
            baseLine = area.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
        }
        else
        {
            baseLine = area.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
        }

        // Both settings arrive as percentages and become fractions of one bar width.
        float overlap = series.Overlap() / 100f;
        float gapWidth = series.GapWidth() / 100f;
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        int slotCount;
        int categories = categoryCount;
        // A custom category maximum replaces the passed-in count.
        if (categoryAxis.HasCustomMaximum)
        {
            categories = (int)categoryAxis.Maximum();
        }
        // Between-category placement (or a dirty layout) gives one slot per category; otherwise
        // points sit on tick marks, so 5 categories span 4 slots, with a floor of 1 so one
        // category still divides the width.
        if (categoryAxis.IsBetweenCategories() || renderer.IsLayoutDirty())
        {
            slotCount = categories;
        }
        else
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // E.g. width 400 over 4 slots gives 100 pixels per slot.
        double slotWidth = (double)area.Width / (double)slotCount;
        float offset = 0f;
        System.Collections.IList seriesList = seriesCollection.GetSeries(axis, new TokenKind5[] { chartType });
        int seriesIndex = seriesCollection.IndexOfSeries(series, axis, new TokenKind5[] { chartType });
        // A series not found among same-axis column series gets an empty result.
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesNumber = series.Index();
        PointCollection points = series.Points();
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint point = points.GetPoint(pointIndex);
            // Slot = n bars minus the overlapped parts plus one gap; e.g. slot 100, n 2, overlap
            // 0, gap 1.5 gives 100/3.5 ≈ 28.57, half the 42.86 gap on each side, and series 1
            // offset by 28.57.
            float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            offset = seriesIndex * (barWidth - overlapWidth);
            float barX = (float)slotWidth * pointIndex + gapSpace / 2f + offset;
            // On-tick placement shifts the bar left half a slot so point 0 centers on the area's
            // left edge.
            if (!categoryAxis.IsBetweenCategories() && !renderer.IsLayoutDirty())
            {
                barX -= (float)(slotWidth / 2d);
            }
            if (categoryAxis.IsReversed())
            {
                // A reversed category axis mirrors the bar inside the area; subtracting barWidth
                // keeps its left edge on the left.
                barX = area.X + area.Width - barX - barWidth;
            }
            else
            {
                barX = area.X + barX;
            }

            System.Collections.ArrayList pointSegments = new System.Collections.ArrayList();
            // A null point still reaches BuildSegmentPoints below, with an empty segment list.
            if (point != null)
            {
                double value = point.Value();
                double stackTotal = value;
                // Stacking: a value of zero or more adds earlier series' positive values at this
                // index, a negative one adds their non-positive values; e.g. earlier 30 and -10
                // with current 20 gives 50.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint previous = ((DataSeries2)seriesList[other]).Points().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.Value();
                            if (previousValue > 0d)
                            {
                                stackTotal += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        DataPoint previous = ((DataSeries2)seriesList[other]).Points().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.Value();
                            if (previousValue <= 0d)
                            {
                                stackTotal += previousValue;
                            }
                        }
                    }
                }

                // barHeight is this point's own extent; top is the stacked far end's distance from
                // baseLine, both in pixels.
                float barHeight = (float)System.Math.Abs(value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
                float top = (float)System.Math.Abs(stackTotal) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
                bool isZeroHeight = false;
                // A zero-height bar still gets a 1-pixel rectangle below, but label fitting is
                // skipped for it.
                if (barHeight == 0f)
                {
                    isZeroHeight = true;
                }

                DrawingSurface errorBars = series.Surface();
                if (errorBars != null && errorBars.Mode() != LabelPosition3.None)
                {
                    // Error bars start at the bar's horizontal center on the baseline and are
                    // moved to the stacked far end below.
                    System.Drawing.PointF anchor = new System.Drawing.PointF(barX + barWidth / 2f, baseLine);
                    double plusValue = 0d;
                    double minusValue = 0d;
                    switch (errorBars.Tool())
                    {
                        case LabelPosition.Custom:
                            // Custom values come per point; a point past the end of either list
                            // gets 0 on that side.
                            if (errorBars.Items().Count > pointIndex)
                            {
                                plusValue = errorBars.ConvertToDouble(errorBars.Items()[pointIndex]);
                            }
                            else
                            {
                                plusValue = 0d;
                            }
                            if (errorBars.MinusItems().Count > pointIndex)
                            {
                                minusValue = errorBars.ConvertToDouble(errorBars.MinusItems()[pointIndex]);
                            }
                            else
                            {
                                minusValue = 0d;
                            }
                            break;
                        case LabelPosition.Fixed:
                            plusValue = errorBars.Scale();
                            minusValue = plusValue;
                            break;
                        case LabelPosition.Percentage:
                            // Percentage mode takes Scale percent of the point's absolute value,
                            // the same both ways; a tool value not listed leaves both lengths 0.
                            plusValue = errorBars.Scale() * System.Math.Abs(value) / 100d;
                            minusValue = plusValue;
                            break;
                    }

                    float plusLength = (float)plusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
                    float minusLength = (float)minusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Height;
                    // On an unreversed axis positive bars grow upward, so the anchor moves up
                    // (smaller y); reversal flips each direction.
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
                    errorBars.AddShape(anchor, plusLength, minusLength);
                }

                // This turns top from a distance into the rectangle's upper y; e.g. base 200,
                // earlier -10 (20 px), value -20 (40 px): top 60 px, so y = 200+60-40 = 220,
                // spanning 220 to 260.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        top = baseLine - top;
                    }
                    else
                    {
                        top = baseLine + top - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        top = baseLine + top - barHeight;
                    }
                    else
                    {
                        top = baseLine - top;
                    }
                }

                if (point.Format().HasBorder())
                {
                    // With the +1 below, a bordered bar ends up exactly barHeight tall and an
                    // unbordered one barHeight+1.
                    barHeight--;
                }

                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(barX, top, barWidth, barHeight + 1f);
                // The unclipped rectangle goes into the result; the clipped one is used for labels
                // and segments.
                System.Drawing.RectangleF original = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                if (bounds.Y < area.Y)
                {
                    bounds.Height -= area.Y - bounds.Y;
                    bounds.Y = area.Y;
                }
                // The bottom may overshoot by one pixel before it is trimmed back to area.Bottom.
                if (bounds.Bottom > area.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - area.Bottom;
                }

                // Bars entirely outside the area horizontally are dropped; only one side is
                // clipped because of the else-if.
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

                    // Bars clipped to under about a third of their width are dropped; for barWidth
                    // 28.57 the clipped width must reach about 8.19.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isZeroHeight)
                        {
                            FitLabelToBounds(context, point, bounds, baseLine, valueAxis, area);
                        }

                        object[] info = new object[5];
                        bool isAbove;
                        // A bar whose middle lies above the baseline counts as above; a zero value
                        // falls back on the axis direction.
                        if (bounds.Y + bounds.Height / 2f < baseLine)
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

                        // Entry layout: series number, point index, unclipped rectangle, category
                        // axis, above flag.
                        info[0] = seriesNumber;
                        info[1] = pointIndex;
                        info[2] = original;
                        info[3] = categoryAxis;
                        info[4] = isAbove;
                        // Blank points stay out of the result, yet a visible series still gets
                        // their segment.
                        if (!point.IsBlank())
                        {
                            result.Add(info);
                        }
                        if (series.IsVisible())
                        {
                            pointSegments.Add(bounds);
                            pointSegments.Add(isAbove);
                        }
                    }
                }
            }

            // Called for every point; segments is passed by ref and pointSegments holds a
            // rectangle followed by its above flag, or is empty.
            BuildSegmentPoints(context, series, ref segments, pointSegments);
        }

        return result;
    }
}
