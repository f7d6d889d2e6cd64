using System;
using MellaRio;
using MellaRio.Core.FormatParser;
using MellaRio.Core.FormatParser.FormatTokens;

/// <summary>
/// Represents separator which used to difirent date/number elements
/// </summary>
internal class FractionSlashToken : EscapedLiteral
{
	#region Private Fields

	private const char DEFSEP_CHAR = '/';

	#endregion

	#region ITokenSubstitutor Members

	public FractionSlashToken()
	{
	}

	/// <summary>
	/// Gets a char that represent this class.
	/// </summary>
    public override char EscapeChar
	{
		get { return DEFSEP_CHAR; }
	}

	/// <summary>
	/// Gets type of the token.
	/// </summary>
    internal override TokenType TokenType
	{
		get { return TokenType.Fraction; }
	}

    public override string ApplyFormat(ref double value, bool roundValue, System.Globalization.CultureInfo culture, NumberFormat2 cond)
	{
		/* It seems that in either Excel or .NET framework
		 "/" format used to simply output forward slash */
		if(cond==null)
		return Text;

		if(cond.FormatType==CellFormatType.DateTime)
		{
			return System.Globalization.DateTimeFormatInfo.CurrentInfo.DateSeparator;
		}
		return Text;
	}

	#endregion

    public override string ApplyFormat(string value, bool isQueto)
	{
        return Text;
	}
}
