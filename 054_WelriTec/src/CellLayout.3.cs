/*
 * Holds the layout state of one table cell (bounds, style, owner, outline points, rectangles and
 * flags), mostly behind paired getter and setter methods. ClipRegion builds and caches a GDI+
 * region on first read by intersecting the cell's outline with a frame the size of its bounds,
 * both made by CreateRegion. CompareTo orders layouts by left edge for CellLayoutList.Sort, and
 * Dispose drops references and frees the cached region.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;

internal class CellLayout : IComparable, IDisposable
{
    RectangleF bounds = new RectangleF();

    bool isVisible;

    CellStyle style = new CellStyle();

    bool isLocked;

    IHasIdentity owner;

    List<PointF> points;

    /// <summary>
    /// Cached result of CreateClipRegion; null until ClipRegion is first read or set, and disposed
    /// by Dispose.
    /// </summary>
    System.Drawing.Region clipRegion;

    System.Drawing.RectangleF[] rectangles;

    bool isSplit;

    bool isComplete;
    private TableCell cell;
    private bool isSelected;

    public System.Drawing.RectangleF Bounds()
    {
        return this.bounds;
    }

    public void Bounds(System.Drawing.RectangleF value)
    {
        this.bounds = value;
    }

    public CellStyle Style()
    {
        return this.style;
    }

    public void Style(CellStyle value)
    {
        this.style = value;
    }

    public IHasIdentity Owner()
    {
        return this.owner;
    }

    public void Owner(IHasIdentity value)
    {
        this.owner = value;
    }

    public TableCell Cell()
    {
        return this.cell;
    }

    public void Cell(TableCell value)
    {
        this.cell = value;
    }

    /// <summary>
    /// Built once from the bounds and points current at that moment, so later changes to them are
    /// not reflected unless the region is first set back to null.
    /// </summary>
    public System.Drawing.Region ClipRegion()
    {
        if (this.clipRegion == null)
        {
            this.clipRegion = this.CreateClipRegion();
        }

        return this.clipRegion;
    }

    internal void ClipRegion(System.Drawing.Region value)
    {
        this.clipRegion = value;
    }

    /// <summary>
    /// Creates an empty list on first read, so callers can add points without a null check.
    /// </summary>
    public List<PointF> Points()
    {
        if (this.points == null)
        {
            this.points = new List<PointF>();
        }

        return this.points;
    }

    public void Points(List<PointF> value)
    {
        this.points = value;
    }

    public RectangleF[] Rectangles()
    {
        return this.rectangles;
    }

    public void Rectangles(RectangleF[] value)
    {
        this.rectangles = value;
    }

    public bool IsSelected()
    {
        return this.isSelected;
    }

    public void IsSelected(bool value)
    {
        this.isSelected = value;
    }

    public bool IsVisible()
    {
        return this.isVisible;
    }

    public void IsVisible(bool value)
    {
        this.isVisible = value;
    }

    public bool IsLocked()
    {
        return this.isLocked;
    }

    public void IsLocked(bool value)
    {
        this.isLocked = value;
    }

    public bool IsSplit()
    {
        return this.isSplit;
    }

    public void IsSplit(bool value)
    {
        this.isSplit = value;
    }

    public bool IsComplete()
    {
        return this.isComplete;
    }

    public void IsComplete(bool value)
    {
        this.isComplete = value;
    }

    /// <summary>
    /// A NaN X is reported as 0, so CompareTo always gets a comparable number.
    /// </summary>
    public float Left()
    {
        if (float.IsNaN(this.bounds.X))
        {
            return 0f;
        }

        return this.bounds.X;
    }

    /// <summary>
    /// The point list is cleared before being dropped, which also empties it for any other holder
    /// of the same list; the cached region is disposed, not just dropped.
    /// </summary>
    public void Dispose()
    {
        this.style = null;
        this.owner = null;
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

        if (this.rectangles != null && this.rectangles.Length > 0)
        {
            this.rectangles = null;
        }
    }

    /// <summary>
    /// Style is compared with Equals, bounds and the visible, locked, split and complete flags by
    /// value, and the cell by reference; owner, points, rectangles, selection and clip region are
    /// ignored.
    /// </summary>
    public bool Equals2(Object obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (!(obj is CellLayout))
        {
            return false;
        }

        if ((obj as CellLayout).Style().Equals(this.Style()) == false)
        {
            return false;
        }

        if ((obj as CellLayout).Bounds() != this.Bounds())
        {
            return false;
        }

        if ((obj as CellLayout).IsVisible() != this.IsVisible())
        {
            return false;
        }

        if ((obj as CellLayout).IsLocked() != this.IsLocked())
        {
            return false;
        }

        if ((obj as CellLayout).IsSplit() != this.IsSplit())
        {
            return false;
        }

        if ((obj as CellLayout).IsComplete() != this.IsComplete())
        {
            return false;
        }

        if ((object)(obj as CellLayout).Cell() != (object)this.Cell())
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
    /// Returns -1 whenever either bounds is empty or this left edge is smaller; otherwise compares
    /// left edges. Example: 20 against 10 gives 1, 10 against 20 gives -1, 15 against 15 gives 0.
    /// Any other type throws NotImplementedException.
    /// </summary>
    public int CompareTo(Object obj)
    {
        if (obj is CellLayout)
        {
            var other = obj as CellLayout;
            System.Drawing.RectangleF ownBounds = this.Bounds();
            if (ownBounds.IsEmpty == false)
            {
                System.Drawing.RectangleF otherBounds = other.Bounds();
                if (otherBounds.IsEmpty == false)
                {
                    if (this.Left() >= other.Left())
                    {
                        float left = this.Left();
                        return left.CompareTo(other.Left());
                    }
                }
            }

            return -1;
        }
        else
        {
            throw new NotImplementedException("");
        }
    }

    private Region CreateClipRegion()
    {
        // A closed rectangle of the bounds' size at the origin; its five points pass
        // CreateRegion's more-than-three check, and it is not scaled.
        List<PointF> frame = new List<PointF>();
        frame.Add(new PointF(0, 0));
        frame.Add(new PointF(0, bounds.Height));
        frame.Add(new PointF(bounds.Width, bounds.Height));
        frame.Add(new PointF(bounds.Width, 0));
        frame.Add(new PointF(0, 0));
        Region frameRegion = this.CreateRegion(frame, this.bounds, false);

        List<PointF> outline = null;
        // With three or fewer points the outline list is empty, CreateRegion returns null for it,
        // and the frame region alone is returned.
        if (this.points != null && this.points.Count > 3)
        {
            outline = this.points;
        }
        else
        {
            outline = new List<PointF>();
        }

        Region outlineRegion = this.CreateRegion(outline, this.bounds, true);
        if (frameRegion == null)
        {
            return outlineRegion;
        }

        if (outlineRegion == null)
        {
            return frameRegion;
        }

        // Intersect changes outlineRegion in place, keeping only the outline area inside the
        // frame.
        outlineRegion.Intersect(frameRegion);
        return outlineRegion;
    }

    private Region CreateRegion(List<PointF> polygon, RectangleF area, bool scale)
    {
        RectangleF target = area;
        if (polygon.Count > 3)
        {
            target = area;
        }
        else
        {
            return null;
        }

        // A negative origin moves to zero and the size grows by the same amount; X = -5 with width
        // 100 gives X 0 and width 105, and Y works alike.
        if (area.X < 0)
        {
            target = new RectangleF(0, area.Y, area.Width + Math.Abs(area.X), area.Height);
        }

        if (area.Y < 0)
        {
            target = new RectangleF(target.X, 0, target.Width, target.Height + Math.Abs(target.Y));
        }

        using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
        {
            path.AddPolygon(polygon.ToArray());
            Region region = new Region(path);
            // Region.GetBounds needs a Graphics object, which a 1x1 bitmap supplies just for the
            // measurement.
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    RectangleF regionBounds = region.GetBounds(graphics);
                    if (regionBounds.IsEmpty == false)
                    {
                        float offsetX = regionBounds.X;
                        float offsetY = regionBounds.Y;
                        // Moving the bounds to the origin first keeps the later scaling from also
                        // shifting the region.
                        region.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, -offsetX, -offsetY));
                        // Each bounds value is divided by 807 and rounded to two decimals, then
                        // applied to the target size. Example: bounds X 80.7 and width 403.5 give
                        // 0.1 and 0.5; with target width 200 and area X 10, moveX is 30 and
                        // targetWidth 100.
                        double relativeX = Math.Round(regionBounds.X / 807, 2);
                        double relativeY = Math.Round(regionBounds.Y / 807, 2);
                        double relativeWidth = Math.Round(regionBounds.Width / 807, 2);
                        double relativeHeight = Math.Round(regionBounds.Height / 807, 2);
                        double moveX = target.Width * relativeX + area.X;
                        double moveY = target.Height * relativeY + area.Y;
                        double targetWidth = target.Width * relativeWidth;
                        double targetHeight = target.Height * relativeHeight;
                        if (scale == true)
                        {
                            // Continuing the example, 100 / 403.5 rounds to a scale of 0.25, so
                            // the region ends about 100.9 wide.
                            double scaleX = Math.Round(targetWidth / regionBounds.Width, 2);
                            double scaleY = Math.Round(targetHeight / regionBounds.Height, 2);
                            region.Transform(new System.Drawing.Drawing2D.Matrix((float) scaleX, 0, 0, (float) scaleY, 0, 0));
                        }

                        region.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, (float) moveX, (float) moveY));
                    }
                }
            }

            return region;
        }
    }
}
