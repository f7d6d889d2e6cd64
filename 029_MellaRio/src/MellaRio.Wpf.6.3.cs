internal partial struct ArcLayout
{
    /// <summary>
    /// Linear scan that unboxes each element as an int, so every entry in the list must be a boxed
    /// int; returns false for an empty list.
    /// </summary>
    private static bool Contains(int value, System.Collections.ArrayList list)
    {
        int width = list.Count;
        for (int i = 0; i < width; i++)
            if ((int)list[i] == value)
                return true;
        return false;
    }

    private static void DrawTreeLinks(Canvas context, System.Collections.IList series, System.Collections.IList pointLists, float baseY, bool drawDropLines, ByteStream dropLineStyle, System.Collections.ArrayList labels, AxisScale axis, System.Drawing.Rectangle plotArea)
    {
        // The clip rectangle is the plot area shifted down one pixel and one pixel taller, so its
        // bottom edge sits two pixels below the plot area's bottom.
        System.Drawing.Rectangle clip = new System.Drawing.Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
        // The caller's graphics state is saved here and restored at the end, so the clip change
        // stays local to this method.
        System.Drawing.Drawing2D.GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(clip);
        // Series are painted from last to first, so each earlier series is drawn after the ones
        // that follow it in the list.
        for (int index = pointLists.Count - 1; index >= 0; index--)
        {
            System.Collections.ArrayList points = (System.Collections.ArrayList)pointLists[index];
            Cell3 cell = (Cell3)series[index];
            System.Collections.ArrayList previous = null;
            if (index > 0)
                previous = (System.Collections.ArrayList)pointLists[index - 1];
            // A series with fewer than two points gets no fill, outline or labels.
            if (points.Count < 2)
                continue;

            System.Drawing.PointF first = (System.Drawing.PointF)points[0];
            LineStyles.DrawSegment(context, first.X, first.Y, first.X, baseY, cell.GetLineStyle());
            // The polygon's first half holds this series' points left to right. Its second half
            // runs back along the lower boundary, either the previous series' points or the
            // baseline. This closes the band, and index length-1-i is the point directly below
            // point i.
            System.Drawing.PointF[] polygon = new System.Drawing.PointF[2 * points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                System.Drawing.PointF point = (System.Drawing.PointF)points[i];
                polygon[i] = point;
                if (previous != null)
                    polygon[polygon.Length - 1 - i] = (System.Drawing.PointF)previous[i];
                else
                    polygon[polygon.Length - 1 - i] = new System.Drawing.PointF(point.X, baseY);
            }

            if (cell.IsLabelCentered())
            {
                System.Drawing.PointF labelPoint = System.Drawing.PointF.Empty;
                // With an odd count, the label sits at the middle point, halfway down the band.
                // For example, with 5 points it uses index 2.
                if (points.Count % 2 != 0)
                {
                    System.Drawing.PointF middle = (System.Drawing.PointF)points[points.Count / 2];
                    if (previous != null)
                    {
                        System.Drawing.PointF below = (System.Drawing.PointF)previous[points.Count / 2];
                        labelPoint = new System.Drawing.PointF(middle.X, (middle.Y + below.Y) / 2f);
                    }
                    else
                        labelPoint = new System.Drawing.PointF(middle.X, (middle.Y + baseY) / 2f);
                }
                else
                {
                    // With an even count, the two central points are averaged. For example, with 4
                    // points it uses indices 2 and 1, and Y averages the midpoints of both band
                    // heights.
                    System.Drawing.PointF upper = (System.Drawing.PointF)points[points.Count / 2];
                    System.Drawing.PointF lower = (System.Drawing.PointF)points[points.Count / 2 - 1];
                    if (previous != null)
                    {
                        System.Drawing.PointF upperBelow = (System.Drawing.PointF)previous[points.Count / 2];
                        System.Drawing.PointF lowerBelow = (System.Drawing.PointF)previous[points.Count / 2 - 1];
                        labelPoint.X = (upper.X + lower.X) / 2f;
                        labelPoint.Y = ((upper.Y + upperBelow.Y) / 2f + (lower.Y + lowerBelow.Y) / 2f) / 2f;
                    }
                    else
                    {
                        labelPoint.X = (upper.X + lower.X) / 2f;
                        labelPoint.Y = ((upper.Y + baseY) / 2f + (lower.Y + baseY) / 2f) / 2f;
                    }
                }
                // A centered label is recorded only if the series has a label at index 0, and that
                // index is what gets stored.
                if (cell.GetDataLabels().GetLabel(0) != null)
                    labels.Add(new object[]
                    {
                        cell.GetSeriesIndex(),
                        0,
                        labelPoint,
                        axis
                    });
            }
            else
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (cell.GetDataLabels().GetLabel(i) == null)
                        continue;
                    System.Drawing.PointF point = (System.Drawing.PointF)points[i];
                    // Each label entry is {series index, point index, position, axis}. Its
                    // position is the vertical midpoint between point i and the matching
                    // lower-boundary point.
                    labels.Add(new object[]
                    {
                        cell.GetSeriesIndex(),
                        i,
                        new System.Drawing.PointF(point.X, (point.Y + polygon[polygon.Length - 1 - i].Y) / 2f),
                        axis
                    });
                }
            }

            System.Drawing.RectangleF bounds = GetBounds(polygon);
            using (System.Drawing.Brush brush = BrushFactory.CreateBrush(cell.GetFill(), bounds))
                context.FillPolygon(brush, polygon);
            using (var pen = LineStyles.CreateStylePen(cell.GetLineStyle()))
                context.DrawPolygon(pen, polygon);
        }

        if (drawDropLines)
        {
            // Drop lines are drawn after all fills so they appear on top. The first and last point
            // of each series are skipped.
            for (int i = 0; i < pointLists.Count; i++)
            {
                System.Collections.ArrayList points = (System.Collections.ArrayList)pointLists[i];
                for (int j = 1; j < points.Count - 1; j++)
                {
                    System.Drawing.PointF point = (System.Drawing.PointF)points[j];
                    LineStyles.DrawSegment(context, point.X, point.Y, point.X, baseY, dropLineStyle);
                }
            }
        }
        context.Restore(state);
    }
}
