/*
 * Formats date values as text using a culture and a .NET date pattern chosen from
 * ComparisonSettings.HexValue. The values -3072 and -2048 take the palette culture's long time or
 * long date pattern, and ApplyPalette refreshes only these two cases when the palette changes. The
 * value 0 takes the palette culture with a pattern converted from the format text. Any other value
 * maps to a culture by locale id and may switch it to a Japanese or Korean calendar. FormatDate
 * lets the base formatter classify the value, then replaces date results with the
 * culture-formatted text.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 0282
internal class LocaleDateFormatter : FormatterBase2
{
	/// <summary>
	/// Set to DateTime.MaxValue minus 500 ms so that the half-second rounding in FormatDate cannot
	/// overflow.
	/// </summary>
	private static DateTime s_maxRoundableDate;
	private CultureInfo m_culture;
	private string m_pattern;

	internal LocaleDateFormatter(ColorParser parser, string text, bool bCheckTxt) : base(parser, text)
	{
		short formatId = ComparisonSettings.HexValue;
		if (formatId == -3072)
		{
			m_culture = ComparisonSettings.Palette.mli();
			m_pattern = m_culture.DateTimeFormat.LongTimePattern;
			return;
		}
		if (formatId == -2048)
		{
			m_culture = ComparisonSettings.Palette.mli();
			m_pattern = m_culture.DateTimeFormat.LongDatePattern;
			return;
		}
		if (formatId == 0)
		{
			m_culture = ComparisonSettings.Palette.mli();
			m_pattern = RetrieveFormatString(text, bCheckTxt);
			return;
		}

		m_pattern = RetrieveFormatString(text, bCheckTxt);
		m_culture = LocaleIdMapper.CultureFromLocaleId(ComparisonSettings.HexValue);
		// The calendar is replaced only when the format is the system short date one (256) and the
		// locale matches code 17 (Japanese) or 18 (Korean).
		if (!IsSystemShortDateFormat((short)256))
			return;

		if (LocaleIdMapper.AreLocaleCodesEqual((short)17, ComparisonSettings.HexValue))
		{
			m_culture.DateTimeFormat.Calendar = new JapaneseCalendar();
			return;
		}
		if (LocaleIdMapper.AreLocaleCodesEqual((short)18, ComparisonSettings.HexValue))
			m_culture.DateTimeFormat.Calendar = new KoreanCalendar();
	}

	/// <summary>
	/// Left empty so that the base class performs no text check for this formatter.
	/// </summary>
	protected override void CheckText(char[] text, int start, int end)
	{
	}

	private string RetrieveFormatString(string str, bool bCheckTxt)
	{
		char[] chars = str.ToCharArray();
		StringBuilder builder = new StringBuilder(chars.Length);
		if (bCheckTxt)
		{
			// When bCheckTxt is set the whole text is copied as a literal; otherwise ConvertToken
			// consumes one token per call and returns the next position.
			CopyLiteral(chars, 0, chars.Length, builder);
		}
		else
		{
			int position = 0;
			while (position < chars.Length)
				position = ConvertToken(chars, position, chars.Length, builder);
		}
		return builder.ToString();
	}

	internal override MarkedTextBuffer FormatDate(FormatContext context, DateTime value, double number, bool roundToSecond)
	{
		if (roundToSecond)
		{
			// Dates within 500 ms of DateTime.MaxValue are not rounded; a date result gets the
			// context's tint and keeps the base formatter's text.
			if (value.CompareTo(s_maxRoundableDate) > 0)
			{
				MarkedTextBuffer overflow = base.FormatDate(context, value, number, roundToSecond);
				if (overflow.Kind == ValueKind6.Date)
					overflow.SetTint(context.alwx());
				return overflow;
			}
			// Adding half a second makes later truncation to whole seconds round to the nearest
			// second, so 12:00:00.6 becomes 12:00:01.
			value = value.AddMilliseconds(500d);
		}

		MarkedTextBuffer result = base.FormatDate(context, value, number, roundToSecond);
		if (result.Kind != ValueKind6.Date)
			return result;

		// For serials in [0, 1), any text matching the rendering of OADate day 1 is replaced by
		// the rendering of day 3.
		if (number >= 0d && number < 1d)
		{
			string thirdDay = DateTime.FromOADate(3d).ToString(m_pattern, m_culture);
			thirdDay = thirdDay.Replace(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
			string firstDay = DateTime.FromOADate(1d).ToString(m_pattern, m_culture);
			string text = value.ToString(m_pattern, m_culture);
			text = text.Replace(firstDay, thirdDay);
			result.SetKindAndText(ValueKind6.Text, text);
			return result;
		}

		result.SetKindAndText(ValueKind6.Text, value.ToString(m_pattern, m_culture));
		return result;
	}

	public override void ApplyPalette(ColorPalette palette)
	{
		short formatId = ComparisonSettings.HexValue;
		if (formatId == -3072)
		{
			m_culture = palette.mli();
			m_pattern = m_culture.DateTimeFormat.LongTimePattern;
			return;
		}
		if (formatId == -2048)
		{
			m_culture = palette.mli();
			m_pattern = m_culture.DateTimeFormat.LongDatePattern;
		}
	}

	static LocaleDateFormatter()
	{
		s_maxRoundableDate = DateTime.MaxValue.AddMilliseconds(-500d);
	}
}
