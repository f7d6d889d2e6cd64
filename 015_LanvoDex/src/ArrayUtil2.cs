/*
 * Static helpers for drawing and sorting code: float comparisons and swapping, rectangle centres,
 * index sorting, byte extraction, colour matching, an integer comparer and array filling. The
 * methods are independent and share only the colour tolerance constant.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ArrayUtil2
{
	private const int ColorTolerance = 1;

	internal static float Min(float value1, float value2)
	{
		if (value1 > value2)
		{
			return value2;
		}
		return value1;
	}

	internal static float Max(float value1, float value2)
	{
		if (value1 < value2)
		{
			return value2;
		}
		return value1;
	}

	internal static PointF GetCenter(RectangleF rect)
	{
		if (!rect.IsEmpty)
		{
			return new PointF(rect.Location.X + rect.Width / 2f, rect.Location.Y + rect.Height / 2f);
		}
		// RectangleF.IsEmpty is true when the width or height is zero or negative, so such a
		// rectangle throws here whatever its location.
		throw new ArgumentNullException("");
	}

	internal static int[] ArgSort(float[] values)
	{
		int[] array = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			array[i] = i;
		}
		// Sorting both arrays together reorders the caller's values array in place. The result
		// holds the original indices in ascending value order, e.g. {3, 1, 2} yields {1, 2, 0}.
		Array.Sort(values, array, 0, values.Length);
		return array;
	}

	internal static byte GetHighByte(int value)
	{
		// Takes bits 8–15, e.g. 0x1234 gives 0x12.
		return unchecked((byte)((value & 0xFF00) >> 8));
	}

	internal static byte GetLowByte(int value)
	{
		return unchecked((byte)(value & 0xFF));
	}

	internal static void Swap(ref float value1, ref float value2)
	{
		float num = value1;
		value1 = value2;
		value2 = num;
	}

	internal static void DrawRectangleOutline(Graphics graphics, Pen pen, RectangleF rect)
	{
		graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
	}

	internal static bool AreColorsSimilar(Color color1, Color color2)
	{
		// With a tolerance of 1, each channel difference must be 0, so only an exact RGB match
		// counts as similar. Alpha is not compared.
		if (Math.Abs(color1.R - color2.R) >= ColorTolerance)
		{
			return false;
		}
		if (Math.Abs(color1.G - color2.G) >= ColorTolerance)
		{
			return false;
		}
		return Math.Abs(color1.B - color2.B) < ColorTolerance;
	}

	internal static IComparer CreateComparer()
	{
		return new AscendingIntComparer();
	}

	internal static void FillBooleans(bool[] values, bool value)
	{
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = value;
		}
	}

	private class AscendingIntComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int first = (int)x;
			int second = (int)y;
			// Returns -1 when x is larger, so a sort using this comparer puts larger integers
			// first.
			if (first > second)
			{
				return -1;
			}
			if (first < second)
			{
				return 1;
			}
			return 0;
		}
	}
}
