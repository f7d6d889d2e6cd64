// Written from its caller: FontResolver.RenderTextRange calls elx(range, ref text, true) where its twins call
// GetSpacingCount (FontResolver.9.2), CountSpacingChars (FontResolver.6.3), InsertSpacingAndCount (ParagraphLayouter.11).
// Copied from FontResolver.29.2 GetSpacingCount/IsFullWidthRun/IsDoubleByteChar/IsWhitespaceChar (out: its own rendering of
// the renderer); only the measuring names differ: GetUsePsConversion, GetTextRangeFont, MeasureText/MeasureFormattedText and
// carriedText, as FontResolver.RenderTextRange measures where FontResolver.9.2 uses UseFontHandles, MeasureText/MeasureTextWithFont, fallbackText.
using System.Drawing;
using WelriTec.Fields;

internal partial class FontResolver
{
	/// <summary>
	/// The count of the run's lone half-width spaces that stand beside a space or a double-byte character (the run balances
	/// single- and double-byte widths); with <paramref name="replaceText"/> each such space is followed by '\x0016' in the text.
	/// </summary>
	internal int elx(TextRange textRange, ref string text, bool replaceText)
	{
		int key = 12;
		if (!textRange.IsBalanceWidthCharOfSingleByteAndDoubleByte || string.IsNullOrEmpty(text))
		{
			return 0;
		}
		if (textRange.CharacterFormat.FontTypeHint == WelriTec.Documents.FontTypeHint.EastAsia
			&& textRange.CharacterFormat.FontNameAscii == textRange.CharacterFormat.FontNameFarEast)
		{
			return 0;
		}
		if (textRange.OwnerParagraph == null || textRange.Text == WelriTec.BookmarkStart.b("", key))
		{
			return 0;
		}
		if (IsFullWidthRun(textRange))
		{
			return 0;
		}
		int count = 0;
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		int index = 0;
		int length = text.Length;
		while (index < length)
		{
			char previous = (index > 0) ? text[index - 1] : '\0';
			char current = text[index];
			char next = (index + 1 < length) ? text[index + 1] : '\0';
			builder.Append(current);
			bool previousIsWhitespace = IsWhitespaceChar(previous);
			bool currentIsWhitespace = IsWhitespaceChar(current);
			bool nextIsWhitespace = IsWhitespaceChar(next);
			bool currentIsDoubleByte = IsDoubleByteChar(current);
			if (currentIsWhitespace && !currentIsDoubleByte)
			{
				bool adjacent = false;
				if (previousIsWhitespace || nextIsWhitespace)
				{
					adjacent = true;
				}
				else if (length == 1)
				{
					string paragraphText = textRange.OwnerParagraph.Text;
					int startPos = textRange.StartPos;
					int paragraphLength = paragraphText.Length;
					char before = (startPos > 0) ? paragraphText[startPos - 1] : '\0';
					char after = (startPos + 1 < paragraphLength) ? paragraphText[startPos + 1] : '\0';
					if (IsWhitespaceChar(before) || IsWhitespaceChar(after) || IsDoubleByteChar(before) || IsDoubleByteChar(after))
					{
						adjacent = true;
					}
				}
				if (adjacent)
				{
					count++;
					builder.Append('\x0016');
				}
			}
			index++;
		}
		if (replaceText)
		{
			text = builder.ToString();
		}
		builder.Remove(0, builder.Length);
		builder = null;
		return count;
	}

	private bool IsFullWidthRun(TextRange textRange)
	{
		Font font = null;
		ResolvedFont fontHandle = null;
		StringFormat stringFormat;
		if (!GetUsePsConversion())
		{
			font = GetTextRangeFont(textRange).GetFont();
		}
		else
		{
			fontHandle = GetTextRangeFont(textRange);
		}
		stringFormat = CreateStringFormat(textRange.CharacterFormat);
		try
		{
			SizeF first;
			SizeF second;
			SizeF reference;
			if (!GetUsePsConversion())
			{
				first = MeasureFormattedText(WelriTec.BookmarkStart.b("", 10), font, stringFormat);
				second = MeasureFormattedText(WelriTec.BookmarkStart.b("", 10), font, stringFormat);
				reference = MeasureFormattedText(carriedText, font, stringFormat);
			}
			else
			{
				first = MeasureText(WelriTec.BookmarkStart.b("", 10), fontHandle, stringFormat);
				second = MeasureText(WelriTec.BookmarkStart.b("", 10), fontHandle, stringFormat);
				reference = MeasureText(carriedText, fontHandle, stringFormat);
			}
			return System.Math.Round((double)first.Width, 2) == System.Math.Round((double)reference.Width, 2) && System.Math.Round((double)second.Width, 2) == System.Math.Round((double)reference.Width, 2);
		}
		finally
		{
			if (stringFormat != null)
			{
				stringFormat.Dispose();
			}
		}
	}

	private bool IsDoubleByteChar(char c)
	{
		return System.Text.Encoding.Default.GetByteCount(c.ToString()) == 2;
	}

	private bool IsWhitespaceChar(char c)
	{
		return c == ' ' || c == '\xa0';
	}
}
