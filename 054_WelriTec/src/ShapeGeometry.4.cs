/*
 * Holds a shape's bounds, style, visibility and selection state, owner, optional outline points
 * and rectangles. From the points it builds a Region, scaled and moved into the bounds. The Region
 * property builds it on first read and keeps it. Instances compare by left edge for sorting, and
 * Equals compares style, bounds, visibility and selection. Dispose releases the region and drops
 * the other references.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeGeometry:IComparable,IDisposable
{
    private RectangleF bounds = new RectangleF();
    private ShapeStyle style = new ShapeStyle();
    private bool isVisible = false;
    private bool isSelected = false;
    private IIndexable owner;
    private List<PointF> points;
    /// <summary>
    /// Built on the first Region read and then reused; later changes to Bounds or Points do not
    /// rebuild it.
    /// </summary>
    private Region region;
    private RectangleF[] rectangles;

    public RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
        set
        {
            this.bounds = value;
        }
    }

    public ShapeStyle Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    public IIndexable Owner
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    /// <summary>
    /// Can return null: with exactly three points, CreateRegion neither replaces them nor builds a
    /// polygon.
    /// </summary>
    public Region Region
    {
        get
        {
            if (this.region == null)
            {
                this.region = this.CreateRegion();
            }
            return this.region;
        }
    }

    /// <summary>
    /// The getter creates an empty list on first read, so it returns null only if the setter
    /// assigned null.
    /// </summary>
    public List<PointF> Points
    {
        get
        {
            if (this.points == null)
            {
                this.points = new List<PointF>();
            }
            return this.points;
        }
        set
        {
            this.points = value;
        }
    }

    public RectangleF[] Rectangles
    {
        get
        {
            return this.rectangles;
        }
        set
        {
            this.rectangles = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    public bool IsSelected
    {
        get
        {
            return this.isSelected;
        }
        set
        {
            this.isSelected = value;
        }
    }

    /// <summary>
    /// A NaN X is reported as 0, so the comparisons in CompareTo never see NaN.
    /// </summary>
    public float Left
    {
        get
        {
            if (float.IsNaN(this.bounds.X))
            {
                return 0;
            }
            return this.bounds.X;
        }
    }

    /// <summary>
    /// After disposal, the Points getter hands out a new empty list and the Region getter builds a
    /// new region from it.
    /// </summary>
    public void Dispose()
    {
        this.style = null;
        this.owner = null;
        if (this.points != null)
        {
            this.points.Clear();
            this.points = null;
        }
        if (this.region != null)
        {
            this.region.Dispose();
            this.region = null;
        }
        if (this.rectangles != null && this.rectangles.Length > 0)
        {
            this.rectangles = null;
        }
    }

    /// <summary>
    /// Points, Owner and Rectangles play no part in the comparison, and a null or non-ShapeGeometry
    /// argument gives false.
    /// </summary>
    public bool Equals2(object obj)
    {
        if (obj != null && obj is ShapeGeometry && 
            (obj as ShapeGeometry).Style.Equals(this.Style)
            && (obj as ShapeGeometry).Bounds == this.Bounds 
            && (obj as ShapeGeometry).IsVisible == this.IsVisible
            && (obj as ShapeGeometry).IsSelected == this.IsSelected)
        {
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        return this.Equals2(obj);
    }

    /// <summary>
    /// Returns object's reference-based hash, which does not depend on the fields Equals compares.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Example: Left values of 5 and 10 give -1. Values of 10 and 5 with both bounds non-empty give
    /// 1, and equal values give 0. If either bounds is empty and this Left is not smaller, the
    /// result is -1. A null argument throws like any other non-ShapeGeometry argument.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj is ShapeGeometry)
        {
            ShapeGeometry other = obj as ShapeGeometry;
            RectangleF ownBounds = this.Bounds;
            if (this.Left < other.Left)
                return -1;
            RectangleF otherBounds = other.Bounds;
            if (!ownBounds.IsEmpty && !otherBounds.IsEmpty)
            {
                float left = this.Left;
                return left.CompareTo(other.Left);
            }
            return -1;
        }
        throw new ArgumentException("Object is not a ShapeGeometry.");
    }

    private Region CreateRegion()
    {
        // Null or fewer than three points are replaced by a closed five-point rectangle outline of
        // the bounds size with its corner at (0,0). This overwrites the stored point list.
        if (this.points == null || this.points.Count < 3)
        {
            this.points = new List<PointF>();
            this.points.Add(new PointF(0f, 0f));
            this.points.Add(new PointF(0, this.bounds.Height));
            this.points.Add(new PointF(this.bounds.Width, this.bounds.Height));
            this.points.Add(new PointF(this.bounds.Width, 0));
            this.points.Add(new PointF(0f, 0f));
        }
        // A polygon is built only from more than three points.
        if (this.points != null && this.points.Count > 3)
        {
            PointF[] polygon = this.points.ToArray();
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddPolygon(polygon);
                Region result = new Region(path);
                // The 1x1 bitmap exists only to provide a Graphics for measuring the region's
                // bounds.
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    RectangleF regionBounds;
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        regionBounds = result.GetBounds(graphics);
                        // When the region's bounds are empty, it is returned untransformed.
                        if (!regionBounds.IsEmpty)
                        {
                            // Scales the polygon's bounding box to the bounds size. Example:
                            // polygon bounds (0,0,50,20) and bounds (10,30,100,40) give scale 2,2
                            // and offset (10,30), so point (50,20) maps to (110,70).
                            float scaleX = this.bounds.Width / regionBounds.Width;
                            float scaleY = this.bounds.Height / regionBounds.Height;
                            float offsetX = this.bounds.X;
                            float offsetY = this.bounds.Y;
                            if (regionBounds.X != 0)
                                offsetX += regionBounds.X * scaleX;
                            if (regionBounds.Y != 0)
                                offsetY += regionBounds.Y * scaleX;
                            Matrix matrix = new Matrix(scaleX, 0, 0, scaleY, offsetX, offsetY);
                            result.Transform(matrix);
                        }
                    }
                }
                // The returned region is cached by the Region property and disposed in Dispose.
                return result;
            }
        }
        return null;
    }
}
