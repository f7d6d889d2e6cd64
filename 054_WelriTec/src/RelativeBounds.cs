/*
 * Applies a crop, given as a fraction of width or height for each edge, to rectangles and images.
 * Positive fractions cut inward; MapRectangle ignores negative ones, and ExpandRectangleF uses
 * only the negative ones as padding. RenderImage crops an ImageCanvas through MapRectangle, and
 * the static helpers build hash codes from image bytes, the crop and an optional color range.
 */
using WelriTec;
using System;
using System.Drawing;

internal class RelativeBounds
{
	private readonly double bottomCrop;
	private readonly double leftCrop;
	private readonly double rightCrop;
	private readonly double topCrop;

	public RelativeBounds(double left, double right, double top, double bottom)
	{
		this.leftCrop = left;
		this.rightCrop = right;
		this.topCrop = top;
		this.bottomCrop = bottom;
	}

	public bool IsZero()
	{
		return ((this.leftCrop == 0.0) && (this.rightCrop == 0.0) && ((this.topCrop == 0.0) && (this.bottomCrop == 0.0)));
	}

	/// <summary>
	/// True when any edge is positive, so mixed bounds can make this and IsNegative both true.
	/// </summary>
	public bool IsPositive()
	{
		return ((this.leftCrop > 0.0) || ((this.rightCrop > 0.0) || ((this.topCrop > 0.0) || (this.bottomCrop > 0.0))));
	}

	public bool IsNegative()
	{
		return ((this.leftCrop < 0.0) || ((this.rightCrop < 0.0) || ((this.topCrop < 0.0) || (this.bottomCrop < 0.0))));
	}

	/// <summary>
	/// Right and bottom are measured back from the far edge: on a 200-wide rectangle at x 0, left
	/// 0.1 and right 0.2 give 20 and 200 × 0.8 = 160.
	/// </summary>
	public RectangleF MapRectangleF(RectangleF rectangle)
	{
		double left = rectangle.Left + (rectangle.Width * this.leftCrop);
		double right = rectangle.Left + (rectangle.Width * (1.0 - this.rightCrop));
		double top = rectangle.Top + (rectangle.Height * this.topCrop);
		double bottom = rectangle.Top + (rectangle.Height * (1.0 - this.bottomCrop));
		return RectangleF.FromLTRB((float) left, (float) top, (float) right, (float) bottom);
	}

	/// <summary>
	/// Whole-pixel version of MapRectangleF, except that negative fractions are clamped to zero and
	/// leave their edge in place.
	/// </summary>
	public Rectangle MapRectangle(Rectangle rectangle)
	{
		double left = rectangle.Left + (rectangle.Width * Math.Max(0.0, this.leftCrop));
		double right = rectangle.Left + (rectangle.Width * (1.0 - Math.Max(0.0, this.rightCrop)));
		double top = rectangle.Top + (rectangle.Height * Math.Max(0.0, this.topCrop));
		double bottom = rectangle.Top + (rectangle.Height * (1.0 - Math.Max(0.0, this.bottomCrop)));
		return Rectangle.FromLTRB(MathHelper.RoundToInt(left), MathHelper.RoundToInt(top), MathHelper.RoundToInt(right), MathHelper.RoundToInt(bottom));
	}

	/// <summary>
	/// Treats the input as the padded area and returns where the unpadded content lies in it: with
	/// width 100 and left and right both -0.25, the scale is 1 / 1.5, giving left ≈ 16.7 and right
	/// ≈ 83.3.
	/// </summary>
	public RectangleF ExpandRectangleF(RectangleF rectangle)
	{
		double horizontalScale = 1.0 / (1.0 - Math.Min(0.0, this.leftCrop + this.rightCrop));
		double verticalScale = 1.0 / (1.0 - Math.Min(0.0, this.topCrop + this.bottomCrop));
		double leftOverflow = -Math.Min(0.0, this.leftCrop);
		double rightOverflow = -Math.Min(0.0, this.rightCrop);
		double topOverflow = -Math.Min(0.0, this.topCrop);
		double bottomOverflow = -Math.Min(0.0, this.bottomCrop);
		double left = rectangle.Left + ((rectangle.Width * leftOverflow) * horizontalScale);
		double right = rectangle.Left + (rectangle.Width * (1.0 - (rightOverflow * horizontalScale)));
		double top = rectangle.Top + ((rectangle.Height * topOverflow) * verticalScale);
		double bottom = rectangle.Top + (rectangle.Height * (1.0 - (bottomOverflow * verticalScale)));
		return RectangleF.FromLTRB((float) left, (float) top, (float) right, (float) bottom);
	}

	public ImageCanvas RenderImage(byte[] imageData)
	{
		// The canvas built from imageData is disposed when the block exits, after Crop has
		// produced the returned value.
		using (ImageCanvas canvas = new ImageCanvas(imageData))
		{
			Rectangle bounds = this.MapRectangle(new Rectangle(0, 0, canvas.GetWidth(), canvas.GetHeight()));
			return canvas.Crop(bounds);
		}
	}

	public override int GetHashCode()
	{
		double left = this.leftCrop;
		return ((((left.GetHashCode() >> 1) ^ (this.rightCrop.GetHashCode() << 3)) ^ (this.topCrop.GetHashCode() << 1)) ^ (this.bottomCrop.GetHashCode() >> 3));
	}

	public static bool IsNullOrZero(RelativeBounds bounds)
	{
		return ((bounds == null) || bounds.IsZero());
	}

	public static int ComputeHash(byte[] imageData, RelativeBounds bounds)
	{
		Guid guid = ContentHasher2.ComputeGuid(imageData);
		// Bounds change the hash only if some edge is positive; null, all-zero or all-negative
		// bounds give the content Guid's hash alone.
		return (guid.GetHashCode() ^ ((((bounds != null) && bounds.IsPositive()) && (bounds != null)) ? bounds.GetHashCode() : 0));
	}

	public static int ComputeCombinedHash(byte[] imageData, RelativeBounds bounds, ColorRange colorRange)
	{
		int hashCode = ComputeHash(imageData, bounds);
		if (colorRange != null)
		{
			hashCode = (hashCode * 0x18d) ^ colorRange.GetHashCode();
		}
		return hashCode;
	}
}
