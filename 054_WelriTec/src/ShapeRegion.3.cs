/*
 * Describes one drawn cell area: its bounds, layout, format, table cell, state flags and an
 * optional outline polygon. ClipRegion is built lazily from a rectangle the size of the bounds,
 * intersected with the polygon once the polygon has been scaled to fit those bounds, and the
 * result is cached. CompareTo orders regions by their left edge, which CellList uses for sorting.
 * Dispose drops the references and disposes the cached Region.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

internal class ShapeRegion : System.IComparable, IDisposable
{
    /// <summary>
    /// Starts empty, and CompareTo returns -1 for any region whose bounds are empty.
    /// </summary>
    private RectangleF bounds = new RectangleF();
    private LayoutInfo layout = new LayoutInfo();
    private bool isLocked, isVisible;
    private CellFormat2 format;
    private List<PointF> points;
    private Region clipRegion;
    private RectangleF[] cellRects;
    private bool isMerged, isExtended;
    private WelriTec.TableCell cell;
    private bool isSelected;

    public RectangleF Bounds
    {
        get { return this.bounds; }
        set { this.bounds = value; }
    }

    public LayoutInfo Layout
    {
        get { return this.layout; }
        set { this.layout = value; }
    }

    public CellFormat2 Format
    {
        get { return this.format; }
        set { this.format = value; }
    }

    public WelriTec.TableCell Cell
    {
        get { return this.cell; }
        set { this.cell = value; }
    }

    /// <summary>
    /// The region is built once and then cached, so later changes to Bounds or Points only take
    /// effect after it is set to null through the internal setter.
    /// </summary>
    public Region ClipRegion
    {
        get
        {
            if (this.clipRegion == null)
            {
                this.clipRegion = this.BuildRegion();
            }
            return this.clipRegion;
        }
        internal set { this.clipRegion = value; }
    }

    public List<PointF> Points
    {
        // Never returns null, because a missing list is replaced by a new empty one on first read.
        get
        {
            if (this.points == null)
            {
                this.points = new List<PointF>();
            }
            return this.points;
        }
        set { this.points = value; }
    }

    public RectangleF[] CellRects
    {
        get { return this.cellRects; }
        set { this.cellRects = value; }
    }

    public bool IsSelected
    {
        get { return this.isSelected; }
        set { this.isSelected = value; }
    }

    public bool IsLocked
    {
        get { return this.isLocked; }
        set { this.isLocked = value; }
    }

    public bool IsVisible
    {
        get { return this.isVisible; }
        set { this.isVisible = value; }
    }

    public bool IsMerged
    {
        get { return this.isMerged; }
        set { this.isMerged = value; }
    }

    public bool IsExtended
    {
        get { return this.isExtended; }
        set { this.isExtended = value; }
    }

    public float Left
    {
        get
        {
            // A NaN X reads as 0, so regions without a valid position sort as if they sat at the
            // left edge.
            if (float.IsNaN(this.bounds.X))
            {
                return 0f;
            }
            return this.bounds.X;
        }
    }

    /// <summary>
    /// Clear empties the list object itself, so anyone else holding a list passed to the Points
    /// setter sees it emptied too. Bounds are kept, so reading ClipRegion after Dispose builds a
    /// new region.
    /// </summary>
    public void Dispose()
    {
        this.layout = null;
        this.format = null;
        this.cell = null;
        if (this.points != null)
        {
            this.points.Clear();
            this.points = null;
        }
        if (this.clipRegion != null)
        {
            this.clipRegion.Dispose();
            this.clipRegion = null;
        }
        if (this.cellRects != null && this.cellRects.Length > 0)
        {
            this.cellRects = null;
        }
    }

    /// <summary>
    /// Format, Points, CellRects and IsSelected play no part in equality, and Cell must be the very
    /// same instance.
    /// </summary>
    public override bool Equals(object A_0)
    {
        if (A_0 == null)
        {
            return false;
        }
        if (!(A_0 is ShapeRegion))
        {
            return false;
        }
        ShapeRegion other = A_0 as ShapeRegion;
        if (!other.Layout.Equals(this.Layout))
        {
            return false;
        }
        if (!(other.Bounds == this.Bounds))
        {
            return false;
        }
        if (other.IsLocked != this.IsLocked)
        {
            return false;
        }
        if (other.IsVisible != this.IsVisible)
        {
            return false;
        }
        if (other.IsMerged != this.IsMerged)
        {
            return false;
        }
        if (other.IsExtended != this.IsExtended)
        {
            return false;
        }
        if (!ReferenceEquals(other.Cell, this.Cell))
        {
            return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Throws ArgumentException for anything that is not a ShapeRegion. Returns -1 when either side
    /// has empty bounds; otherwise it compares Left values.
    /// </summary>
    public int CompareTo(object A_0)
    {
        if (!(A_0 is ShapeRegion))
        {
            throw new ArgumentException(WelriTec.BookmarkStart.b("", 0x11));
        }
        ShapeRegion other = A_0 as ShapeRegion;
        RectangleF ef = this.Bounds;
        if (ef.IsEmpty)
        {
            return -1;
        }
        RectangleF ef2 = other.Bounds;
        if (ef2.IsEmpty)
        {
            return -1;
        }
        if (this.Left < other.Left)
        {
            return -1;
        }
        float single1 = this.Left;
        return single1.CompareTo(other.Left);
    }

    private Region BuildRegion()
    {
        // A closed five-point rectangle at the origin. Five points pass the more-than-three check,
        // so the frame region is built whenever this path runs.
        List<PointF> frame = new List<PointF>();
        frame.Add(new PointF(0f, 0f));
        frame.Add(new PointF(0f, this.bounds.Height));
        frame.Add(new PointF(this.bounds.Width, this.bounds.Height));
        frame.Add(new PointF(this.bounds.Width, 0f));
        frame.Add(new PointF(0f, 0f));
        Region frameRegion = this.BuildRegion(frame, this.bounds, false);

        // A polygon of three or fewer points is replaced by an empty list, which the overload
        // turns into null.
        List<PointF> shape = (this.points != null && this.points.Count > 3) ? this.points : new List<PointF>();
        Region shapeRegion = this.BuildRegion(shape, this.bounds, true);

        // When both exist, the polygon is clipped to the frame. Otherwise whichever one exists is
        // returned.
        if (frameRegion != null && shapeRegion != null)
        {
            shapeRegion.Intersect(frameRegion);
            return shapeRegion;
        }
        if (frameRegion != null)
        {
            return frameRegion;
        }
        return shapeRegion;
    }

    /// <summary>
    /// Turns polygon A_0 into a Region and moves it into rectangle A_1. When A_2 is true it also
    /// scales the region to a share of that rectangle. Returns null for three or fewer points.
    /// </summary>
    private Region BuildRegion(List<PointF> A_0, RectangleF A_1, bool A_2)
    {
        if (A_0.Count <= 3)
        {
            return null;
        }
        RectangleF rectangleF = A_1;
        // A negative X or Y is set to 0 and its size grows by the same amount: X = -5 with width
        // 100 gives X = 0 and width 105.
        if (A_1.X < 0f)
        {
            rectangleF = new RectangleF(0f, A_1.Y, A_1.Width + Math.Abs(A_1.X), A_1.Height);
        }
        if (A_1.Y < 0f)
        {
            rectangleF = new RectangleF(rectangleF.X, 0f, rectangleF.Width, rectangleF.Height + Math.Abs(rectangleF.Y));
        }
        Region region;
        using (GraphicsPath path = new GraphicsPath())
        {
            path.AddPolygon(A_0.ToArray());
            region = new Region(path);
            // Region.GetBounds needs a Graphics object, so a 1x1 bitmap supplies one.
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    RectangleF ef = region.GetBounds(graphics);
                    // An empty bounding box leaves the region untransformed.
                    if (!ef.IsEmpty)
                    {
                        float num = ef.X;
                        float num2 = ef.Y;
                        region.Transform(new Matrix(1f, 0f, 0f, 1f, -num, -num2));
                        // The box position and size are divided by 807 and rounded to two
                        // decimals, then multiplied by the adjusted rectangle to get a target
                        // offset and size. For a box of (0, 0, 807, 403.5) with bounds (10, 20,
                        // 200, 100), this gives offset (10, 20) and size 200 by 50.
                        double num3 = Math.Round((double) (ef.X / 807f), 2);
                        double num4 = Math.Round((double) (ef.Y / 807f), 2);
                        double num5 = Math.Round((double) (ef.Width / 807f), 2);
                        double num6 = Math.Round((double) (ef.Height / 807f), 2);
                        double num7 = (rectangleF.Width * num3) + A_1.X;
                        double num8 = (rectangleF.Height * num4) + A_1.Y;
                        double num9 = rectangleF.Width * num5;
                        double num10 = rectangleF.Height * num6;
                        // Only the polygon is scaled, by target size over box size rounded to two
                        // places. In the example above that is 0.25 by 0.12.
                        if (A_2)
                        {
                            double num11 = Math.Round((double) (num9 / ((double) ef.Width)), 2);
                            double num12 = Math.Round((double) (num10 / ((double) ef.Height)), 2);
                            region.Transform(new Matrix((float) num11, 0f, 0f, (float) num12, 0f, 0f));
                        }
                        // The final shift places the origin-aligned region at the target offset.
                        // For the frame the offset is just A_1.X and A_1.Y, because its box starts
                        // at 0.
                        region.Transform(new Matrix(1f, 0f, 0f, 1f, (float) num7, (float) num8));
                    }
                }
            }
        }
        return region;
    }
}
