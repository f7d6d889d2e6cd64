/*
 * Wraps an optional GDI+ Region for a clip with fixed bounds, where null means no region has been
 * set. CombineWith, ClearRegion and OffsetBy call smt() after changing it, and Clone copies the
 * region so clones change independently.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal partial class RectangleClip : RegionBase
{
	public RectangleClip(RectangleF bounds)
		: base(bounds)
	{
	}

	public void ClearRegion()
	{
		wei = null;
		smt();
	}

	public void CombineWith(Region region, CombineMode mode)
	{
		EnsureRegion();
		switch (mode)
		{
		case CombineMode.Replace:
			// Replace keeps the caller's Region object itself, not a copy.
			wei = region;
			break;
		case CombineMode.Exclude:
			wei.Exclude(region);
			break;
		case CombineMode.Xor:
			wei.Xor(region);
			break;
		case CombineMode.Intersect:
			wei.Intersect(region);
			break;
		case CombineMode.Union:
			wei.Union(region);
			break;
		case CombineMode.Complement:
			wei.Complement(region);
			break;
		default:
			throw new global::System.ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
		}
		smt();
	}

	public void OffsetBy(SizeF offset)
	{
		if (offset.IsEmpty)
		{
			return;
		}
		if (wei != null)
		{
			wei.Translate(offset.Width, offset.Height);
			smt();
		}
	}

	public RectangleClip Clone()
	{
		RectangleClip clip = new RectangleClip(smq);
		if (wei != null)
		{
			clip.wei = wei.Clone();
		}
		return clip;
	}

	private void EnsureRegion()
	{
		if (wei == null)
		{
			// A new GDI+ Region is infinite, so a first Intersect yields just the given region.
			wei = new Region();
		}
	}

	protected override Region GetRegion()
	{
		return wei;
	}
}
