/*
 * Adapts a System.Drawing Region to the IRegion interface, so that intersections are done on the
 * wrapped Region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class RegionWrapper : IRegion
{
    Region region;

    public RegionWrapper()
    {
        region = new Region();
    }
    private RegionWrapper(Region nativeRegion)
    {
        region = nativeRegion;
    }

    public object GetNativeRegion()
    {
        return region;
    }

    public void SetNativeRegion(object path)
    {
        region = (Region)path;
    }

    public void IntersectPath(IPathSource path)
    {
        // A null path leaves the region unchanged. Otherwise the path's native object must be a
        // GraphicsPath, or the cast throws an InvalidCastException.
        if (path == null)
        {
            return;
        }
        region.Intersect((GraphicsPath)path.__n108c995b953c8a35561103e2());
    }

    public void IntersectRegion(IRegion region)
    {
        if (region == null)
        {
            return;
        }
        // The other region's native object must be a System.Drawing Region, such as one held by
        // another RegionWrapper.
        this.region.Intersect((Region)region.GetNativeRegion());
    }

    public bool IsVisible(Canvas3 canvas)
    {
        int stringId = 7;
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", stringId));
        }
        throw new NotSupportedException();
    }

    public bool IsOutsideShape(Canvas3 canvas)
    {
        int stringId = 3;
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", stringId));
        }
        throw new NotSupportedException();
    }

    public IRegion Clone()
    {
        // The clone wraps a copy from Region.Clone, so later intersections on either wrapper leave
        // the other unchanged.
        return new RegionWrapper(region.Clone());
    }
}
