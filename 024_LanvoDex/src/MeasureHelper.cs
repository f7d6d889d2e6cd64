/*
 * Holds plain layout containers and a lookup that turns a named border setting and a size into a
 * signed width. GetBorderWidth builds its name-to-index table on first use and stores it in the
 * static ActionIndex.atyl, so every later call reuses that table.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class MeasureHelper
{
	/// <summary>
	/// Holds four edges, three flags and an optional value array; the constructor sets only the
	/// edges.
	/// </summary>
	internal class LayoutBox
	{
		internal float Left;

		internal float Top;

		internal float Right;

		internal float Bottom;

		internal bool HasBorder;

		internal bool HasShadow;

		internal bool HasFill;

		internal float[] Values;

		public LayoutBox(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	internal class Spacing
	{
		internal float OffsetX;

		internal float OffsetY;

		internal float SpanX;

		internal float SpanY;

		public Spacing(float offsetX, float offsetY, float spanX, float spanY)
		{
			OffsetX = offsetX;
			OffsetY = offsetY;
			SpanX = spanX;
			SpanY = spanY;
		}
	}

	internal class Placeholder
	{
	}

	internal static float GetBorderWidth(string name, float size)
	{
		// Null names give 0 rather than an exception, and so do names missing from the table.
		if (name == null)
		{
			return 0f;
		}
		if (ActionIndex.atyl == null)
		{
			// Holds eleven names mapped to indices 0 through 10, and each index selects one case
			// in the switch below.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
			dictionary.Add(PdfNamedAction.b("", 13), 0);
			dictionary.Add(PdfNamedAction.b("", 13), 1);
			dictionary.Add(PdfNamedAction.b("", 13), 2);
			dictionary.Add(PdfNamedAction.b("", 13), 3);
			dictionary.Add(PdfNamedAction.b("", 13), 4);
			dictionary.Add(PdfNamedAction.b("", 13), 5);
			dictionary.Add(PdfNamedAction.b("", 13), 6);
			dictionary.Add(PdfNamedAction.b("", 13), 7);
			dictionary.Add(PdfNamedAction.b("", 13), 8);
			dictionary.Add(PdfNamedAction.b("", 13), 9);
			dictionary.Add(PdfNamedAction.b("", 13), 10);
			ActionIndex.atyl = dictionary;
		}
		int index;
		if (!ActionIndex.atyl.TryGetValue(name, out index))
		{
			return 0f;
		}
		// Index 0 gives 0, indices 1 to 5 give negative fractions of size, and indices 6 to 10
		// give positive ones. For size 20, index 3 gives -4 and index 8 gives 4.
		switch (index)
		{
		case 0:
			return 0f;
		case 1:
			return size * 0.05f * -1f;
		case 2:
			return size * 0.1f * -1f;
		case 3:
			return size * 0.2f * -1f;
		case 4:
			return size * 0.3f * -1f;
		case 5:
			return size * 0.3f * -1f;
		case 6:
			return size * 0.05f;
		case 7:
			return size * 0.1f;
		case 8:
			return size * 0.2f;
		case 9:
			return size * 0.3f;
		case 10:
			return size * 0.4f;
		default:
			return 0f;
		}
	}
}
