/*
 * Formats the hour part of a date held as an OLE Automation double, as one token of a number
 * format. The static constructor compiles a pattern from the literal "00" once, Parse passes it to
 * the inherited Match, and the double overload of ApplyFormat converts the value to a DateTime and
 * prints its hour.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.FormatParser.FormatTokens;

internal class HourFormatter : FormatPart
{
    #region Constructors

    public HourFormatter()
    {
    }

    #endregion


    #region Static Fields

    private const string DefaultFormat = "00";
    private static readonly Regex HourRegex;

    #endregion


    #region Fields

    private bool m_isTwelveHour;

    #endregion


    #region Methods


    public override int Parse(string formatString, int iStartPos)
    {
        return Match(HourRegex, formatString, iStartPos);
    }

    public override string ApplyFormat(ref double value, bool showHidden, CultureInfo culture, NumberFormat2 section)
    {
        DateTime date = DateTime.FromOADate(value);
        int hour = date.Hour;
        // With IsTwelveHour set, hours 13 to 23 drop by 12, so 15:40 gives 3.
        if (IsTwelveHour)
        {
            if (hour > 12)
                hour -= 12;
        }
        // Token text longer than one character selects the format string returned by CellsColor.b.
        if (Text.Length > 1)
            return hour.ToString(CellsColor.b("", 2));
        return hour.ToString();
    }

    public override string ApplyFormat(string input, bool positive)
    {
        return string.Empty;
    }

    #endregion


    #region Properties
    internal override TokenType TokenType
    {
        get { return TokenType.Hour; }
    }

    public bool IsTwelveHour
    {
        get { return m_isTwelveHour; }
        set { m_isTwelveHour = value; }
    }

    #endregion

    static HourFormatter()
    {
        HourRegex = new Regex(DefaultFormat, RegexOptions.Compiled);
    }
}
