/*
 * Builds a PDF font-descriptor dictionary for one of seven built-in CJK font families. Create
 * dispatches on the family to a per-family method. Each of those writes the FontBBox first, then
 * calls the shared SetPrimaryFontDescriptorAttributes for the name, type, flags, widths and
 * DescendantFontType, and then fills in fixed metric numbers. Any key written after the shared
 * call replaces the shared value, so the order of steps inside each family method matters.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;

internal sealed class CjkFontBuilder
{
	/// <summary>
	/// Any family value not listed gets no case here, so the dictionary comes back empty rather
	/// than an exception being thrown.
	/// </summary>
	internal static PdfDictionary2 Create(PdfCjkFontFamily fontFamily, PdfFontStyle fontStyle, CjkFontInfo font)
	{
		PdfDictionary2 dictionary = new PdfDictionary2();
		switch (fontFamily)
		{
		case PdfCjkFontFamily.HeiseiKakuGothicW5:
			HeiseiKakuGothicW5(dictionary, fontStyle, fontFamily, font);
			break;
		case PdfCjkFontFamily.HeiseiMinchoW3:
			HeiseiMinchoW3(dictionary, fontFamily, font);
			break;
		case PdfCjkFontFamily.HanyangSystemsGothicMedium:
			HanyangSystemsGothicMedium(dictionary, fontFamily, font);
			break;
		case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
			HanyangSystemsShinMyeongJoMedium(dictionary, fontFamily, font);
			break;
		case PdfCjkFontFamily.MonotypeHeiMedium:
			MonotypeHeiMedium(dictionary, fontFamily, font);
			break;
		case PdfCjkFontFamily.MonotypeSungLight:
			MonotypeSungLight(dictionary, fontFamily, font);
			break;
		case PdfCjkFontFamily.SinoTypeSongLight:
			SinoTypeSongLight(dictionary, fontFamily, font);
			break;
		}
		return dictionary;
	}

	private static void MonotypeSungLight(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		Rectangle boundBox = new Rectangle(-160, -249, 1175, 1137);
		SetBoundBox(metrics, boundBox);
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		// The same PdfNumber instance is stored under both CapHeight and SlantAngle, so the two
		// keys share one object.
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		PdfNumber element2 = new PdfNumber(1000);
		metrics["StemH"] = element2;
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(880);
		metrics["Ascent"] = new PdfNumber(616);
		metrics["Descent"] = new PdfNumber(250);
	}

	private static void HeiseiKakuGothicW5(PdfDictionary2 metrics, PdfFontStyle fontStyle, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		// Both boxes share the same x, y and width and differ only in height (1172 against 1932).
		Rectangle rectangle = new Rectangle(-92, -250, 1102, 1172);
		Rectangle italicRectangle = new Rectangle(-92, -250, 1102, 1932);
		// Masking with Bold|Italic picks the italic box only for Italic without Bold. For example,
		// Italic alone masks to Italic and gets the 1932-high box, while Bold|Italic masks to
		// Bold|Italic, fails the test and gets the regular box.
		if ((fontStyle & (PdfFontStyle.Bold | PdfFontStyle.Italic)) == PdfFontStyle.Italic)
		{
			SetBoundBox(metrics, italicRectangle);
		}
		else
		{
			SetBoundBox(metrics, rectangle);
		}
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		// In this family StemH gets its own value of 689, so this shared 1000 is used only for
		// StemV.
		PdfNumber element2 = new PdfNumber(1000);
		metrics["StemH"] = new PdfNumber(689);
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(718);
		metrics["Ascent"] = new PdfNumber(500);
		metrics["Descent"] = new PdfNumber(250);
	}

	private static void HanyangSystemsShinMyeongJoMedium(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		Rectangle boundBox = new Rectangle(0, -148, 1001, 1028);
		SetBoundBox(metrics, boundBox);
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		PdfNumber element2 = new PdfNumber(1000);
		metrics["StemH"] = element2;
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(880);
		metrics["Ascent"] = new PdfNumber(616);
		metrics["Descent"] = new PdfNumber(250);
	}

	private static void HeiseiMinchoW3(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		Rectangle boundBox = new Rectangle(-123, -257, 1124, 1167);
		SetBoundBox(metrics, boundBox);
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		PdfNumber element2 = new PdfNumber(1000);
		// StemH is 702 here instead of the shared 1000, which again goes only to StemV.
		metrics["StemH"] = new PdfNumber(702);
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(718);
		metrics["Ascent"] = new PdfNumber(500);
		metrics["Descent"] = new PdfNumber(250);
	}

	private static void SinoTypeSongLight(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		Rectangle boundBox = new Rectangle(-25, -254, 1025, 1134);
		SetBoundBox(metrics, boundBox);
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		PdfNumber element2 = new PdfNumber(1000);
		metrics["StemH"] = element2;
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(880);
		metrics["Ascent"] = new PdfNumber(616);
		metrics["Descent"] = new PdfNumber(250);
	}

	private static void MonotypeHeiMedium(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		Rectangle boundBox = new Rectangle(-45, -250, 1060, 1137);
		SetBoundBox(metrics, boundBox);
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		PdfNumber element2 = new PdfNumber(1000);
		metrics["StemH"] = element2;
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(880);
		metrics["Ascent"] = new PdfNumber(616);
		metrics["Descent"] = new PdfNumber(250);
	}

	private static void HanyangSystemsGothicMedium(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		Rectangle boundBox = new Rectangle(-6, -145, 1009, 1025);
		SetBoundBox(metrics, boundBox);
		SetPrimaryFontDescriptorAttributes(metrics, fontFamily, font);
		// This replaces the Flags value of 0 written by SetPrimaryFontDescriptorAttributes, so it
		// must stay after that call or it would be lost.
		metrics["Flags"] = new PdfNumber(4);
		PdfNumber element = new PdfNumber(93);
		metrics["CapHeight"] = element;
		metrics["SlantAngle"] = element;
		PdfNumber element2 = new PdfNumber(1000);
		metrics["StemH"] = element2;
		metrics["StemV"] = element2;
		metrics["XHeight"] = new PdfNumber(880);
		metrics["Ascent"] = new PdfNumber(616);
		metrics["Descent"] = new PdfNumber(250);
	}

	/// <summary>
	/// Sets the attributes common to all seven families from the CjkFontInfo and ends by setting
	/// the DescendantFontType for the family.
	/// </summary>
	private static void SetPrimaryFontDescriptorAttributes(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily, CjkFontInfo font)
	{
		metrics["FontName"] = new PdfName(font.FontName);
		metrics["Type"] = new PdfName("Font");
		// Flags starts at 0 for every family. Only HanyangSystemsGothicMedium overrides it
		// afterwards.
		metrics["Flags"] = new PdfNumber(0);
		// ItalicAngle is read from the font's CjkEncoding, viewed as a FontProgram.
		metrics["ItalicAngle"] = new PdfNumber((font.CjkEncoding as FontProgram).ItalicAngle);
		metrics["AvgWidth"] = new PdfNumber(font.AvgWidth);
		metrics["MaxWidth"] = new PdfNumber(font.MaxWidth);
		SetDescendantFontType(metrics, fontFamily);
	}

	private static void SetDescendantFontType(PdfDictionary2 metrics, PdfCjkFontFamily fontFamily)
	{
		// The seven families fall into two groups: four get DescendantFontType 6 and three get 4.
		// Together these cover exactly the families Create handles.
		switch (fontFamily)
		{
		case PdfCjkFontFamily.HeiseiMinchoW3:
		case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
		case PdfCjkFontFamily.MonotypeSungLight:
		case PdfCjkFontFamily.SinoTypeSongLight:
			metrics["DescendantFontType"] = new PdfNumber(6);
			break;
		case PdfCjkFontFamily.HeiseiKakuGothicW5:
		case PdfCjkFontFamily.HanyangSystemsGothicMedium:
		case PdfCjkFontFamily.MonotypeHeiMedium:
			metrics["DescendantFontType"] = new PdfNumber(4);
			break;
		// Throws an ArgumentException with the family value appended to the message. Create never
		// reaches this case, because it calls in only for listed families.
		default:
			throw new ArgumentException(PdfNamedAction.b("ਲ਼෾ᤸ\ueb83盅㝇䝉\ue38b盍㝏㝑\ue393㝕静㕙\ue39b␝⸟⸡", 14) + fontFamily, PdfNamedAction.b("੶྘᤺\ueb8f监㝓㝕\ue397", 14));
		}
	}

	private static void SetBoundBox(PdfDictionary2 metrics, Rectangle rectangle)
	{
		// The System.Drawing rectangle is given as x, y, width and height and is converted to a
		// PDF array for FontBBox.
		metrics["FontBBox"] = PdfArray.FromRectangle(rectangle);
	}
}
