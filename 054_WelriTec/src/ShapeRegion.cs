/*
 * Describes one rectangular area with layout flags, a style, an optional cell and surface, and an
 * optional point outline, and lazily turns these into a GDI+ Region. On the first read of
 * ClipRegion, a bounds-sized rectangle and the point polygon are each placed by CreateRegion and
 * intersected, and the result is cached. Equals compares flags, style, cell and bounds, CompareTo
 * orders by left edge, and Dispose frees the cached Region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal class ShapeRegion : IComparable, IDisposable
{
    private bool isLocked;

    private bool isMerged;

    private IRenderSurface row;

    private List<PointF> points;

    private Region clipRegion;

    private RectangleF[] rects;

    private bool isHeader;

    private bool isFooter;

    private TableCell cell;

    private bool isVisible;

    /// <summary>
    /// Starts all zero, which RectangleF.IsEmpty treats as empty, so CompareTo returns -1 until
    /// real bounds are set.
    /// </summary>
    private RectangleF bounds = default(RectangleF);

    private ShapeStyle style = new ShapeStyle();

    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    public ShapeStyle Style
    {
        get { return style; }
        set { style = value; }
    }

    public IRenderSurface Row
    {
        get { return row; }
        set { row = value; }
    }

    public TableCell Cell
    {
        get { return cell; }
        set { cell = value; }
    }

    public Region ClipRegion
    {
        get
        {
            // Built once and cached; later changes to Bounds or Points do not rebuild it, so set
            // both before the first read.
            if (clipRegion == null)
            {
                clipRegion = BuildClipRegion();
            }
            return clipRegion;
        }
        internal set
        {
            clipRegion = value;
        }
    }

    public List<PointF> Points
    {
        get
        {
            // Created on demand so callers can add points without a null check; BuildClipRegion
            // uses them only when there are more than three.
            if (points == null)
            {
                points = new List<PointF>();
            }
            return points;
        }
        set
        {
            points = value;
        }
    }

    public RectangleF[] Rects
    {
        get { return rects; }
        set { rects = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    public bool IsMerged
    {
        get { return isMerged; }
        set { isMerged = value; }
    }

    public bool IsHeader
    {
        get { return isHeader; }
        set { isHeader = value; }
    }

    public bool IsFooter
    {
        get { return isFooter; }
        set { isFooter = value; }
    }

    public float Left
    {
        get
        {
            // A NaN X reads as 0 so CompareTo gets a real number, since NaN fails every >= test.
            if (float.IsNaN(bounds.X))
            {
                return 0f;
            }
            return bounds.X;
        }
    }

    public void Dispose()
    {
        style = null;
        row = null;
        cell = null;
        // Clearing also empties the list for any other holder, since the Points setter may have
        // stored a caller's list.
        if (points != null)
        {
            points.Clear();
            points = null;
        }
        if (rects != null && rects.Length > 0)
        {
            rects = null;
        }
        // The cached Region wraps a GDI+ handle and is disposed; the other members are only
        // dereferenced.
        if (clipRegion != null)
        {
            clipRegion.Dispose();
            clipRegion = null;
        }
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (!(obj is ShapeRegion))
        {
            return false;
        }
        // Cell is compared by reference and Style through its Equals; Points, Rects, Row and
        // IsVisible take no part.
        if ((obj as ShapeRegion).IsFooter == IsFooter && (obj as ShapeRegion).IsMerged == IsMerged && (obj as ShapeRegion).Style.Equals(Style) && (object)(obj as ShapeRegion).Cell == (object)Cell && (obj as ShapeRegion).IsHeader == IsHeader && (obj as ShapeRegion).IsLocked == IsLocked && (obj as ShapeRegion).Bounds == Bounds)
        {
            return true;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public int CompareTo(object obj)
    {
        if (!(obj is ShapeRegion))
        {
            throw new ArgumentException(BookmarkStart.b("", 2));
        }
        ShapeRegion other = obj as ShapeRegion;
        // Either empty bounds gives -1, even when both are empty; otherwise left edges decide: 10
        // vs 5 gives 1, 5 vs 5 gives 0, 5 vs 10 gives -1.
        RectangleF ownBounds = Bounds;
        if (ownBounds.IsEmpty)
        {
            return -1;
        }
        RectangleF otherBounds = other.Bounds;
        if (otherBounds.IsEmpty)
        {
            return -1;
        }
        if (Left >= other.Left)
        {
            float num = Left;
            return num.CompareTo(other.Left);
        }
        return -1;
    }

    private Region BuildClipRegion()
    {
        // A closed rectangle at the origin with the bounds' size; since its box already starts at
        // 0,0, CreateRegion only shifts it to bounds.X and bounds.Y.
        List<PointF> outline = new List<PointF>();
        outline.Add(new PointF(0f, 0f));
        outline.Add(new PointF(0f, bounds.Height));
        outline.Add(new PointF(bounds.Width, bounds.Height));
        outline.Add(new PointF(bounds.Width, 0f));
        outline.Add(new PointF(0f, 0f));
        Region outlineRegion = CreateRegion(outline, bounds, false);
        List<PointF> list;
        // Three or fewer points give an empty list, so CreateRegion returns null and only the
        // rectangle is returned.
        if (points != null && points.Count > 3)
        {
            list = points;
        }
        else
        {
            list = new List<PointF>();
        }
        Region shapeRegion = CreateRegion(list, bounds, true);
        if (shapeRegion != null && outlineRegion != null)
        {
            shapeRegion.Intersect(outlineRegion);
            return shapeRegion;
        }
        if (outlineRegion != null)
        {
            return outlineRegion;
        }
        return shapeRegion;
    }

    private Region CreateRegion(List<PointF> polygon, RectangleF area, bool scaleToArea)
    {
        // The closed five-point rectangle passes this check; a polygon needs at least four points.
        if (polygon.Count <= 3)
        {
            return null;
        }
        RectangleF rectangleF = area;
        // Negative X or Y is clamped to 0 and the overhang added to the size: X -10 with width 100
        // gives reference width 110, while the final offset keeps the original X.
        if (area.X < 0f)
        {
            rectangleF = new RectangleF(0f, area.Y, area.Width + Math.Abs(area.X), area.Height);
        }
        if (area.Y < 0f)
        {
            rectangleF = new RectangleF(rectangleF.X, 0f, rectangleF.Width, rectangleF.Height + Math.Abs(rectangleF.Y));
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        try
        {
            graphicsPath.AddPolygon(polygon.ToArray());
            Region region = new Region(graphicsPath);
            // The 1x1 bitmap only supplies a Graphics for GetBounds; the returned Region passes to
            // the caller.
            Bitmap bitmap = new Bitmap(1, 1);
            try
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    RectangleF bounds = region.GetBounds(graphics);
                    if (!bounds.IsEmpty)
                    {
                        float x = bounds.X;
                        float y = bounds.Y;
                        region.Transform(new Matrix(1f, 0f, 0f, 1f, 0f - x, 0f - y));
                        // Bounds become fractions of 807 rounded to two places, scaled by the
                        // reference size: X 403.5 and width 807 with reference width 200 and area
                        // X 10 give x 110 and width 200.
                        double value = Math.Round((double)(bounds.X / 807f), 2);
                        double value2 = Math.Round((double)(bounds.Y / 807f), 2);
                        double value3 = Math.Round((double)(bounds.Width / 807f), 2);
                        double value4 = Math.Round((double)(bounds.Height / 807f), 2);
                        double num = (double)rectangleF.Width * value + (double)area.X;
                        double num2 = (double)rectangleF.Height * value2 + (double)area.Y;
                        double num3 = (double)rectangleF.Width * value3;
                        double num4 = (double)rectangleF.Height * value4;
                        // The rectangle outline already has its final size, so only the polygon is
                        // scaled.
                        if (scaleToArea)
                        {
                            // Scale factors are rounded too: 200 over 807 is 0.2478, rounded to
                            // 0.25, so the result is 201.75 wide.
                            double num5 = Math.Round(num3 / (double)bounds.Width, 2);
                            double num6 = Math.Round(num4 / (double)bounds.Height, 2);
                            region.Transform(new Matrix((float)num5, 0f, 0f, (float)num6, 0f, 0f));
                        }
                        region.Transform(new Matrix(1f, 0f, 0f, 1f, (float)num, (float)num2));
                    }
                }
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
            return region;
        }
        finally
        {
            if (graphicsPath != null)
            {
                graphicsPath.Dispose();
            }
        }
    }
}
