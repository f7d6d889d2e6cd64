/*
 * Lays out stacked series: each series' sample values are turned into rows of corner points
 * stacked on the row below, label anchors are collected, and both go to painting and label
 * placement. LayoutStackedSeries builds a base row at the given baseline and then one row per
 * series in sorted order, so each row's tops become the next row's bottoms. DrawBands takes
 * alternating upper and lower spans and fills the area between them, splitting a span where the
 * two lines cross, a point TryIntersect finds.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    #region Private Functions
    /// <summary>
    /// percentStacked scales each stack to the category's total instead of to the raw value range.
    /// </summary>
    private static void LayoutStackedSeries(Canvas canvas,
                      ChartView view,
                      float baseline,
                      double value,
                      bool percentStacked)
    {
        ElementList series = view.GetDataSeries();
        ChartLayout valueAxis = view.GetTitleBox();
        ChartLayout categoryAxis = view.GetXAxis();

        //ratios used for the width of a single column
        float widthRatio = view.ZoomWidth() / 100f;
        float spacingRatio = view.ZoomHeight() / 100f;

        //origin on the value axis
        float origin = 0f;
        if (valueAxis.FitToPage())
        {
            // The value range is LeftMargin minus BottomMargin, mapped onto Margin pixels. For
            // example, with LeftMargin 15, BottomMargin -5, Margin 200 and OffsetX 300, the
            // fraction 15/20 gives 150, so the origin is 150 here.
            origin = (float)view.GetGridStyle().OffsetX() - (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
        }
        else
        {
            // The same example gives 300 - 200 + 150 = 250, measuring from the other end of the
            // axis.
            origin = (float)(view.GetGridStyle().OffsetX() - view.GetGridStyle().Margin()) + (float)valueAxis.LeftMargin() / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
        }

        //label entries for all series
        ArrayList labels = new ArrayList();
        ValueRange range = categoryAxis.PrimaryUnit();
        int maximum = (int)categoryAxis.BottomMargin();
        int minimum = (int)categoryAxis.LeftMargin();
        int slots;
        // When between categories or printing, columns sit inside slots, so one extra slot is
        // needed. A unit difference of 4 then gives 5 slots.
        bool between = categoryAxis.IsBetweenCategories() || view.IsPrinting();
        if (between)
        {
            slots = CellRenderer3.GetUnitDifference(range, minimum, maximum, view.IsDirty()) + 1;
        }
        else
        {
            slots = CellRenderer3.GetUnitDifference(range, minimum, maximum, view.IsDirty());
            // Without this a zero difference would make slotSize divide by zero.
            if (slots == 0)
            {
                slots = 1;
            }
        }

        float slotSize = view.GetGridStyle().OffsetY() / slots;
        // For example, a 100-pixel slot, ZoomWidth 150 and ZoomHeight 100 give 100 * 1.5 / 2 = 75.
        float barWidth = slotSize * widthRatio / (1f + spacingRatio);
        ArrayList categories = AxisScaleSolver.CollectChildLayouts(view.GetDataSeries().FirstGroups(), view.IsDirty());
        int categoryCount = categories.Count;
        ArrayList segments = new ArrayList();
        ArrayList basePoints = new ArrayList();

        //base line of every category
        for (int category = 0; category < categoryCount; category++)
        {
            // Each category key is parsed as an integer position and snapped to a whole axis unit
            // before its slot offset is measured.
            int position = int.Parse(categories[category].ToString());
            position = CellRenderer3.TruncateToUnit(range, position, view.IsDirty());
            int offset = CellRenderer3.GetUnitDifference(range, position, (int)categoryAxis.BottomMargin(), view.IsDirty());
            float left = view.GetGridStyle().Zoom() + (float)(slotSize * offset);
            if (between)
            {
                // Shifts the column to the middle of its slot rather than its edge.
                left += slotSize / 2f;
            }
            PointF[] points = ComputeSpanPoints(view, left, barWidth, baseline, canvas);
            basePoints.Add(points);
        }
        // Row 0 of segments is the baseline; each series adds one more row, so segments holds one
        // row more than there are series.
        segments.Add(basePoints);

        IList ordered = series.SortedCopy();
        // Per series, this holds the last non-null, unpinned sample seen for it and stays null if
        // there is none; PaintSegments receives it alongside the rows.
        ShapeElement[] shapes = new ShapeElement[ordered.Count];
        ArrayList previous = null;

        //stack the series one on top of the other
        for (int seriesIndex = 0; seriesIndex < ordered.Count; seriesIndex++)
        {
            ChartSeriesGroup group = (ChartSeriesGroup)ordered[seriesIndex];
            int index = group.GetIndex();
            SampleCollection samples = group.lcu();
            ArrayList current = new ArrayList();
            // The first series stacks on the baseline row; later series use the previous series'
            // tops, set at the end of each outer pass.
            if (seriesIndex == 0)
            {
                previous = basePoints;
            }

            for (int category = 0; category < categoryCount; category++)
            {
                int position = int.Parse(categories[category].ToString());
                position = CellRenderer3.TruncateToUnit(range, position, view.IsDirty());
                int offset = CellRenderer3.GetUnitDifference(range, position, (int)categoryAxis.BottomMargin(), view.IsDirty());
                float left = view.GetGridStyle().Zoom() + (float)(slotSize * offset);
                if (between)
                {
                    left += slotSize / 2f;
                }

                int point = category;
                // A reversed category axis reads samples in the opposite order, so with 5
                // categories, category 0 uses point 4.
                if (categoryAxis.FitToPage())
                {
                    point = categoryCount - 1 - category;
                }

                ShapeElement shape = samples.ncx(point);
                double stacked = 0d;
                double total = 0d;

                //sum of this value and the values below it
                if (shape != null && !shape.GetIsPinned())
                {
                    shapes[seriesIndex] = shape;
                    // Magnitudes are used, so negative values stack upward like positive ones.
                    // Lower series add in whatever sample they have at this point.
                    stacked = Math.Abs(shape.GetWidthValue());
                    for (int below = 0; below < seriesIndex; below++)
                    {
                        ShapeElement lower = ((ChartSeriesGroup)ordered[below]).lcu().ncx(point);
                        if (lower != null)
                        {
                            stacked += Math.Abs(lower.GetWidthValue());
                        }
                    }
                }

                //sum of all values of the category
                for (int other = 0; other < ordered.Count; other++)
                {
                    ShapeElement item = ((ChartSeriesGroup)ordered[other]).lcu().ncx(point);
                    // The total counts only non-null, unpinned samples, across every series,
                    // whichever stacks above or below.
                    if (item != null && !item.GetIsPinned())
                    {
                        total += Math.Abs(item.GetWidthValue());
                    }
                }

                float height;
                if (percentStacked)
                {
                    if (total == 0d)
                    {
                        // A category whose values are all empty or zero has no share to draw, so
                        // its top points sit on the zero line and the row keeps one per category.
                        height = 0f;
                    }
                    else
                    {
                        // For example, stacked 30 of a total of 60 gives 50 percent. With a range
                        // of 100 and Margin 200 that is a height of 100 pixels.
                        height = (float)stacked * 100f / (float)total / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
                    }
                }
                else
                {
                    // Stacked 30 over a range of 100 with Margin 200 gives a height of 60 pixels.
                    height = (float)stacked / (float)(valueAxis.LeftMargin() - valueAxis.BottomMargin()) * view.GetGridStyle().Margin();
                }
                if (valueAxis.FitToPage())
                {
                    // Flipping the sign makes the stack grow the other way from the origin.
                    height = -height;
                }

                // A top row entry is added even for missing or pinned samples, so the rows stay
                // aligned by category index.
                PointF[] top = ComputeSpanPoints(view, left, barWidth, origin - height, canvas);
                current.Add(top);

                // Missing or pinned samples get no labels.
                if (shape == null || shape.GetIsPinned())
                {
                    continue;
                }

                //label in the middle of the segment
                if (!group.HasVisibleSeries() && previous.Count > category)
                {
                    PointF labelPoint = new PointF(0f, 0f);
                    PointF[] bottom = (PointF[])previous[category];
                    // The shadow angle picks which of the two span points to use: point 0 when the
                    // angle is below 90 or at least 270, otherwise point 1.
                    if (view.ShadowSize() < 90 || view.ShadowSize() >= 270)
                    {
                        labelPoint.X = top[0].X;
                        labelPoint.Y = (bottom[0].Y + top[0].Y) / 2f;
                    }
                    else
                    {
                        labelPoint.X = top[1].X;
                        labelPoint.Y = (bottom[1].Y + top[1].Y) / 2f;
                    }
                    // Each label entry holds the series index, the sample point and the anchor
                    // position.
                    object[] label = new object[3];
                    label[0] = index;
                    label[1] = point;
                    label[2] = labelPoint;
                    labels.Add(label);
                }

                //label in the middle of the whole series
                if (category == categoryCount - 1)
                {
                    // The series label averages four corners from two middle categories. With 4
                    // categories it uses indices 1 and 2; with 5, indices 1 and 3.
                    PointF[] firstTop = (PointF[])current[categoryCount / 2 - 1];
                    PointF[] secondTop = (PointF[])current[categoryCount / 2];
                    PointF[] firstBottom = (PointF[])previous[categoryCount / 2 - 1];
                    PointF[] secondBottom = (PointF[])previous[categoryCount / 2];
                    if (categoryCount % 2 != 0)
                    {
                        secondTop = (PointF[])current[categoryCount / 2 + 1];
                        secondBottom = (PointF[])previous[categoryCount / 2 + 1];
                    }

                    PointF center = new PointF(0f, 0f);
                    if (view.ShadowSize() < 90 || view.ShadowSize() >= 270)
                    {
                        center.X = (firstTop[0].X + firstBottom[0].X + secondTop[0].X + secondBottom[0].X) / 4f;
                        center.Y = (firstTop[0].Y + firstBottom[0].Y + secondTop[0].Y + secondBottom[0].Y) / 4f;
                    }
                    else
                    {
                        center.X = (firstTop[1].X + firstBottom[1].X + secondTop[1].X + secondBottom[1].X) / 4f;
                        center.Y = (firstTop[1].Y + firstBottom[1].Y + secondTop[1].Y + secondBottom[1].Y) / 4f;
                    }
                    object[] label = new object[3];
                    label[0] = index;
                    // Point 0 marks this as the whole-series label rather than a single segment.
                    label[1] = 0;
                    label[2] = center;
                    labels.Add(label);
                }
            }

            // Must follow the category loop, since the segment and series labels above read the
            // completed bottoms from previous.
            previous = current;
            segments.Add(current);
        }

        // Painting happens only after every row is built, then labels are placed on top.
        PaintSegments(canvas, view, shapes, segments);
        LabelLayout.ApplyLabelPositions(canvas, view, labels);
    }

    /// <summary>
    /// points alternates upper and lower spans of two PointF entries each: index 0 is the front
    /// point and index 1 the back point.
    /// </summary>
    private static void DrawBands(Canvas canvas,
                     ChartView view,
                     ShapeElement shape,
                     IList points)
    {
        // At least two upper/lower pairs are needed to form one band between two categories.
        if (points.Count < 4)
        {
            return;
        }
        if (shape == null)
        {
            return;
        }

        int count = points.Count / 2;

        //segreagte upper and lower values
        PointF[] upperFront = new PointF[count];
        PointF[] upperBack = new PointF[count];
        PointF[] lowerFront = new PointF[count];
        PointF[] lowerBack = new PointF[count];

        // Splits the alternating list into four parallel arrays, one entry per category.
        for (int pair = 0; pair < points.Count; pair = pair + 2)
        {
            PointF[] upper = (PointF[])points[pair];
            PointF[] lower = (PointF[])points[pair + 1];
            upperFront[pair / 2] = upper[0];
            upperBack[pair / 2] = upper[1];
            lowerFront[pair / 2] = lower[0];
            lowerBack[pair / 2] = lower[1];
        }

        for (int n = 1; n < count; n++)
        {
            PointF[] face = new PointF[8];
            //Get intersecting point
            PointF frontCross;
            // Checks whether the upper and lower front lines cross between categories n-1 and n.
            bool crossed = TryIntersect(upperFront[n - 1], upperFront[n], lowerFront[n - 1], lowerFront[n], out frontCross);

            if (!crossed)
            {
                //Draw polygon.
                face[0] = upperFront[n - 1];
                face[1] = upperFront[n];
                face[2] = upperBack[n];
                face[3] = upperBack[n - 1];

                face[4] = lowerFront[n - 1];
                face[5] = lowerFront[n];
                face[6] = lowerBack[n];
                face[7] = lowerBack[n - 1];
                // Without a crossing, one face is drawn from the upper edge quad and the lower
                // edge quad.
                RenderFaces(canvas, view, shape, face);
            }
            else
            {
                PointF backCross;
                // The span is split only when the back lines cross too. If just the front lines
                // cross, nothing is drawn for this span.
                if (TryIntersect(upperBack[n - 1], upperBack[n], lowerBack[n - 1], lowerBack[n], out backCross))
                {
                    //Part before the crossing
                    face[0] = upperFront[n - 1];
                    // Both halves meet at the crossing points, so the upper and lower edges share
                    // frontCross and backCross there.
                    face[1] = frontCross;
                    face[2] = backCross;
                    face[3] = upperBack[n - 1];

                    face[4] = lowerFront[n - 1];
                    face[5] = frontCross;
                    face[6] = backCross;
                    face[7] = lowerBack[n - 1];
                    RenderFaces(canvas, view, shape, face);

                    //Part after the crossing
                    face[0] = frontCross;
                    face[1] = upperFront[n];
                    face[2] = upperBack[n];
                    face[3] = backCross;

                    face[4] = frontCross;
                    face[5] = lowerFront[n];
                    face[6] = lowerBack[n];
                    face[7] = backCross;
                    RenderFaces(canvas, view, shape, face);
                }
            }
        }

        // After the per-span faces, the four full edge arrays are passed in one further call.
        RenderFaces(canvas, view, shape, upperFront, upperBack, lowerFront, lowerBack);
    }

    /// <summary>
    /// Intersects the infinite lines through two segments, then accepts the hit only when it lies
    /// strictly inside both segments' X ranges.
    /// </summary>
    private static bool TryIntersect(PointF start1,
                    PointF end1,
                    PointF start2,
                    PointF end2,
                    out PointF hit)
    {
        hit = new PointF(0f, 0f);
        // Vertical segments have no finite slope and are rejected.
        if (start1.X == end1.X) return false;
        if (start2.X == end2.X) return false;

        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float offset1 = start1.Y - slope1 * start1.X;
        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float offset2 = start2.Y - slope2 * start2.X;

        // Parallel or identical lines have no single crossing.
        if (slope1 == slope2) return false;

        // For example, (0,0)-(2,2) and (0,2)-(2,0) give slopes 1 and -1 and offsets 0 and 2, so X
        // is (2 - 0) / 2 = 1 and Y is 1.
        hit.X = (offset2 - offset1) / (slope1 - slope2);
        hit.Y = slope1 * hit.X + offset1;

        //the crossing must lie strictly inside both segments
        if (
            (start1.X < hit.X && end1.X > hit.X &&
             start2.X < hit.X && end2.X > hit.X) ||
            (start1.X > hit.X && end1.X < hit.X &&
             start2.X > hit.X && end2.X < hit.X)
        )
        {
            // Both segments must run in the same X direction, and a hit exactly at an endpoint
            // does not count.
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion
}
