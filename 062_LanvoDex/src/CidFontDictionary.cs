/*
 * Builds a CID font dictionary for one of a fixed set of CJK font families. The constructor fills
 * the entries from the text run metrics: the display text as a name, the offset of the widths
 * list, the widths written out, and the object returned by CjkFontBuilder.BuildCjkFont. Its last
 * entry is a small dictionary from CreateSystemInfo, which holds a string and a number chosen by
 * the font family. The property keys and most string values come from
 * PdfNamedAction.DecryptString.
 */
using System;



using LanvoDex.Graphics;

using LanvoDex.Actions;

internal class CidFontDictionary : PdfDictionary
{
	public CidFontDictionary(PdfCjkFontFamily fontFamily, PdfFontStyle fontStyle, TextRunMetrics metrics)
	{
		int stringId = 3;
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), new PdfName(PdfNamedAction.DecryptString("", stringId)));
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), new PdfName(PdfNamedAction.DecryptString("", stringId)));
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), new PdfName(metrics.DisplayText));
		// The widths list must be a SegmentList2. Any other type makes the "as" cast yield null,
		// and reading Offset then throws NullReferenceException.
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), new PdfNumber((metrics.GetWidths() as SegmentList2).Offset));
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), (PdfObject)metrics.GetWidths().ToWriter());
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), (PdfObject)CjkFontBuilder.BuildCjkFont(fontFamily, fontStyle, metrics));
		base.SetProperty(PdfNamedAction.DecryptString("", stringId), this.CreateSystemInfo(fontFamily));
	}

	/// <summary>
	/// Starts with one fixed string entry, then adds a string and an integer that depend on the
	/// family. The two Heisei families and SinoTypeSongLight get 2, the Hanyang families get 1 and
	/// the Monotype families get 0.
	/// </summary>
	private PdfDictionary CreateSystemInfo(PdfCjkFontFamily fontFamily)
	{
		PdfDictionary systemInfo = new PdfDictionary();
		systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfString(PdfNamedAction.DecryptString("", 16)));
		switch (fontFamily)
		{
		case PdfCjkFontFamily.HeiseiKakuGothicW5:
		case PdfCjkFontFamily.HeiseiMinchoW3:
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfString(PdfNamedAction.DecryptString("", 16)));
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfNumber(2));
			break;
		case PdfCjkFontFamily.HanyangSystemsGothicMedium:
		case PdfCjkFontFamily.HanyangSystemsShinMyeongJoMedium:
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfString(PdfNamedAction.DecryptString("", 16)));
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfNumber(1));
			break;
		case PdfCjkFontFamily.MonotypeSungLight:
		case PdfCjkFontFamily.MonotypeHeiMedium:
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfString(PdfNamedAction.DecryptString("", 16)));
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfNumber(0));
			break;
		case PdfCjkFontFamily.SinoTypeSongLight:
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfString(PdfNamedAction.DecryptString("", 16)));
			systemInfo.SetProperty(PdfNamedAction.DecryptString("", 16), new PdfNumber(2));
			break;
		// Any family not listed here throws ArgumentException with the family name appended to the
		// message. Adding a new PdfCjkFontFamily value therefore needs a case here.
		default:
			throw new ArgumentException(PdfNamedAction.DecryptString("", 16) + fontFamily.ToString(), PdfNamedAction.DecryptString("", 16));
		}
		return systemInfo;
	}
}
