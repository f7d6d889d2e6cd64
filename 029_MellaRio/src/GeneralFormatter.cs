/*
 * Handles the "General" token of a number format. Parse moves past the word "General" when it
 * appears at the index, ignoring case under the current culture, and otherwise returns the index
 * unchanged. Numbers are rendered as plain culture-formatted text, and string values are returned
 * unchanged.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.FormatParser;

/// <summary>
/// Class represents general number format.
/// </summary>
internal class GeneralFormatter:FormatPart
{
	#region Const
	
	private const string GENERAL = "General";

	#endregion 

	#region Methods
	public override int Parse(string value, int index)
	{
		if (value == null)
			throw new ArgumentNullException("format");
		if (value.Length == 0)
			throw new ArgumentException("Format string cannot be empty.", "format");
		// The index must point at a character inside the string; an index equal to the length is
		// rejected.
		if (index < 0 || index > value.Length - 1)
			throw new ArgumentOutOfRangeException("index", "Index is outside the format string.");

		if (string.Compare(value, index, GENERAL, 0, GENERAL.Length, StringComparison.CurrentCultureIgnoreCase) == 0)
			index += GENERAL.Length;


		return (index);

	}

    public override string ApplyFormat(ref double value, bool showHiddenNames, CultureInfo culture, NumberFormat2 fractionSettings)
	{
		string result;
		try 
		{
			// The decimal text has no exponent, so the "E" check below can only succeed on the
			// overflow fallback. For example, 1e300 overflows and gives "1E+300" (6 characters),
			// which is returned.
			decimal val = Convert.ToDecimal(value);
			result = val.ToString();
		} 
		catch(OverflowException)
		{
			result = value.ToString();
		}
		
        if (result.Contains("E") && result.Length < 12)
			return result;

		// Every other case falls back to the double's own culture-specific text.
		return value.ToString(culture);					
	}

	public override string ApplyFormat( string value, bool showHiddenNames)
	{
		return value;
	}
	#endregion

	#region Properties

	internal override TokenType TokenType
	{
		get { return TokenType.General; }
	}

	#endregion



}
