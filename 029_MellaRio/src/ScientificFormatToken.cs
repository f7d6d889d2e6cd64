/*
 * Format token for the exponent marker. Parse records in foundIndex which exponentSigns entry
 * matches at the position and skips its length. The numeric ApplyFormat reads that field, so Parse
 * must run first on the same instance.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core;

internal class ScientificFormatToken : FormatPart
{
	private int foundIndex = -1;

	private static readonly string[] exponentSigns;

	private const string Exponent = "E";

	public override int Parse(string format, int index)
	{
		if (format == null)
		{
			throw new ArgumentNullException("sourceString");
		}
		int length = format.Length;
		if (length == 0)
		{
			throw new ArgumentException("Invalid arguement", "sourceString");
		}
		if (index < 0 || index >= length)
		{
			throw new ArgumentOutOfRangeException("index", "Index is out of range.");
		}
		foundIndex = FindIndex(exponentSigns, format, index, false);
		// With no match, foundIndex is negative and index is returned unchanged.
		if (foundIndex < 0)
		{
			return index;
		}
		return index + exponentSigns[foundIndex].Length;
	}

	/// <summary>
	/// Returns exponentSigns[0] only when the first entry matched and the value is non-negative;
	/// every other case yields "E".
	/// </summary>
	public override string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, NumberFormat2 section)
	{
		if (foundIndex != 0)
		{
			return "E";
		}
		if (value >= 0.0)
		{
			return exponentSigns[0];
		}
		return "E";
	}

	/// <summary>
	/// Text formatting contributes nothing.
	/// </summary>
	public override string ApplyFormat(string value, bool showReservedSymbols)
	{
		return string.Empty;
	}

	internal override TokenType TokenType
	{
		get
		{
			return TokenType.Scientific;
		}
	}

	static ScientificFormatToken()
	{
		exponentSigns = new string[2] { "e", "e" };
	}
}
