/*
 * Computes projected point sets for bar-chart shapes and hands them to drawing helpers: two-point
 * label edges, eight-point boxes or pyramids, 361-point elliptical rings for cylinders or cones,
 * and connector polygons between consecutive bars. Each point comes from GetCornerPoint, which
 * receives a horizontal offset measured from the column middle, a depth value equal to twice the
 * distance between a position and the header band's CenterX, and a corner index 0–3. Columns at or
 * left of the middle use corners 0/1 with negated offsets, and the rest use 3/2. When the axis's
 * FitToPage is set, column numbers are reversed and the right-hand corners are always used. Within
 * each corner pair, the first serves positions at or below the baseline.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// 获取坐标值
    /// </summary>
    /// <param name="column">列号</param>
    /// <param name="columnCount">列的总个数</param>
    internal static PointF[] BuildLabelPoints(Canvas canvas, PagePreview preview, float left, float inset, float position, float barWidth, int column, int columnCount)
    {
        // Gap is barWidth scaled by ZoomHeight as a percentage, and only half of it widens the
        // offset; for example, barWidth 10 with ZoomHeight 20 gives gap 2.
        float gap = (barWidth * preview.ZoomHeight()) / 100f;
        PointF[] points = new PointF[2];
        float baseline = preview.HeaderBandHost().CenterX();
        LogarithmicAxis axis = preview.CornerBarHost();
        float columnWidth = preview.HeaderBandHost().Height() / columnCount;
        float middle = columnCount / 2f;
        float depth;
        float offset;
        if (axis.FitToPage())
        {
            // Reversal maps column 1 to columnCount and columnCount to 1; with 4 columns, column 1
            // becomes 4.
            column = columnCount + 1 - column;
        }
        // Columns strictly past the middle take this branch, and FitToPage forces it. With 3
        // columns the middle is 1.5, so only columns 2 and 3 qualify. Worked example: 4 columns,
        // columnWidth 50, barWidth 10, gap 2 and column 3 give offset ((1*50)-1-10)*2 = 78, and
        // the second point lies at 98.
        if (column > middle || axis.FitToPage())
        {
            offset = (((column - middle) * columnWidth) - (gap / 2f) - barWidth) * 2f;
            if (position <= baseline)
            {
                // Depth is never negative, so the side of the baseline is carried only by the
                // corner index (3 at or below, 2 above).
                depth = 2f * (baseline - position);
                points[0] = GetCornerPoint(preview, left + inset, depth, offset, 3);
                offset += barWidth * 2f;
                points[1] = GetCornerPoint(preview, left + inset, depth, offset, 3);
            }
            else
            {
                depth = 2f * (position - baseline);
                points[0] = GetCornerPoint(preview, left + inset, depth, offset, 2);
                offset += barWidth * 2f;
                points[1] = GetCornerPoint(preview, left + inset, depth, offset, 2);
            }
        }
        else
        {
            // Mirror of the right-hand formula: the same example with column 1 gives
            // ((1*50)+1+10)*2 = 122, and the second point steps inward to 102, so both halves keep
            // a 20-unit edge.
            offset = (((middle - column) * columnWidth) + (gap / 2f) + barWidth) * 2f;
            if (position <= baseline)
            {
                depth = 2f * (baseline - position);
                points[0] = GetCornerPoint(preview, left + inset, depth, offset, 0);
                offset -= barWidth * 2f;
                points[1] = GetCornerPoint(preview, left + inset, depth, offset, 0);
            }
            else
            {
                depth = 2f * (position - baseline);
                points[0] = GetCornerPoint(preview, left + inset, depth, offset, 1);
                offset -= barWidth * 2f;
                points[1] = GetCornerPoint(preview, left + inset, depth, offset, 1);
            }
        }
        return points;
    }

    /// <summary>
    /// Chooses the shape from the parent host axis's DataSource. Values _0 and _1 build boxes
    /// through LayoutLabelRing, and _3 and _4 build rings through LayoutSegment. A topScale of 1
    /// (_0, _3) keeps a full-width top, and 0 (_1, _4) collapses the top to a point. Value _2, or
    /// any other value, draws nothing.
    /// </summary>
    private static void PlaceSeriesLabels(Canvas canvas, LayoutNode node, PagePreview preview, float left, float inset, float bottom, float height, float barWidth, int column, int columnCount)
    {
        switch (node.GetParentHost().Axis.DataSource())
        {
            case DataSourceInfo.drawPlusShapeStyle_0_value:
                LayoutLabelRing(canvas, node, preview, left, inset, bottom, height, barWidth, column, columnCount, 1.0f);
                break;

            case DataSourceInfo.drawPlusShapeStyle_3_value:
                LayoutSegment(canvas, node, preview, left, inset, bottom, height, barWidth, column, columnCount, 1.0f);
                break;

            case DataSourceInfo.drawPlusShapeStyle_1_value:
                LayoutLabelRing(canvas, node, preview, left, inset, bottom, height, barWidth, column, columnCount, 0.0f);
                break;

            case DataSourceInfo.drawPlusShapeStyle_4_value:
                LayoutSegment(canvas, node, preview, left, inset, bottom, height, barWidth, column, columnCount, 0.0f);
                break;

            case DataSourceInfo.drawPlusShapeStyle_2_value:
                break;
        }
    }

    /// <summary>
    /// Builds eight points: indices 0–3 trace the lower face at bottom and bottom+height, and
    /// indices 4–7 trace the same outline for the top face, shifted by inset in Y.
    /// </summary>
    private static void LayoutLabelRing(Canvas canvas, LayoutNode node, PagePreview preview, float left, float inset, float bottom, float height, float barWidth, int column, int columnCount, float topScale)
    {
        float gap = barWidth * preview.ZoomHeight() / 100f;
        PointF[] points = new PointF[8];
        float baseline = preview.HeaderBandHost().CenterX();
        LogarithmicAxis axis = preview.CornerBarHost();
        float lower = bottom;
        // Upper is pulled into the bar by half the height removed by topScale. With height 40,
        // topScale 0 gives upper = bottom+20 on both rows, so the top face sits at the bar's
        // middle; topScale 1 leaves upper equal to lower.
        float upper = bottom + ((height * (1f - topScale)) / 2f);
        float columnWidth = preview.HeaderBandHost().Height() / columnCount;
        float middle = columnCount / 2f;
        if (axis.FitToPage())
        {
            column = columnCount + 1 - column;
        }
        bool mirrored = false;
        if (column <= middle && !axis.FitToPage())
        {
            mirrored = true;
        }
        int nearCorner;
        int farCorner;
        // Uses the same start as BuildLabelPoints' right-hand formula; negating it for the left
        // half reproduces that method's left-hand offset.
        float startOffset = ((column - middle) * columnWidth - (gap / 2f) - barWidth) * 2f;
        if (mirrored)
        {
            startOffset = -startOffset;
            nearCorner = 0;
            farCorner = 1;
        }
        else
        {
            nearCorner = 3;
            farCorner = 2;
        }
        float offset = startOffset;
        // Step 3 on the first row and 1 on the second stores corners as 0,3 then 1,2 (and 4,7 then
        // 5,6), so reading indices in order walks round each face instead of zig-zagging.
        int step = 3;
        for (int row = 0; row < 2; row++)
        {
            float depth;
            int corner;
            if (lower <= baseline)
            {
                depth = 2f * (baseline - lower);
                corner = nearCorner;
            }
            else
            {
                depth = 2f * (lower - baseline);
                corner = farCorner;
            }
            points[row] = GetCornerPoint(preview, left, depth, offset, corner);
            if (mirrored)
            {
                offset -= barWidth * 2f;
            }
            else
            {
                offset += barWidth * 2f;
            }
            points[row + step] = GetCornerPoint(preview, left, depth, offset, corner);

            offset = startOffset;
            if (upper <= baseline)
            {
                depth = 2f * (baseline - upper);
                corner = nearCorner;
            }
            else
            {
                depth = 2f * (upper - baseline);
                corner = farCorner;
            }
            // ApplyOffset moves the top start by barWidth*(1-topScale) toward the far edge. With
            // topScale 0 it lands at the box centre and the offset is not advanced below, so all
            // four top points coincide as a pyramid apex.
            PointF point = GetCornerPoint(preview, left, depth, ApplyOffset(offset, mirrored, barWidth, topScale), corner);
            points[row + 4] = new PointF(point.X, point.Y + inset);
            // Only a full-width top advances to the far edge; the exact comparison holds because
            // PlaceSeriesLabels passes literal 1.0f or 0.0f.
            if (topScale == 1f)
            {
                if (mirrored)
                {
                    offset -= barWidth * 2f;
                }
                else
                {
                    offset += barWidth * 2f;
                }
            }
            point = GetCornerPoint(preview, left, depth, ApplyOffset(offset, mirrored, barWidth, topScale), corner);
            points[row + step + 4] = new PointF(point.X, point.Y + inset);

            step = 1;
            lower += height;
            upper += height * topScale;
            // Resetting offset lets the second row start from the same edge, with lower now at
            // bottom+height.
            offset = startOffset;
        }
        DrawShadedCube(canvas, preview, node, points, inset);
    }

    /// <summary>
    /// Traces two elliptical outlines keyed by whole degrees 0–360. The bottom outline has
    /// semi-axes barWidth (offset) and height/2 (position) around center. The top outline is scaled
    /// by topScale and shifted by inset in Y, so topScale 0 collapses it to one point and gives a
    /// cone.
    /// </summary>
    private static void LayoutSegment(Canvas canvas, LayoutNode node, PagePreview preview, float left, float inset, float bottom, float height, float barWidth, int column, int columnCount, float topScale)
    {
        float baseline = preview.HeaderBandHost().CenterX();
        Hashtable bottomRing = new Hashtable();
        Hashtable topRing = new Hashtable();
        float center = bottom + (height / 2f);
        float gap = (barWidth * preview.ZoomHeight()) / 100f;
        LogarithmicAxis axis = preview.CornerBarHost();
        float columnWidth = preview.HeaderBandHost().Height() / columnCount;
        float middle = columnCount / 2f;
        if (axis.FitToPage())
        {
            column = columnCount + 1 - column;
        }
        bool mirrored = false;
        if (column <= middle && !axis.FitToPage())
        {
            mirrored = true;
        }
        int nearCorner;
        int farCorner;
        // Subtracting barWidth/2 before doubling puts the ellipse centre barWidth past
        // LayoutLabelRing's box start, which is the middle of a box 2*barWidth wide.
        float offset = ((column - middle) * columnWidth - (gap / 2f) - (barWidth / 2f)) * 2f;
        if (mirrored)
        {
            offset = -offset;
            nearCorner = 0;
            farCorner = 1;
        }
        else
        {
            nearCorner = 3;
            farCorner = 2;
        }
        // Each step fills angle and its mirror 360-angle, so 181 iterations yield keys 0..360 (361
        // points). Angle 0 gives position bottom+height, and angle 180 gives bottom.
        for (int angle = 0; angle <= 180; angle++)
        {
            double radians = (angle * 3.1415926535897931) / 180.0;
            float distance = (float)(barWidth * Math.Sin(radians));
            float position = (float)(center + ((height / 2f) * Math.Cos(radians)));
            float depth;
            int corner;
            if (position <= baseline)
            {
                depth = 2f * (baseline - position);
                corner = nearCorner;
            }
            else
            {
                depth = 2f * (position - baseline);
                corner = farCorner;
            }
            // Hashtable.Add throws on a duplicate key; the guard matters at angle 180, where angle
            // and 360-angle are both 180.
            if (!bottomRing.ContainsKey(360 - angle))
            {
                bottomRing.Add(360 - angle, GetCornerPoint(preview, left, depth, AngleOffset(360 - angle, mirrored, offset, distance), corner));
            }
            if (!bottomRing.ContainsKey(angle))
            {
                bottomRing.Add(angle, GetCornerPoint(preview, left, depth, AngleOffset(angle, mirrored, offset, distance), corner));
            }

            position = (float)(center + ((height / 2f) * topScale * Math.Cos(radians)));
            distance = (float)((barWidth * topScale) * Math.Sin(radians));
            if (position <= baseline)
            {
                depth = 2f * (baseline - position);
                corner = nearCorner;
            }
            else
            {
                depth = 2f * (position - baseline);
                corner = farCorner;
            }
            if (!topRing.ContainsKey(360 - angle))
            {
                PointF point = GetCornerPoint(preview, left, depth, AngleOffset(360 - angle, mirrored, offset, distance), corner);
                point.Y += inset;
                topRing.Add(360 - angle, point);
            }
            if (!topRing.ContainsKey(angle))
            {
                PointF point = GetCornerPoint(preview, left, depth, AngleOffset(angle, mirrored, offset, distance), corner);
                point.Y += inset;
                topRing.Add(angle, point);
            }
        }
        DrawCylinderBody(canvas, node, bottomRing, topRing, inset);
    }

    /// <summary>
    /// Puts keys up to 180 on one side of the centre offset and keys above 180 on the other, and
    /// mirrored columns swap the sides. For example, offset 50 with distance 5 gives 55 for key 90
    /// normally and 45 when mirrored.
    /// </summary>
    private static float AngleOffset(int angle, bool mirrored, float offset, float distance)
    {
        if (mirrored)
        {
            if (angle <= 180)
            {
                return (offset - distance);
            }
            return (offset + distance);
        }
        if (angle <= 180)
        {
            return (offset + distance);
        }
        return (offset - distance);
    }

    /// <summary>
    /// For example, barWidth 10 with scale 0 moves the offset by 10, to the box centre, while scale
    /// 1 leaves it unchanged.
    /// </summary>
    private static float ApplyOffset(float offset, bool mirrored, float barWidth, float scale)
    {
        if (mirrored)
        {
            offset -= barWidth * (1f - scale);
        }
        else
        {
            offset += barWidth * (1f - scale);
        }
        return offset;
    }

    /// <summary>
    /// Items are either null or object[] pairs holding a LayoutNode and its PointF[].
    /// </summary>
    private static void RenderConnectors(Canvas canvas, PagePreview preview, IList items)
    {
        // Fewer than two items cannot form a connector.
        if (items.Count <= 1)
        {
            return;
        }
        PointF[] previousPoints = null;
        int start = 0;
        // Skips leading nulls. The first non-null item supplies only its points, and its node is
        // not drawn here.
        while (start < items.Count)
        {
            if (items[start] != null)
            {
                object[] firstItem = (object[])items[start];
                previousPoints = (PointF[])firstItem[1];
                start++;
                break;
            }
            start++;
        }
        for (int i = start; i < items.Count; i++)
        {
            // A null entry breaks the chain, so the next item is drawn with null previous points.
            if (items[i] == null)
            {
                previousPoints = null;
                continue;
            }
            object[] item = (object[])items[i];
            LayoutNode node = (LayoutNode)item[0];
            PointF[] points = (PointF[])item[1];
            // Each polygon joins the previous item's points to the current item's points and is
            // drawn with the current item's node.
            DrawShadowPolygon(canvas, preview, node, previousPoints, points);
            previousPoints = points;
        }
    }
}
