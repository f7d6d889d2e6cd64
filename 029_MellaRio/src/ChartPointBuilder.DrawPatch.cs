/*
 * Draws filled polygons for the faces of a chart patch or surface. Each method builds point arrays
 * into a GraphicsPath, fills that path through the node's BrushFactory (with a factor of
 * 0.6666667f, 0.5f, or none), and then hands the same path to the node's main controller DrawPath.
 * The preview's BorderSize decides which of two overlapping faces is handled first. Its
 * ShadowSize, checked against the thresholds 90, 180, 270 and 360, decides which side faces are
 * drawn at all. The grid method works on rows of PointF pairs and uses the nodes array in step
 * with the row indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartPointBuilder
{
    #region Methods

    /// <summary>
    /// Expects at least eight points: indices 0–3 form one quad and 4–7 the other. Index 1,2 of the
    /// first quad pairs with index 5,6 of the second to form the side face.
    /// </summary>
    private static void DrawPatch(Canvas canvas, PagePreview preview, LayoutNode node, PointF[] points)
    {
        BrushFactory factory = node.GetChildLayoutField();
        // Compares the summed Y of the two quads. For example, Ys 10,10,20,20 (sum 60) against
        // 5,5,15,15 (sum 40) makes this true.
        bool upperSumGreater = points[0].Y + points[1].Y + points[2].Y + points[3].Y > points[4].Y + points[5].Y + points[6].Y + points[7].Y;
        // A positive BorderSize inverts the comparison, so the quad that is handled first flips
        // along with it.
        bool backFirst = preview.BorderSize() <= 0 ? upperSumGreater : !upperSumGreater;

        GraphicsPath path;
        PointF[] tempPoints;
        // Both branches fill and draw the same two quads with the same factor. Only the order
        // differs, and the quad handled second is drawn after the first.
        if (backFirst)
        {
            tempPoints = new PointF[4];
            tempPoints[0] = points[4];
            tempPoints[1] = points[5];
            tempPoints[2] = points[6];
            tempPoints[3] = points[7];
            path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path, 0.6666667f);
            node.GetMainController().DrawPath(path);

            tempPoints = new PointF[4];
            tempPoints[0] = points[0];
            tempPoints[1] = points[1];
            tempPoints[2] = points[2];
            tempPoints[3] = points[3];
            path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path, 0.6666667f);
            node.GetMainController().DrawPath(path);
        }
        else
        {
            tempPoints = new PointF[4];
            tempPoints[0] = points[0];
            tempPoints[1] = points[1];
            tempPoints[2] = points[2];
            tempPoints[3] = points[3];
            path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path, 0.6666667f);
            node.GetMainController().DrawPath(path);

            tempPoints = new PointF[4];
            tempPoints[0] = points[4];
            tempPoints[1] = points[5];
            tempPoints[2] = points[6];
            tempPoints[3] = points[7];
            path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path, 0.6666667f);
            node.GetMainController().DrawPath(path);
        }

        // The connecting face between points 1,2 and 6,5 is drawn only while ShadowSize is at most
        // 360, and it uses the lighter 0.5f factor.
        if (preview.ShadowSize() <= 360)
        {
            tempPoints = new PointF[4];
            tempPoints[0] = points[1];
            tempPoints[1] = points[2];
            tempPoints[2] = points[6];
            tempPoints[3] = points[5];
            path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path, 0.5f);
            node.GetMainController().DrawPath(path);
        }
    }

    /// <summary>
    /// Pairs drawPoint1 with drawPoint3 when ShadowSize is at most 90 or in (270, 360]. Pairs
    /// drawPoint2 with drawPoint4 when it is in (90, 270]. Above 360 nothing is drawn. The second
    /// array of a pair must be at least as long as the first.
    /// </summary>
    private static void DrawPatchSides(Canvas canvas, PagePreview preview, LayoutNode node, PointF[] drawPoint1, PointF[] drawPoint2, PointF[] drawPoint3, PointF[] drawPoint4)
    {
        BrushFactory factory = node.GetChildLayoutField();
        if (preview.ShadowSize() <= 90 || (270 < preview.ShadowSize() && preview.ShadowSize() <= 360))
        {
            // The first array runs forward and the partner runs backward, which closes the ring.
            // For length 3 the order is a0,a1,a2,b2,b1,b0.
            PointF[] points = new PointF[drawPoint1.Length * 2];
            for (int i = 0; i < drawPoint1.Length; i++)
            {
                points[i] = drawPoint1[i];
                points[points.Length - 1 - i] = drawPoint3[i];
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            factory.FillArea(path);
            node.GetMainController().DrawPath(path);
        }
        else if (preview.ShadowSize() <= 270)
        {
            // Same ring construction as above, using the other pair of outlines.
            PointF[] tempPoints = new PointF[drawPoint2.Length * 2];
            for (int i = 0; i < drawPoint2.Length; i++)
            {
                tempPoints[i] = drawPoint2[i];
                tempPoints[tempPoints.Length - 1 - i] = drawPoint4[i];
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path);
            node.GetMainController().DrawPath(path);
        }
    }

    /// <summary>
    /// Returns two corner points whose size is twice the distance from y to the header band's
    /// CenterX. Corners 0 and 3 are used when y is on or below that value, and corners 1 and 2 when
    /// it is above.
    /// </summary>
    private static PointF[] ComputeCurveControls(PagePreview preview, float y, float depth, float x, Canvas canvas)
    {
        PointF[] points = new PointF[2];
        float midline = preview.HeaderBandHost().CenterX();
        float size;
        if (y <= midline)
        {
            // For example, a midline of 100 and y of 80 give size 40 and corners 0 and 3.
            size = 2f * (midline - y);
            points[0] = BarChartLayout.GetCornerPoint(preview, x, size, depth, 0);
            points[1] = BarChartLayout.GetCornerPoint(preview, x, size, depth, 3);
        }
        else
        {
            size = 2f * (y - midline);
            points[0] = BarChartLayout.GetCornerPoint(preview, x, size, depth, 1);
            points[1] = BarChartLayout.GetCornerPoint(preview, x, size, depth, 2);
        }
        return points;
    }

    /// <summary>
    /// Rows is a list of rows. Each row is a list of PointF arrays holding at least indices 0 and
    /// 1. Nodes needs at least rows.Count - 1 entries. With fewer than two rows nothing is drawn.
    /// </summary>
    private static void DrawPatchGrid(Canvas canvas, PagePreview preview, LayoutNode[] nodes, IList rows)
    {
        if (rows.Count < 2)
        {
            return;
        }

        IList firstRow = (IList)rows[0];
        IList lastRow = (IList)rows[rows.Count - 1];
        for (int i = 1; i < firstRow.Count; i++)
        {
            // A negative BorderSize skips every column of the first-versus-last-row faces. The two
            // later loops still run.
            if (preview.BorderSize() < 0)
            {
                continue;
            }

            // Every column face in this loop uses the node belonging to the last pair of rows.
            LayoutNode node = nodes[rows.Count - 2];
            BrushFactory factory = node.GetChildLayoutField();
            PointF[] split;
            bool crosses = TrySplitEdge(lastRow, firstRow, i, out split);
            // With FitToPage, faces are drawn only where the last and first rows' index-0 segments
            // intersect. Each face runs from a column's point pair to the split points.
            if (preview.RulerTopHost().FitToPage())
            {
                if (!crosses)
                {
                    continue;
                }

                PointF[] tempPoints = new PointF[4];
                PointF[] edge = (PointF[])lastRow[i - 1];
                // The side drawn from is whichever row's column lies on the split's side. If the
                // intersection's Y is at or past the last row's point, the first row's pair is
                // used.
                PointF[] source = split[0].Y >= edge[0].Y ? (PointF[])firstRow[i - 1] : edge;
                tempPoints[0] = source[0];
                tempPoints[1] = source[1];
                tempPoints[2] = split[1];
                tempPoints[3] = split[0];
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(tempPoints);
                factory.FillArea(path, 0.6666667f);
                node.GetMainController().DrawPath(path);

                edge = (PointF[])lastRow[i];
                source = split[0].Y >= edge[0].Y ? (PointF[])firstRow[i] : edge;
                tempPoints[0] = source[0];
                tempPoints[1] = source[1];
                tempPoints[2] = split[1];
                tempPoints[3] = split[0];
                path = new GraphicsPath();
                path.AddPolygon(tempPoints);
                factory.FillArea(path, 0.6666667f);
                node.GetMainController().DrawPath(path);
            }
            else if (IsBelowEdge(lastRow, firstRow, i))
            {
                // Without FitToPage, a single face spanning the last row's columns i-1 and i is
                // drawn, but only when both of its index-0 points have smaller Y than the first
                // row's.
                PointF[] tempPoints = new PointF[4];
                PointF[] edge = (PointF[])lastRow[i - 1];
                tempPoints[0] = edge[0];
                tempPoints[1] = edge[1];
                edge = (PointF[])lastRow[i];
                tempPoints[2] = edge[1];
                tempPoints[3] = edge[0];
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(tempPoints);
                factory.FillArea(path, 0.6666667f);
                node.GetMainController().DrawPath(path);
            }
        }

        for (int i = 1; i < rows.Count; i++)
        {
            LayoutNode node = nodes[i - 1];
            BrushFactory factory = node.GetChildLayoutField();
            IList previous = (IList)rows[i - 1];
            IList current = (IList)rows[i];
            PointF[] from;
            PointF[] to;
            // Above 180 the first column's pairs form the end face between consecutive rows.
            // Otherwise the last column's pairs do.
            if (preview.ShadowSize() > 180)
            {
                from = (PointF[])previous[0];
                to = (PointF[])current[0];
            }
            else
            {
                from = (PointF[])previous[previous.Count - 1];
                to = (PointF[])current[current.Count - 1];
            }
            PointF[] tempPoints = new PointF[4];
            tempPoints[0] = from[0];
            tempPoints[1] = from[1];
            tempPoints[2] = to[1];
            tempPoints[3] = to[0];
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(tempPoints);
            factory.FillArea(path, 0.5f);
            node.GetMainController().DrawPath(path);
        }

        for (int i = 1; i < rows.Count; i++)
        {
            LayoutNode node = nodes[i - 1];
            BrushFactory factory = node.GetChildLayoutField();
            IList previous = (IList)rows[i - 1];
            IList current = (IList)rows[i];
            // Builds one ring per pair of consecutive rows: the previous row forward, then the
            // current row backward. Each row is expected to hold the same number of entries.
            int length = current.Count * 2;
            PointF[] points = new PointF[length];
            for (int j = 0; j < previous.Count; j++)
            {
                PointF[] start = (PointF[])previous[j];
                PointF[] end = (PointF[])current[j];
                // Uses the index-0 points under the same ShadowSize ranges as DrawPatchSides and
                // the index-1 points otherwise, which includes values above 360.
                if (preview.ShadowSize() <= 90 || (270 < preview.ShadowSize() && preview.ShadowSize() <= 360))
                {
                    points[j] = start[0];
                    points[length - j - 1] = end[0];
                }
                else
                {
                    points[j] = start[1];
                    points[length - j - 1] = end[1];
                }
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            factory.FillArea(path);
            node.GetMainController().DrawPath(path);
        }
    }

    /// <summary>
    /// True only when both index-0 points of rowA at index-1 and index have strictly smaller Y than
    /// rowB's matching points.
    /// </summary>
    private static bool IsBelowEdge(IList rowA, IList rowB, int index)
    {
        PointF a = ((PointF[])rowA[index - 1])[0];
        PointF b = ((PointF[])rowA[index])[0];
        PointF c = ((PointF[])rowB[index - 1])[0];
        PointF d = ((PointF[])rowB[index])[0];
        return a.Y < c.Y && b.Y < d.Y;
    }

    /// <summary>
    /// Intersects the index-0 segments of the two rows, then the index-1 segments, storing the two
    /// results in split[0] and split[1].
    /// </summary>
    private static bool TrySplitEdge(IList rowA, IList rowB, int index, out PointF[] split)
    {
        PointF a = ((PointF[])rowA[index - 1])[0];
        PointF b = ((PointF[])rowA[index])[0];
        PointF c = ((PointF[])rowB[index - 1])[0];
        PointF d = ((PointF[])rowB[index])[0];
        PointF first;
        PointF second;
        bool crosses = TryIntersect(a, b, c, d, out first);
        a = ((PointF[])rowA[index - 1])[1];
        b = ((PointF[])rowA[index])[1];
        c = ((PointF[])rowB[index - 1])[1];
        d = ((PointF[])rowB[index])[1];
        TryIntersect(a, b, c, d, out second);
        split = new PointF[2];
        split[0] = first;
        split[1] = second;
        // Only the index-0 intersection's result is returned; split[1] is stored whatever the
        // second call reports.
        return crosses;
    }

    #endregion
}
