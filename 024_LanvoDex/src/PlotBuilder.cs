/// <summary>
/// Collects draw commands into a list and hands that list to the surface renderer when Commit or
/// Reset is called. Point commands shift x by the surface's OffsetX, while segment commands shift
/// it by OriginX, and y is left as given. The Add methods that take segments wrap each one in a
/// cache node, attach the node to the current list and add it to the surface's current page. After
/// Reset the list is null, so Commit must run before any further Add call.
/// </summary>
internal class PlotBuilder
{

    private DrawCommandList commands;
    private StyleCache styles;
    private CacheBase surface;

    public PlotBuilder(CacheBase surface)
    {
        this.commands = new DrawCommandList();
        this.styles = new StyleCache();
        this.surface = surface;
        // The height starts at 1000 until SetViewport replaces it.
        surface.SetHeight(1000);
    }

    public CacheBase Surface
    {
        get { return surface; }
    }

    public void SetViewport(double width, double height)
    {
        Surface.SetWidth(width);
        Surface.SetHeight(height);
    }

    public void Translate(double x, double y)
    {
        Surface.SetOffsetX(x);
        Surface.SetOffsetY(y);
    }

    public void Reset()
    {
        if (commands != null)
        {
            Surface.Renderer().Draw(commands);
        }
        // Unlike Commit, Reset leaves no list in place.
        commands = null;
    }

    /// <summary>
    /// Changes both arrays in place and treats even-index columns as x values: the first array gets
    /// OffsetX added and the second gets OriginX. With OffsetX 5, the row {10, 20, 30, 40} becomes
    /// {15, 20, 35, 40}.
    /// </summary>
    public void AccumulateGrid(double[][] first, double[][] second)
    {
        for (int row = 0; row < first.Length; row++)
        {
            for (int column = 0; column < first[row].Length; column++)
            {
                if (column % 2 == 0)
                {
                    first[row][column] = first[row][column] + Surface.OffsetX();
                }
            }
        }
        for (int row = 0; row < second.Length; row++)
        {
            for (int column = 0; column < second[row].Length; column++)
            {
                if (column % 2 == 0)
                {
                    second[row][column] = second[row][column] + Surface.OriginX();
                }
            }
        }
        GridCommand command = new GridCommand(first, second);
        commands.Add(command);
    }

    public void AddPoint(double x, double y)
    {
        commands.Add(new PointCommand(x + Surface.OffsetX(), y));
    }

    public void AddSegment(double x, double y)
    {
        commands.Add(new SegmentCommand(x + Surface.OriginX(), y));
    }

    public void Commit()
    {
        if (commands != null)
            Surface.Renderer().Draw(commands);
        // A fresh list replaces the drawn one, so commands added later go into the next batch.
        commands = new DrawCommandList();
    }

    public void AddRectangle(PointSegment segment)
    {
        CacheNode node = new PointNode(segment.X(), segment.Y());
        node.Attach(commands);
        Surface.CurrentPage().Nodes().Add(node);
    }

    public void AddLabel(LineSegment segment)
    {
        CacheNode node = new LineNode(segment.Start(), segment.End());
        node.Attach(commands);
        Surface.CurrentPage().Nodes().Add(node);
    }

    public void AddPolygon(BezierSegment segment)
    {
        CacheNode node = new BezierNode(segment.X1(), segment.Y1(), segment.X2(), segment.Y2(), segment.X3(), segment.Y3());
        node.Attach(commands);
        Surface.CurrentPage().Nodes().Add(node);
    }

    public void AddPath(MoveToSegment segment)
    {
        CacheNode node = new MoveToNode(segment.X(), segment.Y());
        node.Attach(commands);
        Surface.CurrentPage().Nodes().Add(node);
    }

    internal void AppendAll(PageSnapshot snapshot)
    {
        // The same node instances are added without copying, so the snapshot and the page share
        // them.
        foreach (CacheNode node in snapshot.Nodes())
        {
            Surface.CurrentPage().Nodes().Add(node);
        }
    }

    internal void AppendOffset(PageSnapshot snapshot, double dx, double dy)
    {
        foreach (CacheNode node in snapshot.Nodes())
        {
            // Each node is cloned before it is shifted, so the snapshot's own nodes keep their
            // positions.
            CacheNode copy = node.Clone();
            copy.Offset(dx, dy);
            Surface.CurrentPage().Nodes().Add(copy);
        }
    }
}
