using System;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

internal class CultureFormatParser
{
    // ---------------------------------------------------------------------
    #region State Properties

    /// <summary>Culture the formats were read from</summary>
    internal CultureInfo Culture
    {
        get { return culture; }
    }

    /// <summary>Decimal separator</summary>
    public char DecimalSeparator
    {
        get { return decimalSep; }
    }

    /// <summary>Thousands separator</summary>
    public char GroupSeparator
    {
        get { return thousandsSep; }
    }



    /// <summary>Format order of month, day and year</summary>
    public DatePatternKind DateOrder
    {
        get { return order; }
    }

    /// <summary>Date separator</summary>
    public char DateSeparator
    {
        get { return dateSep; }
    }

    /// <summary>Time separator</summary>
    public char TimeSeparator
    {
        get { return timeSep; }
    }

    /// <summary>Hour part of the short time pattern</summary>
    public string HourPattern
    {
        get { return hourPattern; }
    }

    /// <summary>Year part of the short date pattern</summary>
    public string YearPattern
    {
        get { return yearPattern; }
    }

    /// <summary>Month part of the short date pattern</summary>
    public string MonthPattern
    {
        get { return monthPattern; }
    }

    /// <summary>Day part of the short date pattern</summary>
    public string DayPattern
    {
        get { return dayPattern; }
    }

    /// <summary>Minute part of the short time pattern</summary>
    public string MinutePattern
    {
        get { return minutePattern; }
    }

    /// <summary>Second part of the short time pattern</summary>
    public string SecondPattern
    {
        get { return secondPattern; }
    }

    /// <summary>Whether '.' is the decimal and ',' the thousands separator</summary>
    public bool UsesCommaGrouping
    {
        get { return useThousands; }
    }
    #endregion

    // ---------------------------------------------------------------------
    #region Construction

    internal CultureFormatParser(CultureInfo cultureInfo)
    {
        culture = cultureInfo;
        decimalSep = getSeparator(cultureInfo.NumberFormat.NumberDecimalSeparator, '.');
        thousandsSep = getSeparator(cultureInfo.NumberFormat.NumberGroupSeparator, ',');

        // detect whether "." is our decimal and "," our thousands separator
        if (decimalSep == '.')
        {
            useThousands = (thousandsSep == ',');
        }

        this.order = DatePatternKind.MDY;
        string year = RecordTableEnumerator.b("", 0);
        string month = RecordTableEnumerator.b("", 0);
        string day = RecordTableEnumerator.b("", 0);
        string[] parts = splitPattern(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo.DateTimeFormat.DateSeparator);

        // 'N': nothing found yet; 'd', 'M', 'y': the first part found; 'Y': order known
        char state = 'N';

        // search the format for the day, month and year parts
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Length < 1)
                continue;

            char ch = parts[i][0];

            switch (ch)
            {
                case 'd':
                case 'D':
                    // this part contains the DAY format!
                    day = parts[i];
                    switch (state)
                    {
                        case 'M':	// the format is m-d-y
                            this.order = DatePatternKind.MDY;
                            state = 'Y';
                            break;
                        case 'y':	// the format is y-d-m
                            this.order = DatePatternKind.YDM;
                            state = 'Y';
                            break;
                        case 'N':	// the day comes first
                            state = 'd';
                            break;
                    }
                    break;
                case 'm':
                case 'M':
                    // this part contains the MONTH format!
                    month = parts[i];
                    switch (state)
                    {
                        case 'N':	// the month comes first
                            state = 'M';
                            break;
                        case 'd':	// the format is d-m-y
                            this.order = DatePatternKind.DMY;
                            state = 'Y';
                            break;
                        case 'y':	// the format is y-m-d
                            this.order = DatePatternKind.YMD;
                            state = 'Y';
                            break;
                    }
                    break;
                case 'y':
                case 'Y':
                    // this part contains the YEAR format!
                    year = parts[i];
                    switch (state)
                    {
                        case 'N':	// the year comes first
                            state = 'y';
                            break;
                        case 'M':	// the format is m-y-d
                            order = DatePatternKind.MYD;
                            state = 'Y';
                            break;
                        case 'd':	// the format is d-y-m
                            order = DatePatternKind.DYM;
                            state = 'Y';
                            break;
                    }
                    break;
            }
        }

        this.dateSep = getSeparator(cultureInfo.DateTimeFormat.DateSeparator, '/');
        this.timeSep = getSeparator(cultureInfo.DateTimeFormat.TimeSeparator, ':');


        yearPattern = year;
        monthPattern = month;
        dayPattern = day;
        this.hourPattern = RecordTableEnumerator.b("", 0);
        this.minutePattern = RecordTableEnumerator.b("", 0);
        this.secondPattern = RecordTableEnumerator.b("", 0);
        parts = splitPattern(cultureInfo.DateTimeFormat.ShortTimePattern, cultureInfo.DateTimeFormat.TimeSeparator);

        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Length < 1)
                continue;

            char ch = parts[i][0];

            switch (ch)
            {
                case 'h':
                case 'H':
                    this.hourPattern = parts[i];
                    break;
                case 'm':
                case 'M':
                    this.minutePattern = parts[i];
                    break;
                case 's':
                case 'S':
                    this.secondPattern = parts[i];
                    break;
            }
        }
    }
    #endregion

    // ---------------------------------------------------------------------
    #region Private Methods



    private char getSeparator(string text, char defaultSeparator)
    {
        return (text != null && text.Length > 0) ? text[0] : defaultSeparator;
    }

    private string[] splitPattern(string pattern, string separator)
    {
        if (pattern == null || pattern.Length < 1 || separator == null || separator.Length < 1)
        {
            return new string[0];
        }

        return pattern.Split(separator.ToCharArray());
    }
    #endregion

    private readonly CultureInfo culture;
    private readonly char decimalSep;
    private readonly char thousandsSep;
    private readonly DatePatternKind order;
    private readonly char dateSep;
    private readonly char timeSep;
    private readonly string yearPattern;
    private readonly string monthPattern;
    private readonly string dayPattern;
    private readonly string hourPattern;
    private readonly string minutePattern;
    private readonly string secondPattern;
    private readonly bool useThousands;
}
