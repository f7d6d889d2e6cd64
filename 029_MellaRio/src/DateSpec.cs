/*
 * Holds a date/time pattern whose kind sets its precision, from Year down to Second, and tests
 * cell values against it. Matches and MatchesValue compare only the fields down to that precision.
 * ToDateTime builds the earliest moment the pattern covers. Year is stored as a ushort and the
 * other parts as bytes, and both the constructor and the setters cast without checks, so
 * out-of-range input wraps: year 70000 becomes 4464 and month 300 becomes 44.
 */
using System;
using System.Runtime.CompilerServices;

internal class DateSpec
{
    private TableStyleKind kind;
    private ushort year;
    private byte month;
    private byte day;
    private byte hour;
    private byte minute;
    private byte second;

    /// <summary>
    /// Copies all seven fields by value, so later changes to either instance do not affect the
    /// other.
    /// </summary>
    internal void CopyFrom(DateSpec source)
    {
        this.kind = source.kind;
        this.year = source.year;
        this.month = source.month;
        this.day = source.day;
        this.hour = source.hour;
        this.minute = source.minute;
        this.second = source.second;
    }

    /// <summary>
    /// Every field stays at its zero default until set through the setters or CopyFrom.
    /// </summary>
    internal DateSpec()
    {
    }

    /// <summary>
    /// Only Number and DateTime cells are tested. Other kinds return false before DateValue is
    /// read.
    /// </summary>
    internal bool Matches(Cell cell)
    {
        ValueKind8 valueKind = cell.ValueKind();
        if (valueKind != ValueKind8.Number && valueKind != ValueKind8.DateTime)
        {
            return false;
        }
        return this.MatchesValue(cell.DateValue());
    }

    internal bool MatchesValue(object value)
    {
        // The unboxing cast throws InvalidCastException if the value is not a boxed DateTime.
        DateTime dateTime = (DateTime)value;
        // Each kind checks year, month and day down to its own unit and ignores finer fields. With
        // Month, year 2020 and month 3, the value 2020-03-17 14:05 matches. The order of the
        // checks within a case changes only which test fails first, not the result.
        switch (this.kind)
        {
            case TableStyleKind.Day:
                if (dateTime.Day != this.day)
                {
                    return false;
                }
                if (dateTime.Month != this.month)
                {
                    return false;
                }
                return dateTime.Year == this.year;
            case TableStyleKind.Hour:
                if (dateTime.Year != this.year)
                {
                    return false;
                }
                if (dateTime.Month != this.month)
                {
                    return false;
                }
                if (dateTime.Day != this.day)
                {
                    return false;
                }
                return dateTime.Hour == this.hour;
            case TableStyleKind.Minute:
                if (dateTime.Day != this.day)
                {
                    return false;
                }
                if (dateTime.Month != this.month)
                {
                    return false;
                }
                if (dateTime.Year != this.year)
                {
                    return false;
                }
                if (dateTime.Hour != this.hour)
                {
                    return false;
                }
                return dateTime.Minute == this.minute;
            case TableStyleKind.Month:
                if (dateTime.Year != this.year)
                {
                    return false;
                }
                return dateTime.Month == this.month;
            case TableStyleKind.Second:
                if (dateTime.Day != this.day)
                {
                    return false;
                }
                if (dateTime.Month != this.month)
                {
                    return false;
                }
                if (dateTime.Year != this.year)
                {
                    return false;
                }
                if (dateTime.Hour != this.hour)
                {
                    return false;
                }
                if (dateTime.Minute != this.minute)
                {
                    return false;
                }
                return dateTime.Second == this.second;
            case TableStyleKind.Year:
                return dateTime.Year == this.year;
            // Any kind not listed here never matches.
            default:
                return false;
        }
    }

    [SpecialName]
    public DateTime ToDateTime()
    {
        DateTime result;
        // Month starts at day 1 and Year starts at January 1. The DateTime constructors throw
        // ArgumentOutOfRangeException for impossible combinations, such as day 31 with month 2, or
        // the zero month left by the parameterless constructor.
        switch (this.kind)
        {
            case TableStyleKind.Day:
                return new DateTime((int)this.year, (int)this.month, (int)this.day);
            case TableStyleKind.Hour:
                return new DateTime((int)this.year, (int)this.month, (int)this.day, (int)this.hour, 0, 0);
            case TableStyleKind.Minute:
                return new DateTime((int)this.year, (int)this.month, (int)this.day, (int)this.hour, (int)this.minute, 0);
            case TableStyleKind.Month:
                return new DateTime((int)this.year, (int)this.month, 1);
            case TableStyleKind.Second:
                return new DateTime((int)this.year, (int)this.month, (int)this.day, (int)this.hour, (int)this.minute, (int)this.second);
            case TableStyleKind.Year:
                return new DateTime(this.year, 1, 1);
            default:
                // Kinds without a case return the current local time, so two calls can give
                // different results.
                result = DateTime.Now;
                break;
        }
        return result;
    }

    /// <summary>
    /// Every part is narrowed by an unchecked cast, which wraps out-of-range values instead of
    /// rejecting them.
    /// </summary>
    public DateSpec(TableStyleKind kind, int year, int month, int day, int hour, int minute, int second)
    {
        this.kind = kind;
        this.year = (ushort)year;
        this.month = (byte)month;
        this.day = (byte)day;
        this.hour = (byte)hour;
        this.minute = (byte)minute;
        this.second = (byte)second;
    }

    [SpecialName]
    public TableStyleKind Kind()
    {
        return this.kind;
    }

    [SpecialName]
    public void Kind(TableStyleKind value)
    {
        this.kind = value;
    }

    [SpecialName]
    public int Year()
    {
        return this.year;
    }

    [SpecialName]
    public void Year(int value)
    {
        this.year = (ushort)value;
    }

    [SpecialName]
    public int Month()
    {
        return this.month;
    }

    [SpecialName]
    public void Month(int value)
    {
        this.month = (byte)value;
    }

    [SpecialName]
    public int Day()
    {
        return this.day;
    }

    [SpecialName]
    public void Day(int value)
    {
        this.day = (byte)value;
    }

    [SpecialName]
    public int Hour()
    {
        return this.hour;
    }

    [SpecialName]
    public void Hour(int value)
    {
        this.hour = (byte)value;
    }

    [SpecialName]
    public int Minute()
    {
        return this.minute;
    }

    [SpecialName]
    public void Minute(int value)
    {
        this.minute = (byte)value;
    }

    [SpecialName]
    public int Second()
    {
        return this.second;
    }

    [SpecialName]
    public void Second(int value)
    {
        this.second = (byte)value;
    }
}
