/*
 * Reads a CultureInfo once and stores its decimal and group separators, its date and time
 * separators, the order of day, month and year in the short date pattern, and the token used for
 * each date and time part. All work happens in the constructor, and the getters only return stored
 * fields. Each separator keeps only its first character and falls back to a fixed default when the
 * culture gives none.
 */
using System.Globalization;

  internal partial class LocaleFormatInfo
  {
    private readonly CultureInfo _cultureInfo;
    private readonly char _decSeparator;
    private readonly char _groupSeparator;
    private readonly ArrangementKind _dateOrderType;
    private readonly char _dateSeparator;
    private readonly char _timeSeparator;
    private readonly string _yearFormat;
    private readonly string _monthFormat;
    private readonly string _dayFormat;
    private readonly string _hourFormat;
    private readonly string _minuteFormat;
    private readonly string _secondFormat;
    private readonly bool _isCommaGroup;

    internal LocaleFormatInfo(CultureInfo info)
    {
      _cultureInfo = info;
      _decSeparator = GetSeparator(info.NumberFormat.NumberDecimalSeparator, '.');
      _groupSeparator = GetSeparator(info.NumberFormat.NumberGroupSeparator, ',');
      // True only for a '.' decimal with ',' grouping; a culture using ',' decimal and '.' group
      // gives false.
      _isCommaGroup = _decSeparator == '.' && _groupSeparator == ',';
      _dateSeparator = GetSeparator(info.DateTimeFormat.DateSeparator, '/');
      _timeSeparator = GetSeparator(info.DateTimeFormat.TimeSeparator, ':');
      // This default stays when the pattern holds fewer than two different date parts.
      _dateOrderType = ArrangementKind.MonthDayYear;
      _yearFormat = "";
      _monthFormat = "";
      _dayFormat = "";
      // Splits on every character of the separator, so a separator such as ". " yields empty
      // pieces, which the loop skips.
      string[] strings1 = GetStrings(info.DateTimeFormat.ShortDatePattern, info.DateTimeFormat.DateSeparator);
      // ch1 records the first part seen ('N' for none, then 'd', 'M' or 'y'). The first different
      // part fixes the order and sets ch1 to 'Y', after which tokens only update their format
      // strings.
      char ch1 = 'N';
      for (int index = 0; index < strings1.Length; ++index)
      {
        if (strings1[index].Length < 1)
          continue;
        // For "dd/MM/yyyy", "dd" sets ch1 to 'd', "MM" then picks DayMonthYear, and "yyyy" only
        // sets the year format.
        switch (strings1[index][0])
        {
          case 'd':
          case 'D':
            _dayFormat = strings1[index];
            if (ch1 == 'N')
            {
              ch1 = 'd';
            }
            else if (ch1 == 'M')
            {
              _dateOrderType = ArrangementKind.MonthDayYear;
              ch1 = 'Y';
            }
            else if (ch1 == 'y')
            {
              _dateOrderType = ArrangementKind.YearDayMonth;
              ch1 = 'Y';
            }
            break;
          case 'm':
          case 'M':
            _monthFormat = strings1[index];
            if (ch1 == 'N')
            {
              ch1 = 'M';
            }
            else if (ch1 == 'd')
            {
              _dateOrderType = ArrangementKind.DayMonthYear;
              ch1 = 'Y';
            }
            else if (ch1 == 'y')
            {
              _dateOrderType = ArrangementKind.YearMonthDay;
              ch1 = 'Y';
            }
            break;
          case 'y':
          case 'Y':
            _yearFormat = strings1[index];
            if (ch1 == 'N')
            {
              ch1 = 'y';
            }
            else if (ch1 == 'M')
            {
              _dateOrderType = ArrangementKind.MonthYearDay;
              ch1 = 'Y';
            }
            else if (ch1 == 'd')
            {
              _dateOrderType = ArrangementKind.DayYearMonth;
              ch1 = 'Y';
            }
            break;
        }
      }
      // Time tokens set only their format strings, and a later token of the same kind replaces an
      // earlier one.
      string[] strings2 = GetStrings(info.DateTimeFormat.ShortTimePattern, info.DateTimeFormat.TimeSeparator);
      _hourFormat = "";
      _minuteFormat = "";
      _secondFormat = "";
      for (int index = 0; index < strings2.Length; ++index)
      {
        if (strings2[index].Length < 1)
          continue;
        switch (strings2[index][0])
        {
          case 'h':
          case 'H':
            _hourFormat = strings2[index];
            break;
          case 'm':
          case 'M':
            _minuteFormat = strings2[index];
            break;
          case 's':
          case 'S':
            _secondFormat = strings2[index];
            break;
        }
      }
    }

    private char GetSeparator(string separator, char defaultSeparator)
    {
      if (separator == null || separator.Length <= 0)
        return defaultSeparator;
      return separator[0];
    }

    /// <summary>
    /// Returns an empty array when the pattern or separator is null or empty, so the constructor's
    /// loops leave the formats as empty strings.
    /// </summary>
    private string[] GetStrings(string src, string separator)
    {
      if (src == null || src.Length < 1 || (separator == null || separator.Length < 1))
        return new string[0];
      return src.Split(separator.ToCharArray());
    }

    internal CultureInfo Culture()
    {
      return _cultureInfo;
    }

    public char DecimalSeparator()
    {
      return _decSeparator;
    }

    public char GroupSeparator()
    {
      return _groupSeparator;
    }

    public ArrangementKind DateOrder()
    {
      return _dateOrderType;
    }

    public char DateSeparator()
    {
      return _dateSeparator;
    }

    public char TimeSeparator()
    {
      return _timeSeparator;
    }

    public string YearFormat()
    {
      return _yearFormat;
    }

    public string MonthFormat()
    {
      return _monthFormat;
    }

    public string DayFormat()
    {
      return _dayFormat;
    }

    public string HourFormat()
    {
      return _hourFormat;
    }

    public string MinuteFormat()
    {
      return _minuteFormat;
    }

    public string SecondFormat()
    {
      return _secondFormat;
    }

    public bool IsCommaGroup()
    {
      return _isCommaGroup;
    }
  }
