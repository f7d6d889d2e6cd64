/*
 * Recognises an h run in a number format and renders a serial number as a whole count of elapsed
 * hours, not a clock hour wrapped at 24.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.FormatParser;
using System.Globalization;

internal class Hour24FormatToken : FormatPart
{
    #region Fields
        static private Regex mitmRegExp = new Regex(@"(?i)[^h]h{1,5}($|[^h(am/pm)])", RegexOptions.Compiled);
    #endregion

    public Hour24FormatToken() { }

    #region ExcelDisplayToken Members

    public override int Parse(string strSource, int iCurrentPos)
    {
        return Match(mitmRegExp, strSource, iCurrentPos);
    }

    public override string ApplyFormat(ref   double                  Arg,
                                       bool                          bPresence,
                                       CultureInfo                   info,
                                       NumberFormat2                 section)
    {
        // Days are scaled to hours and truncated toward zero: 1.5 gives 36, and -0.3 gives -7.2,
        // which ceils to -7.
        double temp =(Arg * 24 );
               temp = (Arg > 0)
                    ? Math.Floor(temp)
                    : Math.Ceiling(temp);
            temp = (int)temp;
        // This ToString call uses the current culture, not the info argument.
        return temp.ToString() ;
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
            return TokenType.Hour24;}
    }

    #endregion
}
