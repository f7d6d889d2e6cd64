/*
 * Clip intersects a copy of the region from BuildRegion with the bounds, turns it into a ShapePath
 * and caches that until ResetCache. A null region returns null and is not cached, so it is rebuilt
 * on the next call.
 */
using System.Drawing;
internal abstract class BoundedShape
{
	protected RectangleF bounds;
	private ShapePath cachedClip;
	protected BoundedShape(RectangleF shapeBounds)
	{
		bounds = shapeBounds;
	}
	protected abstract Region BuildRegion();
	[System.Runtime.CompilerServices.SpecialName]
	public ShapePath Clip()
	{
		if (cachedClip != null)
		{
			return cachedClip;
		}
		Region region = BuildRegion();
		if (region == null)
		{
			return null;
		}
		region = region.Clone();
		region.Intersect(bounds);
		cachedClip = RegionFactory.CreatePath(region);
		return cachedClip;
	}
	protected void ResetCache()
	{
		cachedClip = null;
	}
}
