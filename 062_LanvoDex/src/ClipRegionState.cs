/*
 * Tracks a clip as two Region objects: a working region, which CombineRegion builds up and
 * Translate shifts, and a committed region, into which CommitClip folds the working region by
 * intersection. GetRegion reports the intersection of both, or whichever one exists. ResetRegion
 * follows every change to the working region.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ClipRegionState : ClipStateBase
{
	private Region currentRegion;
	private Region clipRegion;

	public ClipRegionState(RectangleF bounds) : base(bounds)
	{
	}

	public void ClearRegion()
	{
		currentRegion = null;
		ResetRegion();
	}

	public void CombineRegion(Region region, GdiRegionMode mode)
	{
		PrepareRegion(mode);
		switch (mode)
		{
			case GdiRegionMode.And:
				currentRegion.Intersect(region);
				break;
			case GdiRegionMode.Or:
				currentRegion.Union(region);
				break;
			case GdiRegionMode.Xor:
				currentRegion.Xor(region);
				break;
			case GdiRegionMode.Diff:
				currentRegion.Exclude(region);
				break;
			case GdiRegionMode.Copy:
				currentRegion = region.Clone();
				break;
		}
		ResetRegion();
	}

	/// <summary>
	/// Sets a starting region only when none exists. And starts from an infinite Region, so the
	/// first intersection yields the argument. Or, Xor and Diff start from bounds. Copy needs no
	/// start.
	/// </summary>
	private void PrepareRegion(GdiRegionMode mode)
	{
		if (currentRegion != null)
		{
			return;
		}
		switch (mode)
		{
			case GdiRegionMode.And:
				currentRegion = new Region();
				break;
			case GdiRegionMode.Or:
			case GdiRegionMode.Xor:
			case GdiRegionMode.Diff:
				currentRegion = new Region(bounds);
				break;
		}
	}

	public void Translate(PointF offset)
	{
		if (offset.IsEmpty)
		{
			return;
		}
		if (currentRegion == null)
		{
			return;
		}
		currentRegion.Translate(offset.X, offset.Y);
		ResetRegion();
	}

	public void CommitClip()
	{
		if (clipRegion == null)
		{
			// The reference is taken over rather than cloned; nulling currentRegion below leaves
			// it unshared.
			clipRegion = currentRegion;
		}
		else if (currentRegion != null)
		{
			clipRegion.Intersect(currentRegion);
		}
		currentRegion = null;
	}

	public ClipRegionState Clone()
	{
		ClipRegionState copy = new ClipRegionState(bounds);
		if (currentRegion != null)
		{
			copy.currentRegion = currentRegion.Clone();
		}
		if (clipRegion != null)
		{
			copy.clipRegion = clipRegion.Clone();
		}
		return copy;
	}

	protected override Region GetRegion()
	{
		if (clipRegion == null)
		{
			return currentRegion;
		}
		if (currentRegion == null)
		{
			return clipRegion;
		}
		// Cloned so intersecting leaves the committed region unchanged.
		Region result = clipRegion.Clone();
		result.Intersect(currentRegion);
		return result;
	}
}
