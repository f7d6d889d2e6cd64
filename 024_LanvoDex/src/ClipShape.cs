/*
 * Keeps a clip region in qug, where null means no region is set, and calls nqv after each change.
 * Combine creates a region on demand before applying a GDI+ combine mode. Clone gives the copy its
 * own Region.Clone of the region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ClipShape : RegionShape
{
	public ClipShape(System.Drawing.RectangleF bounds)
		: base(bounds)
	{
	}

	public void Reset()
	{
		// Dropping the region brings the shape back to its no-clip state until the next Combine.
		qug = null;
		nqv();
	}

	public void Combine(System.Drawing.Region region, CombineMode mode)
	{
		// A parameterless Region is infinite, so the first Intersect on an empty shape yields
		// exactly the given region.
		EnsureRegion();
		switch (mode)
		{
		case CombineMode.Replace:
			// Replace stores the caller's Region object itself, so later Exclude, Union or other
			// calls change that same object.
			qug = region;
			break;
		case CombineMode.Exclude:
			qug.Exclude(region);
			break;
		case CombineMode.Xor:
			qug.Xor(region);
			break;
		case CombineMode.Complement:
			qug.Complement(region);
			break;
		case CombineMode.Union:
			qug.Union(region);
			break;
		case CombineMode.Intersect:
			qug.Intersect(region);
			break;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		nqv();
	}

	public void Translate(System.Drawing.SizeF offset)
	{
		// A null region or a zero offset changes nothing, so nqv is skipped as well.
		if (qug != null && !offset.IsEmpty)
		{
			qug.Translate(offset.Width, offset.Height);
			nqv();
		}
	}

	public ClipShape Clone()
	{
		ClipShape clone = new ClipShape(nqs);
		if (qug != null)
		{
			clone.qug = qug.Clone();
		}
		return clone;
	}

	private void EnsureRegion()
	{
		if (qug == null)
		{
			qug = new System.Drawing.Region();
		}
	}

	protected override System.Drawing.Region GetRegion()
	{
		return qug;
	}
}
