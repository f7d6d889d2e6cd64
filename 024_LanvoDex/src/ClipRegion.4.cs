/*
 * Wraps a System.Drawing Region as an IClipRegion. It narrows the clip by intersecting with GDI+
 * paths or other clip regions through their native objects, and it clones into independent copies.
 */
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
class ClipRegion : IClipRegion
{
    private Region region;
    public ClipRegion()
    {
        region = new Region();
    }
    private ClipRegion(Region source)
    {
        region = source;
    }
    public object NativeRegion
    {
        get
        {
            return region;
        }
        set
        {
            // The value must be a Region, or the cast throws InvalidCastException.
            region = (Region)value;
        }
    }
    public void IntersectPath(IGraphicsPath path)
    {
        // A null path leaves the clip unchanged instead of throwing.
        if (path == null)
        {
            return;
        }
        // NativePath must be a GraphicsPath for this cast to succeed.
        region.Intersect((GraphicsPath)path.NativePath);
    }
    public void IntersectRegion(IClipRegion clip)
    {
        if (clip == null)
        {
            return;
        }
        region.Intersect((Region)clip.NativeRegion);
    }
    public bool HitTest(IShape shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        throw new NotSupportedException();
    }
    public bool Overlaps(IShape shape)
    {
        if (shape == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        throw new NotSupportedException();
    }
    public IClipRegion CloneClip()
    {
        // Region.Clone gives a separate Region, so later intersections on the copy or the original
        // do not affect each other.
        return new ClipRegion(region.Clone());
    }
}
