/*
 * Describes one shape that text must wrap around: its bounds, wrap settings, owning layout element
 * and cell, an optional outline polygon and several state flags. The clip region is built lazily
 * from the bounds and outline and cached until reassigned or disposed. CompareTo orders shapes by
 * their left edge for WrapShapeList.SortShapes, and Equals2 compares the layout-relevant state.
 * Dispose drops the references and frees the cached GDI+ region.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;

internal partial class WrapShape : IComparable, IDisposable
{
    private bool isEnabled;

    private bool isAnchored;

    private RectangleF bounds = default(RectangleF);

    private WrapSettings format = new WrapSettings();

    private LayoutElement2 parent;

    private List<PointF> points;

    private Region clipRegion;

    private RectangleF[] rectangles;

    private bool isInline;

    private bool isWrapped;

    private TableCell cell;

    private bool isHidden;

    public RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }

    public WrapSettings Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }

    public LayoutElement2 Parent
    {
        get
        {
            return parent;
        }
        set
        {
            parent = value;
        }
    }

    public TableCell Cell
    {
        get
        {
            return cell;
        }
        set
        {
            cell = value;
        }
    }

    public Region ClipRegion
    {
        get
        {
            if (clipRegion != null)
            {
                return clipRegion;
            }
            // Built on first read and cached, so later changes to Bounds or Points do not affect
            // it unless the setter clears or replaces it.
            clipRegion = CreateClipRegion();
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
            // Created on first access so callers can add points without a null check;
            // CreateClipRegion reads the field directly and treats null as no outline.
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

    public RectangleF[] Rectangles
    {
        get
        {
            return rectangles;
        }
        set
        {
            rectangles = value;
        }
    }

    public bool IsHidden
    {
        get
        {
            return isHidden;
        }
        set
        {
            isHidden = value;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    public bool IsAnchored
    {
        get
        {
            return isAnchored;
        }
        set
        {
            isAnchored = value;
        }
    }

    public bool IsInline
    {
        get
        {
            return isInline;
        }
        set
        {
            isInline = value;
        }
    }

    public bool IsWrapped
    {
        get
        {
            return isWrapped;
        }
        set
        {
            isWrapped = value;
        }
    }

    public float Left
    {
        get
        {
            // A NaN X, meaning no position has been set, counts as 0, so comparisons never see
            // NaN.
            if (float.IsNaN(bounds.X))
            {
                return 0f;
            }
            return bounds.X;
        }
    }

    public void Dispose()
    {
        format = null;
        parent = null;
        cell = null;
        if (points != null)
        {
            points.Clear();
            points = null;
        }
        if (clipRegion != null)
        {
            // Region holds a GDI+ handle, so it is disposed here rather than only dereferenced.
            clipRegion.Dispose();
            clipRegion = null;
        }
        if (rectangles != null && rectangles.Length > 0)
        {
            rectangles = null;
        }
    }

    /// <summary>
    /// Compares format, bounds, the four state flags and the cell by reference; IsHidden, Points,
    /// Rectangles and Parent are not compared.
    /// </summary>
    public virtual bool Equals2(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (!(obj is WrapShape))
        {
            return false;
        }
        WrapShape other = obj as WrapShape;
        if (!other.Format.Equals(this.Format))
        {
            return false;
        }
        if (!(other.Bounds == this.Bounds))
        {
            return false;
        }
        if (other.IsEnabled != this.IsEnabled)
        {
            return false;
        }
        if (other.IsAnchored != this.IsAnchored)
        {
            return false;
        }
        if (other.IsInline != this.IsInline)
        {
            return false;
        }
        if (other.IsWrapped != this.IsWrapped)
        {
            return false;
        }
        if (!object.ReferenceEquals(other.Cell, this.Cell))
        {
            return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        // Hashing stays reference-based; Equals2 does not override Equals, so the two need not
        // agree.
        return base.GetHashCode();
    }

    public int CompareTo(object obj)
    {
        if (!(obj is WrapShape))
        {
            // Comparing with anything other than a WrapShape throws.
            throw new NotImplementedException(WelriTec.BookmarkStart.b("", 0));
        }
        WrapShape other = obj as WrapShape;
        RectangleF rectangleF = Bounds;
        if (rectangleF.IsEmpty)
        {
            // A shape with empty bounds on either side always sorts before the other, even when
            // both are empty.
            return -1;
        }
        RectangleF rectangleF2 = other.Bounds;
        if (rectangleF2.IsEmpty)
        {
            return -1;
        }
        // Example: Lefts 10 vs 20 give -1 here; 20 vs 10 fall through and give 1; 15 vs 15 give 0.
        if (!(this.Left >= other.Left))
        {
            return -1;
        }
        float left = Left;
        return left.CompareTo(other.Left);
    }

    private Region CreateClipRegion()
    {
        // Closed rectangle at the origin with the shape's size; it has five points, so
        // CreateRegion turns it into a region and this frame always limits the result.
        List<PointF> list = new List<PointF>();
        list.Add(new PointF(0f, 0f));
        list.Add(new PointF(0f, bounds.Height));
        list.Add(new PointF(bounds.Width, bounds.Height));
        list.Add(new PointF(bounds.Width, 0f));
        list.Add(new PointF(0f, 0f));
        Region frameRegion = CreateRegion(list, bounds, false);
        List<PointF> outline;
        // An outline needs more than three points, matching the check in CreateRegion; otherwise
        // an empty list produces a null region and only the frame is returned.
        if (points != null && points.Count > 3)
        {
            outline = points;
        }
        else
        {
            outline = new List<PointF>();
        }
        Region shapeRegion = CreateRegion(outline, bounds, true);
        if (shapeRegion != null && frameRegion != null)
        {
            // Trims the scaled outline to the shape's rectangle.
            shapeRegion.Intersect(frameRegion);
            return shapeRegion;
        }
        if (frameRegion != null)
        {
            return frameRegion;
        }
        return shapeRegion;
    }

    private Region CreateRegion(List<PointF> polygon, RectangleF shapeBounds, bool scale)
    {
        // Returns null for lists of three or fewer points, so a closed triangle with a repeated
        // first point is still rejected.
        if (polygon.Count <= 3)
        {
            return null;
        }
        RectangleF area = shapeBounds;
        // A negative X is moved to 0 and its distance added to the width; e.g. X = -10, Width =
        // 100 gives an area 110 wide, and the offset below adds X back.
        if (shapeBounds.X < 0f)
        {
            area = new RectangleF(0f, shapeBounds.Y, shapeBounds.Width + Math.Abs(shapeBounds.X), shapeBounds.Height);
        }
        if (shapeBounds.Y < 0f)
        {
            area = new RectangleF(area.X, 0f, area.Width, area.Height + Math.Abs(area.Y));
        }
        Region region;
        using (GraphicsPath graphicsPath = new GraphicsPath())
        {
            graphicsPath.AddPolygon(polygon.ToArray());
            region = new Region(graphicsPath);
            // A 1x1 bitmap supplies the Graphics object that Region.GetBounds needs.
            using (Bitmap image = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    RectangleF rectangleF = region.GetBounds(graphics);
                    if (!rectangleF.IsEmpty)
                    {
                        float left = rectangleF.X;
                        float top = rectangleF.Y;
                        // Moves the polygon so its bounding box starts at (0,0) before scaling and
                        // placing it.
                        region.Transform(new Matrix(1f, 0f, 0f, 1f, 0f - left, 0f - top));
                        // Each coordinate is divided by 807 and rounded to two decimals, then
                        // multiplied by the area size below; e.g. for the frame of bounds
                        // (10,20,100,50) the polygon box is (0,0,100,50), relative X and Y are 0,
                        // so the offset is (10,20).
                        double relativeX = Math.Round((double)(rectangleF.X / 807f), 2);
                        double relativeY = Math.Round((double)(rectangleF.Y / 807f), 2);
                        double relativeWidth = Math.Round((double)(rectangleF.Width / 807f), 2);
                        double relativeHeight = Math.Round((double)(rectangleF.Height / 807f), 2);
                        double offsetX = (double)area.Width * relativeX + (double)shapeBounds.X;
                        double offsetY = (double)area.Height * relativeY + (double)shapeBounds.Y;
                        double width = (double)area.Width * relativeWidth;
                        double height = (double)area.Height * relativeHeight;
                        // Only the outline is scaled; e.g. a polygon box 807x807 in an area 100x50
                        // gives scale factors round(100/807,2) = 0.12 and round(50/807,2) = 0.06.
                        if (scale)
                        {
                            double scaleX = Math.Round(width / (double)rectangleF.Width, 2);
                            double scaleY = Math.Round(height / (double)rectangleF.Height, 2);
                            region.Transform(new Matrix((float)scaleX, 0f, 0f, (float)scaleY, 0f, 0f));
                        }
                        // The final translation places the region at the shape's position on the
                        // page; an empty polygon box skips all transforms and returns the region
                        // as built.
                        region.Transform(new Matrix(1f, 0f, 0f, 1f, (float)offsetX, (float)offsetY));
                    }
                }
            }
        }
        return region;
    }
}
