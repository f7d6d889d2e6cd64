/*
 * Describes a shape by its bounds, transform, style, an optional outline polygon and three flags.
 * It derives a clip Region from these on the first read of ClipRegion and caches it until Dispose.
 * BuildClipRegion intersects the polygon with a rectangle of the bounds' size at the origin, then
 * scales and moves the result so that its bounding box lines up with Bounds. Equals compares the
 * transform, the bounds and the flags but not the points, style or segments, and CompareTo orders
 * shapes by their left edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClipRegionShape : IComparable, IDisposable
{
    private AffineTransform transform = new AffineTransform();
    private RectangleF bounds = new RectangleF();
    public  RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }
    public  AffineTransform Transform
    {
        get { return transform; }
        set { transform = value; }
    }
    private  LayoutItem2 style;
    public  LayoutItem2 Style
    {
        get { return style; }
        set { style = value; }
    }
    private  List<PointF> points;
    public  List<PointF> Points
    {
        get
        {
            if (points == null)
                points = new List<PointF>();

            return points;
        }
        set { points = value; }
    }
    private  Region clipRegion;
    public  Region ClipRegion
    {
        get
        {
            // The region is built once, so later changes to Bounds or Points do not rebuild it.
            if (clipRegion == null)
                clipRegion = BuildClipRegion();

            return clipRegion;
        }
    }
    private  RectangleF[] segments;
    public  RectangleF[] Segments
    {
        get { return segments; }
        set { segments = value; }
    }
    private  bool isComplete;
    public  bool IsComplete
    {
        get { return isComplete; }
        set { isComplete = value; }
    }
    private  bool isReversed;
    public  bool IsReversed
    {
        get { return isReversed; }
        set { isReversed = value; }
    }
    private  bool isFilled;
    public  bool IsFilled
    {
        get { return isFilled; }
        set { isFilled = value; }
    }
    public  float SafeLeft
    {
        get
        {
            // A NaN left edge counts as 0, so CompareTo still gets an ordered value.
            if (float.IsNaN(Bounds.X))
                return 0;

            return Bounds.X;
        }
    }
    public void Dispose()
    {
        this.Transform = null;
        this.Style = null;

        if (this.points != null)
        {
            this.points.Clear();
            this.points = null;
        }

        if (clipRegion != null)
        {
            // The cached region holds a GDI+ handle, so it is disposed and not just dropped.
            clipRegion.Dispose();
            clipRegion = null;
        }

        if (segments != null && segments.Length > 0)
            segments = null;
    }
    public override bool Equals(object obj)
    {
        if (!(obj is ClipRegionShape))
            return false;
        return ((obj as ClipRegionShape).Transform.Equals(Transform)
            && (obj as ClipRegionShape).Bounds == Bounds
            && (obj as ClipRegionShape).IsComplete == IsComplete
            && (obj as ClipRegionShape).IsReversed == IsReversed
            && (obj as ClipRegionShape).IsFilled == IsFilled);
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public int CompareTo(object obj)
    {
        if (obj is ClipRegionShape)
        {
            ClipRegionShape other = obj as ClipRegionShape;

            RectangleF ownBounds = this.Bounds;
            RectangleF otherBounds = other.Bounds;
            // A rectangle with zero or negative width or height counts as empty. In that case the
            // result is -1 in either direction, even when a shape is compared with itself.
            if (ownBounds.IsEmpty || otherBounds.IsEmpty)
                return -1;

            return this.SafeLeft.CompareTo(other.SafeLeft);
        }
        else
        {
            // Any other argument, null included, throws.
            throw new NotImplementedException();
        }
    }

    private Region BuildClipRegion()
    {
        // This is a closed rectangle of the bounds' size at the origin, with the first point
        // repeated at the end.
        List<PointF> pList = new List<PointF>();
        pList.Add(new PointF(0, 0));
        pList.Add(new PointF(0, Bounds.Height));
        pList.Add(new PointF(Bounds.Width, Bounds.Height));
        pList.Add(new PointF(Bounds.Width, 0));
        pList.Add(new PointF(0, 0));
        using (GraphicsPath path = new GraphicsPath())
        {
            PointF[] p = pList.ToArray();
            // A polygon of fewer than four points is ignored, and the rectangle is used instead.
            if (this.points != null && this.points.Count > 3)
                p = this.points.ToArray();

            path.AddPolygon(p);

            Region rg = new Region(path);

            using (GraphicsPath gp = new GraphicsPath())
            {
                PointF[] ps = pList.ToArray();
                gp.AddPolygon(ps);

                Region region = new Region(gp);
                // Only the part of the polygon inside the rectangle is kept.
                region.Intersect(rg);

                // The 1×1 bitmap only supplies a Graphics for GetBounds to measure against.
                using (Bitmap btmap = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(btmap))
                {
                    RectangleF rectf = region.GetBounds(g);

                    if (!rectf.IsEmpty)
                    {
                        // This stretches the clipped area to fill Bounds: with Bounds of 100×50
                        // and a clipped box of 50×50, scaleX is 2 and scaleY is 1. An empty box
                        // skips this step, which avoids dividing by zero.
                        float scaleX = Bounds.Width / rectf.Width;
                        float scaleY = Bounds.Height / rectf.Height;
                        float offsetX = Bounds.X;
                        float offsetY = Bounds.Y;

                        if (rectf.X != 0)
                        {
                            // With Bounds.X of 10, rectf.X of 5 and scaleX of 2, offsetX becomes
                            // 20.
                            offsetX += rectf.X * scaleX;
                        }

                        if (rectf.Y != 0)
                        {
                            offsetY += rectf.Y * scaleX;
                        }

                        Matrix m = new Matrix(scaleX, 0, 0, scaleY, offsetX, offsetY);
                        region.Transform(m);

                        rectf = region.GetBounds(g);
                    }
                    g.Dispose();
                }

                // The caller owns the returned region; ClipRegion caches it and Dispose releases
                // it.
                return region;
            }
        }
    }
}
