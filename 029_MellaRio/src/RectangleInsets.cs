/*
 * Holds four insets, each a fraction of a rectangle's width or height, and applies them to
 * rectangles. ApplyToRectangleF uses the values unchanged. ApplyToRectangle treats negative insets
 * as zero and passes coordinates through BitDecoder.alyr. ApplyExpanded uses only negative parts.
 * The static hash helpers combine a hash of a byte array with the insets' hash only when some
 * inset is positive.
 */
using System;
using System.Drawing;

internal class RectangleInsets
{
	private readonly double leftInset;

	private readonly double rightInset;

	private readonly double topInset;

	private readonly double bottomInset;

	public RectangleInsets(double left, double right, double top, double bottom)
	{
		leftInset = left;
		rightInset = right;
		topInset = top;
		bottomInset = bottom;
	}

	/// <summary>
	/// Example: Left 0, Width 100, left 0.1 and right 0.2 give edges at 10 and 80. Negative insets
	/// move edges outward, and nothing is clamped.
	/// </summary>
	public RectangleF ApplyToRectangleF(RectangleF rect)
	{
		double x = rect.Left + rect.Width * leftInset;
		double num = rect.Left + rect.Width * (1.0 - rightInset);
		double num2 = rect.Top + rect.Height * topInset;
		double num3 = rect.Top + rect.Height * (1.0 - bottomInset);
		return RectangleF.FromLTRB((float)x, (float)num2, (float)num, (float)num3);
	}

	public Rectangle ApplyToRectangle(Rectangle rect)
	{
		double x = rect.Left + (double)rect.Width * Math.Max(0.0, leftInset);
		double num = rect.Left + (double)rect.Width * (1.0 - Math.Max(0.0, rightInset));
		double num2 = rect.Top + (double)rect.Height * Math.Max(0.0, topInset);
		double num3 = rect.Top + (double)rect.Height * (1.0 - Math.Max(0.0, bottomInset));
		return Rectangle.FromLTRB(BitDecoder.alyr(x), BitDecoder.alyr(num2), BitDecoder.alyr(num), BitDecoder.alyr(num3));
	}

	/// <summary>
	/// Insets that are zero or positive add nothing here. The scale is 1/(1 - (left + right)) when
	/// that sum is negative, else 1. Example: Width 110 with left -0.1 and right 0 gives a scale of
	/// 1/1.1. The left edge moves in by 110 * 0.1 / 1.1 = 10, leaving width 100, and 100 widened by
	/// 0.1 of itself is 110 again.
	/// </summary>
	public RectangleF ApplyExpanded(RectangleF rect)
	{
		double num = 1.0 / (1.0 - Math.Min(0.0, leftInset + rightInset));
		double num2 = 1.0 / (1.0 - Math.Min(0.0, topInset + bottomInset));
		double num3 = 0.0 - Math.Min(0.0, leftInset);
		double num4 = 0.0 - Math.Min(0.0, rightInset);
		double num5 = 0.0 - Math.Min(0.0, topInset);
		double num6 = 0.0 - Math.Min(0.0, bottomInset);
		double x = rect.Left + (double)rect.Width * num3 * num;
		double num7 = rect.Left + (double)rect.Width * (1.0 - num4 * num);
		double num8 = rect.Top + (double)rect.Height * num5 * num2;
		double num9 = rect.Top + (double)rect.Height * (1.0 - num6 * num2);
		return RectangleF.FromLTRB((float)x, (float)num8, (float)num7, (float)num9);
	}

	/// <summary>
	/// Each value's hash is shifted by a different amount before the XOR, so equal values in
	/// different positions do not simply cancel out.
	/// </summary>
	public override int GetHashCode()
	{
		return NumberHelper.HashOf(leftInset) >> 1 ^ NumberHelper.HashOf(rightInset) << 3 ^ NumberHelper.HashOf(topInset) << 1 ^ NumberHelper.HashOf(bottomInset) >> 3;
	}

	public bool IsZero()
	{
		if (leftInset != 0.0)
		{
			return false;
		}
		if (rightInset != 0.0)
		{
			return false;
		}
		if (topInset != 0.0)
		{
			return false;
		}
		return bottomInset == 0.0;
	}

	/// <summary>
	/// True if at least one inset is above zero, even when others are negative, so IsPositive and
	/// IsNegative can both be true.
	/// </summary>
	public bool IsPositive()
	{
		if (leftInset > 0.0)
		{
			return true;
		}
		if (rightInset > 0.0)
		{
			return true;
		}
		if (topInset > 0.0)
		{
			return true;
		}
		return bottomInset > 0.0;
	}

	public bool IsNegative()
	{
		if (leftInset < 0.0)
		{
			return true;
		}
		if (rightInset < 0.0)
		{
			return true;
		}
		if (topInset < 0.0)
		{
			return true;
		}
		return bottomInset < 0.0;
	}

	public static bool IsNullOrZero(RectangleInsets insets)
	{
		if (insets != null)
		{
			return insets.IsZero();
		}
		return true;
	}

	/// <summary>
	/// Insets that are null or have no positive value contribute 0, so the result then equals
	/// HashBytes(data).
	/// </summary>
	public static int HashBytesWithInsets(byte[] data, RectangleInsets insets)
	{
		int num2 = GuidConverter.aodm(data).GetHashCode();
		int num3 = 0;
		if (insets != null && insets.IsPositive())
		{
			num3 = insets.GetHashCode();
		}
		return num2 ^ num3;
	}

	public static int HashBytes(byte[] data)
	{
		return GuidConverter.aodm(data).GetHashCode();
	}
}
