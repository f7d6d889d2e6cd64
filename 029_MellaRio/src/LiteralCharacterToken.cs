/*
 * Format token that emits fixed text. Parse reads either a backslash-escaped character or a
 * bracketed "[c$...]" form and stores that one character in Text, and both ApplyFormat overloads
 * return Text whatever the value.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core;

internal class LiteralCharacterToken : FormatPart
{
	private const char EscapeChar = '\\';

	private const char TextChar = '@';

	public LiteralCharacterToken()
	{
	}

	public override int Parse(string format, int index)
	{
		if (format == null)
		{
			throw new ArgumentNullException("sourceString");
		}
		int length = format.Length;
		if (length == 0)
		{
			throw new ArgumentException("Input string was not in correct format.", "sourceString");
		}
		// An escaped '@' sets Text but returns index unchanged, so the caller sees nothing
		// consumed; any other escape consumes two characters.
		if (format[index] == '\\')
		{
			char c = format[index + 1];
			this.Text = c.ToString();
			if (this.Text == '@'.ToString())
			{
				return index;
			}
			index += 2;
		}
		else if (format[index] == '[')
		{
			char c2 = format[index + 2];
			if (c2 == '$')
			{
				this.Text = format[index + 1].ToString();
				// Index moves to just past the next ']' found after the '$'.
				index = format.IndexOf(']', index + 3) + 1;
			}
		}
		return index;
	}

	public override string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, NumberFormat2 section)
	{
		return this.Text;
	}

	public override string ApplyFormat(string value, bool showReservedSymbols)
	{
		return this.Text;
	}

	internal override TokenType TokenType
	{
		get
		{
			return TokenType.Character;
		}
	}
}
