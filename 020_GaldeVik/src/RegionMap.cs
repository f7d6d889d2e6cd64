/*
 * Finds regions of zero-valued cells in a byte grid, builds an outline for each, groups the
 * regions into shapes and produces one rotated grid per shape. Initialize runs the steps in a
 * fixed order: FindRegions fills the Regions list, CreateShapes groups those regions into Shapes,
 * and ProcessAllShapes builds each shape's result grid. Every step reads the shared Grid, Width
 * and Height fields. ArrayHeadReader reads the first array element as a count.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RegionMap
{
    public AnnotatedGrid GetRegion(int index) { return this[index]; }

    /// <summary>
    /// The same limit is used twice: as a cap on a region's bounding-box area in TryBuildRegion,
    /// and divided by 4 (524287 with integer division) as a cap on cell count in FindRegions.
    /// </summary>
    protected int MaxRegionArea = 2097151;
    private const int DistanceLimit = 2000000000;
    protected byte[,] Grid;
    protected int Width;
    protected int Height;
    protected ArrayList Regions = new ArrayList();
    protected ArrayList Shapes = new ArrayList();

    /// <summary>
    /// This constructor leaves Grid null, so Initialize must be called before any other member.
    /// </summary>
    public RegionMap()
    {
    }

    public RegionMap(Grid grid)
    {
        this.Initialize(grid);
    }

    public int ShapeCount
    {
        get
        {
            return this.Shapes.Count;
        }
    }

    /// <summary>
    /// Ratio is assigned only in BuildShapePolygon, so this returns a grid only after Initialize
    /// has finished; an index outside 0..ShapeCount-1 makes ArrayList throw.
    /// </summary>
    public AnnotatedGrid this[int index]
    {
        get
        {
            return ((BranchNode) this.Shapes[index]).Ratio;
        }
    }

    /// <summary>
    /// Moves points from mask coordinates back to grid coordinates; for example, with bounds.X 10
    /// and margin 2, a point at local x 3 becomes 11.
    /// </summary>
    protected void ShiftPoints(ShapeList shapes, Rectangle bounds, int margin)
    {
        int x = bounds.X - margin;
        int y = bounds.Y - margin;
        ShapeList.ShapeEnumerator enumerator = shapes.GetShapeEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                AnchoredPoint point = enumerator.CurrentShape;
                int shiftedX = point.Position.X + x;
                point.Position = new Point(shiftedX, point.Position.Y + y);
            }
        }
        finally
        {
            // The enumerator is disposed only if it implements IDisposable.
            IDisposable disposable = (object) enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// A point with exactly two neighbours is passed to AppendChildrenTo with its first neighbour
    /// when its vertex angle reaches the threshold or either adjacent segment is shorter than 2.9;
    /// continue skips the increment, so the same index is read again on the next pass.
    /// </summary>
    protected void SimplifyPaths(ShapeList shapes)
    {
        AnchoredPoint item = null;
        int index = 0;
        while (index < shapes.ElementCount)
        {
            item = shapes.ShapeAt(index);
            if (item.Neighbors.Count == 2)
            {
                double angle = GeometryUtils.AbsoluteAngleAtVertex(item.Position, ((AnchoredPoint) item.Neighbors[0]).Position, ((AnchoredPoint) item.Neighbors[1]).Position);
                if (2.443460952792061 <= angle)
                {
                    shapes.AppendChildrenTo(item, (AnchoredPoint) item.Neighbors[0]);
                    continue;
                }
                double first = GeometryUtils.Distance(item.Position, ((AnchoredPoint) item.Neighbors[0]).Position);
                double second = GeometryUtils.Distance(item.Position, ((AnchoredPoint) item.Neighbors[1]).Position);
                if (Math.Min(first, second) < 2.9)
                {
                    shapes.AppendChildrenTo(item, (AnchoredPoint) item.Neighbors[0]);
                    continue;
                }
            }
            index++;
        }
    }

    /// <summary>
    /// A cell is marked as border when it is zero or lies within the 3x3 neighbourhood of a zero
    /// cell, with the edges of the grid clipped.
    /// </summary>
    protected void BuildDistanceField(Grid grid, Rectangle bounds, int margin)
    {
        int[,] border = new int[grid.Width, grid.Height];
        Array.Clear(border, 0, border.Length);
        for (int x = 0; x < grid.Width; x++)
        {
            for (int y = 0; y < grid.Height; y++)
            {
                if (grid.Cells[x, y] != 0)
                {
                    continue;
                }
                for (int dy = -1; dy <= 1; dy++)
                {
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        if ((x + dx >= 0) && (x + dx < grid.Width) && (y + dy >= 0) && (y + dy < grid.Height))
                        {
                            border[x + dx, y + dy] = 1;
                        }
                    }
                }
            }
        }
        // This pass clears cells in grid.Cells as it goes, so a later CountPathCells call sees
        // cells cleared earlier; the border array is not recomputed.
        for (int x = 0; x < grid.Width; x++)
        {
            for (int y = 0; y < grid.Height; y++)
            {
                if ((grid.Cells[x, y] != 0) && (border[x, y] != 0) && (5 <= ShapeOutlines.CountPathCells(grid.Cells, grid.Width, grid.Height, x, y)))
                {
                    grid.Cells[x, y] = 0;
                }
            }
        }
    }

    protected bool TryBuildRegion(LayoutNode node)
    {
        int margin = 2;
        ShapeOutlines.ComputeBounds(node, new Rectangle(0, 0, this.Width, this.Height));
        // A bounding box whose area is at least MaxRegionArea is rejected.
        if (this.MaxRegionArea <= (node.Bounds.Width * node.Bounds.Height))
        {
            return false;
        }
        // A small region is rejected only when all three tests hold: 3x2 (area 6) is rejected, but
        // 3x3 (area 9) is kept.
        if ((node.Bounds.Width < 4) && (node.Bounds.Height < 4) && ((node.Bounds.Width * node.Bounds.Height) < 8))
        {
            return false;
        }
        Grid mask;
        // Rank holds the region's cell count, so a dilated mask is used when the larger side is at
        // most 16 or the region has at most 48 cells; otherwise an outline mask is used.
        if ((16 >= Math.Max(node.Bounds.Width, node.Bounds.Height)) || (48 >= node.Rank))
        {
            mask = ShapeOutlines.BuildDilatedMask(node, margin);
        }
        else
        {
            mask = ShapeOutlines.BuildOutlineMask(node, margin);
        }
        ShapeOutlines.TraceRegions(node, mask, margin);
        ModuleGrid moduleGrid = new ModuleGrid();
        moduleGrid.LoadFrom(mask);
        node.Owner = moduleGrid.PathSet;
        moduleGrid = null;
        this.SimplifyPaths(node.Owner);
        // Paths are simplified while they are still in mask coordinates, and only then shifted
        // into grid coordinates, before the extreme points and refinement read them.
        this.ShiftPoints(node.Owner, node.Bounds, margin);
        node.Extremes = new ExtremePointsFinder(node);
        return GraphClusterer.TryRefine(node, this.Width, this.Height, this.Grid);
    }

    protected ArrayList CollectInsidePoints(ArrayList points)
    {
        ArrayList list = new ArrayList();
        foreach (Point point in points)
        {
            if (ShapeOutlines.IsCellReachable(this.Grid, this.Width, this.Height, point.X, point.Y))
            {
                list.Add(point);
            }
        }
        return list;
    }

    /// <summary>
    /// Each mark starts at -1 for a nonzero grid cell and 0 for a zero cell, and only cells still
    /// marked 0 are used as seeds.
    /// </summary>
    protected void FindRegions()
    {
        sbyte[,] marks = new sbyte[this.Width, this.Height];
        for (int x = 0; x < this.Width; x++)
        {
            for (int y = 0; y < this.Height; y++)
            {
                if (this.Grid[x, y] != 0)
                {
                    marks[x, y] = -1;
                }
                else
                {
                    marks[x, y] = 0;
                }
            }
        }
        for (int x = 0; x < this.Width; x++)
        {
            for (int y = 0; y < this.Height; y++)
            {
                if (marks[x, y] != 0)
                {
                    continue;
                }
                marks[x, y] = 1;
                ArrayList seeds = new ArrayList();
                seeds.Add(new Point(x, y));
                LayoutNode region = new LayoutNode();
                ArrayList cells = new ArrayList();
                int maxCells = this.MaxRegionArea / 4;
                RegionFiller.FillRegion(marks, this.Width, this.Height, seeds, 1, false, cells, maxCells);
                // A fill that reaches maxCells (524287) cells is thrown away; an empty fill adds
                // nothing.
                if (maxCells > cells.Count)
                {
                    if (0 < cells.Count)
                    {
                        region.Rank = cells.Count;
                        region.Entries = cells;
                        if (this.TryBuildRegion(region))
                        {
                            this.Regions.Add(region);
                        }
                    }
                }
                else
                {
                    cells.Clear();
                }
            }
        }
    }

    protected void BuildShapePolygon(BranchNode shape)
    {
        // Each node's Entries list is replaced with an empty one after the layout step.
        PolygonLayout.ArrangeShape(shape, this.Width, this.Height);
        foreach (LayoutNode node in shape.Nodes)
        {
            node.Entries = new ArrayList();
        }
        // Ratio has to be assigned before the next lines copy Revision, Gap and Span into its
        // Layer and offsets.
        shape.Ratio = BarcodeRotator.RotateByAngle(shape, this.Grid, this.Width, this.Height, 1, 255);
        shape.Ratio.Layer = shape.Revision;
        shape.Ratio.OffsetX = shape.Gap;
        shape.Ratio.OffsetY = shape.Span;
    }

    protected void ProcessAllShapes()
    {
        foreach (BranchNode shape in this.Shapes)
        {
            this.BuildShapePolygon(shape);
        }
        // Region entry lists are emptied only after every shape has been built.
        foreach (LayoutNode region in this.Regions)
        {
            region.Entries = new ArrayList();
        }
    }

    protected void CreateShapes()
    {
        ArrayList clusters = ShapeGrouper.GroupShapes(this.Regions, this.Grid, this.Width, this.Height, 0.39269908169872414, true);
        sprᤷ.ᜀ(clusters, this.Width, this.Height);
        foreach (MarginNode cluster in clusters)
        {
            // Each cluster becomes a BranchNode that takes its Weight2 and items, and then its
            // centroid is computed.
            BranchNode shape = new BranchNode();
            ((ShapeBase) shape).Weight2 = ((ShapeBase) cluster).Weight2;
            shape.Nodes.AddRange(cluster.Items);
            PolygonLayout.ComputeCentroid(shape);
            this.Shapes.Add(shape);
        }
        // The comparer sorts by Revision in ascending order, and Reverse then leaves Shapes in
        // descending Revision order.
        this.Shapes.Sort(new DescendingOrderComparer());
        this.Shapes.Reverse();
    }

    public void Initialize(Grid grid)
    {
        // Grid holds a reference to grid.Cells, not a copy. Both lists are replaced, so calling
        // Initialize again rebuilds everything from the new grid.
        this.Width = grid.Width;
        this.Height = grid.Height;
        this.Grid = grid.Cells;
        this.Regions = new ArrayList();
        this.Shapes = new ArrayList();
        this.FindRegions();
        this.CreateShapes();
        this.ProcessAllShapes();
    }

    protected class DescendingOrderComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            BranchNode first = (BranchNode) x;
            BranchNode second = (BranchNode) y;
            if (first.Revision < second.Revision)
            {
                return -1;
            }
            if (first.Revision > second.Revision)
            {
                return 1;
            }
            return 0;
        }
    }
}

internal class ArrayHeadReader : CodecState
{
    /// <summary>
    /// Takes values[0] as a count, consumes that one element and returns 1. For example, with
    /// values {5, …}, position becomes 1 and remaining becomes 4. An empty array throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int ReadFirstElement(int[] values, ref int position, ref int remaining, ref IntList2 output, int mode)
    {
        remaining = values[0];
        position = 1;
        remaining -= 1;
        return 1;
    }
}
