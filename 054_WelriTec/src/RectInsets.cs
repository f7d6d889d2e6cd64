using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class RectInsets
{
	private readonly double bottom;

	private readonly double left;

	private readonly double right;

	private readonly double top;

	public RectInsets(double left, double right, double top, double bottom)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
	}

	[SpecialName]
	public bool IsZero()
	{
		return left == 0d && right == 0d && top == 0d && bottom == 0d;
	}

	[SpecialName]
	public bool HasPositiveInset()
	{
		return left > 0d || right > 0d || top > 0d || bottom > 0d;
	}

	[SpecialName]
	public bool HasNegativeInset()
	{
		return left < 0d || right < 0d || top < 0d || bottom < 0d;
	}

	public RectangleF ApplyTo(RectangleF rect)
	{
		double leftEdge = rect.Left + rect.Width * left;
		double rightEdge = rect.Left + rect.Width * (1d - right);
		double topEdge = rect.Top + rect.Height * top;
		double bottomEdge = rect.Top + rect.Height * (1d - bottom);
		return RectangleF.FromLTRB((float)leftEdge, (float)topEdge, (float)rightEdge, (float)bottomEdge);
	}

	public Rectangle ApplyTo(Rectangle rect)
	{
		double leftEdge = rect.Left + rect.Width * Math.Max(0d, left);
		double rightEdge = rect.Left + rect.Width * (1d - Math.Max(0d, right));
		double topEdge = rect.Top + rect.Height * Math.Max(0d, top);
		double bottomEdge = rect.Top + rect.Height * (1d - Math.Max(0d, bottom));
		return Rectangle.FromLTRB(MathHelper.RoundToInt(leftEdge), MathHelper.RoundToInt(topEdge), MathHelper.RoundToInt(rightEdge), MathHelper.RoundToInt(bottomEdge));
	}

	public RectangleF ApplyOutset(RectangleF rect)
	{
		double scaleX = 1d / (1d - Math.Min(0d, left + right));
		double scaleY = 1d / (1d - Math.Min(0d, top + bottom));
		double outsetLeft = 0d - Math.Min(0d, left);
		double outsetRight = 0d - Math.Min(0d, right);
		double outsetTop = 0d - Math.Min(0d, top);
		double outsetBottom = 0d - Math.Min(0d, bottom);
		double leftEdge = rect.Left + rect.Width * outsetLeft * scaleX;
		double rightEdge = rect.Left + rect.Width * (1d - outsetRight * scaleX);
		double topEdge = rect.Top + rect.Height * outsetTop * scaleY;
		double bottomEdge = rect.Top + rect.Height * (1d - outsetBottom * scaleY);
		return RectangleF.FromLTRB((float)leftEdge, (float)topEdge, (float)rightEdge, (float)bottomEdge);
	}

#if RECTINSETS_IMAGE_UNUSED // reached by nothing built; RasterImage is LanvoDex-internal
	public RasterImage CropImage(byte[] imageData)
	{
		using RasterImage image = new RasterImage(imageData);
		Rectangle cropRect = ApplyTo(new Rectangle(0, 0, image.GetWidth(), image.GetHeight()));
		return image.Crop(cropRect);
	}
#endif

	public override int GetHashCode()
	{
		double leftValue = left;
		return leftValue.GetHashCode() >> 1 ^ right.GetHashCode() << 3 ^ (top.GetHashCode() << 1) ^ (bottom.GetHashCode() >> 3);
	}

	public static bool IsNullOrZero(RectInsets insets)
	{
		return insets?.IsZero() ?? true;
	}

#if RECTINSETS_IMAGE_UNUSED // reached by nothing built; GuidProvider is declared nowhere
	public static int ComputeHashCode(byte[] data, RectInsets insets)
	{
		Guid guid = GuidProvider.ComputeGuid(data);
		int hashCode = guid.GetHashCode();
		int insetsHash = (insets?.HasPositiveInset() ?? false) ? insets.GetHashCode() : 0;
		return hashCode ^ insetsHash;
	}

	public static int ComputeHashCode(byte[] data, RectInsets insets, ColorRange colorRange)
	{
		int hashCode = ComputeHashCode(data, insets);
		if (colorRange != null)
		{
			hashCode = hashCode * 397 ^ colorRange.GetHashCode();
		}
		return hashCode;
	}
#endif
}
