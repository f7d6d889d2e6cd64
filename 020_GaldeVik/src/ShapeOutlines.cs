/*
 * Turns a shape, held as a list of pixel points, into geometric summaries and outlines.
 * ComputeBounds stores the bounding rectangle of the points on the node. The mask builders and
 * TraceRegions read that rectangle, so it must be computed first. The masks place each point at
 * its offset from the bounds plus a margin, and TraceRegions maps cells back by the same offset,
 * replacing the node's points with the foreground cells that touch background. ProjectCorners
 * derives edges, corners and two distances from the node's extreme points, AlignToEdge reads those
 * edges, and the Collect methods reduce the points to one per row or column.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Web;

/// <summary>
/// Stateless helpers: every method works only on the node, grid or arrays passed in.
/// </summary>
internal class ShapeOutlines
{
    public static void CenterShapes(ArrayList shapes)
    {
        // Integer division rounds the half size down, so a box 5 wide at X 10 gets center X 12.
        foreach (LayoutNode current in shapes)
        {
            current.Location.X = current.Bounds.X + current.Bounds.Width / 2;
            current.Location.Y = current.Bounds.Y + current.Bounds.Height / 2;
        }
    }

    /// <summary>
    /// Needs node.Extremes set; each edge passes through one of its points, and the steep test
    /// picks which helper builds it.
    /// </summary>
    public static void ProjectCorners(LayoutNode node, double angle, int i_width, int i_height)
    {
        new LineVector(new Point(0, 0), new Point(0, i_height - 1));
        new LineVector(new Point(0, 0), new Point(i_width - 1, 0));

        ShapeBase shape = node;
        // The constant equals Math.PI / 4, so angles whose magnitude exceeds it take the steep
        // branch, which swaps the helper used for each edge.
        bool steep = Math.Abs(angle) > 0.7853981633974483;
        if (steep)
        {
            shape.TopEdge = GeometryUtils.PerpendicularLine(angle, node.Extremes.MinYPoint);
            shape.RightEdge = GeometryUtils.PerpendicularLine(angle, node.Extremes.MaxXPoint);
            shape.BottomEdge = GeometryUtils.LineAtAngle(angle, node.Extremes.MaxYPoint);
            shape.LeftEdge = GeometryUtils.LineAtAngle(angle, node.Extremes.MinXPoint);
        }
        else
        {
            shape.TopEdge = GeometryUtils.LineAtAngle(angle, node.Extremes.MinYPoint);
            shape.RightEdge = GeometryUtils.LineAtAngle(angle, node.Extremes.MaxXPoint);
            shape.BottomEdge = GeometryUtils.PerpendicularLine(angle, node.Extremes.MaxYPoint);
            shape.LeftEdge = GeometryUtils.PerpendicularLine(angle, node.Extremes.MinXPoint);
        }

        // Corners pair the edges: top with bottom into Origin2, top with left into Center, right
        // with bottom into Anchor, right with left into Offset. The bool results are not checked,
        // so each field gets whatever TryIntersect assigned to the out parameter.
        GeometryUtils.TryIntersect(shape.TopEdge, shape.BottomEdge, out shape.Origin2);
        GeometryUtils.TryIntersect(shape.TopEdge, shape.LeftEdge, out shape.Center);
        GeometryUtils.TryIntersect(shape.RightEdge, shape.BottomEdge, out shape.Anchor);
        GeometryUtils.TryIntersect(shape.RightEdge, shape.LeftEdge, out shape.Offset);

        // Both branches measure from Origin2, but the steep case puts the distance to Anchor in
        // MinValue and to Center in MaxValue, the reverse of the other case.
        if (steep)
        {
            shape.MinValue = GeometryUtils.Distance(shape.Origin2, shape.Anchor);
            shape.MaxValue = GeometryUtils.Distance(shape.Origin2, shape.Center);
            return;
        }
        shape.MinValue = GeometryUtils.Distance(shape.Origin2, shape.Center);
        shape.MaxValue = GeometryUtils.Distance(shape.Origin2, shape.Anchor);
    }

    /// <summary>
    /// Reads the edges ProjectCorners set, so that must run first; Key is left unchanged when the
    /// chosen intersection fails.
    /// </summary>
    public static void AlignToEdge(LayoutNode node, double angle, int i_width, int i_height)
    {
        Point point = new Point();
        // These lines run along the image's left column (x = 0) and top row (y = 0) for the given
        // size.
        LineVector line = new LineVector(new Point(0, 0), new Point(0, i_height - 1));
        LineVector line2 = new LineVector(new Point(0, 0), new Point(i_width - 1, 0));

        // Steep shapes are keyed by where their bottom edge meets the top row, giving an X; others
        // by where the top edge meets the left column, giving a Y.
        if (Math.Abs(angle) > 0.7853981633974483)
        {
            if (GeometryUtils.TryIntersect(node.BottomEdge, line2, out point))
            {
                node.Key = point.X;
            }
            return;
        }
        if (GeometryUtils.TryIntersect(node.TopEdge, line, out point))
        {
            node.Key = point.Y;
        }
    }

    public static Rectangle ComputeBounds(LayoutNode node, Rectangle rec)
    {
        // Minimums start at the far side of rec and maximums at its near side, so each entry can
        // pull them outward; with no entries these starting values are used as they are.
        int num = rec.Height - 1;
        int num2 = rec.Width - 1;
        int num3 = rec.Top;
        int num4 = rec.Left;
        foreach (Point point in node.Entries)
        {
            num = Math.Min(num, point.Y);
            num3 = Math.Max(num3, point.Y);
            num2 = Math.Min(num2, point.X);
            num4 = Math.Max(num4, point.X);
        }
        Rectangle result;
        // Bounds are inclusive: entries spanning X 3 to 7 and Y 5 to 9 give Rectangle(3, 5, 5, 5).
        result = new Rectangle(num2, num, num4 - num2 + 1, num3 - num + 1);
        node.Bounds = result;
        return result;
    }

    public static Grid BuildDilatedMask(LayoutNode node, int margin)
    {
        // The offsets move node.Bounds to start at (margin, margin): with Bounds.X 10 and margin
        // 2, an entry at X 10 lands in column 2. An entry outside node.Bounds would index past the
        // grid.
        int offsetX = -node.Bounds.X + margin;
        int offsetY = -node.Bounds.Y + margin;
        int width = node.Bounds.Width + 2 * margin;
        int height = node.Bounds.Height + 2 * margin;
        Grid grid = new Grid(width, height);

        // 255 marks background and 0 marks an entry.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                grid.Cells[x, y] = 255;
            }
        }

        foreach (Point point in node.Entries)
        {
            grid.Cells[point.X + offsetX, point.Y + offsetY] = 0;
        }
        return grid;
    }

    public static Grid BuildOutlineMask(LayoutNode node, int margin)
    {
        int offsetX = -node.Bounds.X + margin;
        int offsetY = -node.Bounds.Y + margin;
        int width = node.Bounds.Width + 2 * margin;
        int height = node.Bounds.Height + 2 * margin;
        Grid grid = new Grid(width, height);
        // counts[x, y] ends as the number of entry cells in the 3x3 block centered on (x, y), at
        // most 9, so a byte cannot overflow.
        byte[,] counts = new byte[width, height];
        Array.Clear(counts, 0, counts.Length);

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                grid.Cells[x, y] = 255;
            }
        }

        foreach (Point point in node.Entries)
        {
            grid.Cells[point.X + offsetX, point.Y + offsetY] = 0;
        }

        // The loops skip the outer ring so that x + dx and y + dy stay inside; entry cells on that
        // ring add nothing to counts.
        for (int x = 1; x < width - 1; x++)
        {
            for (int y = 1; y < height - 1; y++)
            {
                if (grid.Cells[x, y] != 0)
                {
                    continue;
                }
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        counts[x + dx, y + dy]++;
                    }
                }
            }
        }

        // Uses counts from the unchanged mask, so cells filled in this pass do not feed others. A
        // background cell with 4 or more entry neighbors becomes an entry; with 3 it stays 255.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (counts[x, y] >= 4)
                {
                    grid.Cells[x, y] = 0;
                }
            }
        }
        return grid;
    }

    /// <summary>
    /// grid must come from a mask builder run with the same node and margin, since cells are mapped
    /// back with that offset.
    /// </summary>
    public static void TraceRegions(LayoutNode node, Grid grid, int margin)
    {
        int num3 = node.Bounds.X - margin;
        int num4 = node.Bounds.Y - margin;
        ArrayList arrayList = new ArrayList();
        // A separate array, so dropping a cell does not change how later cells are tested.
        byte[,] array = new byte[grid.Width, grid.Height];

        for (int x = 0; x < grid.Width; x++)
        {
            for (int y = 0; y < grid.Height; y++)
            {
                array[x, y] = 255;
            }
        }

        for (int x = 0; x < grid.Width; x++)
        {
            for (int y = 0; y < grid.Height; y++)
            {
                if (grid.Cells[x, y] != 0)
                {
                    continue;
                }
                // Keeps only entry cells on the grid border or next to background: in a solid 3x3
                // block with margin 1 the middle cell is dropped and the eight around it are kept.
                if (IsCellReachable(grid.Cells, grid.Width, grid.Height, x, y))
                {
                    arrayList.Add(new Point(x + num3, y + num4));
                    array[x, y] = 0;
                }
            }
        }

        // Both the grid's cells and the node's entries are replaced, so later Collect calls see
        // only the kept cells.
        grid.Cells = array;
        node.Entries = arrayList;
    }

    public static bool IsCellReachable(byte[,] cells, int width, int height, int x, int y)
    {
        // Border cells return early, which also keeps the neighbor reads below inside the array.
        if (x == 0 || x == width - 1 || y == 0 || y == height - 1)
        {
            return true;
        }

        // The center is included, but callers pass entry cells, so only a neighbor can make this
        // true.
        for (int dy = -1; dy <= 1; dy++)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                if (cells[x + dx, y + dy] != 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static int CountPathCells(byte[,] cells, int width, int height, int x, int y)
    {
        int count = 0;
        int startX = -1;
        int endX = 1;
        int startY = -1;
        int endY = 1;

        // The window is clipped at each edge: at (0, 0) in an all-entry grid it covers 4 cells and
        // returns 4, counting the center cell itself.
        if (x == 0)
        {
            startX = 0;
        }
        if (x == width - 1)
        {
            endX = 0;
        }
        if (y == 0)
        {
            startY = 0;
        }
        if (y == height - 1)
        {
            endY = 0;
        }

        for (int dy = startY; dy <= endY; dy++)
        {
            for (int dx = startX; dx <= endX; dx++)
            {
                if (cells[x + dx, y + dy] == 0)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Keeps, per row, the entry with the largest X, since a stored point is replaced when its X is
    /// smaller; on equal X the first one seen stays. SortedList orders rows by Y ascending, giving
    /// one point per distinct Y, or an empty list if there are no entries.
    /// </summary>
    public static ArrayList CollectLeftmostByRow(LayoutNode node)
    {
        ArrayList arrayList = new ArrayList();
        SortedList sortedList = new SortedList();
        foreach (Point point in node.Entries)
        {
            if (!sortedList.ContainsKey(point.Y))
            {
                sortedList.Add(point.Y, point);
                continue;
            }
            Point point2 = (Point)sortedList[point.Y];
            if (point2.X < point.X)
            {
                sortedList.SetByIndex(sortedList.IndexOfKey(point.Y), point);
            }
        }
        foreach (Point item in sortedList.GetValueList())
        {
            arrayList.Add(item);
        }
        return arrayList;
    }

    /// <summary>
    /// Works like the method above but keeps the smallest X per row.
    /// </summary>
    public static ArrayList CollectRightmostByRow(LayoutNode node)
    {
        ArrayList arrayList = new ArrayList();
        SortedList sortedList = new SortedList();
        foreach (Point point in node.Entries)
        {
            if (!sortedList.ContainsKey(point.Y))
            {
                sortedList.Add(point.Y, point);
                continue;
            }
            Point point2 = (Point)sortedList[point.Y];
            if (point.X < point2.X)
            {
                sortedList.SetByIndex(sortedList.IndexOfKey(point.Y), point);
            }
        }
        foreach (Point item in sortedList.GetValueList())
        {
            arrayList.Add(item);
        }
        return arrayList;
    }

    /// <summary>
    /// Keeps the smallest Y per column, with columns ordered by X ascending.
    /// </summary>
    public static ArrayList CollectTopmostByColumn(LayoutNode node)
    {
        ArrayList arrayList = new ArrayList();
        SortedList sortedList = new SortedList();
        foreach (Point point in node.Entries)
        {
            if (!sortedList.ContainsKey(point.X))
            {
                sortedList.Add(point.X, point);
                continue;
            }
            Point point2 = (Point)sortedList[point.X];
            if (point.Y < point2.Y)
            {
                sortedList.SetByIndex(sortedList.IndexOfKey(point.X), point);
            }
        }
        foreach (Point item in sortedList.GetValueList())
        {
            arrayList.Add(item);
        }
        return arrayList;
    }

    /// <summary>
    /// Keeps the largest Y per column, with columns ordered by X ascending.
    /// </summary>
    public static ArrayList CollectBottommostByColumn(LayoutNode node)
    {
        ArrayList arrayList = new ArrayList();
        SortedList sortedList = new SortedList();
        foreach (Point point in node.Entries)
        {
            if (!sortedList.ContainsKey(point.X))
            {
                sortedList.Add(point.X, point);
                continue;
            }
            Point point2 = (Point)sortedList[point.X];
            if (point2.Y < point.Y)
            {
                sortedList.SetByIndex(sortedList.IndexOfKey(point.X), point);
            }
        }
        foreach (Point item in sortedList.GetValueList())
        {
            arrayList.Add(item);
        }
        return arrayList;
    }
}
