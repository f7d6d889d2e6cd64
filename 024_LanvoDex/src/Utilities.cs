/*
 * Static helpers for floats, rectangles, bytes, colors and sorting; each method works only on its
 * arguments and shares no state.
 */
using System;
using System.Resources;
using System.Collections;
using System.Drawing;

// Drawing helpers (Min/Max/GetCenter/SortIndices/...) that no compiled file calls; the name Utilities is the general
// helper 062 CommonHelper (alias in RenamedTypes.Front.cs) its callers mean.
class DrawingUtilities
{
	/// <summary>
	/// On equal arguments, Min and Max return the first one.
	/// </summary>
	static internal float Min(float first, float second)
	{
		if (first > second)
		{
			return second;
		}
		return first;
	}

	static internal float Max(float first, float second)
	{
		if (first < second)
		{
			return second;
		}
		return first;
	}

	static internal PointF GetCenter(RectangleF rect)
	{
		// RectangleF.IsEmpty is true when the width or height is zero or less, so such rectangles
		// throw. For (10, 20, 4, 6) the center is (12, 23).
		if (rect.IsEmpty)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		return new PointF(rect.Location.X + rect.Width / 2f, rect.Location.Y + rect.Height / 2f);
	}

	static internal int[] SortIndices(float[] values)
	{
		int[] result = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = i;
		}
		// Sorts values in place as keys and carries the indices along: for {3, 1, 2}, values
		// becomes {1, 2, 3} and the result is {1, 2, 0}.
		Array.Sort<float, int>(values, result, 0, values.Length);
		return result;
	}

	static internal byte HighByte(int value)
	{
		// Keeps only bits 8 to 15: 0x1234 gives 0x12, and LowByte gives 0x34.
		return (byte)((value & 0xFF00) >> 8);
	}

	static internal byte LowByte(int value)
	{
		return (byte)(0xFF & value);
	}

	static internal void Swap(ref float first, ref float second)
	{
		float temp = first;
		first = second;
		second = temp;
	}

	static internal void DrawRectangle(Graphics graphics, Pen pen, RectangleF rect)
	{
		graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
	}

	static internal bool AreColorsSimilar(Color first, Color second)
	{
		// Channel values are whole numbers, so each test passes only when the channels are equal;
		// alpha is not compared.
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

	static internal IComparer CreateComparer()
	{
		return new IntComparer();
	}

	static internal void FillBoolArray(bool[] values, bool value)
	{
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = value;
		}
	}

	private class IntComparer : IComparer
	{
		public int Compare(object first, object second)
		{
			int x = (int)first;
			int y = (int)second;
			// Orders ints from largest to smallest: Compare(5, 3) returns -1. Both arguments must
			// be boxed ints.
			if (x > y)
			{
				return -1;
			}
			if (x < y)
			{
				return 1;
			}
			return 0;
		}
	}
}
