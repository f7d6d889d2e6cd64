/*
 * Converts measurements for layout. CentimetersToPixels scales by the vertical DPI of a temporary
 * drawing surface. ScaleByUnit maps a keyword, through a table shared in KeywordTables and built
 * on first use, to a signed fraction of a given size. The nested classes are plain holders for
 * edge values, rectangles and page size context.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;

#pragma warning disable

internal class UnitConverter2
{
	internal class EdgeValues
	{
		internal float Left;

		internal float Top;

		internal float Right;

		internal float Bottom;

		internal bool IsPercent;

		internal bool IsAuto;

		internal bool IsEmpty;

		internal float[] Samples;

		public EdgeValues(float A_0, float A_1, float A_2, float A_3)
		{
			this.Left = A_0;
			this.Top = A_1;
			this.Right = A_2;
			this.Bottom = A_3;
		}
	}

	internal class FloatRect
	{
		internal float Left;

		internal float Top;

		internal float Right;

		internal float Bottom;

		public FloatRect(float A_0, float A_1, float A_2, float A_3)
		{
			this.Left = A_0;
			this.Top = A_1;
			this.Right = A_2;
			this.Bottom = A_3;
		}
	}

	internal class ContextHolder
	{
		internal PageSizeItem PageSize;

		public ContextHolder()
		{
		}
	}

	public UnitConverter2()
	{
	}

	/// <summary>
	/// Multiplies by DPI per inch over 2.54 cm. For example, at DpiY 96, 2.54 cm gives 96 pixels.
	/// </summary>
	private static float CentimetersToPixels(float A_0)
	{
		float result;
		using (Graphics graphics = Graphics.FromImage(new Bitmap(10, 10)))
		{
			result = A_0 * graphics.DpiY / 2.54f;
		}
		return result;
	}

	/// <summary>
	/// Returns a fraction of A_1 chosen by the keyword's table index. Indexes 1 to 5 give negative
	/// results and 6 to 10 give positive ones. For example, with A_1 = 12, index 2 gives -1.2 and
	/// index 8 gives 2.4. Indexes 4 and 5 both give -0.3 times A_1.
	/// </summary>
	internal static float ScaleByUnit(string A_0, float A_1)
	{
		string key = A_0;
		// A null keyword returns zero before the table is touched.
		if (key == null)
		{
			return 0f;
		}
		// Builds the table only when the shared field is still null, so later calls reuse it.
		if (KeywordTables.LookupTable085 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(11);
			table.Add(PdfNamedAction.b("", 12), 0);
			table.Add(PdfNamedAction.b("", 12), 1);
			table.Add(PdfNamedAction.b("", 12), 2);
			table.Add(PdfNamedAction.b("", 12), 3);
			table.Add(PdfNamedAction.b("", 12), 4);
			table.Add(PdfNamedAction.b("", 12), 5);
			table.Add(PdfNamedAction.b("", 12), 6);
			table.Add(PdfNamedAction.b("", 12), 7);
			table.Add(PdfNamedAction.b("", 12), 8);
			table.Add(PdfNamedAction.b("", 12), 9);
			table.Add(PdfNamedAction.b("", 12), 10);
			KeywordTables.LookupTable085 = table;
		}
		int index;
		// Keywords missing from the table give zero, as does index 0.
		if (!KeywordTables.LookupTable085.TryGetValue(key, out index))
		{
			return 0f;
		}
		switch (index)
		{
		case 0:
			return 0f;
		case 1:
			return A_1 * 0.05f * -1f;
		case 2:
			return A_1 * 0.1f * -1f;
		case 3:
			return A_1 * 0.2f * -1f;
		case 4:
			return A_1 * 0.3f * -1f;
		case 5:
			return A_1 * 0.3f * -1f;
		case 6:
			return A_1 * 0.05f;
		case 7:
			return A_1 * 0.1f;
		case 8:
			return A_1 * 0.2f;
		case 9:
			return A_1 * 0.3f;
		case 10:
			return A_1 * 0.4f;
		default:
			return 0f;
		}
	}
}
