/*
 * Places pie-slice data labels and sets the endpoints of their leader lines. ComputeLabelPoint
 * walks candidate angles in half-degree steps away from a slice's middle. GetSliceRect turns each
 * angle into a label rectangle, and IsLabelClear tests whether that rectangle stays inside the
 * slice. The Place methods set horizontal leader start and end points for labels chosen by
 * data-label position, by rows or by groups of point indices. An empty LeaderEnd means a leader is
 * still unplaced: PlaceSliceLabels and PlaceLabelRows skip labels whose LeaderEnd is set, and
 * ResetSliceLabels empties it again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AngleSectorFinder
{
    private static bool IsLabelClear(Canvas context, float startAngle, float endAngle, float sweepAngle, float radius, float offset, RectangleF bounds, LabelElement label)
    {
        PageRenderer2 renderer = label.Owner().Renderer();
        GraphicsPath framePath = new GraphicsPath();
        // A content-sized frame centred on the origin; XOR with the pie leaves only the area
        // inside the frame but outside the slice.
        RectangleF frame = new RectangleF(-renderer.ContentWidth() / 2, -renderer.ContentHeight() / 2, renderer.ContentWidth(), renderer.ContentHeight());
        framePath.AddRectangle(frame);
        GraphicsPath piePath = new GraphicsPath();
        // The slice is shifted outward along its mid-angle by offset, matching the shift
        // GetSliceRect applies to labels.
        double midAngle = (endAngle - sweepAngle / 2) * Math.PI / 180 % (Math.PI * 2);
        double offsetX = offset * Math.Cos(midAngle);
        double offsetY = offset * Math.Sin(midAngle);
        RectangleF pieBounds = new RectangleF((float)offsetX - radius, (float)offsetY + radius, 2 * radius, 2 * radius);
        // Y is negated here and for bounds below, converting the y-up slice coordinates into the
        // region's y-down space.
        piePath.AddPie(pieBounds.X, -pieBounds.Y, pieBounds.Width, pieBounds.Height, startAngle, sweepAngle);
        Region region = new Region(framePath);
        region.Xor(piePath);

        if (!label.Owner().Frame().HasBorder() || label.Owner().Frame().BorderColor().IsEmpty)
        {
            // Without a visible border the padding is not part of the drawn label, so only the
            // inner text box must fit.
            bounds.Inflate(-CellTextRenderer.Padding, -CellTextRenderer.Padding);
        }

        region.Intersect(new RectangleF(bounds.X, -bounds.Y, bounds.Width, bounds.Height));
        // Clear means the candidate overlaps no part of the XOR region, i.e. it lies wholly inside
        // the slice and the frame.
        bool clear = context.Canvas().IsEmpty(region);
        region.Dispose();
        piePath.Dispose();
        framePath.Dispose();
        return clear;
    }

    private static PointF ComputeLabelPoint(Canvas context, float startAngle, float endAngle, float sweepAngle, float radius, float offset, SizeF labelSize, LabelElement label)
    {
        float midAngle = endAngle - sweepAngle / 2;
        // Mid-angles in (-90,0) or [-270,-180) try the decreasing direction first; all others try
        // increasing first.
        bool decreasingFirst = (midAngle > -90 && midAngle < 0) || (midAngle >= -270 && midAngle < -180);

        for (int pass = 0; pass < 2; pass++)
        {
            // Pass 1 reverses the pass 0 direction, so both halves of the slice are searched.
            float step = (pass == 0) == decreasingFirst ? -0.5f : 0.5f;
            float probe = midAngle;
            float shift = 0;
            float clearSpan = 0;
            bool found = false;

            // Probing stops at the slice start (endAngle - sweepAngle) when decreasing, or at
            // endAngle when increasing; midAngle itself is never probed.
            while (step < 0 ? probe > endAngle - sweepAngle : probe < endAngle)
            {
                probe += step;
                RectangleF candidate = GetSliceRect(radius, probe, labelSize, endAngle, sweepAngle, offset);
                shift += step;
                if (IsLabelClear(context, startAngle, endAngle, sweepAngle, radius, offset, candidate, label))
                {
                    // clearSpan carries the step's sign, so the centring below works in either
                    // direction.
                    clearSpan += step;
                    found = true;
                }
                else if (found)
                {
                    // Only the first run of clear angles is used; the first blocked angle after it
                    // ends the pass.
                    break;
                }
            }

            if (found)
            {
                // Example: stepping +0.5, clear at mid+1.0, 1.5 and 2.0 and blocked at 2.5 gives
                // shift 2.5 and clearSpan 1.5, so the label goes at mid+1.75.
                return GetSliceRect(radius, midAngle + shift - clearSpan / 2, labelSize, endAngle, sweepAngle, offset).Location;
            }
        }

        // Neither direction found a clear angle; callers receive PointF.Empty.
        return PointF.Empty;
    }

    private static RectangleF GetSliceRect(double distance, double angle, SizeF size, float endAngle, float sweepAngle, float offset)
    {
        // C# % keeps the sign, so negative angles stay in (-360,0], which the range tests below
        // assume.
        angle %= 360;
        double radians = angle * Math.PI / 180;
        // Pulls the anchor in by 3%, e.g. distance 100 becomes 97, so the label sits just inside
        // the rim.
        distance -= distance * 0.03;
        double x = distance * Math.Cos(radians);
        double y = distance * Math.Sin(radians);

        // Angles in (-90,90) or below -270 lie on the right half, where the label is moved left by
        // its width so it extends toward the centre.
        if ((angle < 90 && angle > -90) || angle < -270)
        {
            x -= size.Width;
        }
        // For angles in (-180,0) y is raised by the label height.
        if (angle > -180 && angle < 0)
        {
            y += size.Height;
        }

        // Uses the slice's mid-angle, not the probed angle, so every label of one slice shares the
        // same outward shift.
        radians = (endAngle - sweepAngle / 2) * Math.PI / 180 % (Math.PI * 2);
        double offsetX = offset * Math.Cos(radians);
        double offsetY = offset * Math.Sin(radians);
        x += offsetX;
        y += offsetY;
        return new RectangleF((float)x, (float)y, size.Width, size.Height);
    }

    private static void PlaceSliceLabels(DataSeries2 series, double radius)
    {
        PointCollection points = series.Points();
        // ArcScale scales the radius into the horizontal leader length.
        double leaderLength = radius * ArcScale;

        if (!series.ShowLeaderLines())
        {
            return;
        }

        for (int index = 0; index < points.Count; index++)
        {
            // Only points whose data-label position is LabelPosition4.Nothing get leaders here.
            if (points[index].DataLabelFormat().Position() != LabelPosition4.Nothing)
            {
                continue;
            }

            DataPoint point = points.GetPoint(index);
            LabelElement label = point.Label();
            label.HasLeader = true;

            // A set LeaderEnd means the leader was already placed, so HasLeader is set but the
            // geometry is kept.
            if (!label.LeaderEnd.IsEmpty)
            {
                continue;
            }

            // Left-side labels draw from the right edge's midpoint toward the chart; right-side
            // labels from the left edge.
            if (label.IsOnLeft())
            {
                label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2);
                label.LeaderEnd = new PointF(label.Bounds.Right + (float)leaderLength, label.LeaderStart.Y);
            }
            else
            {
                label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2);
                label.LeaderEnd = new PointF(label.Bounds.X - (float)leaderLength, label.LeaderStart.Y);
            }
        }
    }

    private static void PlaceLabelRows(DataSeries2 series, double radius, ArrayList rows)
    {
        // gap is both the fixed horizontal spacing and the base of the angle-dependent radial
        // spacing.
        double gap = radius * ArcScale;
        double radialGap = gap;

        for (int row = 0; row < rows.Count; row++)
        {
            ArrayList items = (ArrayList)rows[row];
            for (int item = 0; item < items.Count; item++)
            {
                // Each row is an ArrayList of point indices into the series.
                DataPoint point = series.Points().GetPoint((int)items[item]);
                LabelElement label = point.Label();
                label.HasLeader = true;

                if (!label.LeaderEnd.IsEmpty)
                {
                    continue;
                }

                if (label.IsOnLeft())
                {
                    // Angle is passed to Math.Cos and Math.Sin, which take radians. Example at
                    // Angle 0: cos is 1 and sin is 0, so a right-side label starts 2*gap right of
                    // the anchor and is vertically centred on it.
                    label.Bounds.X = (float)(label.Anchor.X - label.Bounds.Width - gap - radialGap * Math.Abs(Math.Cos(label.Angle)));
                }
                else
                {
                    label.Bounds.X = (float)(label.Anchor.X + gap + radialGap * Math.Abs(Math.Cos(label.Angle)));
                }

                if (label.IsAbove())
                {
                    // IsAbove adds the vertical offset and the other case subtracts it; either way
                    // the label is then centred on that height.
                    label.Bounds.Y = (float)(label.Anchor.Y + radialGap * Math.Abs(Math.Sin(label.Angle)) - label.Bounds.Height / 2);
                }
                else
                {
                    label.Bounds.Y = (float)(label.Anchor.Y - radialGap * Math.Abs(Math.Sin(label.Angle)) - label.Bounds.Height / 2);
                }

                if (label.IsOnLeft())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2);
                    // The leader has the same length as gap and stays horizontal at the label's
                    // vertical centre.
                    label.LeaderEnd = new PointF(label.Bounds.Right + (float)gap, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2);
                    label.LeaderEnd = new PointF(label.Bounds.X - (float)gap, label.LeaderStart.Y);
                }
            }
        }
    }

    private static void PlaceLabelGroups(DataSeries2 series, double radius, ArrayList groups, ArrayList excluded)
    {
        double leaderLength = radius * ArcScale;

        for (int group = 0; group < groups.Count; group++)
        {
            ArrayList items = (ArrayList)groups[group];
            for (int item = 0; item < items.Count; item++)
            {
                // Linear search of excluded; match reaching excluded.Count means the index is not
                // excluded.
                int match = 0;
                while (match < excluded.Count && (int)items[item] != (int)excluded[match])
                {
                    match++;
                }
                if (match != excluded.Count)
                {
                    continue;
                }

                // Unlike the other placers, this neither checks LeaderEnd nor sets HasLeader, so
                // existing leaders are overwritten.
                DataPoint point = series.Points().GetPoint((int)items[item]);
                LabelElement label = point.Label();

                if (label.IsOnLeft())
                {
                    label.LeaderStart = new PointF(label.Bounds.Right, label.Bounds.Top + label.Bounds.Height / 2);
                    label.LeaderEnd = new PointF(label.Bounds.Right + (float)leaderLength, label.LeaderStart.Y);
                }
                else
                {
                    label.LeaderStart = new PointF(label.Bounds.X, label.Bounds.Y + label.Bounds.Height / 2);
                    label.LeaderEnd = new PointF(label.Bounds.X - (float)leaderLength, label.LeaderStart.Y);
                }
            }
        }
    }

    private static void ResetSliceLabels(DataSeries2 series, ArrayList chains, Rectangle plotBounds, Rectangle chartBounds, ArrayList pointIndices)
    {
        for (int chain = 0; chain < chains.Count; chain++)
        {
            ArrayList items = (ArrayList)chains[chain];
            // Chains are arranged first; the reset loop then works on whatever pointIndices holds
            // after these calls.
            ArrangeItems(series, items, plotBounds, chartBounds, pointIndices);
        }

        for (int index = 0; index < pointIndices.Count; index++)
        {
            LabelElement label = series.Points().GetPoint((int)pointIndices[index]).Label();
            // Restoring OriginalBounds and emptying both leader points makes PlaceSliceLabels and
            // PlaceLabelRows treat these labels as unplaced again.
            label.Bounds = label.OriginalBounds;
            label.LeaderStart = PointF.Empty;
            label.LeaderEnd = PointF.Empty;
        }
    }
}
