/*
 * Format token for an '_x' pair. Parse stores the character after the underscore in Text and skips
 * both characters, and formatting outputs that character when showReservedSymbols is true or a
 * single space otherwise.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core;

internal class ReservedPlaceToken : FormatPart
{
	private const char StartChar = '_';

	private const string Space = " ";

	public ReservedPlaceToken()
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
		// With no underscore or no following character, index is returned unchanged, so nothing is
		// consumed.
		bool flag = index + 1 >= length;
		if (format[index] != '_' || flag)
		{
			return index;
		}
		char c = format[index + 1];
		this.Text = c.ToString();
		index += 2;
		return index;
	}

	/// <summary>
	/// The numeric value is ignored and left unchanged.
	/// </summary>
	public override string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, NumberFormat2 section)
	{
		string empty = string.Empty;
		return this.ApplyFormat(empty, showReservedSymbols);
	}

	public override string ApplyFormat(string value, bool showReservedSymbols)
	{
		if (showReservedSymbols)
		{
			return this.Text;
		}
		return " ";
	}

	internal override TokenType TokenType
	{
		get
		{
			return TokenType.ReservedPlace;
		}
	}
}
