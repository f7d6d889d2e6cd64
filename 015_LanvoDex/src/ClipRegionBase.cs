internal abstract partial class ClipRegionBase
{
    protected System.Drawing.RectangleF ClipBounds;
    /// <summary>
    /// Cached converted clip path, null until the first successful build or after ResetCache.
    /// </summary>
    private PathGeometry2 slm;
    protected abstract System.Drawing.Region CreateRegion();
    protected ClipRegionBase(System.Drawing.RectangleF bounds)
    {
        ClipBounds = bounds;
    }

    public PathGeometry2 GetClipRegion()
    {
        {
            if (slm != null)
            {
                {
                    return slm;
                }
            }

            // A null region returns null without caching, so CreateRegion runs again on the next
            // call.
            System.Drawing.Region region = CreateRegion();
            if (region == null)
            {
                {
                    return null;
                }
            }

            // Intersecting a clone leaves the region returned by CreateRegion untouched, and the
            // clone is disposed once it has been converted.
            region = region.Clone();
            region.Intersect(ClipBounds);
            slm = RegionReader.ConvertRegion(region);
            region.Dispose();
            return slm;
        }
    }

    protected void ResetCache()
    {
        {
            // The next GetClipRegion rebuilds from CreateRegion and the current ClipBounds.
            slm = null;
            return;
        }
    }
}
