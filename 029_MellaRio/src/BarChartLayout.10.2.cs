/*
 * Draws one data point as a solid shape between two elliptical rings: a base ring at baseValue and
 * a cap ring at baseValue + depth. DrawRadarCurve samples each ring into a table of projected
 * points keyed by whole degree from 0 to 360. It asks FindExtremePoints for each ring's smallest-Y
 * and largest-Y points and uses them as silhouette edges. The side wall between the rings is
 * filled as shaded quadrilaterals, then the outlines are drawn. Which face gets filled depends on
 * the sign of depth and on whether the chart rotation is zero.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    private static void DrawRadarCurve(Canvas context, DataPoint3 dataPoint, ChartData chart, float offset, float height, float width, float baseValue, float depth, float topScale, float baseScale)
    {
        ColorSwatch swatch = dataPoint.vuj();
        float headerValue = chart.GetHeader().gab();
        // Both tables map an int degree to a boxed PointF. Hashtable.Add throws on a duplicate
        // key, hence the ContainsKey guards. After the loop each table holds exactly the 361 keys
        // 0..360, and the array copy near the end depends on that.
        Hashtable basePoints = new Hashtable();
        Hashtable capPoints = new Hashtable();
        // Vertical centre of both ellipses; baseScale and topScale scale both the horizontal
        // radius and the vertical half-height around it.
        float center = offset - height / 2f;
        // Only one quadrant is computed and mirrored into keys angle, 180-angle, 180+angle and
        // 360-angle. At angle 0, key 180 comes up twice; at 90, keys 90 and 270 repeat; the guards
        // keep the first value.
        for (int angle = 0; angle <= 90; angle++)
        {
            double radians = angle * Math.PI / 180d;
            // Radius shrinks with cos while the Y offset grows with sin. For example, width 40,
            // baseScale 1 and angle 60 give radius 20 and Y values of center ∓ 0.866·height/2.
            float baseRadius = (float)(width * baseScale * Math.Cos(radians));
            float upperY = (float)(center - height * baseScale / 2f * Math.Sin(radians));
            float lowerY = (float)(center + height * baseScale / 2f * Math.Sin(radians));
            float distance;
            // The mode passed to ayir depends on which side of headerValue the ring's level lies:
            // 1 for keys 90..270 and 2 for the others when above, 0 and 3 when at or below. The
            // distance is twice the absolute gap.
            if (baseValue > headerValue)
            {
                distance = 2f * (baseValue - headerValue);
                if (!basePoints.ContainsKey(180 - angle))
                    basePoints.Add(180 - angle, ChartPainter2.ayir(chart, upperY, distance, baseRadius, 1));
                if (!basePoints.ContainsKey(180 + angle))
                    basePoints.Add(180 + angle, ChartPainter2.ayir(chart, lowerY, distance, baseRadius, 1));
                if (!basePoints.ContainsKey(angle))
                    basePoints.Add(angle, ChartPainter2.ayir(chart, upperY, distance, baseRadius, 2));
                if (!basePoints.ContainsKey(360 - angle))
                    basePoints.Add(360 - angle, ChartPainter2.ayir(chart, lowerY, distance, baseRadius, 2));
            }
            else
            {
                distance = 2f * (headerValue - baseValue);
                if (!basePoints.ContainsKey(180 - angle))
                    basePoints.Add(180 - angle, ChartPainter2.ayir(chart, upperY, distance, baseRadius, 0));
                if (!basePoints.ContainsKey(180 + angle))
                    basePoints.Add(180 + angle, ChartPainter2.ayir(chart, lowerY, distance, baseRadius, 0));
                if (!basePoints.ContainsKey(angle))
                    basePoints.Add(angle, ChartPainter2.ayir(chart, upperY, distance, baseRadius, 3));
                if (!basePoints.ContainsKey(360 - angle))
                    basePoints.Add(360 - angle, ChartPainter2.ayir(chart, lowerY, distance, baseRadius, 3));
            }
            // Cap ring repeats the same scheme at baseValue + depth with topScale, reusing upperY
            // and lowerY.
            float capValue = baseValue + depth;
            float capRadius = (float)(width * topScale * Math.Cos(radians));
            upperY = (float)(center - height * topScale / 2f * Math.Sin(radians));
            lowerY = (float)(center + height * topScale / 2f * Math.Sin(radians));
            if (capValue > headerValue)
            {
                distance = 2f * (capValue - headerValue);
                if (!capPoints.ContainsKey(180 - angle))
                    capPoints.Add(180 - angle, ChartPainter2.ayir(chart, upperY, distance, capRadius, 1));
                if (!capPoints.ContainsKey(180 + angle))
                    capPoints.Add(180 + angle, ChartPainter2.ayir(chart, lowerY, distance, capRadius, 1));
                if (!capPoints.ContainsKey(angle))
                    capPoints.Add(angle, ChartPainter2.ayir(chart, upperY, distance, capRadius, 2));
                if (!capPoints.ContainsKey(360 - angle))
                    capPoints.Add(360 - angle, ChartPainter2.ayir(chart, lowerY, distance, capRadius, 2));
            }
            else
            {
                distance = 2f * (headerValue - capValue);
                if (!capPoints.ContainsKey(180 - angle))
                    capPoints.Add(180 - angle, ChartPainter2.ayir(chart, upperY, distance, capRadius, 0));
                if (!capPoints.ContainsKey(180 + angle))
                    capPoints.Add(180 + angle, ChartPainter2.ayir(chart, lowerY, distance, capRadius, 0));
                if (!capPoints.ContainsKey(angle))
                    capPoints.Add(angle, ChartPainter2.ayir(chart, upperY, distance, capRadius, 3));
                if (!capPoints.ContainsKey(360 - angle))
                    capPoints.Add(360 - angle, ChartPainter2.ayir(chart, lowerY, distance, capRadius, 3));
            }
        }
        PointF baseBottom;
        PointF baseTop;
        int baseBottomKey;
        int baseTopKey;
        PointF capBottom;
        PointF capTop;
        int capBottomKey;
        int capTopKey;
        FindExtremePoints(basePoints, out baseBottom, out baseTop, out baseBottomKey, out baseTopKey);
        FindExtremePoints(capPoints, out capBottom, out capTop, out capBottomKey, out capTopKey);
        // With zero depth both rings share one level, so no side wall is drawn.
        if (depth != 0f)
        {
            int startAngle = 90;
            int endAngle = 270;
            float shade = 0.5f;
            int margin = chart.GetMargin();
            float step = 7.5f;
            // The wall runs from 90 - margin to 270 - margin in 7.5-degree steps. Keys come from
            // truncating current mod 360, so 97.5 reads key 97.
            float current = startAngle - margin;
            while (current <= endAngle - margin)
            {
                int startKey = (int)(current % 360f);
                PointF baseStart = (PointF)basePoints[startKey];
                PointF capStart = (PointF)capPoints[startKey];
                // The first segment starts at the ring's top extreme rather than a table entry, so
                // the wall begins on the silhouette.
                if (current == startAngle - margin)
                {
                    baseStart = baseTop;
                    capStart = capTop;
                }
                float span = step;
                // Sweep values land on multiples of 7.5, so these float comparisons can hit
                // exactly. With margin 10 the walk is 80, 82.5, 90, …, 120 (sweep 30, span 15),
                // 135, …, 165 (sweep 75, span 15), 180, … up to 260.
                if ((current - startAngle == 30f && margin <= 30) || current - startAngle == 75f || (current - startAngle == 120f && margin > 30))
                {
                    span = 2f * step;
                }
                // A margin that is not a multiple of 7.5 gives a short first segment (margin 10
                // gives 2.5), which puts later segments back on the 7.5 grid.
                if (current == startAngle - margin && margin % step != 0f)
                {
                    span = margin % step;
                }
                int endKey;
                // The last segment is clamped to the end key and then replaced by the bottom
                // extremes, closing the wall on the silhouette.
                if (current + span > endAngle - margin)
                    endKey = (endAngle - margin) % 360;
                else
                    endKey = (int)((current + span) % 360f);
                PointF baseEnd = (PointF)basePoints[endKey];
                PointF capEnd = (PointF)capPoints[endKey];
                if (current + span >= endAngle - margin)
                {
                    baseEnd = baseBottom;
                    capEnd = capBottom;
                }
                // Quadrilateral runs along the base edge, up to the cap, back along the cap edge
                // and down to the start.
                GraphicsPath segmentPath = new GraphicsPath();
                segmentPath.AddLine(baseStart, baseEnd);
                segmentPath.AddLine(baseEnd, capEnd);
                segmentPath.AddLine(capEnd, capStart);
                segmentPath.AddLine(capStart, baseStart);
                // Shade rises linearly and then falls, peaking at 1.0 at sweep 30 (margin 0..30)
                // or at sweep 120 (otherwise). For example, margin 0 and sweep 15 give 0.9167 +
                // 0.0417 = 0.9583.
                float sweep = current - startAngle;
                if (margin < 0 || margin > 30)
                {
                    if (sweep <= 120f)
                        shade = 0.6666667f + 0.5f * (sweep / 180f);
                    else
                        shade = 1.3333334f - 0.5f * (sweep / 180f);
                }
                else if (sweep <= 30f)
                {
                    shade = 0.9166667f + 0.5f * (sweep / 180f);
                }
                else
                {
                    shade = 1.0833334f - 0.5f * (sweep / 180f);
                }
                // An exact 1.0 is lowered slightly, to 0.98889.
                if (shade == 1f)
                    shade -= 0.011111111f;
                using (Brush segmentBrush = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(segmentPath), shade))
                {
                    context.__n5feceb66ffc86f38d952786c(segmentBrush, segmentPath);
                }
                segmentPath.Dispose();
                // The two steps together advance current by span.
                current += span - step;
                current += step;
            }
        }
        using (Pen outline = LineStyleRenderer.CreatePen(dataPoint.vuk()))
        {
            // Arrays are sized by Count (361) and filled in key order; a missing key would make
            // the unboxing cast fail.
            PointF[] baseCurve = new PointF[basePoints.Count];
            PointF[] capCurve = new PointF[capPoints.Count];
            for (int key = 0; key <= 360; key++)
            {
                baseCurve[key] = (PointF)basePoints[key];
                capCurve[key] = (PointF)capPoints[key];
            }
            GraphicsPath basePath = new GraphicsPath();
            basePath.AddCurve(baseCurve);
            GraphicsPath capPath = new GraphicsPath();
            capPath.AddCurve(capCurve);
            // With zero rotation each ring is joined only by a straight line between its top and
            // bottom extremes.
            if (chart.GetRotation() == 0)
            {
                context.__n6b86b273ff34fce19d6b804e(outline, baseTop.X, baseTop.Y, baseBottom.X, baseBottom.Y);
                context.__n6b86b273ff34fce19d6b804e(outline, capTop.X, capTop.Y, capBottom.X, capBottom.Y);
            }
            else if (depth > 0f)
            {
                using (Brush capBrush = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(capPath), 0.7f))
                {
                    context.__n5feceb66ffc86f38d952786c(capBrush, capPath);
                }
                context.__n5feceb66ffc86f38d952786c(outline, capPath);
                ChartPainter2.ayir(context, baseBottomKey, baseTopKey, basePoints, outline);
            }
            else if (depth < 0f)
            {
                using (Brush baseBrush = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(capPath), 0f))
                {
                    context.__n5feceb66ffc86f38d952786c(baseBrush, basePath);
                }
                context.__n5feceb66ffc86f38d952786c(outline, basePath);
                ChartPainter2.ayir(context, baseBottomKey, baseTopKey, capPoints, outline);
            }
            else
            {
                using (Brush baseBrush = BrushFactory2.CreateBrushScaled(swatch, ImageUtil.GetBounds(capPath), 0.7f))
                {
                    context.__n5feceb66ffc86f38d952786c(baseBrush, basePath);
                }
                context.__n5feceb66ffc86f38d952786c(outline, basePath);
            }
            // Vertical edges join the two rings at their top and at their bottom extremes.
            if (depth != 0f)
            {
                context.__n6b86b273ff34fce19d6b804e(outline, baseTop.X, baseTop.Y, capTop.X, capTop.Y);
                context.__n6b86b273ff34fce19d6b804e(outline, baseBottom.X, baseBottom.Y, capBottom.X, capBottom.Y);
            }
            basePath.Dispose();
            capPath.Dispose();
        }
    }

    /// <summary>
    /// Returns the points with the largest Y (bottom) and smallest Y (top), along with their keys.
    /// PointF.Empty marks "not yet set", so a point at (0,0) is treated as unset. Ties keep the
    /// first point in Hashtable enumeration order, which is not key order. An empty table yields
    /// Empty points and key 0.
    /// </summary>
    private static void FindExtremePoints(Hashtable points, out PointF bottom, out PointF top, out int bottomKey, out int topKey)
    {
        bottom = PointF.Empty;
        top = PointF.Empty;
        bottomKey = 0;
        topKey = 0;
        IDictionaryEnumerator enumerator = points.GetEnumerator();
        while (enumerator.MoveNext())
        {
            PointF point = (PointF)enumerator.Value;
            if (bottom == PointF.Empty || point.Y > bottom.Y)
            {
                bottom = point;
                bottomKey = (int)enumerator.Key;
            }
            if (top == PointF.Empty || point.Y < top.Y)
            {
                top = point;
                topKey = (int)enumerator.Key;
            }
        }
    }
}
