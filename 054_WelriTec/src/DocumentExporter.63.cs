/*
 * Helpers for a partial exporter class that turn document values into text. Colors, list patterns
 * and page-number styles map to strings produced by BookmarkStart.smethod_0, with a fixed fallback
 * for inputs that match nothing. Paragraph direction is resolved by walking a chain of formats,
 * and one method reads a named style's font size. Other helpers rewrite text and line breaks, and
 * four independent counters hand out sequential numbers. The only shared state is those counter
 * fields and the document field that the statistics helper reads.
 */
#region Assemblies
using System;
using System.Globalization;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
#endregion

internal partial class DocumentExporter : IDisposable
{
	#region Helpers

	/// <summary>
	/// Tests the color against a fixed palette in order, and the first entry for which ColorsEqual
	/// returns true decides the result. A color matching none of them, such as an arbitrary ARGB
	/// (10, 20, 30), reaches the fallback below.
	/// </summary>
	private string ColorToName(Color color)
	{
		if (ColorsEqual(color, System.Drawing.Color.Black))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Blue))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Cyan))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.DarkBlue))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.DarkCyan))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.DarkGray))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.DarkGreen))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.DarkMagenta))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.DarkRed))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Gold))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Green))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.LightGray))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Magenta))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Red))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.White))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.Yellow))
			return BookmarkStart.smethod_0("", 17);
		else if (ColorsEqual(color, System.Drawing.Color.YellowGreen))
			return BookmarkStart.smethod_0("", 17);

		return "Black";
	}

	/// <summary>
	/// Math.Round without a MidpointRounding argument rounds halves to even, so 2.5 gives "2", 3.5
	/// gives "4" and 12.4 gives "12". The invariant culture keeps the sign and digits independent
	/// of the current thread culture.
	/// </summary>
	public string RoundToIntegerString(float pts)
	{
		return ((int)Math.Round(pts)).ToString(CultureInfo.InvariantCulture);
	}

	private string ColorToRgbString(Color color)
	{
		// Only Color.Empty takes this branch. A color built with all channels zero, such as
		// Color.Black, is not IsEmpty and still gets its channels formatted.
		if (color.IsEmpty)
			return string.Empty;

		// Each channel is formatted with the same format string and concatenated in R, G, B order.
		// The alpha channel is ignored.
		string sHex = color.R.ToString(BookmarkStart.smethod_0("", 13)) + color.G.ToString(BookmarkStart.smethod_0("", 13)) + color.B.ToString(BookmarkStart.smethod_0("", 13));

		return sHex;
	}

	/// <summary>
	/// Precedence is: a value set directly on the paragraph, then the style's own paragraph format,
	/// then each base format in turn. The first format where HasValue(1560) is true decides. For
	/// example, if neither the paragraph nor the style sets it and the first base has IsBidi true,
	/// the result is true.
	/// </summary>
	private bool IsBidiParagraphStyle(IParagraphStyle style, ParagraphFormat paraFormat)
	{
		//if bidi attribute specified in paragraph, return it
		if (paraFormat.HasValue(1560))
			return paraFormat.IsBidi;

		// A null style can only be reached when the paragraph itself did not set the value, and
		// the result is then false.
		if (style == null)
			return false;

		//otherwise return the first bidi found in the style or its base formats
		if (style.ParagraphFormat.HasValue(1560))
			return style.ParagraphFormat.IsBidi;

		// The "as" cast ends the walk, giving false, when a base format is missing or is not a
		// ParagraphFormat.
		ParagraphFormat baseFormat = style.ParagraphFormat.BaseFormat as ParagraphFormat;
		while (baseFormat != null)
		{
			if (baseFormat.HasValue(1560))
				return baseFormat.IsBidi;

			baseFormat = baseFormat.BaseFormat as ParagraphFormat;
		}

		return false;
	}

	/// <summary>
	/// The style is looked up by name in the document passed as a parameter. Whatever attribute is
	/// passed, only the style's FontSize is returned, and only when HasValue(attribute) is true. A
	/// missing style or an unset attribute yields 0.
	/// </summary>
	private float GetStyleFontSize(Document m_doc, short attribute)
	{
		float defaultFontSize = 0;

		Style normalStyle = m_doc.Styles.FindByName(BookmarkStart.smethod_0("", 10));
		if (normalStyle != null)
		{
			if (normalStyle.CharacterFormat.HasValue(attribute))
				defaultFontSize = normalStyle.CharacterFormat.FontSize;
		}

		return defaultFontSize;
	}

	private string GetListNumberFormat(ListPatternType listPatternType)
	{
		string type = string.Empty;
		// The cases listed just above default share its branch, as does any enum value not named
		// in the switch.
		switch (listPatternType)
		{
			case ListPatternType.Arabic:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.UpRoman:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.LowRoman:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.UpLetter:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.LowLetter:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Ordinal:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.CardinalText:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.OrdinalText:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.IdeographDigital:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.JapaneseCounting:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Aiueo:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Iroha:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.JapaneseLegal:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.JapaneseDigitalTenThousand:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.DecimalEnclosedCircle:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.AiueoFullWidth:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.IrohaFullWidth:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.LeadingZero:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Bullet:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.DecimalEnclosedFullstop:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.DecimalEnclosedCircleChinese:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.IdeographTraditional:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.IdeographZodiac:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.IdeographZodiacTraditional:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.TaiwaneseCounting:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.IdeographLegalTraditional:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.TaiwaneseCountingThousand:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.TaiwaneseDigital:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.ChineseCounting:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.ChineseLegalSimplified:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.ChineseCountingThousand:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.KoreanDigital:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.KoreanCounting:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.KoreanLegal:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.KoreanDigital2:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Hebrew1:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Special:
				type = BookmarkStart.smethod_0("", 0);
				break;
			case ListPatternType.Chicago:
			case ListPatternType.DecimalFullWidth:
			case ListPatternType.DecimalHalfWidth:
			case ListPatternType.IdeographEnclosedCircle:
			case ListPatternType.ArabicAlpha:
			case ListPatternType.Hebrew2:
			case ListPatternType.ArabicAbjad:
			default:
				type = BookmarkStart.smethod_0("", 0);
				break;
		}
		return type;
	}

	/// <summary>
	/// Types 1 through 8 map to the character whose code is type minus one, so 3 gives '\x0002'.
	/// Every other value, including 0, negatives and 9, gives '\x0008'.
	/// </summary>
	private char ToControlCharacter(int type)
	{
		switch (type)
		{
			case 1:
				return '\x0000';
			case 2:
				return '\x0001';
			case 3:
				return '\x0002';
			case 4:
				return '\x0003';
			case 5:
				return '\x0004';
			case 6:
				return '\x0005';
			case 7:
				return '\x0006';
			case 8:
				return '\x0007';
		}

		return '\x0008';
	}

	/// <summary>
	/// Returns the larger of the start page number and the page count as an invariant string. A
	/// start of 5 with 3 pages gives "5", and a start of 1 with 12 pages gives "12". A null
	/// document gives an empty string.
	/// </summary>
	private string GetDocumentStatistics()
	{
		if (document != null)
		{
			int min = document.Settings.GetStartPageNumber(), max = document.GetPageCount();
			if (min < max)
				return max.ToString(CultureInfo.InvariantCulture);

			return min.ToString(CultureInfo.InvariantCulture);
		}

		return string.Empty;
	}

	/// <summary>
	/// Each Replace works on the output of the previous one, so text inserted by an earlier step is
	/// visible to later steps. Handling "&amp;" first means ampersands produced by later
	/// replacements are not rewritten by that step. Null input throws NullReferenceException at the
	/// first call.
	/// </summary>
	private string NormalizeText(string inputString)
	{
		inputString = inputString.Replace("&", BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace("<", BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace(">", BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace("'", BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace("\"", BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace(BookmarkStart.smethod_0("", 0), BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace(BookmarkStart.smethod_0("", 0), BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace(BookmarkStart.smethod_0("", 0), BookmarkStart.smethod_0("", 0));
		inputString = inputString.Replace(BookmarkStart.smethod_0("", 0), BookmarkStart.smethod_0("", 0));
		return inputString;
	}

	private string GetPageNumberFormat(PageNumberStyle pageNumberStyle)
	{
		// Any PageNumberStyle value other than the five named ones takes the default branch.
		switch (pageNumberStyle)
		{
			case PageNumberStyle.Arabic:
				return BookmarkStart.smethod_0("", 8);

			case PageNumberStyle.LetterLower:
				return BookmarkStart.smethod_0("", 8);

			case PageNumberStyle.LetterUpper:
				return BookmarkStart.smethod_0("", 8);

			case PageNumberStyle.RomanLower:
				return BookmarkStart.smethod_0("", 8);

			case PageNumberStyle.RomanUpper:
				return BookmarkStart.smethod_0("", 8);

			default:
				return BookmarkStart.smethod_0("", 8);
		}
	}


	/// <summary>
	/// These four counters are independent of each other. Each returns its field after
	/// pre-incrementing it, so a field holding 4 yields 5 and the next call yields 6.
	/// </summary>
	private int NextListNumber()
	{
		return ++MinimumLevel;
	}
	private int NextTableNumber()
	{
		return ++DefaultLevel;
	}
	private int NextSectionNumber()
	{
		return ++fieldCount;
	}
	private int NextNoteNumber()
	{
		return ++BufferSize;
	}

	private string NormalizeNewlines(string source)
	{
		// Environment.NewLine is replaced before lone '\n'. Otherwise the '\n' inside "\r\n" would
		// become a second '\r', giving "\r\r". With this order, "a\r\nb\nc" becomes "a\rb\rc".
		source = source.Replace(Environment.NewLine, '\r'.ToString());
		source = source.Replace('\n', '\r');
		// '\x0007' and '\x0008' are the characters ToControlCharacter returns for type 8 and for
		// unmatched types, and both are removed from the text here.
		source = source.Replace('\x0007'.ToString(), string.Empty);
		source = source.Replace('\x0008'.ToString(), string.Empty);
		return source;
	}
	#endregion
}
