/*
 * Draws a cylinder as a top and a bottom outline plus shaded side strips between them.
 * DrawCylinder samples both outlines at every whole degree from 0 to 360 and stores the points in
 * two Hashtables keyed by degree, shifting the bottom one by bottomY. DrawCylinderBody reads those
 * tables to find the leftmost and rightmost points, fill the side strips and fill and stroke the
 * end faces. It uses DrawArc for the partial outline. Each corner point comes from GetCornerPoint,
 * with a mode picked by the side of the header band's center line and the half of the circle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    private static void DrawCylinder(Canvas canvas, LayoutNode node, PagePreview preview, float left, float width, float value,
        float depth, float bottomY, float bottomScale, float topScale)
    {
        // The header band's center X splits points into left and right. curveHalf is twice a
        // point's horizontal distance from this line.
        float axisX = preview.HeaderBandHost().CenterX();
        Hashtable topCache = new Hashtable();
        Hashtable bottomCache = new Hashtable();
        float middleX = left + width / 2f;
        float curveHalf;
        int i = 0;
        // Each pass i fills two keys, i and 360 - i, so 181 passes give keys 0 through 360. At i =
        // 0 that is 0 and 360, and at i = 180 both keys are 180, so the second add is skipped.
        // Each table ends with 361 entries.
        while (i <= 180)
        {
            double radians = i * Math.PI / 180;
            // Because sin is never negative on 0..180, newValue runs 0 → value → 0. The
            // half-circle difference comes only from the GetCornerPoint mode: 0/1 for keys 360 - i
            // and 3/2 for keys i.
            float newValue = (float)(value * Math.Sin(radians));
            // The top ring's horizontal radius is width * topScale / 2. For example, with left =
            // 10, width = 40 and topScale = 1, i = 0 gives pointX = 30 + 20 = 50 and i = 180 gives
            // 10.
            float pointX = (float)(middleX + width * topScale / 2f * Math.Cos(radians));
            #region 获取对称轴两侧的点的坐标
            if (pointX <= axisX)
            {
                curveHalf = 2f * (axisX - pointX);
                if (!topCache.ContainsKey(360 - i))
                    topCache.Add(360 - i, GetCornerPoint(preview, depth, curveHalf, newValue * topScale, 0));
                if (!topCache.ContainsKey(i))
                    topCache.Add(i, GetCornerPoint(preview, depth, curveHalf, newValue * topScale, 3));
            }
            else
            {
                curveHalf = 2f * (pointX - axisX);
                if (!topCache.ContainsKey(360 - i))
                    topCache.Add(360 - i, GetCornerPoint(preview, depth, curveHalf, newValue * topScale, 1));
                if (!topCache.ContainsKey(i))
                    topCache.Add(i, GetCornerPoint(preview, depth, curveHalf, newValue * topScale, 2));
            }

            // The bottom ring reuses the same angle with bottomScale in place of topScale.
            pointX = (float)(middleX + width * bottomScale / 2f * Math.Cos(radians));
            if (pointX <= axisX)
            {
                curveHalf = 2f * (axisX - pointX);
                if (!bottomCache.ContainsKey(360 - i))
                {
                    PointF tempPoint = GetCornerPoint(preview, depth, curveHalf, newValue * bottomScale, 0);
                    // The bottom ring is moved vertically by bottomY after the corner calculation.
                    // The sign of bottomY later decides which end face is filled.
                    tempPoint.Y += bottomY;
                    bottomCache.Add(360 - i, tempPoint);
                }
                if (!bottomCache.ContainsKey(i))
                {
                    PointF tempPoint = GetCornerPoint(preview, depth, curveHalf, newValue * bottomScale, 3);
                    tempPoint.Y += bottomY;
                    bottomCache.Add(i, tempPoint);
                }
            }
            else
            {
                curveHalf = 2f * (pointX - axisX);
                if (!bottomCache.ContainsKey(360 - i))
                {
                    PointF tempPoint = GetCornerPoint(preview, depth, curveHalf, newValue * bottomScale, 1);
                    tempPoint.Y += bottomY;
                    bottomCache.Add(360 - i, tempPoint);
                }
                if (!bottomCache.ContainsKey(i))
                {
                    PointF tempPoint = GetCornerPoint(preview, depth, curveHalf, newValue * bottomScale, 2);
                    tempPoint.Y += bottomY;
                    bottomCache.Add(i, tempPoint);
                }
            }
            #endregion
            i++;
        }

        // Both tables are complete here, and DrawCylinderBody expects every integer key from 0 to
        // 360.
        DrawCylinderBody(canvas, node, topCache, bottomCache, bottomY);
    }

    /// <summary>
    /// Returns one top-ring point for any degree, using the same left/right and half-circle mode
    /// rules as the loop in DrawCylinder. Degrees 180..360 get modes 0/1 and the rest get 3/2. The
    /// vertical offset is width / 2 times the sine, scaled by topScale.
    /// </summary>
    private static PointF GetPointByDegree(Canvas canvas, LayoutNode node, PagePreview preview, float left, float width, float value,
        float depth, float bottomY, float bottomScale, float topScale, double degree)
    {
        float axisX = preview.HeaderBandHost().CenterX();
        float middleX = left + width / 2f;
        double radians = degree * Math.PI / 180;
        value = (float)(width / 2f * Math.Sin(radians));
        float pointX = (float)(middleX + width / 2f * Math.Cos(radians));
        float curveHalf;
        if (pointX <= axisX)
        {
            curveHalf = 2f * (axisX - pointX);
            if (degree >= 180d && degree <= 360d)
                return GetCornerPoint(preview, depth, curveHalf, value * topScale, 0);
            return GetCornerPoint(preview, depth, curveHalf, value * topScale, 3);
        }
        curveHalf = 2f * (pointX - axisX);
        if (degree >= 180d && degree <= 360d)
            return GetCornerPoint(preview, depth, curveHalf, value * topScale, 1);
        return GetCornerPoint(preview, depth, curveHalf, value * topScale, 2);
    }

    private static void DrawCylinderBody(Canvas canvas, LayoutNode node, Hashtable topCache, Hashtable bottomCache, float bottomY)
    {
        _ = node.GetParentHost().Axis;
        PagePreview preview = node.GetContext();
        BrushFactory brushes = node.GetChildLayoutField();
        // ShadowSize rotates where the strip sweep begins and ends, and it selects the shading
        // band used below.
        int angle = preview.ShadowSize();
        PointF topMaxPoint, topMinPoint, bottomMaxPoint, bottomMinPoint;
        int topMaxKey, topMinKey, bottomMaxKey, bottomMinKey;
        // The extremes are by X only. The leftmost and rightmost points become the silhouette
        // edges and the bounds of the sweep.
        FindExtremePoints(topCache, out topMaxPoint, out topMinPoint, out topMaxKey, out topMinKey);
        FindExtremePoints(bottomCache, out bottomMaxPoint, out bottomMinPoint, out bottomMaxKey, out bottomMinKey);

        if (bottomY != 0f)
        {
            // The sweep covers 180 degrees, from 180 + angle to 360 + angle. Keys wrap with % 360,
            // so with angle = 90 the sweep reads keys 270..359 and then 0..90.
            int beginDegree = 180, offset = 360;//跨度起点
            float ratio = 0.5f,
                split = 7.5f,
                curveY = beginDegree + angle;
            while (curveY <= offset + angle)
            {
                int startKey = (int)(curveY % 360f);
                PointF topStart = (PointF)topCache[startKey];
                PointF bottomStart = (PointF)bottomCache[startKey];
                // The first strip is anchored to the extreme left points and does not use the
                // table entry.
                if (curveY == beginDegree + angle)
                {
                    topStart = topMinPoint;
                    bottomStart = bottomMinPoint;
                }

                float space = split;
                float degree = curveY - beginDegree;
                // At these degrees the step doubles to 15. The angle-gated cases match the shading
                // band breakpoints below.
                if ((degree == 45f && angle <= 30) || (degree == 135f && angle > 30) || degree == 90f || degree == 180f
                    || (degree == 225f && angle > 120) || degree == 270f || (degree == 315f && angle > 210)
                    || degree == 360f || (degree == 405f && angle > 300) || degree == 450f)
                    space = 2f * split;
                // The first strip is shortened so that later strips fall on multiples of 7.5 from
                // 180. With angle = 20, space = 7.5 - 5 = 2.5, so the next curveY is 202.5.
                if (curveY == beginDegree + angle)
                    space = split - angle % split;

                // The end degree is clamped at the sweep's end. Fractional degrees are truncated
                // to an integer key, so 187.5 reads key 187.
                int endKey = curveY + space > offset + angle ? (offset + angle) % 360 : (int)((curveY + space) % 360f);
                PointF topEnd = (PointF)topCache[endKey];
                PointF bottomEnd = (PointF)bottomCache[endKey];
                // The last strip closes onto the extreme right points.
                if (curveY + space >= offset + angle)
                {
                    topEnd = topMaxPoint;
                    bottomEnd = bottomMaxPoint;
                }

                GraphicsPath path = new GraphicsPath();
                path.AddLine(topStart, topEnd);
                path.AddLine(topEnd, bottomEnd);
                path.AddLine(bottomEnd, bottomStart);
                path.AddLine(bottomStart, topStart);

                // Each band makes the shade rise linearly and then fall around its midpoint. For
                // example, with angle = 0 and degree = 0, ratio = 0.75. At degree 90 it is 1.125 -
                // 0.25 = 0.875.
                if (angle >= 0 && angle <= 30)
                    ratio = degree < 45f ? 0.75f + 0.5f * (degree / 90f) : 1.125f - 0.5f * (degree / 180f);
                else if (angle > 30 && angle <= 120)
                    ratio = degree < 135f ? 0.625f + 0.5f * (degree / 180f) : 1.375f - 0.5f * (degree / 180f);
                else if (angle > 120 && angle <= 210)
                    ratio = degree < 225f ? 0.625f + 0.5f * ((degree - 90f) / 180f) : 1.375f - 0.5f * ((degree - 90f) / 180f);
                else if (angle > 210 && angle <= 300)
                    ratio = degree < 315f ? 0.625f + 0.5f * ((degree - 180f) / 180f) : 1.375f - 0.5f * ((degree - 180f) / 180f);
                else if (angle > 300 && angle <= 360)
                    ratio = degree < 405f ? 0.625f + 0.5f * ((degree - 270f) / 180f) : 1.375f - 0.5f * ((degree - 270f) / 180f);
                // An exact 1 is nudged to 0.98888889 before filling.
                if (ratio == 1f)
                    ratio -= 0.011111111f;

                brushes.FillArea(path, ratio);
                path.Dispose();
                curveY += space;
            }
        }

        GraphicsPath topPath = new GraphicsPath();
        GraphicsPath bottomPath = new GraphicsPath();
        PointF[] topPoints = new PointF[topCache.Count];
        PointF[] bottomPoints = new PointF[topCache.Count];
        // The loop reads keys 0..360 in order, so the curve follows the ring around and closes
        // where key 360 meets key 0.
        for (int k = 0; k <= 360; k++)
        {
            topPoints[k] = (PointF)topCache[k];
            bottomPoints[k] = (PointF)bottomCache[k];
        }
        topPath.AddCurve(topPoints);
        bottomPath.AddCurve(bottomPoints);

        // Three branches by border size: positive, zero and negative. A positive or negative size
        // fills and strokes one end face at 0.7 or 1/3 shade, choosing the face from the sign of
        // bottomY. It then draws the partial arc. Zero only draws two connecting lines through the
        // extremes.
        if (preview.BorderSize() > 0)
        {
            if (bottomY < 0f)
            {
                brushes.FillArea(bottomPath, 0.7f);
                node.GetMainController().DrawPath(bottomPath);
                DrawArc(canvas, node, topMaxKey, topMinKey, topCache);
            }
            else if (bottomY > 0f)
            {
                brushes.FillArea(topPath, 0.7f);
                node.GetMainController().DrawPath(topPath);
                DrawArc(canvas, node, topMaxKey, topMinKey, bottomCache);
            }
            else
            {
                brushes.FillArea(topPath, 0.7f);
                node.GetMainController().DrawPath(topPath);
            }
        }
        else if (preview.BorderSize() == 0)
        {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddLine(topMinPoint.X, topMinPoint.Y, topMaxPoint.X, topMaxPoint.Y);
            sidePath.AddLine(bottomMinPoint.X, bottomMinPoint.Y, bottomMaxPoint.X, bottomMaxPoint.Y);
            node.GetMainController().DrawPath(sidePath);
        }
        else
        {
            if (bottomY < 0f)
            {
                brushes.FillArea(topPath, 0.33333334f);
                node.GetMainController().DrawPath(topPath);
                DrawArc(canvas, node, topMaxKey, topMinKey, bottomCache);
            }
            else if (bottomY > 0f)
            {
                brushes.FillArea(bottomPath, 0.33333334f);
                node.GetMainController().DrawPath(bottomPath);
                DrawArc(canvas, node, topMaxKey, topMinKey, topCache);
            }
            else
            {
                brushes.FillArea(topPath, 0.33333334f);
                node.GetMainController().DrawPath(topPath);
            }
        }

        // The two vertical silhouette edges are drawn only when the ends are vertically apart.
        // They join the leftmost and the rightmost points.
        if (bottomY != 0f)
        {
            GraphicsPath edgePath = new GraphicsPath();
            edgePath.StartFigure();
            edgePath.AddLine(topMinPoint.X, topMinPoint.Y, bottomMinPoint.X, bottomMinPoint.Y);
            edgePath.StartFigure();
            edgePath.AddLine(topMaxPoint.X, topMaxPoint.Y, bottomMaxPoint.X, bottomMaxPoint.Y);
            node.GetMainController().DrawPath(edgePath);
        }
        topPath.Dispose();
        bottomPath.Dispose();
    }

    //找到两点之间的最值点
    private static void FindExtremePoints(Hashtable cacheBase, out PointF maxPoint, out PointF minPoint, out int maxKey, out int minKey)
    {
        // PointF.Empty serves as "nothing seen yet", so the first entry seeds both extremes. Ties
        // keep the earlier entry in Hashtable enumeration order.
        maxPoint = PointF.Empty; minPoint = PointF.Empty;
        maxKey = 0; minKey = 0;
        IDictionaryEnumerator cacheBaseEnumer = cacheBase.GetEnumerator();
        while (cacheBaseEnumer.MoveNext())
        {
            PointF value = (PointF)cacheBaseEnumer.Value;
            if (maxPoint == PointF.Empty || value.X > maxPoint.X)
            {
                maxPoint = value;
                maxKey = (int)cacheBaseEnumer.Key;
            }
            if (minPoint == PointF.Empty || value.X < minPoint.X)
            {
                minPoint = value;
                minKey = (int)cacheBaseEnumer.Key;
            }
        }
    }

    /// <summary>
    /// Copies an ArrayList of PointF into an array, reversing it when asked. For example, [a, b, c]
    /// with reverse gives [c, b, a].
    /// </summary>
    internal static PointF[] ToPointArray(ArrayList arr, bool reverse)
    {
        PointF[] points = new PointF[arr.Count];
        for (int i = 0; i < arr.Count; i++)
        {
            if (reverse)
                points[arr.Count - 1 - i] = (PointF)arr[i];
            else
                points[i] = (PointF)arr[i];
        }
        return points;
    }

    #region 绘制两点之间的弧线
    /// <summary>
    /// Strokes the outline from beginDegree to endDegree inclusive, one table point per degree.
    /// When the start is past the end, 360 is added so the walk wraps. For example, begin = 300 and
    /// end = 20 become 300..380, giving 81 points read as keys 300..359 and then 0..20.
    /// </summary>
    internal static void DrawArc(Canvas canvas, LayoutNode node, int endDegree, int beginDegree, Hashtable cache)
    {
        if (beginDegree > endDegree)
            endDegree += 360;
        PointF[] points = new PointF[Math.Abs(endDegree - beginDegree + 1)];
        int index = 0;
        for (int degree = beginDegree; degree <= endDegree; degree++)
        {
            points[index] = (PointF)cache[degree % 360];
            index++;
        }
        GraphicsPath path = new GraphicsPath();
        path.AddCurve(points);
        node.GetMainController().DrawPath(path);
    }
    #endregion
}
