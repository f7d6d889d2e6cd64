/*
 * Places the data labels of a pie chart and, when the plot area sizes itself, shrinks the pie so
 * that outside labels fit. The ref-bounds LayoutNodes first lays out the labels. It then measures
 * how far labels that belong to no overlap cluster reach past the bounds, insets the bounds by
 * that amount (capped at 30% of the width) and lays out again. After that it spreads groups of
 * overlapping labels in up to ten rounds. The RectangleF LayoutNodes does the geometry: it walks
 * the slices from the first-slice angle and stores each label's mid angle, edge point and boxes on
 * its label data. The two OffsetPoint helpers then move each box's top-left corner to the correct
 * side of its anchor.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Results go into each point's label data. In auto-size mode drawingBounds itself is also
    /// inset, so the caller sees the smaller pie area.
    /// </summary>
    internal static void LayoutNodes(Canvas row, ChartData autoShape, ref Rectangle drawingBounds, DataSeries3 op)
    {
        // Without ref this call picks the Rectangle overload; the first layout gives GetSpanRadius
        // label boxes for the current bounds.
        LayoutNodes(row, autoShape, drawingBounds, op);
        if (op.GetChart().GetPlotArea().GetIsAutoSize())
        {
            float size = 0f;
            size = GetSpanRadius(drawingBounds, op);
            // With a width of 400, the inset is capped at 120 on each side.
            if (size > drawingBounds.Width * 0.3f)
            {
                size = drawingBounds.Width * 0.3f;
            }
            // Trial layout in the bounds inset by size on every side, so 400x300 with size 20
            // gives 360x260. The clusters are then taken against the original bounds, and the
            // labels are laid out again there before the gaps are measured.
            var bound = new RectangleF(drawingBounds.X + size, drawingBounds.Y + size, drawingBounds.Width - 2f * size, drawingBounds.Height - 2f * size);
            LayoutNodes(row, autoShape, bound, op);
            var maxTs = GetClusters(op, drawingBounds);
            LayoutNodes(row, autoShape, drawingBounds, op);
            float step = 0f;
            int key = 0;
            while (key < op.GetPoints().Count)
            {
                bool contain = false;

                // A point counts as clustered if its index appears in any cluster list; only
                // unclustered points add to the inset.
                int i = 0;
                while (i < maxTs.Count)
                {
                    var maxLine = (ArrayList)maxTs[i];

                    foreach (int m in maxLine)
                    {
                        if (m == key)
                        {
                            contain = true;
                            break;
                        }
                    }
                    if (contain)
                    {
                        break;
                    }

                    i++;
                }

                if (!contain)
                {
                    var format = op.GetPoints().GetItem(key).GetLabelData();
                    var position = format.GetLabelPosition();
                    // Automatic and OutsideEnd measure the placed label box, while BestFit
                    // measures the box saved before its rotation and distance changes; Center and
                    // InsideEnd labels never widen the inset.
                    if (position == LabelPosition4.Automatic || position == LabelPosition4.OutsideEnd)
                    {
                        MeasureGapFromRect(drawingBounds, format.LabelBounds, ref step);
                    }
                    else if (position == LabelPosition4.BestFit)
                    {
                        MeasureGapFromRect(drawingBounds, format.OuterBounds, ref step);
                    }
                }
                key++;
            }
            if (step > drawingBounds.Width * 0.3f)
            {
                step = drawingBounds.Width * 0.3f;
            }
            // Casting truncates: a step of 12.7 moves X and Y by 12 and shrinks Width and Height
            // by 25.
            drawingBounds.X += (int)step;
            drawingBounds.Width -= (int)(step * 2f);
            drawingBounds.Y += (int)step;
            drawingBounds.Height -= (int)(step * 2f);
        }

        // The radius passed on is half the width, divided as integers before the cast, so a width
        // of 301 gives 150.
        LayoutNodes(row, autoShape, drawingBounds, op);
        SetNodePorts(op, (double)(drawingBounds.Width / 2));
        var clusters = GetClusters(op, drawingBounds);
        // Each round stops early when no clusters remain, or when every index in the rebuilt
        // clusters has a matching entry in placed.
        for (int attempt = 0; attempt < 10; attempt++)
        {
            if (clusters.Count <= 0)
            {
                return;
            }
            OffsetNodeBranches(op, (double)(drawingBounds.Width / 2), clusters);
            // Copies each cluster list before LayoutEachGroup runs, so SpaceNodeColumns gets the
            // groups as they stood at the start of the round.
            var copies = new ArrayList();
            foreach (ArrayList cluster in clusters)
            {
                var copy = new ArrayList();
                foreach (object item in cluster)
                {
                    copy.Add(item);
                }
                copies.Add(copy);
            }
            var placed = new ArrayList();
            LayoutEachGroup(op, clusters, drawingBounds, drawingBounds, placed);
            SpaceNodeColumns(op, (double)(drawingBounds.Width / 2), copies, placed);
            clusters = GetClusters(op, drawingBounds);
            // Counts the indices across the rebuilt clusters; if placed holds that many entries
            // the layout is done, otherwise another round runs.
            int cellsInRow = 0;
            foreach (ArrayList tsi in clusters)
            {
                cellsInRow += tsi.Count;
            }
            if (placed.Count == cellsInRow)
            {
                return;
            }
        }
    }

    internal static float GetSpanRadius(Rectangle drawingBounds, DataSeries3 op)
    {
        var bounds = new RectangleF(drawingBounds.X, drawingBounds.Y, drawingBounds.Width, drawingBounds.Height);
        return ComputeSpanRadius(bounds, op);
    }

    /// <summary>
    /// Starts from 0 and lets MeasureGap update the value through its ref argument for each
    /// unclustered label, so when every label is clustered the result is 0.
    /// </summary>
    internal static float ComputeSpanRadius(RectangleF drawingBounds, DataSeries3 op)
    {
        var tss = BuildClusters(op, drawingBounds);
        float maxValue = 0f;
        var firstAdjust = false;
        int maxTs = 0;
        while (maxTs < op.GetPoints().Count)
        {
            firstAdjust = false;
            foreach (ArrayList ts in tss)
            {
                foreach (int index in ts)
                {
                    if (index == maxTs)
                    {
                        firstAdjust = true;
                        break;
                    }
                }
                if (firstAdjust)
                {
                    break;
                }
            }
            if (!firstAdjust)
            {
                var sp = op.GetPoints().GetItem(maxTs).GetLabelData();
                var position = sp.GetLabelPosition();
                if (position == LabelPosition4.Automatic || position == LabelPosition4.OutsideEnd)
                {
                    MeasureGap(drawingBounds, sp.LabelBounds, ref maxValue);
                }
                else if (position == LabelPosition4.BestFit)
                {
                    MeasureGap(drawingBounds, sp.OuterBounds, ref maxValue);
                }
            }
            maxTs++;
        }
        return maxValue;
    }

    internal static void LayoutNodes(Canvas row, ChartData autoShape, Rectangle drawingBounds, DataSeries3 op)
    {
        var bounds = new RectangleF(drawingBounds.X, drawingBounds.Y, drawingBounds.Width, drawingBounds.Height);
        LayoutNodes(row, autoShape, bounds, op);
    }

    internal static void LayoutNodes(Canvas row, ChartData autoShape, RectangleF drawingBounds, DataSeries3 op)
    {
        var cellCount = op.GetSeriesIndex();
        double maxWidth = 0;
        SeriesCollection2 tss = op.GetPoints();

        int maxTs;
        // Uses absolute values so a negative value still gets a slice sized by its magnitude.
        for (maxTs = 0; maxTs < tss.Count; maxTs++)
        {
            maxWidth += Math.Abs(tss[maxTs].GetValue());
        }

        double centerX = drawingBounds.X + drawingBounds.Width / 2d;
        double centerY = drawingBounds.Y + drawingBounds.Height / 2d;
        // Angles are in degrees and decrease as the slices advance: with a first-slice angle of 0,
        // the first slice starts at 90, the top of the pie, and runs clockwise on screen.
        double thetaInDegrees = 90f - op.GetFirstSliceAngle();
        double theta = 0d;

        for (maxTs = 0; maxTs < tss.Count; maxTs++)
        {
            DataPoint3 point = tss.GetItem(maxTs);
            CellData format = point.GetLabelData();

            // With an autoShape width of 400, the label box is 80 wide when the text area is not
            // auto-sized and 70 when it is.
            float labelWidth;
            if (!format.GetDataLabels().GetTextArea().GetIsAuto())
            {
                labelWidth = autoShape.GetWidth() * 0.2f;
            }
            else
            {
                labelWidth = autoShape.GetWidth() * 0.175f;
            }
            float labelHeight = autoShape.GetHeight();

            // When every value is zero, each slice is measured with a 0.01 share instead of
            // dividing by zero.
            double share = maxWidth == 0d ? 0.01 : Math.Abs(tss[maxTs].GetValue()) / maxWidth;
            SizeF size = MeasureCellContent(row, autoShape.GetPictures(), cellCount, maxTs, share, labelWidth, labelHeight, 0d);

            theta = ComputeSweepAngle(tss[maxTs].GetValue(), maxWidth);
            // Mid angle of the slice: a start of 90 and a sweep of 60 give 60. The C# % operator
            // keeps the sign, so the result lies between -360 and 360, the range the offset
            // helpers test.
            double sectorLabelAngle = (thetaInDegrees - theta / 2d) % 360d;
            double thetaInRadians = sectorLabelAngle * Math.PI / 180d;
            format.MidAngle = thetaInRadians;
            // The explosion percentage becomes a fraction, so 25 becomes 0.25.
            double explosion = point.GetExplosion() / 100f;

            double max;
            // In a non-exploded chart the radius is reduced so that the exploded slice still fits:
            // with half the shorter side at 100 and 25% explosion, max is 80 and the edge reaches 100. An
            // exploded-pie chart type keeps the full half of the shorter side, so its slices can reach past the
            // bounds.
            if (autoShape.GetChartType() != TokenKind5.PieExploded)
            {
                max = Math.Min(drawingBounds.Width, drawingBounds.Height) / 2d / (1d + explosion);
            }
            else
            {
                max = Math.Min(drawingBounds.Width, drawingBounds.Height) / 2d;
            }

            double offset = max * explosion;
            double edgeX = (explosion + 1d) * max * Math.Cos(thetaInRadians);
            double edgeY = (explosion + 1d) * max * Math.Sin(thetaInRadians);
            // Screen y grows downward, so the y component is subtracted from the center; the point
            // is the slice's rim at its mid angle after explosion.
            format.EdgePoint = new PointF((float)(centerX + edgeX), (float)(centerY - edgeY));

            double itemOffsetX = 0d;
            double itemOffsetY = 0d;
            double stepValue;
            switch (format.GetLabelPosition())
            {
                // Centers the box on the point halfway out the radius; adding half the height to y
                // lifts the box once y is subtracted below.
                case LabelPosition4.Center:
                    stepValue = offset + max * 0.5;
                    itemOffsetX = stepValue * Math.Cos(thetaInRadians);
                    itemOffsetY = stepValue * Math.Sin(thetaInRadians);
                    itemOffsetX -= size.Width / 2f;
                    itemOffsetY += size.Height / 2f;
                    break;

                // Places the label just inside the rim, at 97% of the radius; OffsetPointBySide
                // then turns the box toward the center.
                case LabelPosition4.InsideEnd:
                    stepValue = offset + max * 0.97;
                    itemOffsetX = stepValue * Math.Cos(thetaInRadians);
                    itemOffsetY = stepValue * Math.Sin(thetaInRadians);
                    OffsetPointBySide(ref itemOffsetX, ref itemOffsetY, sectorLabelAngle, size);
                    break;

                default:
                    // Every other position, including Automatic, OutsideEnd and BestFit, starts
                    // just outside the rim at 103%; OuterBounds keeps this box before any BestFit
                    // change.
                    stepValue = offset + max * 1.03;
                    itemOffsetX = stepValue * Math.Cos(thetaInRadians);
                    itemOffsetY = stepValue * Math.Sin(thetaInRadians);
                    OffsetPointByAngle(ref itemOffsetX, ref itemOffsetY, sectorLabelAngle, size);
                    format.OuterBounds = new RectangleF((float)(centerX + itemOffsetX),
                        (float)(centerY - itemOffsetY), size.Width, size.Height);

                    // BestFit applies the label's own rotation and distance; with a max of 100 and
                    // a distance of 50, the radius grows by 10. The corner shift still uses the
                    // unrotated mid angle.
                    if (format.GetLabelPosition() == LabelPosition4.BestFit)
                    {
                        if (!format.GetDataLabels().GetIsDefaultAngle())
                        {
                            thetaInRadians -= format.GetDataLabels().GetRotationAngle() * Math.PI / 180d;
                            thetaInRadians %= 2 * Math.PI;
                        }
                        if (!format.GetDataLabels().GetIsDefaultDistance())
                        {
                            stepValue += max * format.GetDataLabels().GetDistance() / 500d;
                        }
                        itemOffsetX = stepValue * Math.Cos(thetaInRadians);
                        itemOffsetY = stepValue * Math.Sin(thetaInRadians);
                        OffsetPointByAngle(ref itemOffsetX, ref itemOffsetY, sectorLabelAngle, size);
                    }
                    break;
            }

            // Converts the center-relative, y-up offsets into absolute screen coordinates.
            itemOffsetX = centerX + itemOffsetX;
            itemOffsetY = centerY - itemOffsetY;

            var translatedPointCopy = new RectangleF((float)itemOffsetX, (float)itemOffsetY, size.Width, size.Height);

            // Moves the start angle to the end of this slice for the next point.
            thetaInDegrees -= theta;
            format.LabelBounds = translatedPointCopy;
            format.DrawBounds = translatedPointCopy;
        }
    }

    /// <summary>
    /// Moves an outside label's top-left corner so the box lies away from the pie; lowering x moves
    /// the box left, and raising y moves it up because y is later subtracted. Across the bottom
    /// (-67.5 to -112.5) the box slides from no shift to a full width, and at -90 it is centered.
    /// The whole left side gets a full width, and across the top the shift slides back to none.
    /// </summary>
    private static void OffsetPointByAngle(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle <= -67.5 && angle >= -112.5)
        {
            x -= (-67.5 - angle) * size.Width / 45d;
        }
        else if (angle <= -112.5 && angle >= -247.5)
        {
            x -= size.Width;
        }
        else if (angle <= -247.5 && angle >= -292.5)
        {
            x -= (angle + 292.5) * size.Width / 45d;
        }
        else if (angle >= 67.5 && angle <= 90d)
        {
            x -= (angle - 67.5) * size.Width / 45d;
        }

        // At 0 the box is shifted by half its height, so a label on the right is vertically
        // centered, and -360 reaches the same half height. The left side goes from no shift at
        // -135 to a full height at -225, and the top quarter sits above the anchor. Between -45
        // and -135 there is no shift, so the box hangs below the anchor.
        if (angle <= -135d && angle >= -225d)
        {
            y += (-135d - angle) * size.Height / 90d;
        }
        else if (angle <= -225d && angle >= -315d)
        {
            y += size.Height;
        }
        else if (angle <= 90d && angle >= 45d)
        {
            y += size.Height;
        }
        else if (angle < -315d && angle >= -360d)
        {
            y += (angle + 405d) * size.Height / 90d;
        }
        else if (angle <= 45d && angle >= -45d)
        {
            y += (angle + 45d) * size.Height / 90d;
        }
    }

    /// <summary>
    /// Inside labels mirror the outside ones and move toward the center. On the right side (-67.5
    /// to 67.5, and below -292.5) the box moves a full width left of the anchor. The left side gets
    /// no x shift, and the top and bottom are centered at 90, -270 and -90.
    /// </summary>
    private static void OffsetPointBySide(ref double x, ref double y, double angle, SizeF size)
    {
        if (angle >= -112.5 && angle <= -67.5)
        {
            x -= (angle + 112.5) * size.Width / 45d;
        }
        else if (angle >= -292.5 && angle <= -247.5)
        {
            x -= (-247.5 - angle) * size.Width / 45d;
        }
        else if (angle > 67.5 && angle <= 90d)
        {
            x -= (112.5 - angle) * size.Width / 45d;
        }
        else if (angle >= -67.5 && angle <= 67.5)
        {
            x -= size.Width;
        }
        else if (angle <= -292.5)
        {
            x -= size.Width;
        }

        // Labels at 0, -180 and -360 are shifted by half their height so they center on the
        // horizontal axis. In the lower half (-157.5 to -22.5) the box sits above the anchor; in
        // the upper half there is no shift, so it hangs below.
        if (angle >= -22.5 && angle <= 22.5)
        {
            y += (22.5 - angle) * size.Height / 45d;
        }
        else if (angle <= -337.5)
        {
            y += (-337.5 - angle) * size.Height / 45d;
        }
        else if (angle >= -202.5 && angle <= -157.5)
        {
            y += (angle + 202.5) * size.Height / 45d;
        }
        else if (angle >= -157.5 && angle <= -22.5)
        {
            y += size.Height;
        }
    }
}
