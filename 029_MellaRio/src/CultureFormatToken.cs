using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System;

#if MELLARIO_FORMATPARTBASE_TOKENS // the FormatPartBase rendering of the built LocaleCultureParser, named only by the out NumberFormatParser.cs; FormatSection below is built.
/// <summary>
/// National language ({NLT}) token formatter.
/// </summary>
internal class CultureFormatToken : FormatPartBase
{
	/// <summary>
	/// LocaleID group.
	/// </summary>
	private const string LocaleIdGroup = "LocaleID";

	/// <summary>
	/// Character group.
	/// </summary>
	private const string CharacterGroup = "Character";

	/// <summary>
	/// Default LocaleID
	/// </summary>
	private const int DefaultLocaleId = 0xF800;

	/// <summary>
	/// Regular expression that matches the token.
	/// </summary>
	private static readonly System.Text.RegularExpressions.Regex s_localeRegex;

	/// <summary>
	/// LocaleID.
	/// </summary>
	private int m_localeId;

	/// <summary>
	/// Initializes a new instance of <see cref="CultureFormatToken"/> class.
	/// </summary>
	public CultureFormatToken()
	{
	}

	/// <summary>
	/// Tries to parse the locale token at the given position.
	/// </summary>
	/// <param name="text">Text source.</param>
	/// <param name="startIndex">Start position of token inside the source.</param>
	/// <returns>The position after the token, or the start position if cannot parse.</returns>
	public override int Parse(string text, int startIndex)
	{
		System.Text.RegularExpressions.Match match;
		int result = TryParseRegex(s_localeRegex, text, startIndex, out match);
		if (result != startIndex)
		{
			string value = match.Groups[RecordTableEnumerator.Decrypt("", 7)].Value;
			m_localeId = int.Parse(value, NumberStyles.HexNumber);
		}
		return result;
	}

	/// <summary>
	/// Formats the specified amount.
	/// </summary>
	/// <param name="value">Amount value.</param>
	/// <param name="minusSign"><c>true</c> if has minus sign before value.</param>
	/// <param name="culture">The culture.</param>
	/// <param name="options">The format options.</param>
	/// <returns>String that would be formatted.</returns>
	public override string ApplyFormat(ref double value, bool minusSign, CultureInfo culture, NumberFormat2 options)
	{
		return string.Empty;
	}

	/// <summary>
	/// Formats the specified string.
	/// </summary>
	/// <param name="value">String value.</param>
	/// <param name="option">Formatting option.</param>
	/// <returns>String that would be formatted.</returns>
	public override string ApplyFormat(string value, bool option)
	{
		return string.Empty;
	}

	/// <summary>
	/// Gets token type.
	/// </summary>
	internal override TokenType TokenType
	{
		get
		{
			return TokenType.Culture;
		}
	}

	/// <summary>
	/// Gets the culture.
	/// </summary>
	public CultureInfo Culture
	{
		get
		{
			System.Globalization.CultureInfo result;
			try
			{
				result = new System.Globalization.CultureInfo(m_localeId);
			}
			catch (Exception)
			{
				result = CultureInfo.CurrentCulture;
			}
			return result;
		}
	}

	/// <summary>
	/// Gets indicator that this format token is default.
	/// </summary>
	public bool IsCustomCulture
	{
		get
		{
			return m_localeId == DefaultLocaleId;
		}
	}

	static CultureFormatToken()
	{
		s_localeRegex = new System.Text.RegularExpressions.Regex(RecordTableEnumerator.Decrypt("", 9), RegexOptions.Compiled);
	}
}
#endif

internal class FormatSection
{
	internal string literalText;

	internal string prefixText;

	internal string suffixText;

	internal System.Collections.ArrayList parts;

	internal int digitCount;

	internal int decimalPosition;

	internal int exponentDigits;

	internal int minimumDigits = 2;

	/// <summary>
	/// Initializes a new instance of the <see cref="FormatSection"/> class.
	/// </summary>
	internal FormatSection()
	{
		decimalPosition = -1;
		parts = new System.Collections.ArrayList();
	}
}
