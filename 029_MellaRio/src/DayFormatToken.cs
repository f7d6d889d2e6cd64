/*
 * Recognises a run of one to five d characters in a number format and renders a date serial number
 * as day text. Parse stores a lower-cased copy of the matched text, which ApplyFormat needs, so
 * Parse must match first.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.FormatParser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;
using System.Globalization;

internal class DayFormatToken : FormatPart
{
    #region Fields
    private static readonly Regex    regexDay = new Regex(@"(?i)[^d]d{1,5}($|[^d])", RegexOptions.Compiled);
    private string m_strLowerToken;
    
    #endregion

    #region Constructors
    public DayFormatToken() 
    { }
    #endregion


    #region ExcelDisplayToken Members

    public override int Parse(string strSource, int iCurrentPos)
    {
        int iResult = Match(regexDay, strSource, iCurrentPos);
        // Match returns the start position unchanged when nothing matched, so only a real match
        // updates the stored token.
        if (iResult != iCurrentPos)
            m_strLowerToken = Text.ToLower();
        return iResult;
    }

    public override string ApplyFormat(ref   double Arg,
                                       bool         bPresence, 
                                       CultureInfo  info,
                                       NumberFormat2 section)
    {
        DateTime dtmArg;
        // Serials outside the range DateTime.FromOADate accepts become DateTime.MaxValue or
        // MinValue instead of throwing.
        if (Arg > 2958465.99999999)
            dtmArg = DateTime.MaxValue;
        else if (Arg < -657435)
            dtmArg = DateTime.MinValue;
        else
            dtmArg = DateTime.FromOADate(Arg);

        // The "00" prefix keeps a lone d from being read as a standard format; Substring(1) then
        // drops the output's first character.
        string res = dtmArg.ToString("00" + m_strLowerToken, info);
        return res.Substring(1);
    }

    public override string ApplyFormat(string strArg, bool bPresence)
    {
        return string.Empty;
    }

    #endregion


    #region ExcelToken Members

    internal override TokenType TokenType
    {
        get {
          return TokenType.Day;}
    }

    #endregion
}
