/*
 * Accumulates a clip area as a System.Drawing Region that only shrinks. Each written path and each
 * merged clip is intersected into it. Clone copies the region, so the copy and the original narrow
 * independently afterwards.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RegionClip : IMergeableWriter
{
    private Region region;

    public RegionClip()
    {
        // A parameterless Region is infinite, so the first intersection sets the clip to exactly
        // that path.
        region = new Region();
    }

    private RegionClip(Region region)
    {
        this.region = region;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object NativeRegion()
    {
        return region;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetNativeRegion(object value)
    {
        region = (Region)value;
    }

    public void Write(RenderPath path)
    {
        if (path == null)
        {
            return;
        }
        // A null path is skipped; otherwise the path's native object must be a GraphicsPath.
        region.Intersect((GraphicsPath)path.__n108c995b953c8a35561103e2());
    }

    public void Merge(IMergeableWriter other)
    {
        if (other != null)
        {
            // The other writer's native object must be a Region. Because intersection is
            // commutative, the order of writes and merges does not change the result.
            region.Intersect((Region)other.__n108c995b953c8a35561103e2());
        }
    }

    public bool IsVisible(IRenderTarget target)
    {
        int num = 16;
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("7", num));
        }
        throw new NotSupportedException();
    }

    public bool IsVisibleRect(IRenderTarget target)
    {
        int num = 7;
        if (target == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("7", num));
        }
        throw new NotSupportedException();
    }

    public IMergeableWriter Clone()
    {
        return new RegionClip(region.Clone());
    }
}
