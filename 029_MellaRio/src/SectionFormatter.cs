/*
 * Implements the section token as a format part: Parse checks its arguments and skips the Text
 * string if it appears at the given position, while both ApplyFormat overloads refuse use by
 * throwing NotSupportedException.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet;

class SectionFormatter : FormatPart
{
	const string SectionSeparator = ";";

	public SectionFormatter()
	{
		Text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
	}

	public override int Parse(string format, int index)
	{
		if (format == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		int length = format.Length;

		if (length == 0)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		// The index must point at a character, so it runs from 0 to length − 1; a zero-length
		// format was already rejected above.
		if (index > length - 1)
		{
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}

		int separatorLength = Text.Length;

		// Compares Text against format starting at index; on a match the returned index lies just
		// past it, so a one-character match at 3 gives 4, and otherwise index comes back
		// unchanged.
		if (string.Compare(format, index, Text, 0, separatorLength) == 0)
		{
			index += separatorLength;
		}

		return index;
	}

	public override string ApplyFormat(ref double value, bool option, CultureInfo culture, NumberFormat2 numberFormat)
	{
		throw new NotSupportedException();
	}
	public override string ApplyFormat(string value, bool option)
	{
		throw new NotSupportedException();
	}
	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType
	{
		get { return MellaRio.Core.FormatParser.FormatTokens.TokenType.Section; }
	}
}
