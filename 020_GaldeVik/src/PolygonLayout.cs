/*
 * Fits a four-sided box, tilted by the branch angle Weight2, around the outline points of the
 * nodes in a branch, and averages some per-node values. ArrangeShape is the entry point: it picks
 * ClipAgainstEdges or ClipToBounds by whether |Weight2| exceeds π/4 to set the four edge lines
 * from the nodes' extreme points, then calls FitBounds to try shrinking the box by one unit, and
 * finally rebuilds the corners and the MinValue/MaxValue side lengths. Corners are always taken
 * from the same edge pairs (Top∩Bottom, Top∩Left, Right∩Bottom, Right∩Left), and each step reads
 * and overwrites these edges and corners on the BranchNode in turn. ComputeCentroid does not touch
 * the geometry and only summarises the nodes' Level, Score and Priority.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PolygonLayout
{
    /// <summary>
    /// Revision gets the plain total of Level, while Gap and Span get the means of Score and
    /// Priority. For example, levels 2 and 3 with scores 0.5 and 1.5 give Revision 5 and Gap 1.0.
    /// With an empty Nodes list the double divisions are 0.0/0, so Gap and Span become NaN rather
    /// than throwing.
    /// </summary>
    public static void ComputeCentroid(BranchNode branch)
    {
        int levelSum = 0;
        double scoreSum = 0.0;
        double prioritySum = 0.0;
        foreach (LayoutNode node in branch.Nodes)
        {
            levelSum += node.Level;
            scoreSum += node.Score;
            prioritySum += node.Priority;
        }
        scoreSum /= branch.Nodes.Count;
        prioritySum /= branch.Nodes.Count;
        branch.Revision = levelSum;
        branch.Gap = scoreSum;
        branch.Span = prioritySum;
    }

    public static void ArrangeShape(BranchNode branch, int width, int height)
    {
        // The same π/4 test is repeated below to decide which corner distance becomes MinValue and
        // which becomes MaxValue, so the two checks must stay in step.
        if (Math.Abs(branch.Weight2) > (Math.PI / 4))
        {
            ClipAgainstEdges(branch, width, height);
        }
        else
        {
            ClipToBounds(branch, width, height);
        }

        FitBounds(branch, width, height);
        // The corners are rebuilt here because the clipping routines set only the edges, and
        // FitBounds may have restored corners saved before clipping. Without this step the corners
        // would not match the final edges.
        GeometryUtils.TryIntersect(branch.TopEdge, branch.BottomEdge, out branch.Origin2);
        GeometryUtils.TryIntersect(branch.TopEdge, branch.LeftEdge, out branch.Center);
        GeometryUtils.TryIntersect(branch.RightEdge, branch.BottomEdge, out branch.Anchor);
        GeometryUtils.TryIntersect(branch.RightEdge, branch.LeftEdge, out branch.Offset);

        if (Math.Abs(branch.Weight2) > (Math.PI / 4))
        {
            // In the steep case MinValue is the Origin2–Anchor length along BottomEdge and
            // MaxValue is the Origin2–Center length along TopEdge. The flat case swaps them.
            branch.MinValue = GeometryUtils.Distance(branch.Origin2, branch.Anchor);
            branch.MaxValue = GeometryUtils.Distance(branch.Origin2, branch.Center);
        }
        else
        {
            branch.MinValue = GeometryUtils.Distance(branch.Origin2, branch.Center);
            branch.MaxValue = GeometryUtils.Distance(branch.Origin2, branch.Anchor);
        }
    }

    public static void FitBounds(BranchNode branch, int width, int height)
    {
        // All eight values are saved so that a failed trial shrink can be undone as one unit.
        var savedOrigin = branch.Origin2;
        var savedCenter = branch.Center;
        var savedAnchor = branch.Anchor;
        var savedOffset = branch.Offset;
        var savedTop = branch.TopEdge;
        var savedRight = branch.RightEdge;
        var savedBottom = branch.BottomEdge;
        var savedLeft = branch.LeftEdge;

        // The steep case moves BottomEdge and LeftEdge inward by 1; the flat case moves TopEdge
        // and RightEdge.
        if (Math.Abs(branch.Weight2) > (Math.PI / 4))
        {
            ClipVerticalEdges(branch, 1, 1);
        }
        else
        {
            ClipHorizontalEdges(branch, 1, 1);
        }

        GeometryUtils.TryIntersect(branch.TopEdge, branch.BottomEdge, out branch.Origin2);
        GeometryUtils.TryIntersect(branch.TopEdge, branch.LeftEdge, out branch.Center);
        GeometryUtils.TryIntersect(branch.RightEdge, branch.BottomEdge, out branch.Anchor);
        GeometryUtils.TryIntersect(branch.RightEdge, branch.LeftEdge, out branch.Offset);

        // The minima start at width/height and the maxima at 0, so corners are tested against the
        // frame [0,width]×[0,height]. For example, with width 100 a corner at X 101 gives maxX 101
        // and triggers the rollback, while X 100 is still accepted.
        var minX = width;
        var minY = height;
        var maxX = 0;
        var maxY = 0;
        foreach (var corner in new[] { branch.Origin2, branch.Center, branch.Anchor, branch.Offset })
        {
            minX = Math.Min(minX, corner.X);
            minY = Math.Min(minY, corner.Y);
            maxX = Math.Max(maxX, corner.X);
            maxY = Math.Max(maxY, corner.Y);
        }

        // If any corner falls outside, every edge and corner goes back to its saved value.
        // Otherwise the shrunk box is kept.
        if (minX < 0 || minY < 0 || width < maxX || height < maxY)
        {
            branch.Origin2 = savedOrigin;
            branch.Center = savedCenter;
            branch.Anchor = savedAnchor;
            branch.Offset = savedOffset;
            branch.TopEdge = savedTop;
            branch.RightEdge = savedRight;
            branch.BottomEdge = savedBottom;
            branch.LeftEdge = savedLeft;
        }
    }

    /// <summary>
    /// Anchor and Origin2 both lie on BottomEdge. TopEdge and RightEdge are replaced by lines
    /// perpendicular to BottomEdge through the points IntersectCircleAndLine gives on BottomEdge at
    /// the given distances: one worked from Origin2 with Anchor as reference, the other from Anchor
    /// with Origin2 as reference. BottomEdge and LeftEdge stay unchanged.
    /// </summary>
    public static void ClipHorizontalEdges(BranchNode branch, int firstDistance, int secondDistance)
    {
        GeometryUtils.TryIntersect(branch.RightEdge, branch.BottomEdge, out branch.Anchor);
        GeometryUtils.TryIntersect(branch.TopEdge, branch.BottomEdge, out branch.Origin2);

        // The sign of Weight2 only decides which distance goes to which edge. BottomEdge, Anchor
        // and Origin2 do not change between the two calls, so with FitBounds' 1,1 both branches
        // produce the same edges.
        if (branch.Weight2 < 0)
        {
            var point = GeometryUtils.IntersectCircleAndLine(firstDistance, branch.BottomEdge, branch.Origin2, branch.Anchor, true);
            branch.TopEdge = GeometryUtils.PerpendicularLine(branch.BottomEdge.Angle, point);
            point = GeometryUtils.IntersectCircleAndLine(secondDistance, branch.BottomEdge, branch.Anchor, branch.Origin2, true);
            branch.RightEdge = GeometryUtils.PerpendicularLine(branch.BottomEdge.Angle, point);
        }
        else
        {
            var point = GeometryUtils.IntersectCircleAndLine(firstDistance, branch.BottomEdge, branch.Anchor, branch.Origin2, true);
            branch.RightEdge = GeometryUtils.PerpendicularLine(branch.BottomEdge.Angle, point);
            point = GeometryUtils.IntersectCircleAndLine(secondDistance, branch.BottomEdge, branch.Origin2, branch.Anchor, true);
            branch.TopEdge = GeometryUtils.PerpendicularLine(branch.BottomEdge.Angle, point);
        }
    }

    /// <summary>
    /// This mirrors ClipHorizontalEdges on TopEdge, with no sign branch. BottomEdge is placed
    /// firstDistance along from Origin2, LeftEdge secondDistance along from Center, and TopEdge and
    /// RightEdge are kept.
    /// </summary>
    public static void ClipVerticalEdges(BranchNode branch, int firstDistance, int secondDistance)
    {
        GeometryUtils.TryIntersect(branch.TopEdge, branch.BottomEdge, out branch.Origin2);
        GeometryUtils.TryIntersect(branch.TopEdge, branch.LeftEdge, out branch.Center);
        var point = GeometryUtils.IntersectCircleAndLine(firstDistance, branch.TopEdge, branch.Origin2, branch.Center, true);
        branch.BottomEdge = GeometryUtils.PerpendicularLine(branch.TopEdge.Angle, point);
        point = GeometryUtils.IntersectCircleAndLine(secondDistance, branch.TopEdge, branch.Center, branch.Origin2, true);
        branch.LeftEdge = GeometryUtils.PerpendicularLine(branch.TopEdge.Angle, point);
    }

    public static void ClipAgainstEdges(BranchNode branch, int width, int height)
    {
        // With no nodes no edge is touched. The guard also keeps the extremesList[0] reads below
        // from throwing.
        if (branch.Nodes.Count < 1)
        {
            return;
        }

        // extremesList is filled in Nodes order, so an index chosen in it also indexes
        // branch.Nodes.
        var extremesList = new ArrayList();
        foreach (LayoutNode node in branch.Nodes)
        {
            extremesList.Add(node.Extremes);
        }

        // Lines of one angle are parallel, so they are ranked by where each crosses the same
        // border. The borders cover pixel rows 0..height-1 and columns 0..width-1.
        var leftBorder = new LineVector(new Point(0, 0), new Point(0, height - 1));
        var topBorder = new LineVector(new Point(0, 0), new Point(width - 1, 0));
        // With these huge sentinels, the first successful crossing always wins. If no line crosses
        // the border, the edge keeps whatever value it had before.
        var topmost = new PointF(1e9f, 1e9f);
        var bottommost = new PointF(-1e9f, -1e9f);
        foreach (ExtremePointsFinder extremes in extremesList)
        {
            PointF hit;
            // TopEdge becomes the perpendicular through a MinYPoint that crosses leftBorder
            // highest (smallest Y). RightEdge becomes the one through a MaxYPoint that crosses it
            // lowest (largest Y).
            var line = GeometryUtils.PerpendicularLine(branch.Weight2, extremes.MinYPoint);
            if (GeometryUtils.TryIntersect(line, leftBorder, out hit) && hit.Y < topmost.Y)
            {
                topmost = hit;
                branch.TopEdge = line;
            }

            line = GeometryUtils.PerpendicularLine(branch.Weight2, extremes.MaxYPoint);
            if (GeometryUtils.TryIntersect(line, leftBorder, out hit) && bottommost.Y < hit.Y)
            {
                bottommost = hit;
                branch.RightEdge = line;
            }
        }

        // This picks the node whose MinXPoint is furthest left. The strict comparison keeps the
        // earliest node on ties, so X values 5, 3, 3 select index 1.
        int selected = 0;
        PointF bestPoint = ((ExtremePointsFinder)extremesList[0]).MinXPoint;
        for (int i = 1; i < extremesList.Count; i++)
        {
            var extremes = (ExtremePointsFinder)extremesList[i];
            if (extremes.MinXPoint.X < bestPoint.X)
            {
                selected = i;
                bestPoint = extremes.MinXPoint;
            }
        }

        bestPoint = new PointF(1e9f, 1e9f);
        // Lines at angle Weight2 pass through each row's rightmost outline point of that node. The
        // line crossing topBorder at the smallest X becomes BottomEdge.
        foreach (Point point in ShapeOutlines.CollectRightmostByRow((LayoutNode)branch.Nodes[selected]))
        {
            PointF hit;
            var line = GeometryUtils.LineAtAngle(branch.Weight2, point);
            if (GeometryUtils.TryIntersect(line, topBorder, out hit) && hit.X < bestPoint.X)
            {
                bestPoint = hit;
                branch.BottomEdge = line;
            }
        }

        // Likewise, the node with the largest MaxXPoint.X is chosen, and among lines through its
        // row-leftmost points, the one crossing topBorder at the largest X becomes LeftEdge.
        selected = 0;
        bestPoint = ((ExtremePointsFinder)extremesList[0]).MaxXPoint;
        for (int i = 1; i < extremesList.Count; i++)
        {
            var extremes = (ExtremePointsFinder)extremesList[i];
            if (bestPoint.X < extremes.MaxXPoint.X)
            {
                selected = i;
                bestPoint = extremes.MaxXPoint;
            }
        }

        bestPoint = new PointF(-1e9f, -1e9f);
        foreach (Point point in ShapeOutlines.CollectLeftmostByRow((LayoutNode)branch.Nodes[selected]))
        {
            PointF hit;
            var line = GeometryUtils.LineAtAngle(branch.Weight2, point);
            if (GeometryUtils.TryIntersect(line, topBorder, out hit) && bestPoint.X < hit.X)
            {
                bestPoint = hit;
                branch.LeftEdge = line;
            }
        }
    }

    /// <summary>
    /// This mirrors ClipAgainstEdges with the roles of X and Y swapped, and shares its empty-input
    /// guard, sentinels and tie rule.
    /// </summary>
    public static void ClipToBounds(BranchNode branch, int width, int height)
    {
        if (branch.Nodes.Count < 1)
        {
            return;
        }

        var extremesList = new ArrayList();
        foreach (LayoutNode node in branch.Nodes)
        {
            extremesList.Add(node.Extremes);
        }

        var leftBorder = new LineVector(new Point(0, 0), new Point(0, height - 1));
        var topBorder = new LineVector(new Point(0, 0), new Point(width - 1, 0));
        var leftmost = new PointF(1e9f, 1e9f);
        var rightmost = new PointF(-1e9f, -1e9f);
        foreach (ExtremePointsFinder extremes in extremesList)
        {
            PointF hit;
            // Perpendiculars through each MinXPoint and MaxXPoint are ranked on topBorder. The
            // smallest crossing X sets BottomEdge and the largest sets LeftEdge.
            var line = GeometryUtils.PerpendicularLine(branch.Weight2, extremes.MinXPoint);
            if (GeometryUtils.TryIntersect(line, topBorder, out hit) && hit.X < leftmost.X)
            {
                leftmost = hit;
                branch.BottomEdge = line;
            }

            line = GeometryUtils.PerpendicularLine(branch.Weight2, extremes.MaxXPoint);
            if (GeometryUtils.TryIntersect(line, topBorder, out hit) && rightmost.X < hit.X)
            {
                rightmost = hit;
                branch.LeftEdge = line;
            }
        }

        // This picks the node with the smallest MinYPoint.Y. Lines at Weight2 through its
        // column-topmost points are ranked on leftBorder, and the smallest Y sets TopEdge.
        int selected = 0;
        PointF bestPoint = ((ExtremePointsFinder)extremesList[0]).MinYPoint;
        for (int i = 1; i < extremesList.Count; i++)
        {
            var extremes = (ExtremePointsFinder)extremesList[i];
            if (extremes.MinYPoint.Y < bestPoint.Y)
            {
                selected = i;
                bestPoint = extremes.MinYPoint;
            }
        }

        bestPoint = new PointF(1e9f, 1e9f);
        foreach (Point point in ShapeOutlines.CollectTopmostByColumn((LayoutNode)branch.Nodes[selected]))
        {
            PointF hit;
            var line = GeometryUtils.LineAtAngle(branch.Weight2, point);
            if (GeometryUtils.TryIntersect(line, leftBorder, out hit) && hit.Y < bestPoint.Y)
            {
                bestPoint = hit;
                branch.TopEdge = line;
            }
        }

        // This picks the node with the largest MaxYPoint.Y. Among lines through its
        // column-bottommost points, the one crossing leftBorder at the largest Y sets RightEdge.
        selected = 0;
        bestPoint = ((ExtremePointsFinder)extremesList[0]).MaxYPoint;
        for (int i = 1; i < extremesList.Count; i++)
        {
            var extremes = (ExtremePointsFinder)extremesList[i];
            if (bestPoint.Y < extremes.MaxYPoint.Y)
            {
                selected = i;
                bestPoint = extremes.MaxYPoint;
            }
        }

        bestPoint = new PointF(-1e9f, -1e9f);
        foreach (Point point in ShapeOutlines.CollectBottommostByColumn((LayoutNode)branch.Nodes[selected]))
        {
            PointF hit;
            var line = GeometryUtils.LineAtAngle(branch.Weight2, point);
            if (GeometryUtils.TryIntersect(line, leftBorder, out hit) && bestPoint.Y < hit.Y)
            {
                bestPoint = hit;
                branch.RightEdge = line;
            }
        }
    }
}
