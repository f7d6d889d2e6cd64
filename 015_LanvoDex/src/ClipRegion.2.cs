/*
 * Keeps a GDI+ clip region that is built up by combine operations, together with a base region
 * that ApplyBaseClip folds the current region into. BuildRegion returns the intersection of the
 * two, or whichever one exists. Each method that changes the current region calls ResetCache
 * afterwards. The current region is created lazily, and its starting shape depends on the first
 * combine mode.
 */
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ClipRegion : BoundedShape
{
	public ClipRegion(System.Drawing.RectangleF srcRect)
		: base(srcRect)
	{
	}
	private System.Drawing.Region region;
	private System.Drawing.Region maxRegion;
	public void Reset()
	{
		this.region = null;
		this.ResetCache();
	}
	/// <summary>
	/// 设置或者合并区域。
	/// </summary>
	public void CombineRegion(Region region, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode)
	{
		// On the first combine, EnsureRegion supplies a starting region that the switch below then
		// modifies. Copy creates nothing here because it replaces the region outright.
		if ((this.region == null))
		{
			this.EnsureRegion(mode);
		}
		switch (mode)
		{
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.And:
				this.region.Intersect(region);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Copy:
				// The region is cloned so that later changes to either object do not affect the
				// other.
				this.region = region.Clone();
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Diff:
				this.region.Exclude(region);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Or:
				this.region.Union(region);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Xor:
				this.region.Xor(region);
				break;
		}
		this.ResetCache();
	}
	private void EnsureRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode)
	{
		if ((this.region != null))
		{
			return;
		}
		switch (mode)
		{
			// A parameterless Region is infinite, so intersecting with it gives exactly the
			// argument's area.
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.And:
				this.region = new Region();
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Or:
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Xor:
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode.Diff:
				// Or, Xor and Diff start from the shape's bounds rather than from an empty region.
				this.region = new Region(this.bounds);
				break;
		}
	}

	public void Translate(PointF offset)
	{
		// Translate is a no-op for a zero offset or when no current region exists, and it never
		// moves maxRegion.
		if ((offset.IsEmpty == true))
		{
			return;
		}
		if ((this.region == null))
		{
			return;
		}
		region.Translate(offset.X, offset.Y);
		this.ResetCache();
	}

	/// <summary>
	/// The first call adopts the current region object itself as the base. Later calls intersect
	/// the current region into that base. Clearing region means the next CombineRegion starts again
	/// from EnsureRegion.
	/// </summary>
	public void ApplyBaseClip()
	{
		if ((this.maxRegion == null))
		{
			this.maxRegion = this.region;
		}
		else
		{
			this.maxRegion.Intersect(this.region);
		}
		this.region = null;
	}

	/// <summary>
	/// 拷贝区域。
	/// </summary>
	public ClipRegion Duplicate()
	{
		// Both regions are cloned, so the copy can be changed without affecting this instance.
		ClipRegion newGdiRegionAssistant = new ClipRegion(this.bounds);
		if ((this.region != null))
		{
			newGdiRegionAssistant.region = this.region.Clone();
		}
		if ((this.maxRegion != null))
		{
			newGdiRegionAssistant.maxRegion = this.maxRegion.Clone();
		}
		return newGdiRegionAssistant;
	}

	protected override System.Drawing.Region BuildRegion()
	{
		// If both regions are null, this returns null. In the first two cases the stored instance
		// itself is returned.
		if ((this.region == null))
		{
			return this.maxRegion;
		}
		if ((this.maxRegion == null))
		{
			return this.region;
		}
		else
		{
			// The base region is cloned before intersecting so that maxRegion stays unchanged.
			Region retVal = this.maxRegion.Clone();
			retVal.Intersect(this.region);
			return retVal;
		}
	}
}
