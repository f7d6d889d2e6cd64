/*
 * Parses and renders a reserved-space token: an underscore followed by one character. Parse
 * records that character, and each ApplyFormat overload returns either it or a single space.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet;

internal class ReservedPlaceFormat : FormatPartBase
{
	private const char ReservedChar = '_';
	private const string DefaultValue = " ";

	public ReservedPlaceFormat()
	{

	}

	public override int Parse(string section, int index)
	{
		if (section == null)
			throw new ArgumentNullException("section");

		int iEnd = section.Length;
		if (iEnd == 0)
			throw new ArgumentException("Invalid start position.", "section");

		// A valid token needs a character after the underscore; for example, "_)" at index 0
		// stores ")" and returns 2.
		bool isEndInvalid = (index + 1 >= iEnd);

		if (section[index] == ReservedChar && !isEndInvalid)
		{
			FormatText = section[index + 1].ToString();

			index += 2;
		}

		// When no token matches, the index comes back unchanged.
		return index;
	}

	/// <summary>
	/// The numeric value plays no part; this overload passes an empty string to the string
	/// overload.
	/// </summary>
	public override string ApplyFormat(ref double value, bool specialFormat, CultureInfo culture,
		NumberFormat2 args)
	{
		return ApplyFormat(string.Empty, specialFormat);
	}

	public override string ApplyFormat(string value, bool specialFormat)
	{
		if (specialFormat)
			return FormatText;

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
