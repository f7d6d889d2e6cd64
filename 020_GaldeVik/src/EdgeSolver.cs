/*
 * Works out how many sampled columns beside a four-cornered region stay at or below a threshold
 * fraction of zero cells. RasterizeEdge builds a ShapeBase from the corners with CreateEdge. It
 * derives two strips from it with InterpolateEdge and InterpolateEdgeReversed, which place points
 * through ComputeLeftPoints and ComputeRightPoints. It samples each strip from the cell array with
 * BarcodeRotator.RotateByAngle and reduces each sample with ComputeRowAverages. Every step picks
 * one of three layouts by testing Weight2 against π/4 and by its sign, so corner roles and edges
 * stay consistent from method to method.
 */
using System;
using System.Drawing;

internal class EdgeSolver {
    /// <summary>
    /// Two end points of one cross-line through the shape; both start at (0,0) before TryIntersect
    /// fills them.
    /// </summary>
    protected class PointPair {
        public Point Start = new Point(0, 0);
        public Point End = new Point(0, 0);
    }

    /// <summary>
    /// Above π/4 (45 degrees) the cross-line runs from TopEdge to RightEdge; otherwise it joins
    /// BottomEdge and LeftEdge, and the sign of Weight2 decides which of those gives Start.
    /// IntersectCircleAndLine gives a point for the distance on the reference edge. A line
    /// perpendicular to that edge through the point is then intersected with the two side edges.
    /// </summary>
    protected static PointPair ComputeLeftPoints(ShapeBase shape, double distance)
    {
        PointPair pair = new PointPair();
        if (0.7853981633974483 < Math.Abs(shape.Weight2))
        {
            Point point = GeometryUtils.IntersectCircleAndLine(distance, shape.TopEdge, shape.Origin2, shape.Center, true);
            LineVector line = GeometryUtils.PerpendicularLine(shape.TopEdge.Angle, point);
            GeometryUtils.TryIntersect(shape.TopEdge, line, out pair.Start);
            GeometryUtils.TryIntersect(shape.RightEdge, line, out pair.End);
        }
        else if (shape.Weight2 < 0d)
        {
            Point point = GeometryUtils.IntersectCircleAndLine(distance, shape.BottomEdge, shape.Origin2, shape.Anchor, true);
            LineVector line = GeometryUtils.PerpendicularLine(shape.BottomEdge.Angle, point);
            GeometryUtils.TryIntersect(shape.LeftEdge, line, out pair.Start);
            GeometryUtils.TryIntersect(shape.BottomEdge, line, out pair.End);
        }
        else
        {
            Point point = GeometryUtils.IntersectCircleAndLine(distance, shape.BottomEdge, shape.Anchor, shape.Origin2, true);
            LineVector line = GeometryUtils.PerpendicularLine(shape.BottomEdge.Angle, point);
            GeometryUtils.TryIntersect(shape.BottomEdge, line, out pair.Start);
            GeometryUtils.TryIntersect(shape.LeftEdge, line, out pair.End);
        }
        return pair;
    }
    /// <summary>
    /// Same three cases and edges as ComputeLeftPoints, but each IntersectCircleAndLine call gets
    /// its two corners in swapped order.
    /// </summary>
    protected static PointPair ComputeRightPoints(ShapeBase shape, double distance)
    {
        PointPair pair = new PointPair();
        if (0.7853981633974483 < Math.Abs(shape.Weight2))
        {
            Point point = GeometryUtils.IntersectCircleAndLine(distance, shape.TopEdge, shape.Center, shape.Origin2, true);
            LineVector line = GeometryUtils.PerpendicularLine(shape.TopEdge.Angle, point);
            GeometryUtils.TryIntersect(shape.TopEdge, line, out pair.Start);
            GeometryUtils.TryIntersect(shape.RightEdge, line, out pair.End);
        }
        else if (shape.Weight2 < 0d)
        {
            Point point = GeometryUtils.IntersectCircleAndLine(distance, shape.BottomEdge, shape.Anchor, shape.Origin2, true);
            LineVector line = GeometryUtils.PerpendicularLine(shape.BottomEdge.Angle, point);
            GeometryUtils.TryIntersect(shape.LeftEdge, line, out pair.Start);
            GeometryUtils.TryIntersect(shape.BottomEdge, line, out pair.End);
        }
        else
        {
            Point point = GeometryUtils.IntersectCircleAndLine(distance, shape.BottomEdge, shape.Origin2, shape.Anchor, true);
            LineVector line = GeometryUtils.PerpendicularLine(shape.BottomEdge.Angle, point);
            GeometryUtils.TryIntersect(shape.BottomEdge, line, out pair.Start);
            GeometryUtils.TryIntersect(shape.LeftEdge, line, out pair.End);
        }
        return pair;
    }

    /// <summary>
    /// Takes the cross-lines at distances from and to and makes their four points the corners of a
    /// new shape with the same Weight2. The corner order in each case must match the roles
    /// CreateEdge gives origin, center and anchor, or the new edges come out wrong.
    /// </summary>
    protected static ShapeBase InterpolateEdge(ShapeBase shape, double from, double to)
    {
        ShapeBase result = null;
        PointPair first = ComputeLeftPoints(shape, from);
        PointPair second = ComputeLeftPoints(shape, to);
        if (0.7853981633974483 < Math.Abs(shape.Weight2))
            result = CreateEdge(second.Start, first.Start, second.End, first.End, shape.Weight2);
        else if (shape.Weight2 < 0d)
            result = CreateEdge(second.End, second.Start, first.End, first.Start, shape.Weight2);
        else
            result = CreateEdge(first.Start, first.End, second.Start, second.End, shape.Weight2);
        return result;
    }
    /// <summary>
    /// Mirror of InterpolateEdge using ComputeRightPoints; in every case the from and to pairs
    /// trade places.
    /// </summary>
    protected static ShapeBase InterpolateEdgeReversed(ShapeBase shape, double from, double to)
    {
        ShapeBase result = null;
        PointPair first = ComputeRightPoints(shape, from);
        PointPair second = ComputeRightPoints(shape, to);
        if (0.7853981633974483 < Math.Abs(shape.Weight2))
            result = CreateEdge(first.Start, second.Start, first.End, second.End, shape.Weight2);
        else if (shape.Weight2 < 0d)
            result = CreateEdge(first.End, first.Start, second.End, second.Start, shape.Weight2);
        else
            result = CreateEdge(second.Start, second.End, first.Start, first.End, shape.Weight2);
        return result;
    }

    /// <summary>
    /// For each column x, returns the fraction of cells equal to 0, e.g. one zero among 4 rows
    /// gives 0.25; with Height 0 each entry is NaN.
    /// </summary>
    protected static double[] ComputeRowAverages(AnnotatedGrid grid)
    {
        double[] averages = new double[grid.Width];
        for (int x = 0; x < averages.Length; x++)
        {
            double count = 0d;
            for (int y = 0; y < grid.Height; y++)
            {
                if (grid.Cells[x, y] == 0)
                    count++;
            }
            count /= grid.Height;
            averages[x] = count;
        }
        return averages;
    }

    /// <summary>
    /// Above π/4, TopEdge and RightEdge are perpendicular to the Weight2 direction and BottomEdge
    /// and LeftEdge run along it; otherwise these roles swap.
    /// </summary>
    protected static ShapeBase CreateEdge(Point origin, Point center, Point anchor, Point offset, double angle)
    {
        ShapeBase shape = new ShapeBase();
        shape.Origin2 = origin;
        shape.Center = center;
        shape.Anchor = anchor;
        shape.Offset = offset;
        shape.Weight2 = angle;
        if (0.7853981633974483 < Math.Abs(shape.Weight2))
        {
            shape.TopEdge = GeometryUtils.PerpendicularLine(shape.Weight2, shape.Origin2);
            shape.BottomEdge = GeometryUtils.LineAtAngle(shape.Weight2, shape.Origin2);
            shape.RightEdge = GeometryUtils.PerpendicularLine(shape.Weight2, shape.Anchor);
            shape.LeftEdge = GeometryUtils.LineAtAngle(shape.Weight2, shape.Center);
        }
        else
        {
            shape.TopEdge = GeometryUtils.LineAtAngle(shape.Weight2, shape.Origin2);
            shape.BottomEdge = GeometryUtils.PerpendicularLine(shape.Weight2, shape.Origin2);
            shape.RightEdge = GeometryUtils.LineAtAngle(shape.Weight2, shape.Anchor);
            shape.LeftEdge = GeometryUtils.PerpendicularLine(shape.Weight2, shape.Center);
        }
        // Both values are distances from Origin2, to Anchor and to Center, assigned in opposite
        // order per case; nothing here makes MinValue the smaller.
        if (0.7853981633974483 < Math.Abs(angle))
        {
            shape.MinValue = GeometryUtils.Distance(shape.Origin2, shape.Anchor);
            shape.MaxValue = GeometryUtils.Distance(shape.Origin2, shape.Center);
        }
        else
        {
            shape.MinValue = GeometryUtils.Distance(shape.Origin2, shape.Center);
            shape.MaxValue = GeometryUtils.Distance(shape.Origin2, shape.Anchor);
        }
        return shape;
    }

    /// <summary>
    /// Threshold 0 means a column counts only if it has no zero cell.
    /// </summary>
    public static IndexRange Rasterize(AnnotatedGrid region, Grid grid)
    {
        return RasterizeEdge(region.TopLeft, region.TopRight, region.BottomLeft, region.BottomRight, region.Scale, grid.Cells, grid.Width, grid.Height, 0d);
    }
    public static IndexRange RasterizeWithLevel(AnnotatedGrid region, Grid grid, double threshold)
    {
        return RasterizeEdge(region.TopLeft, region.TopRight, region.BottomLeft, region.BottomRight, region.Scale, grid.Cells, grid.Width, grid.Height, threshold);
    }
    public static IndexRange RasterizeEdge(Point topLeft, Point topRight, Point bottomLeft, Point bottomRight, double scale, byte[,] cells, int width, int height, double threshold)
    {
        IndexRange range = new IndexRange();
        ShapeBase shape, leftShape, rightShape;
        AnnotatedGrid rotated;
        double[] leftAverages, rightAverages;
        // The scale argument becomes Weight2. Strips span distances 1 to twice MinValue, e.g.
        // MinValue 10 gives 1 to 20.
        shape = CreateEdge(topLeft, topRight, bottomLeft, bottomRight, scale);
        leftShape = InterpolateEdge(shape, 1d, shape.MinValue * 2d);
        rightShape = InterpolateEdgeReversed(shape, 1d, shape.MinValue * 2d);
        rotated = BarcodeRotator.RotateByAngle(leftShape, cells, width, height, 0, 255);
        leftAverages = ComputeRowAverages(rotated);
        rotated = BarcodeRotator.RotateByAngle(rightShape, cells, width, height, 0, 255);
        rightAverages = ComputeRowAverages(rotated);
        // Reversing makes the left scan begin at the last sampled column, while the right scan
        // begins at the first.
        Array.Reverse(leftAverages);
        // Counts leading entries not above threshold: threshold 0 and [0, 0, 0.1, 0] give Start 2.
        // If the first entry already exceeds threshold, Start keeps the value the new IndexRange
        // had. A NaN entry never stops the scan.
        for (int i = 0; i < leftAverages.Length; i++)
        {
            if (threshold < leftAverages[i])
                break;
            range.Start = i + 1;
        }
        for (int j = 0; j < rightAverages.Length; j++)
        {
            if (threshold < rightAverages[j])
                break;
            range.End = j + 1;
        }
        return range;
    }
}
