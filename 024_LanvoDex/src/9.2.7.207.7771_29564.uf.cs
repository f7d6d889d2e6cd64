/// <summary>
/// Holds the state of one cached page: its index, zoom, visibility and enabled flags and drawing
/// surface. It also holds a drawing context and an axis-line layout, which are created on first
/// read, so callers need not create them.
/// </summary>
internal class CacheEntry2
{
    private DrawingContext context;
    private AxisLine layout;
    private int pageIndex;
    private bool visible;
    private bool enabled;
    private DrawingSurface surface;
    /// <summary>
    /// Stays -1 until a zoom is assigned, while the other fields start at their language defaults.
    /// </summary>
    private int zoom = -1;

    internal int PageIndex
    {
        get { return pageIndex; }
        set { pageIndex = value; }
    }

    internal int Zoom
    {
        get { return zoom; }
        set { zoom = value; }
    }

    internal bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    internal bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    internal DrawingContext Context
    {
        get
        {
            // Reading Context always yields an object, and after it is set to null the next read
            // creates a fresh one.
            if (context == null)
            {
                context = new DrawingContext();
            }
            return context;
        }
        set { context = value; }
    }

    /// <summary>
    /// Reads the field directly, so unlike Context it never triggers creation.
    /// </summary>
    internal bool HasContext
    {
        get { return !(context == null); }
    }

    internal AxisLine Layout
    {
        get
        {
            // Layout has no setter, so the axis line created here stays for the life of the entry.
            if (layout == null)
            {
                layout = new AxisLine();
            }
            return layout;
        }
    }

    internal DrawingSurface Surface
    {
        get { return surface; }
        set { surface = value; }
    }
}
