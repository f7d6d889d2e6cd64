/*
 * Recognises a run of one to five m characters in a number format and renders a date serial number
 * as month text through DateTime formatting. OnTokenChanged upper-cases the stored token before
 * ApplyFormat passes it to DateTime.ToString. DateTime formatting therefore reads the text as
 * month specifiers rather than minute specifiers.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.FormatParser;

internal class MonthFormatToken : FormatPart
{
    #region Fields
    private const string strFormat  = "00";
    private const int iyear         = 4;
    private const int imon          = 3;
    private const int iday          = 3;
    private const string strDoubleDigitFormat = "00";
    static private Regex mitmRegExp = new Regex(@"(?i)[^m]m{1,5}($|[^m])", RegexOptions.Compiled);
    #endregion

    public MonthFormatToken() { }

    #region ExcelDisplayToken Members

    public override int Parse(string strSource, int iCurrentPos)
    {
        return Match(mitmRegExp, strSource, iCurrentPos);
    }

    public override string ApplyFormat (ref   double            Arg, 
                                        bool                    bPresence, 
                                        CultureInfo             info,
                                        NumberFormat2           section)
    {
        DateTime dtmArg;
        // Uses the same clamping as the day token: serials outside FromOADate's accepted range
        // become DateTime.MaxValue or MinValue.
        if (Arg > 2958465.99999999)
            dtmArg = DateTime.MaxValue;
        else if (Arg < -657435)
            dtmArg = DateTime.MinValue;
        else
            dtmArg = DateTime.FromOADate(Arg);

        // The % prefix keeps a single M from being read as a standard format string; the first
        // character of the result is then dropped.
        string str = dtmArg.ToString("%" + Text, info);
        return str.Substring(1);
    }

    public override string ApplyFormat(string strArg, bool bPresence )
    {
        return string.Empty;
    }

    #endregion

    #region ExcelToken Members

    internal override TokenType TokenType
    {
        get {
          return TokenType.Month;}
    }

    #endregion

    #region ICloneable Members

    protected override void OnTokenChanged()
    {
        base.OnTokenChanged();
        // An upper-case M is the month specifier in .NET date formats, while a lower-case m means
        // minutes.
        Text =Text.ToUpper();
    }

    #endregion
}
