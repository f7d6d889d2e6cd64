/*
 * Draws one ring as a filled, outlined 3-D shape. DrawCurvedRing samples an outer and an inner
 * elliptical outline at whole-degree keys through LabelLayout.GetVertexPoint. It then uses
 * FindExtremes to find each outline's highest and lowest points. When thickness is nonzero, it
 * fills the band between the outlines in shaded quadrilateral slices, and it finally strokes the
 * outlines with a dashed pen. The two Hashtables carry the points from step to step, and every key
 * from 0 to 360 must be present before the outline arrays are filled.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartRenderer
{
    #region Methods
    /// Render curved ring
    private static void DrawCurvedRing(Canvas canvas, ShapeElement shape, ChartView view, float center, float height, float radius, float elevation, float thickness, float innerScale, float outerScale)
    {
        TileStyle style = shape.PageSetup();
        float baseline = view.GetGridStyle().CenterX();
        // Each table maps an integer angle in degrees to a projected PointF, giving 361 entries
        // (keys 0 to 360) after the loop; each read casts the boxed value back to PointF.
        Hashtable outerRing = new Hashtable();
        Hashtable innerRing = new Hashtable();
        // For example, center 100 and height 40 give a middle of 80.
        float middle = center - height / 2f;
        // Only the first quadrant is computed; each angle is mirrored to 180-angle, 180+angle,
        // angle and 360-angle, so 0..90 covers every key from 0 to 360.
        for (int angle = 0; angle <= 90; angle++)
        {
            double radians = angle * 3.141592653589793 / 180d;
            float outerX = (float)(radius * outerScale * Math.Cos(radians));
            // Upper and lower Y mirror each other about middle: with height 40 and outerScale 1,
            // angle 90 gives middle-20 and middle+20, and angle 0 puts both at middle.
            float upperY = (float)(middle - height * outerScale / 2f * Math.Sin(radians));
            float lowerY = (float)(middle + height * outerScale / 2f * Math.Sin(radians));
            float depth;
            int backCode;
            int frontCode;
            // Depth is twice the distance between the ring level and the grid baseline; the side
            // of the baseline picks codes 0/3 or 1/2, with the first code used for keys 90..270
            // and the second for the rest.
            if (elevation <= baseline)
            {
                depth = 2f * (baseline - elevation);
                backCode = 0;
                frontCode = 3;
            }
            else
            {
                depth = 2f * (elevation - baseline);
                backCode = 1;
                frontCode = 2;
            }
            // At angle 0 the keys 180-0 and 180+0 coincide, and at angle 90 keys 90 and 270 each
            // come up twice; the guards keep the first point because Hashtable.Add throws on a
            // duplicate key.
            if (!outerRing.ContainsKey(180 - angle))
            {
                outerRing.Add(180 - angle, LabelLayout.GetVertexPoint(view, upperY, depth, outerX, backCode));
            }
            if (!outerRing.ContainsKey(180 + angle))
            {
                outerRing.Add(180 + angle, LabelLayout.GetVertexPoint(view, lowerY, depth, outerX, backCode));
            }
            if (!outerRing.ContainsKey(angle))
            {
                outerRing.Add(angle, LabelLayout.GetVertexPoint(view, upperY, depth, outerX, frontCode));
            }
            if (!outerRing.ContainsKey(360 - angle))
            {
                outerRing.Add(360 - angle, LabelLayout.GetVertexPoint(view, lowerY, depth, outerX, frontCode));
            }

            // The inner outline sits at elevation plus thickness, so a zero thickness gives it the
            // same depth and codes as the outer outline.
            float innerTop = elevation + thickness;
            float innerX = (float)(radius * innerScale * Math.Cos(radians));
            upperY = (float)(middle - height * innerScale / 2f * Math.Sin(radians));
            lowerY = (float)(middle + height * innerScale / 2f * Math.Sin(radians));
            if (innerTop <= baseline)
            {
                depth = 2f * (baseline - innerTop);
                backCode = 0;
                frontCode = 3;
            }
            else
            {
                depth = 2f * (innerTop - baseline);
                backCode = 1;
                frontCode = 2;
            }
            if (!innerRing.ContainsKey(180 - angle))
            {
                innerRing.Add(180 - angle, LabelLayout.GetVertexPoint(view, upperY, depth, innerX, backCode));
            }
            if (!innerRing.ContainsKey(180 + angle))
            {
                innerRing.Add(180 + angle, LabelLayout.GetVertexPoint(view, lowerY, depth, innerX, backCode));
            }
            if (!innerRing.ContainsKey(angle))
            {
                innerRing.Add(angle, LabelLayout.GetVertexPoint(view, upperY, depth, innerX, frontCode));
            }
            if (!innerRing.ContainsKey(360 - angle))
            {
                innerRing.Add(360 - angle, LabelLayout.GetVertexPoint(view, lowerY, depth, innerX, frontCode));
            }
        }

        PointF outerBottom;
        PointF outerTop;
        int outerBottomKey;
        int outerTopKey;
        PointF innerBottom;
        PointF innerTopPoint;
        int innerBottomKey;
        int innerTopKey;
        FindExtremes(outerRing, out outerBottom, out outerTop, out outerBottomKey, out outerTopKey);
        FindExtremes(innerRing, out innerBottom, out innerTopPoint, out innerBottomKey, out innerTopKey);

        if (thickness != 0f)
        {
            // The band covers keys 90 through 270, shifted back by the view's ShadowSize;
            // ShadowSize 10, for example, walks from 80 to 260.
            int startAngle = 90;
            int endAngle = 270;
            int rotation = view.ShadowSize();
            float step = 7.5f;
            float current = startAngle - rotation;
            while (current <= endAngle - rotation)
            {
                // Fractional positions truncate to the integer key below, so 97.5 reads key 97.
                int startIndex = (int)(current % 360f);
                PointF startOuter = (PointF)outerRing[startIndex];
                PointF startInner = (PointF)innerRing[startIndex];
                // The first slice starts exactly at the rings' highest points instead of at the
                // sampled key.
                if (current == startAngle - rotation)
                {
                    startOuter = outerTop;
                    startInner = innerTopPoint;
                }

                float sweep = step;
                float offset = current - startAngle;
                // At fixed offsets from 90 a slice is doubled to 15 degrees; which offsets apply
                // depends on whether ShadowSize is above 30.
                if ((offset == 30f && rotation <= 30) || offset == 75f || (offset == 120f && rotation > 30))
                {
                    sweep = 2f * step;
                }
                // When ShadowSize is not a multiple of 7.5, the first slice is shortened so later
                // slices fall on the 7.5 grid measured from 90; ShadowSize 10 gives a first sweep
                // of 2.5, moving from 80 to 82.5.
                if (current == startAngle - rotation && rotation % step != 0f)
                {
                    sweep = rotation % step;
                }

                // An overshooting sweep is clamped to the last key, and the final slice then ends
                // at the bottom points found by FindExtremes.
                int endIndex = current + sweep > endAngle - rotation
                    ? (endAngle - rotation) % 360
                    : (int)((current + sweep) % 360f);
                PointF endOuter = (PointF)outerRing[endIndex];
                PointF endInner = (PointF)innerRing[endIndex];
                if (current + sweep >= endAngle - rotation)
                {
                    endOuter = outerBottom;
                    endInner = innerBottom;
                }

                GraphicsPath segment = new GraphicsPath();
                // The slice is a quadrilateral: along the outer outline, across to the inner
                // outline, back along it, then closed.
                segment.AddLine(startOuter, endOuter);
                segment.AddLine(endOuter, endInner);
                segment.AddLine(endInner, startInner);
                segment.AddLine(startInner, startOuter);

                float shade;
                // Shade rises at 1/360 per degree of offset up to a peak of 1, then falls. The
                // peak is at offset 120 when ShadowSize is outside 0..30 and at offset 30
                // otherwise; ShadowSize 0 gives about 0.9167 at offset 0 and 0.5833 at offset 180.
                if (rotation < 0 || rotation > 30)
                {
                    shade = offset <= 120f
                        ? 0.6666667f + 0.5f * (offset / 180f)
                        : 1.3333334f - 0.5f * (offset / 180f);
                }
                else
                {
                    shade = offset <= 30f
                        ? 0.9166667f + 0.5f * (offset / 180f)
                        : 1.0833334f - 0.5f * (offset / 180f);
                }
                // A shade of exactly 1 is lowered by 1/90, so the peak slice is passed as about
                // 0.9889.
                if (shade == 1f)
                {
                    shade -= 0.011111111f;
                }

                // The brush is sized to this slice's bounds and disposed after the fill; the path
                // is disposed on its own afterward.
                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(segment), shade))
                {
                    canvas.FillPath(brush, segment);
                }
                segment.Dispose();
                current += sweep;
            }
        }

        using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
        {
            // Both arrays have 361 slots to match keys 0..360. Keys 0 and 360 come from the same
            // inputs, so each spline ends where it starts.
            PointF[] outerCurve = new PointF[outerRing.Count];
            PointF[] innerCurve = new PointF[innerRing.Count];
            for (int index = 0; index <= 360; index++)
            {
                outerCurve[index] = (PointF)outerRing[index];
                innerCurve[index] = (PointF)innerRing[index];
            }
            GraphicsPath outerPath = new GraphicsPath();
            outerPath.AddCurve(outerCurve);
            GraphicsPath innerPath = new GraphicsPath();
            innerPath.AddCurve(innerCurve);

            // With ShadowSize 0, each ring is outlined only by a straight line between its top and
            // bottom points.
            if (view.ShadowSize() == 0)
            {
                canvas.DrawLine(pen, outerTop.X, outerTop.Y, outerBottom.X, outerBottom.Y);
                canvas.DrawLine(pen, innerTopPoint.X, innerTopPoint.Y, innerBottom.X, innerBottom.Y);
            }
            else if (thickness > 0f)
            {
                // For positive thickness, the inner outline is filled at shade 0.7 and stroked,
                // and only the outer arc between its bottom and top keys goes through
                // LabelLayout.DrawCurve.
                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(innerPath), 0.7f))
                {
                    canvas.FillPath(brush, innerPath);
                }
                canvas.DrawPath(pen, innerPath);
                LabelLayout.DrawCurve(canvas, outerBottomKey, outerTopKey, outerRing, pen);
            }
            else if (thickness < 0f)
            {
                // For negative thickness, the outer outline is filled using a brush sized from the
                // inner path's bounds at shade 0. The arc drawn comes from the inner ring, using
                // the outer ring's keys.
                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(innerPath), 0f))
                {
                    canvas.FillPath(brush, outerPath);
                }
                canvas.DrawPath(pen, outerPath);
                LabelLayout.DrawCurve(canvas, outerBottomKey, outerTopKey, innerRing, pen);
            }
            else
            {
                // With zero thickness and a nonzero ShadowSize, only the outer outline is filled
                // at 0.7 and stroked, since no band was drawn.
                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(innerPath), 0.7f))
                {
                    canvas.FillPath(brush, outerPath);
                }
                canvas.DrawPath(pen, outerPath);
            }

            if (thickness != 0f)
            {
                // These lines join the two outlines at their top and bottom points, closing the
                // ends of the band.
                canvas.DrawLine(pen, outerTop.X, outerTop.Y, innerTopPoint.X, innerTopPoint.Y);
                canvas.DrawLine(pen, outerBottom.X, outerBottom.Y, innerBottom.X, innerBottom.Y);
            }
            outerPath.Dispose();
            innerPath.Dispose();
        }
    }

    /// Finds the lowest and highest points of a ring outline
    private static void FindExtremes(Hashtable points, out System.Drawing.PointF bottom, out System.Drawing.PointF top, out int bottomKey, out int topKey)
    {
        System.Drawing.PointF pointF = default(System.Drawing.PointF);
        bottom = System.Drawing.PointF.Empty;
        top = System.Drawing.PointF.Empty;
        // An empty table leaves both points as PointF.Empty and both keys 0.
        bottomKey = 0;
        topKey = 0;
        IDictionaryEnumerator dictionaryEnumerator = points.GetEnumerator();
        while (dictionaryEnumerator.MoveNext())
        {
            pointF = (System.Drawing.PointF)dictionaryEnumerator.Value;
            // Smaller Y lies higher on the canvas, so top keeps the minimum Y and bottom the
            // maximum, with PointF.Empty meaning not yet set. Because the comparisons are strict,
            // which of several equal points is kept depends on Hashtable enumeration order.
            if (top == System.Drawing.PointF.Empty || pointF.Y < top.Y)
            {
                top = pointF;
                topKey = (int)dictionaryEnumerator.Key;
            }
            if (bottom == System.Drawing.PointF.Empty || pointF.Y > bottom.Y)
            {
                bottom = pointF;
                bottomKey = (int)dictionaryEnumerator.Key;
            }
        }
    }
    #endregion
}
