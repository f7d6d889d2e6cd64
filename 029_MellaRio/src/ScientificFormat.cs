/*
 * Matches the words "General" or "Scientific" at a parse position and, when formatting, emits one
 * of those two words. Parse stores the index of the matched entry in m_iFormatIndex. The numeric
 * ApplyFormat later reads it, together with the value's sign, to choose which word to return.
 */
using System;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core;
using System.Globalization;
using MellaRio.Core.Spreadsheet;

internal class ScientificFormat : FormatPartBase
{
	private const string ExponentString = "E";
	private static readonly string[] PossibleValues;

	public override int Parse(string section, int index)
	{
		if (section == null)
			throw new ArgumentNullException("section");

		int iLength = section.Length;
		if (iLength == 0)
			throw new ArgumentException("can't parse section", "section");

		if (index < 0 || index > iLength - 1)
			throw new ArgumentOutOfRangeException("index", "index can't be less then 0 " +
				"and greater then section.Length.");

		// Only a non-negative result counts as a match, and the position then moves past that
		// entry's text.
		m_iFormatIndex = FindString(PossibleValues, section, index, false);

		if (m_iFormatIndex >= 0)
		{
			return index + PossibleValues[m_iFormatIndex].Length;
		}

		return index;
	}

	public override string ApplyFormat(ref double value, bool showReservedSymbols, CultureInfo culture, NumberFormat2 options)
	{
		// "General" is returned only for the first entry with a value of zero or more. For
		// example, -3 gives "Scientific", as does an unmatched index of -1.
		if (m_iFormatIndex == 0)
		{
			if (value >= 0)
			{
				return PossibleValues[0];
			}
		}

		return PossibleValues[1];
	}

	public override string ApplyFormat(string value, bool showReservedSymbols)
	{
		return string.Empty;
	}

	internal override MellaRio.Core.FormatParser.FormatTokens.TokenType
		TokenType
	{
		get
		{
			return MellaRio.Core.FormatParser.FormatTokens.TokenType.Scientific;
		}
	}

	/// <summary>
	/// Stays -1 until Parse finds a match.
	/// </summary>
	private int m_iFormatIndex = -1;

	public ScientificFormat()
	{

	}
	static ScientificFormat()
	{
		PossibleValues = new string[] { "General", "Scientific" };
	}
}
