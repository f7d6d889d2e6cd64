/*
 * Builds PDF font descriptor dictionaries for seven fixed CJK font families.
 * CreateCjkFontDictionary picks one writer per family. Each writer stores a FontBBox, then calls
 * WriteCommonEntries, which fills name, type and metrics-based widths and, through WriteFlags, an
 * XHeight of 4 or 6. The writer then assigns its own fixed numbers. Because those fixed
 * assignments come last, they replace the shared AvgWidth, MaxWidth, MissingWidth and XHeight, so
 * the three steps must stay in this order.
 */
using System;

internal sealed class CjkFontWidthsWriter
{
	/// <summary>
	/// Returns a new dictionary on each call. A family outside the seven cases matches no branch
	/// and comes back empty, with no FontBBox or Type, instead of throwing.
	/// </summary>
	internal static PdfDictionary CreateCjkFontDictionary(LanvoDex.Graphics.PdfCjkFontFamily family, LanvoDex.Graphics.PdfFontStyle style, TextMetrics2 metrics)
	{
		PdfDictionary dictionary = new PdfDictionary();
		switch (family)
		{
			case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
				WriteHeiseiKakuGothic(dictionary, style, family, metrics);
				break;
			case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
				WriteHeiseiMincho(dictionary, family, metrics);
				break;
			case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
				WriteHanyangGothic(dictionary, family, metrics);
				break;
			case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
				WriteHanyangShinMyeongJo(dictionary, family, metrics);
				break;
			case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
				WriteMonotypeHei(dictionary, family, metrics);
				break;
			case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
				WriteMonotypeSung(dictionary, family, metrics);
				break;
			case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
				WriteSinoTypeSong(dictionary, family, metrics);
				break;
		}
		return dictionary;
	}

	private static void WriteMonotypeSung(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		// Rectangle arguments are x, y, width and height, so this box spans x from -160 to 1015
		// (-160 + 1175) and y from -249 to 888 (-249 + 1137).
		System.Drawing.Rectangle artboard = new System.Drawing.Rectangle(-160, -249, 1175, 1137);


		WriteFontBBox(dictionary, artboard);
		WriteCommonEntries(dictionary, font, metrics);

		// These assignments follow WriteCommonEntries, so AvgWidth 880, MaxWidth 616, MissingWidth
		// 250 and XHeight 1000 overwrite the metrics-based widths and the WriteFlags XHeight
		// written just above; moving them earlier would let those values win.
		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(1000);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(880);
		dictionary["MaxWidth"] = new PdfNumber(616);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	private static void WriteHeiseiKakuGothic(PdfDictionary dictionary, LanvoDex.Graphics.PdfFontStyle style, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		// Upright
		System.Drawing.Rectangle artboard0 = new System.Drawing.Rectangle(-92, -250, 1102, 1172);

		// Italic only
		System.Drawing.Rectangle artboard1 = new System.Drawing.Rectangle(-92, -250, 1102, 1932);

		// Masking drops every style bit except Bold and Italic, and only Italic alone selects the
		// taller box. For example, Bold|Italic masks to Bold|Italic, matches no case and falls to
		// default with artboard0, as do Bold and Regular.
		switch (style & (LanvoDex.Graphics.PdfFontStyle.Bold | LanvoDex.Graphics.PdfFontStyle.Italic))
		{
			case LanvoDex.Graphics.PdfFontStyle.Italic:
				WriteFontBBox(dictionary, artboard1);
				break;

			default:
				WriteFontBBox(dictionary, artboard0);
				break;
		}

		WriteCommonEntries(dictionary, font, metrics);

		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(689);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(718);
		dictionary["MaxWidth"] = new PdfNumber(500);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	private static void WriteHanyangShinMyeongJo(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		System.Drawing.Rectangle artboard = new System.Drawing.Rectangle(0, -148, 1001, 1028);


		WriteFontBBox(dictionary, artboard);
		WriteCommonEntries(dictionary, font, metrics);

		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(1000);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(880);
		dictionary["MaxWidth"] = new PdfNumber(616);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	private static void WriteHeiseiMincho(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		WriteFontBBox(dictionary, new System.Drawing.Rectangle(-123, -257, 1124, 1167));
		WriteCommonEntries(dictionary, font, metrics);

		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(702);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(718);
		dictionary["MaxWidth"] = new PdfNumber(500);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	private static void WriteHanyangGothic(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		System.Drawing.Rectangle artboard = new System.Drawing.Rectangle(-6, -145, 1009, 1025);


		WriteFontBBox(dictionary, artboard);
		WriteCommonEntries(dictionary, font, metrics);

		// Set after WriteCommonEntries so that 4 replaces the ItalicAngle of 0 written there; no
		// other writer in this class changes ItalicAngle.
		dictionary["ItalicAngle"] = new PdfNumber(4);
		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(1000);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(880);
		dictionary["MaxWidth"] = new PdfNumber(616);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	private static void WriteSinoTypeSong(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		System.Drawing.Rectangle artboard = new System.Drawing.Rectangle(-25, -254, 1025, 1134);

		WriteFontBBox(dictionary, artboard);
		WriteCommonEntries(dictionary, font, metrics);

		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(1000);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(880);
		dictionary["MaxWidth"] = new PdfNumber(616);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	private static void WriteMonotypeHei(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		System.Drawing.Rectangle artboard = new System.Drawing.Rectangle(-45, -250, 1060, 1137);

		WriteFontBBox(dictionary, artboard);
		WriteCommonEntries(dictionary, font, metrics);

		dictionary["StemV"] = new PdfNumber(93);
		dictionary["StemH"] = new PdfNumber(93);
		dictionary["XHeight"] = new PdfNumber(1000);
		dictionary["CapHeight"] = new PdfNumber(1000);
		dictionary["AvgWidth"] = new PdfNumber(880);
		dictionary["MaxWidth"] = new PdfNumber(616);
		dictionary["MissingWidth"] = new PdfNumber(250);
	}

	/// <summary>
	/// Fills the entries every descriptor shares, plus provisional values that each calling writer
	/// overwrites afterwards. metrics.GetWidths() must return a ListWidthTable: otherwise the
	/// as-cast yields null and the Capacity call throws a NullReferenceException.
	/// </summary>
	private static void WriteCommonEntries(PdfDictionary dictionary, LanvoDex.Graphics.PdfCjkFontFamily font, TextMetrics2 metrics)
	{
		// The text held by metrics becomes the font name as a PDF name object.
		dictionary["FontName"] = new PdfName(metrics.Text);
		dictionary["Type"] = new PdfName("FontDescriptor");
		dictionary["ItalicAngle"] = new PdfNumber(0);
		dictionary["AvgWidth"] = new PdfNumber((metrics.GetWidths() as ListWidthTable).Capacity());
		dictionary["MaxWidth"] = new PdfNumber(metrics.Width);
		dictionary["MissingWidth"] = new PdfNumber(metrics.Height);
		// WriteFlags runs last in the shared step, so the XHeight it stores is replaced by each
		// writer's later XHeight assignment.
		WriteFlags(dictionary, font);
	}

	/// <summary>
	/// Sorts the families into two groups and stores 4 or 6 under XHeight. The writers pass the
	/// family that CreateCjkFontDictionary already matched, so the default branch is reached only
	/// by a family in neither list.
	/// </summary>
	private static void WriteFlags(PdfDictionary fonts, LanvoDex.Graphics.PdfCjkFontFamily font)
	{
		switch (font)
		{
			case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiKakuGothicW5:
			case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsGothicMedium:
			case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeHeiMedium:
				{
					fonts["XHeight"] = new PdfNumber(4);
				}
				break;

			case LanvoDex.Graphics.PdfCjkFontFamily.HeiseiMinchoW3:
			case LanvoDex.Graphics.PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
			case LanvoDex.Graphics.PdfCjkFontFamily.MonotypeSungLight:
			case LanvoDex.Graphics.PdfCjkFontFamily.SinoTypeSongLight:
				{
					fonts["XHeight"] = new PdfNumber(6);
				}
				break;

			default:
				throw new System.ArgumentException("Unknown cjk font:" + font, "font");
		}
	}

	/// <summary>
	/// Stores under FontBBox the array that PdfArray.akoh builds from the rectangle; a later call
	/// with the same dictionary would replace this entry.
	/// </summary>
	private static void WriteFontBBox(PdfDictionary dictionary, System.Drawing.Rectangle rct)
	{
		dictionary["FontBBox"] = PdfArray.akoh(rct);
	}

	/// <summary>
	/// All members are static, so an instance carries no state.
	/// </summary>
	public CjkFontWidthsWriter()
	{

	}
}
