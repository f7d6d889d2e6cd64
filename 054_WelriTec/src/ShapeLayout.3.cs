/*
 * Holds the geometry and state flags of one drawn shape: its bounds, optional polygon points,
 * shading, owner and table cell. The clip region is built lazily on the first read of ClipRegion.
 * It is the bounds rectangle intersected with the polygon scaled into those bounds, and Dispose
 * releases it. Equality compares shading, bounds, flags and cell, while CompareTo orders layouts
 * by their left edge.
 */
using WelriTec;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Layout of a drawn shape; implements IComparable and IDisposable.
/// </summary>
internal class ShapeLayout : IComparable, IDisposable
{
    private RectangleF bounds = new RectangleF();// the bounding rectangle of this layout
    private ShadingInfo shading = new ShadingInfo();

    private bool isEnabled;
    private bool isFixed;
    private IDrawable owner;
    private List<PointF> points;
    private Region clipRegion;
    private RectangleF[] rectangles;
    private bool isVisible;
    private bool isLinked;
    private TableCell cell;
    private bool isSelected;


    /// <summary>
    /// Get or set the bounding rectangle of this layout
    /// </summary>
    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }

    public ShadingInfo Shading
    {
        get { return shading; }
        set { shading = value; }
    }

    public IDrawable Owner
    {
        get { return owner; }
        set { owner = value; }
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
            // Once built, the region is cached, so later changes to Bounds or Points have no
            // effect on it until ClipRegion is assigned again.
            if (clipRegion == null)
            {
                clipRegion = BuildClipRegion();
            }
            return clipRegion;
        }
        internal set { clipRegion = value; }
    }

    public List<PointF> Points
    {
        get
        {
            // The getter never returns null, so callers can add points directly.
            if (points == null)
            {
                points = new List<PointF>();
            }
            return points;
        }
        set { points = value; }
    }

    public RectangleF[] Rectangles
    {
        get { return rectangles; }
        set { rectangles = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public bool IsFixed
    {
        get { return isFixed; }
        set { isFixed = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool IsLinked
    {
        get { return isLinked; }
        set { isLinked = value; }
    }

    public float Left
    {
        get
        {
            // A NaN X is reported as 0 because comparisons with NaN are always false and would
            // break the ordering in CompareTo.
            if (float.IsNaN(bounds.X))
            {
                return 0;
            }
            return bounds.X;
        }
    }


    public void Dispose()
    {
        // The clip region is the only member released with Dispose.
        shading = null;
        owner = null;
        cell = null;
        if (points != null)
        {
            // The setter stores the caller's list itself, so clearing here also empties any list
            // that was assigned to Points.
            points.Clear();
            points = null;
        }
        if (clipRegion != null)
        {
            clipRegion.Dispose();
            clipRegion = null;
        }
        if (rectangles != null && rectangles.Length > 0)
        {
            rectangles = null;
        }
    }
    public bool Equals2(object obj)
    {
        // Points, rectangles, owner and selection state take no part in equality. Bounds is
        // compared by value through the RectangleF operator.
        if (obj == null) return false;
        if (obj is ShapeLayout)
        {
            if (!(obj as ShapeLayout).Shading.Equals(Shading)) return false;
            if ((obj as ShapeLayout).Bounds != Bounds) return false;
            if ((obj as ShapeLayout).IsEnabled != IsEnabled) return false;
            if ((obj as ShapeLayout).IsFixed != IsFixed) return false;
            if ((obj as ShapeLayout).IsVisible != IsVisible) return false;
            if ((obj as ShapeLayout).IsLinked != IsLinked) return false;
            if ((obj as ShapeLayout).Cell != Cell) return false;

            return true;
        }
        return false;
    }
    public override bool Equals(object obj)
    {
        return Equals2(obj);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    #region IComparable 成员

    /// <summary>
    /// sort the layouts by Bounds
    /// </summary>
    /// <param name="obj">the layout to compare with</param>
    /// <returns>int</returns>
    public int CompareTo(object obj)
    {
        // If either bounds is empty, the result is -1. Otherwise a smaller Left gives -1 and a
        // larger or equal one goes to float.CompareTo: Left 10 against 20 gives -1, 20 against 10
        // gives 1, and 15 against 15 gives 0. Null or any other type throws.
        if (obj is ShapeLayout)
        {
            ShapeLayout tmp = obj as ShapeLayout;
            RectangleF ta = Bounds;
            if ((ta.IsEmpty)) return -1;
            RectangleF tb = tmp.Bounds;
            if ((tb.IsEmpty)) return -1;
            if (!(Left >= tmp.Left)) return -1;
            return Left.CompareTo(tmp.Left);

        }
        else
        {
            throw new NotImplementedException();
        }
    }
    #endregion

    #region to get real area for text
    /// <summary>
    ///get the text region
    /// </summary>
    /// <returns>return the region</returns>
    private Region BuildClipRegion()
    {
        // The rectangle's five points start at the origin and close the outline; CreateRegion
        // later moves it to the bounds position.
        List<PointF> pnts = new List<PointF>();
        pnts.Add(new PointF(0, 0));
        pnts.Add(new PointF(0, bounds.Height));
        pnts.Add(new PointF(bounds.Width, bounds.Height));
        pnts.Add(new PointF(bounds.Width, 0));
        pnts.Add(new PointF(0, 0));
        Region textRegion = CreateRegion(pnts, bounds, false);

        // A polygon with fewer than four points is replaced by an empty list, so CreateRegion
        // returns null and only the rectangle is used.
        List<PointF> shapePoints = (points != null && points.Count > 3) ? points : new List<PointF>();
        Region result = CreateRegion(shapePoints, bounds, true);

        // The five-point rectangle always passes the count check, so textRegion is non-null here
        // and this branch returns the plain rectangle.
        if (result == null)
        {
            return textRegion;
        }
        if (textRegion == null)
        {
            return result;
        }
        // Intersect changes result in place, leaving only the area inside both the polygon and the
        // rectangle.
        result.Intersect(textRegion);
        return result;
    }

    /// <summary>
    /// create a region from the polygon, placed into the target rectangle
    /// </summary>
    /// <param name="polygon">The polygon points.</param>
    /// <param name="target">The target rectangle.</param>
    /// <param name="scale">Whether the region is scaled to the target size.</param>
    /// <returns>Region.</returns>
    private Region CreateRegion(List<PointF> polygon, RectangleF target, bool scale)
    {
        // Fewer than four points yields null, which BuildClipRegion treats as "no shape".
        if (polygon.Count <= 3) return null;
        RectangleF area = target;
        // A negative offset is folded into the size. For X = -10 and width 100, the area becomes X
        // = 0 and width 110.
        if (target.X < 0)
        {
            area = new RectangleF(0, target.Y, target.Width + Math.Abs(target.X), target.Height);
        }
        if (target.Y < 0)
        {
            area = new RectangleF(area.X, 0, area.Width, area.Height + Math.Abs(area.Y));
        }
        using (GraphicsPath tempPath = new GraphicsPath())
        {
            tempPath.AddPolygon(polygon.ToArray());
            Region clipRegin = new Region(tempPath);
            // The 1x1 bitmap exists only to supply a Graphics object that GetBounds requires.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                RectangleF rect = clipRegin.GetBounds(g);
                // An empty polygon bound skips every transform, so the region is returned where
                // the points put it.
                if (!rect.IsEmpty)
                {
                    float rectX = rect.X, rectY = rect.Y;
                    // The region is first shifted so that its own bounding box starts at the
                    // origin.
                    clipRegin.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1,
                        -rectX, -rectY));
                    // Each bound is divided by 807 and rounded to two decimals, then multiplied by
                    // the area size. A width of 403.5 gives 0.5, so an area width of 200 gives dw
                    // = 100.
                    double rx = Math.Round(rect.X / 807, 2);
                    double ry = Math.Round(rect.Y / 807, 2);
                    double rw = Math.Round(rect.Width / 807, 2);
                    double rh = Math.Round(rect.Height / 807, 2);
                    // The offset adds target.X, not area.X. For the origin rectangle rx is 0, so
                    // dx is simply the bounds X.
                    double dx = area.Width * rx + target.X;
                    double dy = area.Height * ry + target.Y;
                    double dw = area.Width * rw;
                    double dh = area.Height * rh;
                    if (scale)
                    {
                        // The factor is also rounded to two decimals: dw 100 over width 403.5 is
                        // 0.2478, which becomes 0.25, applied as a scale about the origin.
                        double mx = Math.Round(dw / rect.Width, 2);
                        double my = Math.Round(dh / rect.Height, 2);
                        clipRegin.Transform(new System.Drawing.Drawing2D.Matrix((float)mx, 0, 0,
                            (float)my, 0, 0));
                    }
                    // Translation runs whether or not scaling did, so the unscaled rectangle is
                    // still placed at the bounds offset.
                    clipRegin.Transform(new
                    System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float)dx, (float)dy));
                }
            }
            // The caller owns the returned region; for ClipRegion it is released in Dispose.
            return clipRegin;
        }
    }

    #endregion
}
