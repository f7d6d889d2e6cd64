/*
 * Builds a PDF dictionary of font descriptor values for one of seven built-in CJK font families.
 * BuildCjkFont starts from an empty dictionary and passes it to one per-family method. That method
 * writes a fixed bounding box through SetFontBBox, then the entries every family shares through
 * AddCommonEntries, then a run of fixed numbers. AddCommonEntries reads the font name, ascent,
 * descent and a segment offset from the caller's TextRunMetrics, and ends by calling SetFlags.
 * Each call fills a fresh dictionary, which is the only state the steps pass along.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed class CjkFontDescriptorBuilder
{
	/// <summary>
	/// A family value outside the seven cases matches none of them and falls through, so an empty
	/// dictionary comes back rather than an exception. Only HeiseiKakuGothicW5 receives the style.
	/// </summary>
	internal static PdfDictionary BuildCjkFont(PdfCjkFontFamily family, PdfFontStyle style, TextRunMetrics metrics)
	{
		PdfDictionary result = new PdfDictionary();
		switch (family)
		{
		case PdfCjkFontFamily.HeiseiKakuGothicW5:
			AddHeiseiKakuGothicW5(result, style, family, metrics);
			break;
		case PdfCjkFontFamily.HeiseiMinchoW3:
			AddHeiseiMinchoW3(result, family, metrics);
			break;
		case PdfCjkFontFamily.HanyangSystemsGothicMedium:
			AddHanyangSystemsGothicMedium(result, family, metrics);
			break;
		case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
			AddHanyangSystemsShinMyeongJoMedium(result, family, metrics);
			break;
		case PdfCjkFontFamily.MonotypeHeiMedium:
			AddMonotypeHeiMedium(result, family, metrics);
			break;
		case PdfCjkFontFamily.MonotypeSungLight:
			AddMonotypeSungLight(result, family, metrics);
			break;
		case PdfCjkFontFamily.SinoTypeSongLight:
			AddSinoTypeSongLight(result, family, metrics);
			break;
		}
		return result;
	}

	/// <summary>
	/// The numbers after the common entries are 93, 93, 1000, 1000, 880, 616 and 250.
	/// AddSinoTypeSongLight, AddHanyangSystemsShinMyeongJoMedium and AddMonotypeHeiMedium write the
	/// same sequence, and only their bounding box and key argument differ.
	/// </summary>
	private static void AddMonotypeSungLight(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		// System.Drawing.Rectangle takes x, y, width and height, so this box has Right -160 + 1175
		// = 1015 and Bottom -249 + 1137 = 888.
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-160, -249, 1175, 1137);
		SetFontBBox(dictionary, rect);
		AddCommonEntries(dictionary, family, metrics);
		// One PdfNumber is created here and passed for two entries, and value2 below is handled
		// the same way.
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value);
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfNumber(880));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfNumber(616));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfNumber(250));
	}

	private static void AddHeiseiKakuGothicW5(PdfDictionary dictionary, PdfFontStyle style, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-92, -250, 1102, 1172);
		System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(-92, -250, 1102, 1932);
		// Masking with Bold|Italic makes the test true only for Italic without Bold, which picks
		// rect2 with height 1932 instead of 1172. Bold|Italic masks to both bits and fails the
		// equality, so it keeps rect, as a regular style does.
		if ((style & (PdfFontStyle.Bold | PdfFontStyle.Italic)) == PdfFontStyle.Italic)
		{
			SetFontBBox(dictionary, rect2);
		}
		else
		{
			SetFontBBox(dictionary, rect);
		}
		AddCommonEntries(dictionary, family, metrics);
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), value);
		// value2 is passed for only one entry here, between the 689 and 718 entries, where the
		// other families pass 1000 twice.
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), new PdfNumber(689));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), new PdfNumber(718));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), new PdfNumber(500));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 7), new PdfNumber(250));
	}

	private static void AddHanyangSystemsShinMyeongJoMedium(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, -148, 1001, 1028);
		SetFontBBox(dictionary, rect);
		AddCommonEntries(dictionary, family, metrics);
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value);
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(880));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(616));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(250));
	}

	/// <summary>
	/// Follows AddHeiseiKakuGothicW5 except for the key argument, a 702 entry in place of 689, and
	/// a single bounding box with no style branch.
	/// </summary>
	private static void AddHeiseiMinchoW3(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-123, -257, 1124, 1167);
		SetFontBBox(dictionary, rect);
		AddCommonEntries(dictionary, family, metrics);
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), value);
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfNumber(702));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfNumber(718));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfNumber(500));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfNumber(250));
	}

	private static void AddSinoTypeSongLight(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-25, -254, 1025, 1134);
		SetFontBBox(dictionary, rect);
		AddCommonEntries(dictionary, family, metrics);
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value);
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfNumber(880));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfNumber(616));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 15), new PdfNumber(250));
	}

	private static void AddMonotypeHeiMedium(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-45, -250, 1060, 1137);
		SetFontBBox(dictionary, rect);
		AddCommonEntries(dictionary, family, metrics);
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), value);
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfNumber(880));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfNumber(616));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), new PdfNumber(250));
	}

	private static void AddHanyangSystemsGothicMedium(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		System.Drawing.Rectangle rect = new System.Drawing.Rectangle(-6, -145, 1009, 1025);
		SetFontBBox(dictionary, rect);
		AddCommonEntries(dictionary, family, metrics);
		// Only this family writes an extra entry of 4, after the common entries and before the
		// shared 93-to-250 sequence.
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(4));
		PdfNumber value = new PdfNumber(93);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value);
		PdfNumber value2 = new PdfNumber(1000);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), value2);
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(880));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(616));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 3), new PdfNumber(250));
	}

	/// <summary>
	/// Writes the name from metrics.DisplayText, a fixed name, a zero, an offset, and the ascent
	/// and descent from metrics, then the family's flag value.
	/// </summary>
	private static void AddCommonEntries(PdfDictionary dictionary, PdfCjkFontFamily family, TextRunMetrics metrics)
	{
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 1), new PdfName(metrics.DisplayText));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 1), new PdfName(PdfNamedAction.DecryptString("", 1)));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 1), new PdfNumber(0));
		// GetLineSegments must return a SegmentList2. For any other type the as cast yields null,
		// and calling Offset on null throws NullReferenceException.
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 1), new PdfNumber(((object)metrics.GetLineSegments() as SegmentList2).Offset()));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 1), new PdfNumber(metrics.Ascent));
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 1), new PdfNumber(metrics.Descent));
		SetFlags(dictionary, family);
	}

	/// <summary>
	/// Writes 4 for HeiseiKakuGothicW5, HanyangSystemsGothicMedium and MonotypeHeiMedium, and 6 for
	/// the other four families. A family in neither group reaches the ArgumentException.
	/// </summary>
	private static void SetFlags(PdfDictionary dictionary, PdfCjkFontFamily family)
	{
		switch (family)
		{
		case PdfCjkFontFamily.HeiseiKakuGothicW5:
		case PdfCjkFontFamily.HanyangSystemsGothicMedium:
		case PdfCjkFontFamily.MonotypeHeiMedium:
			dictionary.SetProperty(PdfNamedAction.DecryptString("", 2), new PdfNumber(4));
			return;
		case PdfCjkFontFamily.HeiseiMinchoW3:
		case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
		case PdfCjkFontFamily.MonotypeSungLight:
		case PdfCjkFontFamily.SinoTypeSongLight:
			dictionary.SetProperty(PdfNamedAction.DecryptString("", 2), new PdfNumber(6));
			return;
		}
		throw new ArgumentException(PdfNamedAction.DecryptString("", 2) + family, PdfNamedAction.DecryptString("", 2));
	}

	/// <summary>
	/// Every family builder calls this before AddCommonEntries.
	/// </summary>
	private static void SetFontBBox(PdfDictionary dictionary, System.Drawing.Rectangle rect)
	{
		dictionary.SetProperty(PdfNamedAction.DecryptString("", 6), PdfArray.FromRectangle(rect));
	}
}
