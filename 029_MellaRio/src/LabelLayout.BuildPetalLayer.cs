/*
 * Draws an ellipse-like ring for a chart shape, or a slab made of two such rings, in perspective.
 * BuildPetalLayer samples half a turn of angles and mirrors each sample. It fills two tables keyed
 * by whole degrees 0 to 360: one for the top ring, and one for the bottom ring shifted down by
 * thickness. It then passes both tables to DrawPetalOutline. When thickness is nonzero,
 * DrawPetalOutline fills the side wall in shaded wedges; it then fills and outlines the ring that
 * faces the viewer and joins the two rims with edge lines. ComputeArcPoint gives one top-ring
 * point for any angle, using the same vertex-mode choice as the tables.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout
{
    /// <summary>
    /// radiusY sets the vertical half-axis of both rings. topScale and bottomScale scale the top
    /// and bottom rings in both X and Y. thickness is added to each bottom Y after projection, so
    /// it does not pass through GetVertexPoint.
    /// </summary>
    private static void BuildPetalLayer(Canvas canvas, ShapeElement shape, ChartView view, float left, float width, float radiusY, float perspective, float thickness, float bottomScale, float topScale)
    {
        // span is twice the horizontal distance of a point from this centre. The last argument to
        // GetVertexPoint records which side of the centre the point lies on and which half of the
        // ring its key belongs to.
        float centerX = view.GetGridStyle().CenterX();
        shape.Owner().GetSeriesGroup();
        Hashtable topPoints = new Hashtable();
        Hashtable bottomPoints = new Hashtable();
        float midX = left + width / 2f;
        // Each sample at angle a yields keys a and 360 - a with the same offset but different
        // modes. Keys already present are skipped, so a = 0 gives keys 0 and 360 and a = 180 gives
        // key 180 only once. Each table therefore ends with exactly 361 entries, which
        // DrawPetalOutline relies on.
        for (int angle = 0; angle <= 180; angle++)
        {
            double radian = angle * Math.PI / 180d;
            float offsetY = (float)(radiusY * Math.Sin(radian));
            float x = (float)(midX + width * topScale / 2f * Math.Cos(radian));
            float span;
            // Left of centre, the mirrored key gets mode 0 and the direct key mode 3; right of
            // centre they get 1 and 2. Example: left 0, width 100, topScale 1, centerX 50, angle
            // 60 gives x = 75, span 50, key 300 with mode 1 and key 60 with mode 2.
            if (x <= centerX)
            {
                span = 2f * (centerX - x);
                if (!topPoints.ContainsKey(360 - angle))
                {
                    topPoints.Add(360 - angle, GetVertexPoint(view, perspective, span, offsetY * topScale, 0));
                }
                if (!topPoints.ContainsKey(angle))
                {
                    topPoints.Add(angle, GetVertexPoint(view, perspective, span, offsetY * topScale, 3));
                }
            }
            else
            {
                span = 2f * (x - centerX);
                if (!topPoints.ContainsKey(360 - angle))
                {
                    topPoints.Add(360 - angle, GetVertexPoint(view, perspective, span, offsetY * topScale, 1));
                }
                if (!topPoints.ContainsKey(angle))
                {
                    topPoints.Add(angle, GetVertexPoint(view, perspective, span, offsetY * topScale, 2));
                }
            }

            // The bottom ring repeats the same steps with bottomScale, reusing offsetY from the
            // same angle.
            x = (float)(midX + width * bottomScale / 2f * Math.Cos(radian));
            if (x <= centerX)
            {
                span = 2f * (centerX - x);
                if (!bottomPoints.ContainsKey(360 - angle))
                {
                    PointF point = GetVertexPoint(view, perspective, span, offsetY * bottomScale, 0);
                    point.Y += thickness;
                    bottomPoints.Add(360 - angle, point);
                }
                if (!bottomPoints.ContainsKey(angle))
                {
                    PointF point = GetVertexPoint(view, perspective, span, offsetY * bottomScale, 3);
                    point.Y += thickness;
                    bottomPoints.Add(angle, point);
                }
            }
            else
            {
                span = 2f * (x - centerX);
                if (!bottomPoints.ContainsKey(360 - angle))
                {
                    PointF point = GetVertexPoint(view, perspective, span, offsetY * bottomScale, 1);
                    point.Y += thickness;
                    bottomPoints.Add(360 - angle, point);
                }
                if (!bottomPoints.ContainsKey(angle))
                {
                    PointF point = GetVertexPoint(view, perspective, span, offsetY * bottomScale, 2);
                    point.Y += thickness;
                    bottomPoints.Add(angle, point);
                }
            }
        }
        DrawPetalOutline(canvas, shape, topPoints, bottomPoints, thickness);
    }

    /// <summary>
    /// The radiusY argument is replaced by half the width times the sine. X uses the unscaled width
    /// while Y is multiplied by topScale.
    /// </summary>
    private static PointF ComputeArcPoint(Canvas canvas, ShapeElement shape, ChartView view, float left, float width, float radiusY, float perspective, float thickness, float bottomScale, float topScale, double angle)
    {
        float centerX = view.GetGridStyle().CenterX();
        float midX = left + width / 2f;
        double radian = angle * Math.PI / 180d;
        radiusY = (float)(width / 2f * Math.Sin(radian));
        float x = (float)(midX + width / 2f * Math.Cos(radian));
        // Both 180 and 360 count as the lower half. This matches BuildPetalLayer, where keys 180
        // and 360 are first added by the mirrored branch with mode 0 or 1. Angle 0 gets mode 3 or
        // 2, like key 0 there.
        bool lowerHalf = angle >= 180d && angle <= 360d;
        if (x <= centerX)
        {
            return GetVertexPoint(view, perspective, 2f * (centerX - x), radiusY * topScale, lowerHalf ? 0 : 3);
        }
        return GetVertexPoint(view, perspective, 2f * (x - centerX), radiusY * topScale, lowerHalf ? 1 : 2);
    }

    /// <summary>
    /// Both tables need integer keys 0 to 360. A missing key returns null from the Hashtable, and
    /// the PointF cast then throws.
    /// </summary>
    private static void DrawPetalOutline(Canvas canvas, ShapeElement shape, Hashtable topPoints, Hashtable bottomPoints, float thickness)
    {
        shape.Owner().GetSeriesGroup();
        ChartView view = shape.Workbook();
        TileStyle style = shape.PageSetup();
        // firstAngle sets where the side-wall walk starts and which shading band applies; only
        // values 0 to 360 select a band.
        int firstAngle = view.ShadowSize();
        PointF topRight, topLeft, bottomRight, bottomLeft;
        int topRightKey, topLeftKey, bottomRightKey, bottomLeftKey;
        // FindExtremes supplies the two end points of each ring and their keys. The left points
        // open the side walk, the right points close it, and all four are used for the edge lines.
        FindExtremes(topPoints, out topRight, out topLeft, out topRightKey, out topLeftKey);
        FindExtremes(bottomPoints, out bottomRight, out bottomLeft, out bottomRightKey, out bottomLeftKey);

        // The side wall covers 180 degrees, from 180 + firstAngle to 360 + firstAngle. angle is a
        // float because steps can be fractional.
        if (thickness != 0f)
        {
            int baseStart = 180;
            int baseEnd = 360;
            float shade = 0.5f;
            float stepSize = 7.5f;
            float angle = baseStart + firstAngle;
            while (angle <= baseEnd + firstAngle)
            {
                // Keys are truncated and wrapped, so an angle of 400 reads key 40.
                int startKey = (int)(angle % 360f);
                PointF startTop = (PointF)topPoints[startKey];
                PointF startBottom = (PointF)bottomPoints[startKey];
                // The first wedge starts exactly at the left extremes rather than at a table
                // entry.
                if (angle == baseStart + firstAngle)
                {
                    startTop = topLeft;
                    startBottom = bottomLeft;
                }

                float step = stepSize;
                float offset = angle - baseStart;
                // At these offsets the step doubles to 15, depending on firstAngle.
                if ((offset == 45f && firstAngle <= 30)
                    || (offset == 135f && firstAngle > 30)
                    || offset == 90f
                    || offset == 180f
                    || (offset == 225f && firstAngle > 120)
                    || offset == 270f
                    || (offset == 315f && firstAngle > 210)
                    || offset == 360f
                    || (offset == 405f && firstAngle > 300)
                    || offset == 450f)
                {
                    step = 2f * stepSize;
                }
                // The first step is shortened to land on the 7.5-degree grid. Example: firstAngle
                // 20 gives 20 % 7.5 = 5, so the step is 2.5 and the next angle is 202.5 (offset
                // 22.5). With firstAngle 0 the step is a full 7.5.
                if (angle == baseStart + firstAngle)
                {
                    step = stepSize - firstAngle % stepSize;
                }

                int endKey;
                // The end key is clamped to the end of the walk. Example: firstAngle 20 ends at
                // 380, which is key 20.
                if (angle + step > baseEnd + firstAngle)
                {
                    endKey = (baseEnd + firstAngle) % 360;
                }
                else
                {
                    endKey = (int)((angle + step) % 360f);
                }
                PointF endTop = (PointF)topPoints[endKey];
                PointF endBottom = (PointF)bottomPoints[endKey];
                // The last wedge ends at the right extremes.
                if (angle + step >= baseEnd + firstAngle)
                {
                    endTop = topRight;
                    endBottom = bottomRight;
                }

                // Each wedge is a quadrilateral: start top, end top, end bottom, start bottom.
                GraphicsPath sidePath = new GraphicsPath();
                PointF[] topArc = new PointF[(int)step + 1];
                int index = 0;
                for (int key = (int)angle; key <= (int)angle + (int)step; key++)
                {
                    topArc[index] = (PointF)topPoints[key % 360];
                    index++;
                }
                sidePath.AddLine(startTop, endTop);
                sidePath.AddLine(endTop, endBottom);
                PointF[] bottomArc = new PointF[(int)step + 1];
                index = 0;
                for (int key = (int)angle + (int)step; key >= (int)angle; key--)
                {
                    bottomArc[index] = (PointF)bottomPoints[key % 360];
                    index++;
                }
                sidePath.AddLine(endBottom, startBottom);
                sidePath.AddLine(startBottom, startTop);

                // Shade rises linearly to 1 at the middle of the band and then falls. Example,
                // firstAngle 20: offset 20 gives 0.75 + 0.5 × 20 / 90 ≈ 0.861, offset 45 gives
                // 1.125 − 0.125 = 1.0, and offset 180 gives 0.625. If firstAngle is negative or
                // above 360, shade is not recomputed and keeps 0.5 or the previous wedge's value.
                if (firstAngle >= 0)
                {
                    if (firstAngle <= 30)
                    {
                        shade = offset < 45f ? 0.75f + 0.5f * (offset / 90f) : 1.125f - 0.5f * (offset / 180f);
                    }
                    else if (firstAngle <= 120)
                    {
                        shade = offset < 135f ? 0.625f + 0.5f * (offset / 180f) : 1.375f - 0.5f * (offset / 180f);
                    }
                    else if (firstAngle <= 210)
                    {
                        shade = offset < 225f ? 0.625f + 0.5f * ((offset - 90f) / 180f) : 1.375f - 0.5f * ((offset - 90f) / 180f);
                    }
                    else if (firstAngle <= 300)
                    {
                        shade = offset < 315f ? 0.625f + 0.5f * ((offset - 180f) / 180f) : 1.375f - 0.5f * ((offset - 180f) / 180f);
                    }
                    else if (firstAngle <= 360)
                    {
                        shade = offset < 405f ? 0.625f + 0.5f * ((offset - 270f) / 180f) : 1.375f - 0.5f * ((offset - 270f) / 180f);
                    }
                }
                // An exact 1 is lowered slightly, so the brush never receives exactly 1.
                if (shade == 1f)
                {
                    shade -= 0.011111111f;
                }

                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(sidePath), shade))
                {
                    canvas.FillPath(brush, sidePath);
                }
                sidePath.Dispose();
                // Advancing by the step makes the wedges meet edge to edge; the loop ends once
                // angle passes the end of the walk.
                angle += step;
            }
        }

        using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
        {
            GraphicsPath topPath = new GraphicsPath();
            GraphicsPath bottomPath = new GraphicsPath();
            // Both arrays are sized by the top table's count, while the loop reads keys 0 to 360.
            // Both tables must therefore hold those 361 keys.
            PointF[] topCurve = new PointF[topPoints.Count];
            PointF[] bottomCurve = new PointF[topPoints.Count];
            for (int index = 0; index <= 360; index++)
            {
                topCurve[index] = (PointF)topPoints[index];
                bottomCurve[index] = (PointF)bottomPoints[index];
            }
            // AddCurve fits a cardinal spline through the points in key order.
            topPath.AddCurve(topCurve);
            bottomPath.AddCurve(bottomCurve);

            // The sign of GetLegendWidth picks which ring faces the viewer. When it is positive,
            // negative thickness fills the bottom ring at 0.7 and draws the top rim; positive
            // thickness fills the top ring with shade 0 and draws the bottom rim; zero thickness
            // fills the top ring at 0.7.
            if (view.GetLegendWidth() > 0)
            {
                if (thickness < 0f)
                {
                    using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(bottomPath), 0.7f))
                    {
                        canvas.FillPath(brush, bottomPath);
                    }
                    canvas.DrawPath(pen, bottomPath);
                    DrawCurve(canvas, topRightKey, topLeftKey, topPoints, pen);
                }
                else if (thickness > 0f)
                {
                    using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(bottomPath), 0f))
                    {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPath(pen, topPath);
                    DrawCurve(canvas, topRightKey, topLeftKey, bottomPoints, pen);
                }
                else
                {
                    using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(bottomPath), 0.7f))
                    {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPath(pen, topPath);
                }
            }
            else if (view.GetLegendWidth() >= 0)
            {
                canvas.DrawLine(pen, topLeft.X, topLeft.Y, topRight.X, topRight.Y);
                canvas.DrawLine(pen, bottomLeft.X, bottomLeft.Y, bottomRight.X, bottomRight.Y);
            }
            else
            {
                // With GetLegendWidth negative, the thickness-sign roles swap relative to the
                // positive branch, and shade 0 and 0.7 swap with them.
                if (thickness < 0f)
                {
                    using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(bottomPath), 0f))
                    {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPath(pen, topPath);
                    DrawCurve(canvas, topRightKey, topLeftKey, bottomPoints, pen);
                }
                else if (thickness > 0f)
                {
                    using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(bottomPath), 0.7f))
                    {
                        canvas.FillPath(brush, bottomPath);
                    }
                    canvas.DrawPath(pen, bottomPath);
                    DrawCurve(canvas, topRightKey, topLeftKey, topPoints, pen);
                }
                else
                {
                    using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(bottomPath), 0f))
                    {
                        canvas.FillPath(brush, topPath);
                    }
                    canvas.DrawPath(pen, topPath);
                }
            }

            // Vertical edges join the two rims at the left and right extremes; they are drawn only
            // when the slab has depth.
            if (thickness != 0f)
            {
                canvas.DrawLine(pen, topLeft.X, topLeft.Y, bottomLeft.X, bottomLeft.Y);
                canvas.DrawLine(pen, topRight.X, topRight.Y, bottomRight.X, bottomRight.Y);
            }
            topPath.Dispose();
            bottomPath.Dispose();
        }
    }
}
