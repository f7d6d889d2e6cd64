/*
 * Keeps an optional GDI+ Region on top of a rectangle shape. GetRegion hands that region to the
 * base class. Combine, MoveBy and Clear change the region and then call fpj. The region stays null
 * until Combine first needs it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Annotations;

internal partial class RegionShape : RectangleShape
{
	public RegionShape(RectangleF bounds)
		: base(bounds)
	{
	}

	public void Clear()
	{
		region = null;
		fpj();
	}

	public void Combine(Region other, CombineMode mode)
	{
		// A parameterless Region is infinite, so a first Intersect or Exclude works against the
		// whole plane.
		EnsureRegion();
		switch (mode)
		{
		case CombineMode.Replace:
			// Replace stores the caller's own Region object, so later combines change that object
			// in place.
			region = other;
			break;
		case CombineMode.Intersect:
			region.Intersect(other);
			break;
		case CombineMode.Union:
			region.Union(other);
			break;
		case CombineMode.Xor:
			region.Xor(other);
			break;
		case CombineMode.Exclude:
			region.Exclude(other);
			break;
		case CombineMode.Complement:
			region.Complement(other);
			break;
		default:
			throw new ArgumentOutOfRangeException(Pdf3DActivation.b("", 14));
		}
		fpj();
	}

	public void MoveBy(SizeF offset)
	{
		if (offset.IsEmpty)
		{
			return;
		}
		// A shape without a region has nothing to move, so fpj is not called.
		if (region == null)
		{
			return;
		}
		region.Translate(offset.Width, offset.Height);
		fpj();
	}

	public RegionShape CloneShape()
	{
		RegionShape result = new RegionShape(fpg);
		if (region != null)
		{
			// The clone gets its own Region, so moving or combining one shape leaves the other as
			// it was.
			result.region = region.Clone();
		}
		return result;
	}

	private void EnsureRegion()
	{
		if (region == null)
		{
			region = new Region();
		}
	}

	protected override Region GetRegion()
	{
		return region;
	}
}
