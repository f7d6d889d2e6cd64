/*
 * Lazily turns a subclass's region, intersected with the stored bounds, into a scan path and
 * caches it until ResetClipPath is called.
 */
using System.Drawing;

internal abstract class RegionClip
{
	protected RegionClip(RectangleF bounds)
	{
		this.bounds = bounds;
	}

	protected abstract Region GetRegion();

	public PathShape ClipPath
	{
		get
		{
			if (this.clipPath != null)
			{
				return this.clipPath;
			}
			Region region = this.GetRegion();
			// A null region is not cached, so GetRegion is called again on the next read.
			if (region == null)
			{
				return null;
			}
			// Intersect changes a region in place, so the clone leaves the region from GetRegion
			// unchanged.
			region = region.Clone();
			region.Intersect(this.bounds);
			this.clipPath = RegionReader.ToScans(region);
			return this.clipPath;
		}
	}

	protected void ResetClipPath()
	{
		this.clipPath = null;
	}

	protected RectangleF bounds;

	private PathShape clipPath;
}
