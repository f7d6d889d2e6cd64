/*
 * Static helpers for geometry, colour, byte and array work used in drawing code. Each method
 * stands alone and shares no state beyond the Tolerance constant.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class DrawingUtils
{
	private const int Tolerance = 1;

	/// <summary>
	/// Ties return first; because the test is "not greater", a NaN first argument is also returned.
	/// </summary>
	internal static float Min(float first, float second)
	{
		if (!(first > second))
		{
			return first;
		}
		return second;
	}

	internal static float Max(float first, float second)
	{
		if (!(first < second))
		{
			return first;
		}
		return second;
	}

	/// <summary>
	/// An empty rectangle throws instead of giving a point.
	/// </summary>
	internal static PointF Center(RectangleF rectangle)
	{
		if (!rectangle.IsEmpty)
		{
			return new PointF(rectangle.Location.X + rectangle.Width / 2f, rectangle.Location.Y + rectangle.Height / 2f);
		}
		throw new ArgumentNullException(PdfNamedAction.b("", 4));
	}

	/// <summary>
	/// Array.Sort reorders the caller's keys in place along with the indices: keys {3,1,2} become
	/// {1,2,3} and the result is {1,2,0}.
	/// </summary>
	internal static int[] SortIndices(float[] keys)
	{
		int[] array = new int[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			array[i] = i;
		}
		Array.Sort<float, int>(keys, array, 0, keys.Length);
		return array;
	}

	internal static byte HighByte(int value)
	{
		// The mask keeps bits 8 to 15, so 0x1234 gives 0x12.
		return (byte)((value & 65280) >> 8);
	}

	internal static byte LowByte(int value)
	{
		return (byte)(value & 255);
	}

	internal static void Swap(ref float first, ref float second)
	{
		float num = first;
		first = second;
		second = num;
	}

	internal static void DrawRect(Graphics graphics, Pen pen, RectangleF rectangle)
	{
		graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	/// <summary>
	/// With Tolerance at 1, a difference must be below 1, so the red, green and blue values must
	/// match exactly. Alpha is not compared.
	/// </summary>
	internal static bool ColorsNear(Color first, Color second)
	{
		if (Math.Abs(first.R - second.R) >= Tolerance)
		{
			return false;
		}
		if (Math.Abs(first.G - second.G) >= Tolerance)
		{
			return false;
		}
		return Math.Abs(first.B - second.B) < Tolerance;
	}

	internal static IComparer CreateComparer()
	{
		return new DrawingUtils.IntComparer();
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
		/// <summary>
		/// This sorts in descending order. Both arguments must be boxed ints, or the casts throw.
		/// </summary>
		public int Compare(object x, object y)
		{
			int first = (int)x;
			int second = (int)y;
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
