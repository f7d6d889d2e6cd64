/*
 * Keeps a clip area as two regions: a working `region`, built by combining regions under a mode,
 * and a committed `pendingRegion`, which gathers earlier working regions by intersection.
 * CombineRegion creates the working region on first use and combines into it, and Offset moves it.
 * CommitRegion folds it into the committed region and clears it. GetRegion yields the intersection
 * of both, or whichever one exists; `het` runs after each change to the working region.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Security.AccessControl;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal partial class ClipRegion : ClipRegionBase 
{
	public ClipRegion(RectangleF bounds) : base(bounds)
	{
	}

	public void Reset()
	{
		// Only the working region is dropped; a committed region survives Reset.
		this.region = null;
		this.het();
	}

	public void CombineRegion(Region other, GdiRegionMode mode)
	{
		// Must run first, because every combining mode except Copy needs an existing region to
		// modify.
		this.EnsureRegion(mode);
		switch (mode)
		{
		case GdiRegionMode.And:
			this.region.Intersect(other);
			break;
		case GdiRegionMode.Or:
			this.region.Union(other);
			break;
		case GdiRegionMode.Xor:
			this.region.Xor(other);
			break;
		case GdiRegionMode.Diff:
			this.region.Exclude(other);
			break;
		case GdiRegionMode.Copy:
			// Copy clones `other`, so later changes to `other` do not reach this clip.
			this.region = other.Clone();
			break;
		}
		this.het();
	}

	private void EnsureRegion(GdiRegionMode mode)
	{
		if (this.region == null)
		{
			switch (mode)
			{
			case GdiRegionMode.And:
				// A parameterless Region is infinite, so And on a fresh clip yields exactly
				// `other`.
				this.region = new Region();
				break;
			case GdiRegionMode.Or:
			case GdiRegionMode.Xor:
			case GdiRegionMode.Diff:
				// Or, Xor and Diff start from a region over `heq`; Copy creates nothing because
				// the region is replaced anyway.
				this.region = new Region(this.heq);
				break;
			}
		}
	}

	public void Offset(PointF offset)
	{
		// An empty offset or a missing region skips both the translation and `het`.
		if (!offset.IsEmpty && this.region != null)
		{
			this.region.Translate(offset.X, offset.Y);
			this.het();
		}
	}

	public void CommitRegion()
	{
		if (this.pendingRegion != null)
		{
			this.pendingRegion.Intersect(this.region);
		}
		else
		{
			// The first commit adopts the working Region object itself; clearing `region` next
			// leaves it held in one place only.
			this.pendingRegion = this.region;
		}
		this.region = null;
	}

	public ClipRegion Clone()
	{
		return new ClipRegion(this.heq)
		{
			region = ((this.region != null) ? this.region.Clone() : null),
			pendingRegion = ((this.pendingRegion != null) ? this.pendingRegion.Clone() : null)
		};
	}

	protected override Region GetRegion()
	{
		if (this.pendingRegion == null)
		{
			return this.region;
		}
		if (this.region != null)
		{
			// Intersects a clone so the stored committed region stays unchanged for later calls.
			Region clone = this.pendingRegion.Clone();
			clone.Intersect(this.region);
			return clone;
		}
		return this.pendingRegion;
	}
}
