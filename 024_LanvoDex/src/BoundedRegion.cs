/*
 * Converts the subclass's region, clipped to Bounds, into a cached TextElement that is rebuilt
 * after Invalidate.
 */
using System.Drawing;

internal abstract partial class BoundedRegion
{
    protected RectangleF Bounds;

    protected BoundedRegion(RectangleF bounds)
    { this.Bounds = bounds;}

    protected abstract Region CreateRegion();

    public TextElement ClippedRegion()
    {
        if (this.txk == null)
        {
            Region region = this.CreateRegion();
            if (region == null)
            {
                // A null region is not cached, so CreateRegion runs again next call.
                return null;
            }
            // Intersect alters its region in place, so cloning leaves CreateRegion's result
            // unchanged.
            region = region.Clone();
            region.Intersect(this.Bounds);
            this.txk = RegionConverter.ConvertRegion(region);
            region.Dispose();
        }
        return this.txk;
    }

    protected void Invalidate()
    {
        this.txk = null;
    }
}
