/*
 * Holds a page's glyph elements with lazily computed bounds, and moves those elements in place by
 * offset or by matrix. Left, Top and GetBounds take their value from UpdateBounds on first read,
 * which scans the element store, and then cache it. Translate and Transform change the elements
 * but leave those cached values as they were, so new values appear only after a reset through
 * SetBounds or the setters. All element access goes through the virtual GetElements, so overriding
 * it changes what IsEmpty, the bounds and both transforms act on.
 */
using System;
using System.Collections;

internal partial class GlyphPage
{
    /// <summary>
    /// Protected so subclasses can supply their own store; GetElements returns it unless
    /// overridden.
    /// </summary>
    protected StateHolder Elements;

    /// <summary>
    /// double.MinValue here marks Left as not yet computed; top uses the same sentinel.
    /// </summary>
    private double left;

    private double top;

    private double offsetX;

    private double offsetY;

    private int pageNumber;

    /// <summary>
    /// One lock per lazily filled value; Left and Top each hold their own lock and then take
    /// boundsLock inside GetBounds.
    /// </summary>
    private object boundsLock;

    private object leftLock;

    private object topLock;

    private BoundingBox3 bounds;

    private ElementGroupCollection metrics;

    /// <summary>
    /// Starts as the shared ContentSource.Empty instance, not null.
    /// </summary>
    private GlyphPage.ContentSource source;

    private LanvoDex.General.Paper.Font.Common.GliphStateEnum glyphState;

    public GlyphPage()
    {
        // Both coordinates start at the sentinel, so the first read of Left or Top pulls them from
        // GetBounds.
        this.left = -1.7976931348623157E+308;
        this.top = -1.7976931348623157E+308;
        this.GlyphState = LanvoDex.General.Paper.Font.Common.GliphStateEnum.Success;
        this.source = GlyphPage.ContentSource.Empty;
        this.boundsLock = new object();
        this.leftLock = new object();
        this.topLock = new object();
        this.metrics = new ElementGroupCollection();
        this.Elements = new StateHolder();
    }

    internal GlyphPage.ContentSource Source
    {
        get
        {
            return this.source;
        }
        set
        {
            this.source = value;
        }
    }

    public LanvoDex.General.Paper.Font.Common.GliphStateEnum GlyphState
    {
        get
        {
            return this.glyphState;
        }
        set
        {
            this.glyphState = value;
        }
    }

    public bool IsEmpty
    {
        get
        {
            // Counts every stored item, including types UpdateBounds ignores, so a non-empty page
            // can still get a box with no counted points.
            return this.GetElements().Store.Count == 0;
        }
    }

    public virtual StateHolder GetElements()
    {
        return this.Elements;
    }

    public double Left
    {
        get
        {
            // Double-checked locking: the unlocked test skips the lock once a value is cached, and
            // the test inside stops two threads from both computing it. Setting Left back to
            // double.MinValue makes the next read recompute it from GetBounds, which keeps its own
            // cache.
            if (this.left == -1.7976931348623157E+308)
            {
                lock (this.leftLock)
                {
                    if (this.left == -1.7976931348623157E+308)
                    {
                        this.left = this.GetBounds().Left;
                    }
                }
            }
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    public double Top
    {
        get
        {
            if (this.top == -1.7976931348623157E+308)
            {
                lock (this.topLock)
                {
                    if (this.top == -1.7976931348623157E+308)
                    {
                        this.top = this.GetBounds().Top;
                    }
                }
            }
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }

    public double OffsetX
    {
        get
        {
            return this.offsetX;
        }
        set
        {
            this.offsetX = value;
        }
    }

    public double OffsetY
    {
        get
        {
            return this.offsetY;
        }
        set
        {
            this.offsetY = value;
        }
    }

    public int PageNumber
    {
        get
        {
            return this.pageNumber;
        }
        set
        {
            this.pageNumber = value;
        }
    }

    public BoundingBox3 GetBounds()
    {
        // The box is built once and cached; later element changes are not reflected until
        // SetBounds replaces or clears it.
        if (this.bounds == null)
        {
            lock (this.boundsLock)
            {
                if (this.bounds == null)
                {
                    this.bounds = new BoundingBox3();
                    this.UpdateBounds(this.bounds);
                }
            }
        }
        return this.bounds;
    }

    /// <summary>
    /// Passing null makes the next GetBounds rebuild the box from the current elements; Left and
    /// Top keep their own cached values.
    /// </summary>
    public void SetBounds(BoundingBox3 value)
    {
        this.bounds = value;
    }

    /// <summary>
    /// Returns the live collection, so callers' changes affect this page.
    /// </summary>
    public ElementGroupCollection GetMetrics()
    {
        return this.metrics;
    }

    /// <summary>
    /// Writes the extent of the stored elements into the given box and does nothing for a null box.
    /// Point2D and Vector2 contribute their X and Y, TrianglePoints only its third vertex, other
    /// types nothing. For points (1,5) and (3,2) the box gets Left 1, Right 3, Bottom 2, Top 5, so
    /// Top holds the largest y.
    /// </summary>
    public void UpdateBounds(BoundingBox3 box)
    {
        if (box == null)
        {
            return;
        }
        double minX;
        double minY;
        double maxX;
        double maxY;
        if (this.GetElements().Store.Count != 0)
        {
            // Minimums start at double.MaxValue and maximums at double.MinValue so the first
            // counted point sets all four. If no item is of a counted type they stay that way, and
            // the box ends with Left above Right.
            minX = 1.7976931348623157E+308;
            minY = 1.7976931348623157E+308;
            maxX = -1.7976931348623157E+308;
            maxY = -1.7976931348623157E+308;
            IEnumerator enumerator = this.GetElements().Store.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    EntryItem item = (EntryItem)enumerator.Current;
                    // -2147483648.0 marks an item with no usable position; a real coordinate equal
                    // to it is skipped too.
                    double x = -2147483648.0;
                    double y = -2147483648.0;
                    Point2D point = item as Point2D;
                    if (point != null)
                    {
                        x = point.X;
                        y = point.Y;
                    }
                    else
                    {
                        Vector2 vector = item as Vector2;
                        if (vector != null)
                        {
                            x = vector.X;
                            y = vector.Y;
                        }
                        else
                        {
                            TrianglePoints triangle = item as TrianglePoints;
                            if (triangle != null)
                            {
                                x = triangle.X3;
                                y = triangle.Y3;
                            }
                        }
                    }
                    if (x != -2147483648.0 && y != -2147483648.0)
                    {
                        if (x < minX)
                        {
                            minX = x;
                        }
                        if (x > maxX)
                        {
                            maxX = x;
                        }
                        if (y < minY)
                        {
                            minY = y;
                        }
                        if (y > maxY)
                        {
                            maxY = y;
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        else
        {
            // An empty store yields a zero-sized box at the origin rather than the sentinel
            // extremes.
            minX = 0.0;
            minY = 0.0;
            maxX = 0.0;
            maxY = 0.0;
        }
        box.Left = minX;
        box.Right = maxX;
        box.Bottom = minY;
        box.Top = maxY;
    }

    /// <summary>
    /// Shifts each recognized element by (dx, dy) in place: points, vectors, all three triangle
    /// vertices, and for LineSegment4 only StartX and StartY. For dx=2, dy=-1, a point at (1,5)
    /// moves to (3,4).
    /// </summary>
    public void Translate(double dx, double dy)
    {
        IEnumerator enumerator = this.GetElements().Store.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                EntryItem item = (EntryItem)enumerator.Current;
                Point2D point = item as Point2D;
                if (point != null)
                {
                    point.X = point.X + dx;
                    point.Y = point.Y + dy;
                }
                else
                {
                    Vector2 vector = item as Vector2;
                    if (vector != null)
                    {
                        vector.X = vector.X + dx;
                        vector.Y = vector.Y + dy;
                    }
                    else
                    {
                        TrianglePoints triangle = item as TrianglePoints;
                        if (triangle != null)
                        {
                            triangle.X1 = triangle.X1 + dx;
                            triangle.Y1 = triangle.Y1 + dy;
                            triangle.X2 = triangle.X2 + dx;
                            triangle.Y2 = triangle.Y2 + dy;
                            triangle.X3 = triangle.X3 + dx;
                            triangle.Y3 = triangle.Y3 + dy;
                        }
                        else
                        {
                            LineSegment4 segment = item as LineSegment4;
                            if (segment != null)
                            {
                                segment.StartX = segment.StartX + dx;
                                segment.StartY = segment.StartY + dy;
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Runs each recognized element through TransformCoordinates in place, touching the same types
    /// and fields as Translate.
    /// </summary>
    public void Transform(AffineMatrix matrix)
    {
        IEnumerator enumerator = this.GetElements().Store.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                EntryItem item = (EntryItem)enumerator.Current;
                double x;
                double y;
                Point2D point = item as Point2D;
                if (point != null)
                {
                    this.TransformCoordinates(point.X, point.Y, matrix, out x, out y);
                    point.X = x;
                    point.Y = y;
                }
                else
                {
                    Vector2 vector = item as Vector2;
                    if (vector != null)
                    {
                        this.TransformCoordinates(vector.X, vector.Y, matrix, out x, out y);
                        vector.X = x;
                        vector.Y = y;
                    }
                    else
                    {
                        TrianglePoints triangle = item as TrianglePoints;
                        if (triangle != null)
                        {
                            // Each vertex is transformed and written back before the next one,
                            // because every call reuses the same out variables.
                            this.TransformCoordinates(triangle.X1, triangle.Y1, matrix, out x, out y);
                            triangle.X1 = x;
                            triangle.Y1 = y;
                            this.TransformCoordinates(triangle.X2, triangle.Y2, matrix, out x, out y);
                            triangle.X2 = x;
                            triangle.Y2 = y;
                            this.TransformCoordinates(triangle.X3, triangle.Y3, matrix, out x, out y);
                            triangle.X3 = x;
                            triangle.Y3 = y;
                        }
                        else
                        {
                            LineSegment4 segment = item as LineSegment4;
                            if (segment != null)
                            {
                                this.TransformCoordinates(segment.StartX, segment.StartY, matrix, out x, out y);
                                segment.StartX = x;
                                segment.StartY = y;
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Computes x' = x*M11 + y*M12 and y' = x*M21 + y*M22 from these four entries only, so no
    /// offset is added. With M11=2, M22=3 and the other two 0, (1,4) becomes (2,12).
    /// </summary>
    private void TransformCoordinates(double x, double y, AffineMatrix matrix, out double resultX, out double resultY)
    {
        resultX = x * matrix.M11 + y * matrix.M12;
        resultY = x * matrix.M21 + y * matrix.M22;
    }

    /// <summary>
    /// Bundles raw content bytes with a resource node and a settings value; it only stores and
    /// exposes what its constructor receives.
    /// </summary>
    internal class ContentSource
    {
        private byte[] data;

        private LinkedNode resources;

        private ValueBase settings;

        /// <summary>
        /// Shared placeholder with null resources and data and ZeroValue.Zero settings; GlyphPage's
        /// constructor assigns this same instance to every new page.
        /// </summary>
        public static GlyphPage.ContentSource Empty;

        public ContentSource(LinkedNode resources, ValueBase settings, byte[] data)
        {
            this.data = data;
            this.resources = resources;
            this.settings = settings;
        }

        public LinkedNode Resources
        {
            get
            {
                return this.resources;
            }
        }

        public ValueBase Settings
        {
            get
            {
                return this.settings;
            }
        }

        public byte[] Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// A static constructor runs before the class is first used, so Empty is set before any
        /// GlyphPage constructor reads it.
        /// </summary>
        static ContentSource()
        {
            GlyphPage.ContentSource.Empty = new GlyphPage.ContentSource(null, ZeroValue.Zero, null);
        }
    }
}
