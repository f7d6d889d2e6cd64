/*
 * Holds four margins as fractions of a rectangle's width or height and applies them, shrinking a
 * rectangle when cropping and using Uncrop to undo negative margins and recover the enclosing
 * area. The fields never change after construction, so the hash and the emptiness tests stay
 * stable. The static helpers combine a GUID's hash with the margin hash, counting the margins only
 * when at least one is positive.
 */
using System;
using System.Drawing;


#pragma warning disable 1591
internal class CropMargins
{
	private readonly double left;
	private readonly double right;
	private readonly double top;
	private readonly double bottom;

	public CropMargins(double left, double right, double top, double bottom)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
	}

	public RectangleF Crop(RectangleF rectangle)
	{
		// Each margin is a fraction of the size: Left 0, Width 200 and left 0.1 give x1 = 20, and
		// right 0.1 gives x2 = 180; negative margins make this float rectangle larger.
		double x1 = rectangle.Left + rectangle.Width * this.left;
		double x2 = rectangle.Left + rectangle.Width * (1.0 - this.right);
		double y1 = rectangle.Top + rectangle.Height * this.top;
		double y2 = rectangle.Top + rectangle.Height * (1.0 - this.bottom);

		return RectangleF.FromLTRB((float)x1, (float)y1, (float)x2, (float)y2);
	}

	public Rectangle Crop(Rectangle rectangle)
	{
		// Negative margins are clamped to zero here, so the integer crop never grows the
		// rectangle, and each edge is rounded only after scaling.
		double x1 = rectangle.Left + rectangle.Width * Math.Max(0.0, this.left);
		double x2 = rectangle.Left + rectangle.Width * (1.0 - Math.Max(0.0, this.right));
		double y1 = rectangle.Top + rectangle.Height * Math.Max(0.0, this.top);
		double y2 = rectangle.Top + rectangle.Height * (1.0 - Math.Max(0.0, this.bottom));

		return Rectangle.FromLTRB(ByteUtil.RoundToInt32(x1), ByteUtil.RoundToInt32(y1), ByteUtil.RoundToInt32(x2), ByteUtil.RoundToInt32(y2));
	}

	public RectangleF Uncrop(RectangleF rectangle)
	{
		// Only negative margins count: with left -0.25 and right 0, scale is 1 / 1.25 = 0.8, so x1
		// = Left + Width * 0.2 and x2 stays at the right edge.
		double scale = 1.0 / (1.0 - Math.Min(0.0, this.left + this.right));
		double yScale = 1.0 / (1.0 - Math.Min(0.0, this.top + this.bottom));
		double clampedLeft = -Math.Min(0.0, this.left);
		double clampedRight = -Math.Min(0.0, this.right);
		double clampedTop = -Math.Min(0.0, this.top);
		double clampedBottom = -Math.Min(0.0, this.bottom);

		double x1 = rectangle.Left + rectangle.Width * clampedLeft * scale;
		double x2 = rectangle.Left + rectangle.Width * (1.0 - clampedRight * scale);
		double y1 = rectangle.Top + rectangle.Height * clampedTop * yScale;
		double y2 = rectangle.Top + rectangle.Height * (1.0 - clampedBottom * yScale);

		return RectangleF.FromLTRB((float)x1, (float)y1, (float)x2, (float)y2);
	}

	public override int GetHashCode()
	{
		return (this.left).GetHashCode() >> 1 ^ (this.right).GetHashCode() << 3
			^ (this.top).GetHashCode() << 1 ^ (this.bottom).GetHashCode() >> 3;
	}

	public bool IsEmpty
	{
		get
		{
			if (this.left == 0.0 && this.right == 0.0 && this.top == 0.0 && this.bottom == 0.0)
				return true;

			return false;
		}
	}

	public bool HasPositiveMargin
	{
		get
		{
			if (this.left > 0.0 || this.right > 0.0 || this.top > 0.0 || this.bottom > 0.0)
				return true;

			return false;
		}
	}

	public bool HasNegativeMargin
	{
		get
		{
			if (this.left < 0.0 || this.right < 0.0 || this.top < 0.0 || this.bottom < 0.0)
				return true;

			return false;
		}
	}

	public static bool IsNullOrEmpty(CropMargins margins)
	{
		if (margins != null)
		{
			return margins.IsEmpty;
		}

		return true;
	}

	public static int CombineHash(byte[] guid, CropMargins margins)
	{
		int guidHash, marginHash;

		Guid value = GuidFactory.GuidFromBytes(guid);
		guidHash = value.GetHashCode();

		int hash = 0;
		// A null margin set, or one with no positive margin, adds nothing, so the result then
		// equals HashGuid for the same bytes.
		if (margins != null)
		{
			if (margins.HasPositiveMargin)
			{
				hash = margins.GetHashCode();
			}
			else
			{
				hash = 0;
			}
		}
		marginHash = hash;

		return guidHash ^ marginHash;
	}

	public static int HashGuid(byte[] guid)
	{
		Guid value = GuidFactory.GuidFromBytes(guid);
		int hash = value.GetHashCode();

		return hash;
	}
}
