/*
 * Holds text geometry types and size helpers: ToPixels converts a length in centimetres to pixels
 * at the vertical DPI reported by a bitmap's Graphics, and GetAdjustment turns a size keyword into
 * an offset proportional to the font size.
 */
using System.Collections.Generic;
using System.Drawing;

internal class TextMetrics
{
	internal class Rectangle2
	{
		internal float Left;

		internal float Top;

		internal float Right;

		internal float Bottom;

		internal bool IsClosed;

		internal bool IsHidden;

		internal bool IsFilled;

		internal float[] Points;

		public Rectangle2(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	internal class Bounds2
	{
		internal float X;

		internal float Y;

		internal float Width;

		internal float Height;

		public Bounds2(float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}

	internal class Placeholder
	{
	}

	private static float ToPixels(float centimeters)
	{
		using (Graphics graphics = Graphics.FromImage(new Bitmap(10, 10)))
		{
			// Divides by 2.54 centimetres per inch, e.g. 2.54 cm at 96 DPI gives 96 pixels.
			return centimeters * graphics.DpiY / 2.54f;
		}
	}

	internal static float GetAdjustment(string sizeName, float fontSize)
	{
		if (sizeName == null)
		{
			return 0f;
		}
		// The keyword table is built on the first call and kept in a shared static field, so later
		// calls reuse it; lookups are case-sensitive.
		if (ActionCodeTable.apnx == null)
		{
			ActionCodeTable.apnx = new Dictionary<string, int>(11)
			{
				{ "normal", 0 },
				{ "larger", 1 },
				{ "smaller", 2 },
				{ "xx-small", 3 },
				{ "x-small", 4 },
				{ "small", 5 },
				{ "medium", 6 },
				{ "large", 7 },
				{ "x-large", 8 },
				{ "xx-large", 9 },
				{ "auto", 10 }
			};
		}
		int value;
		if (ActionCodeTable.apnx.TryGetValue(sizeName, out value))
		{
			// Keywords from "larger" to "small" give negative offsets and "medium" to "auto"
			// positive ones, e.g. "large" at size 20 gives 2; "normal" and unknown keywords give
			// 0.
			switch (value)
			{
			case 0:
				return 0f;
			case 1:
				return fontSize * 0.05f * -1f;
			case 2:
				return fontSize * 0.1f * -1f;
			case 3:
				return fontSize * 0.2f * -1f;
			case 4:
				return fontSize * 0.3f * -1f;
			case 5:
				return fontSize * 0.3f * -1f;
			case 6:
				return fontSize * 0.05f;
			case 7:
				return fontSize * 0.1f;
			case 8:
				return fontSize * 0.2f;
			case 9:
				return fontSize * 0.3f;
			case 10:
				return fontSize * 0.4f;
			}
		}
		return 0f;
	}
}
