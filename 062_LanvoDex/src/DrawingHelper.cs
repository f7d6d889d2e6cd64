/*
 * Static helpers for geometry, bytes, colours and sorting used by drawing code; no method keeps
 * state, though ArgSort reorders the array it is given.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class DrawingHelper
{
	internal static float Max(float first, float second)
	{
		if (!(first > second))
		{
			return first;
		}
		return second;
	}

	internal static float Min(float first, float second)
	{
		if (!(first < second))
		{
			return first;
		}
		return second;
	}

	internal static PointF GetCenter(RectangleF rect)
	{
		// RectangleF.IsEmpty is true when width or height is zero or less, so such rectangles
		// throw; otherwise (10, 20, 4, 6) gives centre (12, 23).
		if (!rect.IsEmpty)
		{
			PointF location = rect.Location;
			float x = location.X + rect.Width / 2f;
			PointF location2 = rect.Location;
			return new PointF(x, location2.Y + rect.Height / 2f);
		}
		throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
	}

	internal static int[] ArgSort(float[] values)
	{
		int[] result = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = i;
		}
		// The caller's values array is sorted in place as keys and the indices move with it: [3,
		// 1, 2] becomes [1, 2, 3] and the result [1, 2, 0] gives the original positions in
		// ascending value order.
		Array.Sort(values, result, 0, values.Length);
		return result;
	}

	internal static byte HighByte(int value)
	{
		// Keeps bits 8 to 15 only, so 0x1234 gives 0x12 and LowByte gives 0x34.
		return (byte)((value & 0xFF00) >> 8);
	}

	internal static byte LowByte(int value)
	{
		return (byte)(value & 0xFF);
	}

	internal static void Swap(ref float first, ref float second)
	{
		float num = first;
		first = second;
		second = num;
	}

	internal static void DrawBorder(Graphics graphics, Pen pen, RectangleF rect)
	{
		graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
	}

	internal static bool ColorsNearlyEqual(Color first, Color second)
	{
		// A difference between whole-number channels below 1 can only be 0, so this is true only
		// for identical R, G and B; alpha is not compared.
		if (Math.Abs(first.R - second.R) >= 1)
		{
			return false;
		}
		if (Math.Abs(first.G - second.G) >= 1)
		{
			return false;
		}
		return Math.Abs(first.B - second.B) < 1;
	}

	internal static IComparer CreateComparer()
	{
		return new IntComparer();
	}

	internal static void FillArray(bool[] array, bool value)
	{
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = value;
		}
	}

	private class IntComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			int first = (int)x;
			int second = (int)y;
			// Reverses natural int order so sorting puts larger values first; arguments that are
			// not boxed ints fail the casts.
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
