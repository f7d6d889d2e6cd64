/*
 * Stores four margins as fractions of a rectangle's size and uses them to shrink or grow
 * rectangles, crop images and build cache keys. Positive values cut inward and negative values
 * push outward, but the integer Apply clamps negatives to zero, so cropping stays within the
 * image.
 */
using System;
using System.Drawing;

internal class RelativeMargins
{
	private readonly double bottom;
	private readonly double left;
	private readonly double right;
	private readonly double top;

	public RelativeMargins(double left, double right, double top, double bottom)
	{
		this.left = left;
		this.right = right;
		this.top = top;
		this.bottom = bottom;
	}

	public bool IsEmpty
	{
		get { return left == 0d && right == 0d && top == 0d && bottom == 0d; }
	}

	public bool HasPositive
	{
		get { return left > 0d || right > 0d || top > 0d || bottom > 0d; }
	}

	public bool HasNegative
	{
		get { return left < 0d || right < 0d || top < 0d || bottom < 0d; }
	}

	public RectangleF Apply(RectangleF rect)
	{
		// Each edge moves by its fraction of the size, e.g. width 100 with left 0.1 and right 0.2
		// gives left 10 and right 80.
		double newLeft = rect.Left + rect.Width * left;
		double newRight = rect.Left + rect.Width * (1d - right);
		double newTop = rect.Top + rect.Height * top;
		double newBottom = rect.Top + rect.Height * (1d - bottom);
		return RectangleF.FromLTRB((float)newLeft, (float)newTop, (float)newRight, (float)newBottom);
	}

	public Rectangle Apply(Rectangle rect)
	{
		// Negative margins are clamped to zero here and the edges are rounded with
		// MathUtil.RoundToInt.
		double newLeft = rect.Left + rect.Width * Math.Max(0d, left);
		double newRight = rect.Left + rect.Width * (1d - Math.Max(0d, right));
		double newTop = rect.Top + rect.Height * Math.Max(0d, top);
		double newBottom = rect.Top + rect.Height * (1d - Math.Max(0d, bottom));
		return Rectangle.FromLTRB(MathUtil.RoundToInt(newLeft), MathUtil.RoundToInt(newTop), MathUtil.RoundToInt(newRight), MathUtil.RoundToInt(newBottom));
	}

	public RectangleF GetContentRect(RectangleF rect)
	{
		// Finds the original content inside a rectangle already grown by negative margins: with
		// left -0.25 and right 0, scaleX is 0.8 and a 100-wide rect gives content from 20 to 100.
		// If no margin is negative, rect comes back unchanged.
		double scaleX = 1d / (1d - Math.Min(0d, left + right));
		double scaleY = 1d / (1d - Math.Min(0d, top + bottom));
		double padLeft = -Math.Min(0d, left);
		double padRight = -Math.Min(0d, right);
		double padTop = -Math.Min(0d, top);
		double padBottom = -Math.Min(0d, bottom);
		double newLeft = rect.Left + rect.Width * padLeft * scaleX;
		double newRight = rect.Left + rect.Width * (1d - padRight * scaleX);
		double newTop = rect.Top + rect.Height * padTop * scaleY;
		double newBottom = rect.Top + rect.Height * (1d - padBottom * scaleY);
		return RectangleF.FromLTRB((float)newLeft, (float)newTop, (float)newRight, (float)newBottom);
	}

	public RasterImage CropImage(byte[] imageData)
	{
		// The source image is disposed when this block ends, after Crop has made the returned
		// image.
		using (RasterImage image = new RasterImage(imageData))
		{
			Rectangle cropRect = Apply(new Rectangle(0, 0, image.Width, image.Height));
			return image.Crop(cropRect);
		}
	}

	public override int GetHashCode()
	{
		return HashUtil.GetHash(left) >> 1 ^ HashUtil.GetHash(right) << 3 ^ HashUtil.GetHash(top) << 1 ^ HashUtil.GetHash(bottom) >> 3;
	}

	public static bool IsNullOrEmpty(RelativeMargins margins)
	{
		if (margins != null)
		{
			return margins.IsEmpty;
		}
		return true;
	}

	public static int GetCacheKey(byte[] data, RelativeMargins margins)
	{
		Guid dataId = ImageDataHash.ComputeGuid(data);
		int dataHash = dataId.GetHashCode();
		// Margins count toward the key only when some side is positive, in line with CropImage
		// clamping negatives away; null, empty or non-positive margins give the data hash alone.
		int marginsHash = (margins != null && margins.HasPositive) ? margins.GetHashCode() : 0;
		return dataHash ^ marginsHash;
	}

	public static int GetCacheKey(byte[] data, RelativeMargins margins, ImageRenderOptions options)
	{
		int key = GetCacheKey(data, margins);
		if (options != null)
		{
			key = key * 397 ^ options.GetHashCode();
		}
		return key;
	}
}
