using System.Globalization;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Number and date format information of a culture
/// </summary>
internal class LocaleFormatParser
{
    /// <summary>
    /// Culture
    /// </summary>
    private readonly CultureInfo _culture;

    /// <summary>
    /// The digital decimal symbol
    /// </summary>
    private readonly char _decimalSeparator;

    /// <summary>
    ///  Digital thousands separator symbol
    /// </summary>
    private readonly char _groupSeparator;

    /// <summary>
    /// Order of day, month and year in the short date pattern
    /// </summary>
    private readonly DateFormatKind _dateKind;

    /// <summary>
    /// Separator between date parts
    /// </summary>
    private readonly char _dateSeparator;

    /// <summary>
    /// Separator between time parts
    /// </summary>
    private readonly char _timeSeparator;

    /// <summary>
    /// Year part of the short date pattern
    /// </summary>
    private readonly string _yearPart;

    /// <summary>
    /// Month part of the short date pattern
    /// </summary>
    private readonly string _monthPart;

    /// <summary>
    /// Day part of the short date pattern
    /// </summary>
    private readonly string _dayPart;

    /// <summary>
    /// Hour part of the short time pattern
    /// </summary>
    private readonly string _hourPart;

    /// <summary>
    /// Minute part of the short time pattern
    /// </summary>
    private readonly string _minutePart;

    /// <summary>
    /// Second part of the short time pattern
    /// </summary>
    private readonly string _secondPart;

    /// <summary>
    /// Whether the decimal symbol is a point and the group symbol a comma
    /// </summary>
    private readonly bool _isCommaGroup;

    /// <summary>
    /// Construction function
    /// </summary>
    /// <param name="info">Culture</param>
    internal LocaleFormatParser(CultureInfo info)
    {
        int key = 4;
        _culture = info;
        _decimalSeparator = GetFirstChar(info.NumberFormat.NumberDecimalSeparator, '.');
        _groupSeparator = GetFirstChar(info.NumberFormat.NumberGroupSeparator, ',');
        bool count = _groupSeparator == ',';
        if (_decimalSeparator != '.')
        {
            count = false;
        }
        _isCommaGroup = count;
        _dateSeparator = GetFirstChar(info.DateTimeFormat.DateSeparator, '/');
        _timeSeparator = GetFirstChar(info.DateTimeFormat.TimeSeparator, ':');
        DateFormatKind kind = DateFormatKind.MonthDayYear;
        string year = CellsColor.b("", key);
        string month = CellsColor.b("", key);
        string day = CellsColor.b("", key);
        string[] typeArr = SplitPattern(info.DateTimeFormat.ShortDatePattern, info.DateTimeFormat.DateSeparator);
        char first = 'N';
        for (int i = 0; i < typeArr.Length; i++)
        {
            if (typeArr[i].Length < 1)
                continue;
            switch (typeArr[i][0])
            {
                case 'd':
                case 'D':
                    day = typeArr[i];
                    if (first == 'N')
                    {
                        first = 'd';
                    }
                    else if (first == 'M')
                    {
                        kind = DateFormatKind.MonthDayYear;
                        first = 'Y';
                    }
                    else if (first == 'y')
                    {
                        kind = DateFormatKind.YearDayMonth;
                        first = 'Y';
                    }
                    break;
                case 'm':
                case 'M':
                    month = typeArr[i];
                    if (first == 'N')
                    {
                        first = 'M';
                    }
                    else if (first == 'd')
                    {
                        kind = DateFormatKind.DayMonthYear;
                        first = 'Y';
                    }
                    else if (first == 'y')
                    {
                        kind = DateFormatKind.YearMonthDay;
                        first = 'Y';
                    }
                    break;
                case 'y':
                case 'Y':
                    year = typeArr[i];
                    if (first == 'N')
                    {
                        first = 'y';
                    }
                    else if (first == 'M')
                    {
                        kind = DateFormatKind.MonthYearDay;
                        first = 'Y';
                    }
                    else if (first == 'd')
                    {
                        kind = DateFormatKind.DayYearMonth;
                        first = 'Y';
                    }
                    break;
            }
        }

        _dateKind = kind;
        _yearPart = year;
        _monthPart = month;
        _dayPart = day;
        string hour = CellsColor.b("", key);
        string minute = CellsColor.b("", key);
        string second = CellsColor.b("", key);
        typeArr = SplitPattern(info.DateTimeFormat.ShortTimePattern, info.DateTimeFormat.TimeSeparator);
        for (int i = 0; i < typeArr.Length; i++)
        {
            if (typeArr[i].Length < 1)
                continue;
            switch (typeArr[i][0])
            {
                case 'h':
                case 'H':
                    hour = typeArr[i];
                    break;
                case 'm':
                case 'M':
                    minute = typeArr[i];
                    break;
                case 's':
                case 'S':
                    second = typeArr[i];
                    break;
            }
        }

        _hourPart = hour;
        _minutePart = minute;
        _secondPart = second;
    }

    /// <summary>
    /// Convert the string to the target symbol
    /// </summary>
    /// <param name="symbol">Source symbol</param>
    /// <param name="defaultChar">The default character</param>
    /// <returns></returns>
    private char GetFirstChar(string symbol, char defaultChar)
    {
        if (symbol == null)
        {
            return defaultChar;
        }
        if (symbol.Length <= 0)
        {
            return defaultChar;
        }
        return symbol[0];
    }

    /// <summary>
    /// Splits a pattern at the given separator characters
    /// </summary>
    /// <param name="symbol">Pattern</param>
    /// <param name="defaultString">Separator characters</param>
    /// <returns></returns>
    private string[] SplitPattern(string symbol, string defaultString)
    {
        if (symbol == null || symbol.Length < 1)
        {
            return new string[0];
        }
        if (defaultString == null || defaultString.Length < 1)
        {
            return new string[0];
        }
        return symbol.Split(defaultString.ToCharArray());
    }

    /// <summary>
    /// Culture information
    /// </summary>
    internal CultureInfo Culture
    {
        get
        {
            return _culture;
        }
    }

    /// <summary>
    /// The digital decimal symbol
    /// </summary>
    public char DecimalSeparator
    {
        get
        {
            return _decimalSeparator;
        }
    }

    /// <summary>
    /// Digital thousands separator symbol
    /// </summary>
    public char GroupSeparator
    {
        get
        {
            return _groupSeparator;
        }
    }

    /// <summary>
    /// Order of day, month and year
    /// </summary>
    public DateFormatKind DateKind
    {
        get
        {
            return _dateKind;
        }
    }

    /// <summary>
    /// Separator between date parts
    /// </summary>
    public char DateSeparator
    {
        get
        {
            return _dateSeparator;
        }
    }

    /// <summary>
    /// Separator between hours and minutes
    /// </summary>
    public char TimeSeparator
    {
        get
        {
            return _timeSeparator;
        }
    }

    /// <summary>
    /// Year part of the short date pattern
    /// </summary>
    public string YearPart
    {
        get
        {
            return _yearPart;
        }
    }

    /// <summary>
    /// Month part of the short date pattern
    /// </summary>
    public string MonthPart
    {
        get
        {
            return _monthPart;
        }
    }

    /// <summary>
    /// Day part of the short date pattern
    /// </summary>
    public string DayPart
    {
        get
        {
            return _dayPart;
        }
    }

    /// <summary>
    /// Hour part of the short time pattern
    /// </summary>
    public string HourPart
    {
        get
        {
            return _hourPart;
        }
    }

    /// <summary>
    /// Minute part of the short time pattern
    /// </summary>
    public string MinutePart
    {
        get
        {
            return _minutePart;
        }
    }

    /// <summary>
    /// Second part of the short time pattern
    /// </summary>
    public string SecondPart
    {
        get
        {
            return _secondPart;
        }
    }

    /// <summary>
    /// Whether the decimal symbol is a point and the group symbol a comma
    /// </summary>
    public bool IsCommaGroup
    {
        get
        {
            return _isCommaGroup;
        }
    }
}
