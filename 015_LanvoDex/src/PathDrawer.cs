/// <summary>
/// Feeds path data into a GlyphPage. Segments and curve sets accumulate in a current
/// TokenRuleCollection; CommitPath or EndPath appends that collection to the page's metrics. The
/// entry methods (AddPoint, AddVector, AddCurve, AddMarker) store items in the page's element
/// store, tagged with whichever collection is current. MoveTo stores an origin in Page.Left and
/// Page.Top, which the AddJittered methods add to incoming coordinates. EndPath leaves no current
/// collection, so the AddJittered methods must not run after it unless a new one is set.
/// </summary>
internal class PathDrawer
{
    private TokenRuleCollection currentPath;
    private EmptyPlaceholder placeholder;
    private GlyphPage page;

    public PathDrawer(GlyphPage glyphPage)
    {
        currentPath = new TokenRuleCollection();
        placeholder = new EmptyPlaceholder();
        page = glyphPage;

        // This overwrites the PageNumber of the page passed in, so the caller's page object is
        // changed at construction.
        glyphPage.PageNumber = 1000;
    }

    public GlyphPage Page
    {
        get
        {
            return page;
        }
    }

    public void MoveTo(double x, double y)
    {
        Page.Left = x;
        Page.Top = y;
    }

    /// <summary>
    /// Width and height are kept in the page's OffsetX and OffsetY.
    /// </summary>
    public void SetSize(double width, double height)
    {
        Page.OffsetX = width;
        Page.OffsetY = height;
    }

    public void EndPath()
    {
        // The null check makes a second EndPath add nothing rather than appending null.
        if (currentPath != null)
        {
            Page.GetMetrics().Add(currentPath);
        }
        currentPath = null;
    }

    /// <summary>
    /// Both arrays are changed in place, and only even column indices are shifted; for example, a
    /// row {1,2,3} with Page.Top 10 becomes {11,2,13}.
    /// </summary>
    public void AddJitteredMesh(double[][] first, double[][] second)
    {
        for (int row = 0; row < first.Length; row++)
        {
            for (int column = 0; column < first[row].Length; column++)
            {
                if (column % 2 != 0)
                {
                    continue;
                }
                first[row][column] = first[row][column] + Page.Top;
            }
        }

        for (int row = 0; row < second.Length; row++)
        {
            for (int column = 0; column < second[row].Length; column++)
            {
                if (column % 2 != 0)
                {
                    continue;
                }
                second[row][column] = second[row][column] + Page.Left;
            }
        }

        CurveSet curves = new CurveSet(first, second);
        currentPath.Add(curves);
    }

    public void AddJitteredPoint(double x, double y)
    {
        // Page.Top is added to x here, while AddJitteredLine adds Page.Left to x; y is never
        // offset.
        currentPath.Add(new SecondaryLinearSegment(x + Page.Top, y));
    }

    public void AddJitteredLine(double x, double y)
    {
        currentPath.Add(new LinearSegment(x + Page.Left, y));
    }

    public void CommitPath()
    {
        Page.GetMetrics().Add(currentPath);
        // A fresh collection is started so later segments do not go into the one just committed.
        currentPath = new TokenRuleCollection();
    }

    public void AddPoint(Size2D size)
    {
        EntryItem item = new Vector2(size.Width, size.Height);
        // The tag links the entry to the collection current at call time, or to null after
        // EndPath.
        item.Tag = currentPath;
        Page.GetElements().Store.Add(item);
    }

    public void AddVector(PointD point)
    {
        EntryItem item = new Point2D(point.X(), point.Y());
        item.Tag = currentPath;
        Page.GetElements().Store.Add(item);
    }

    public void AddCurve(AffineValues values)
    {
        EntryItem item = new TrianglePoints(values.A, values.B, values.C, values.D, values.E, values.F);
        item.Tag = currentPath;
        Page.GetElements().Store.Add(item);
    }

    public void AddMarker(ClosePath marker)
    {
        EntryItem item = new LineSegment4(marker.StartPoint(), marker.EndPoint());
        item.Tag = currentPath;
        Page.GetElements().Store.Add(item);
    }

    /// <summary>
    /// The same item instances are added, keeping whatever Tag they already carry.
    /// </summary>
    internal void AddElements(StateHolder holder)
    {
        foreach (EntryItem item in holder.Store)
            Page.GetElements().Store.Add(item);
    }

    internal void AddElementsTranslated(StateHolder holder, double dx, double dy)
    {
        foreach (EntryItem item in holder.Store)
        {
            // The duplicate is offset, not the item from holder, so holder's store keeps its own
            // positions.
            EntryItem copy = item.Duplicate();
            copy.Offset(dx, dy);
            Page.GetElements().Store.Add(copy);
        }
    }
}
