/*
 * Decides whether a date or a numeric cell value falls in a chosen period kind: a named month or
 * quarter, a week, month, quarter or year counted from today, or above or below a column average.
 * SetPeriod picks the kind, and SetRange then fills the start and end bounds for the kinds that
 * need them. IsInPeriod and IsActivityInPeriod turn their input into a serial number and pass it
 * to MatchesPeriod, which tests it against those bounds or against DateTime.Now. SetRange must run
 * before the average and week kinds are matched.
 */
using System;

internal class PeriodRange
{
    private PeriodKind period;
    /// <summary>
    /// Holds a boxed double, either the column average or the first serial day of the week.
    /// MatchesPeriod unboxes it, so it must hold a double before those kinds are tested.
    /// </summary>
    private object start;
    private object end;

    internal PeriodRange()
    {
    }

    /// <summary>
    /// Copies the kind and both bounds, so a copy taken after SetRange can be matched without
    /// computing them again.
    /// </summary>
    internal void CopyFrom(PeriodRange other)
    {
        this.period = other.period;
        this.end = other.end;
        this.start = other.start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PeriodKind Period()
    {
        return this.period;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPeriod(PeriodKind value)
    {
        this.period = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Start()
    {
        return this.start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStart(object value)
    {
        this.start = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object End()
    {
        return this.end;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnd(object value)
    {
        this.end = value;
    }

    internal void SetRange(Worksheet2 sheet, int column, int firstRow, int lastRow)
    {
        switch (this.period)
        {
            case PeriodKind.AboveAverage:
            case PeriodKind.BelowAverage:
            {
                // Only Formula and Number cells count toward the mean, and empty positions are
                // skipped. With none counted, 0.0 / 0 gives NaN, and every comparison against NaN
                // in MatchesPeriod is false.
                int count = 0;
                double sum = 0.0;
                for (int row = firstRow; row <= lastRow; row++)
                {
                    EvaluationContext2 cell = sheet.xkk(row, column);
                    if (cell != null && (cell.lly() == CellKind6.Formula || cell.lly() == CellKind6.Number))
                    {
                        sum += cell.lmk();
                        count++;
                    }
                }
                // Example: values 2, 4 and 9 in the rows give 15 / 3 = 5, so AboveAverage then
                // matches only values greater than 5.
                this.start = sum / count;
                return;
            }
            case PeriodKind.LastMonth:
            // These kinds compare against DateTime.Now inside MatchesPeriod and need no stored
            // bounds.
            case PeriodKind.LastQuarter:
                return;

            case PeriodKind.LastWeek:
            {
                DateTime date = DateTime.Now.AddDays(-7.0);
                // The serial is truncated to a whole day. Subtracting DayOfWeek, which is 0 on
                // Sunday, moves back to that week's Sunday, and adding 6 more reaches Saturday.
                // Example: a Wednesday (3) at serial 45000 gives start 44997 and end 45003.
                double serial = (int) DateConverter.anfe(date, sheet.xlv().fev().ahgo().abzi());
                this.start = serial - (int) date.DayOfWeek;
                this.end = serial + 6.0 - (int) date.DayOfWeek;
                return;
            }
            case PeriodKind.NextWeek:
            {
                DateTime date3 = DateTime.Now.AddDays(7.0);
                double serial = (int) DateConverter.anfe(date3, sheet.xlv().fev().ahgo().abzi());
                this.start = serial - (int) date3.DayOfWeek;
                this.end = serial + 6.0 - (int) date3.DayOfWeek;
                return;
            }
            case PeriodKind.ThisWeek:
            {
                DateTime now = DateTime.Now;
                double serial = (int) DateConverter.anfe(now, sheet.xlv().fev().ahgo().abzi());
                this.start = serial - (int) now.DayOfWeek;
                this.end = serial + 6.0 - (int) now.DayOfWeek;
                return;
            }
        }
    }

    internal bool IsInPeriod(object value, bool date1904)
    {
        if (this.period == PeriodKind.Null)
        {
            return true;
        }

        double serial;
        // A null value is tested as serial 0 rather than rejected, while any value other than a
        // DateTime fails at once.
        if (value == null)
        {
            serial = 0.0;
        }
        else if (value is DateTime)
        {
            serial = DateConverter.anfe((DateTime) value, date1904);
        }
        else
        {
            return false;
        }

        return this.MatchesPeriod(serial, date1904);
    }

    internal bool IsActivityInPeriod(EvaluationContext2 cell, bool date1904)
    {
        if (this.period == PeriodKind.Null)
        {
            return true;
        }

        double serial;
        if (cell == null)
        {
            serial = 0.0;
        }
        else if (cell.lly() == CellKind6.Number || cell.lly() == CellKind6.Formula)
        {
            serial = cell.lmk();
        }
        else
        {
            return false;
        }

        return this.MatchesPeriod(serial, date1904);
    }

    private bool MatchesPeriod(double serial, bool date1904)
    {
        switch (this.period)
        {
            // The average kinds compare the raw serial without converting it to a date, so a value
            // equal to the average matches neither kind.
            case PeriodKind.AboveAverage:
                return serial > (double) this.Start();
            case PeriodKind.BelowAverage:
                return serial < (double) this.Start();
        }

        // Every remaining kind reads the clock on each call, so the same input can give a
        // different result as the current date moves.
        DateTime time = DateConverter.anfe(serial, date1904);
        DateTime time2 = DateTime.Now;

        switch (this.period)
        {
            case PeriodKind.LastMonth:
                if (time.Year == time2.Year)
                {
                    // Within one year the month must be exactly one less than the current month.
                    // Across a year boundary only December against a current January matches.
                    return time.Month + 1 == time2.Month;
                }
                return time.Year + 1 == time2.Year && time.Month == 12 && time2.Month == 1;

            case PeriodKind.LastQuarter:
                if (time.Year == time2.Year)
                {
                    return Quarter(time) + 1.0 == Quarter(time2);
                }
                return time.Year + 1 == time2.Year && Quarter(time) == 4.0 && Quarter(time2) == 1.0;

            case PeriodKind.LastWeek:
            case PeriodKind.NextWeek:
            case PeriodKind.ThisWeek:
            {
                // Converting back and truncating reduces the value to a whole day, matching the
                // truncated bounds from SetRange, so any time on Saturday still falls inside.
                double day = (int) DateConverter.anfe(time, date1904);
                return day >= (double) this.start && day <= (double) this.end;
            }
            case PeriodKind.LastYear:
                return time.Year + 1 == time2.Year;

            case PeriodKind.M1:
                return time.Month == 1;
            case PeriodKind.M10:
                return time.Month == 10;
            case PeriodKind.M11:
                return time.Month == 11;
            case PeriodKind.M12:
                return time.Month == 12;
            case PeriodKind.M2:
                return time.Month == 2;
            case PeriodKind.M3:
                return time.Month == 3;
            case PeriodKind.M4:
                return time.Month == 4;
            case PeriodKind.M5:
                return time.Month == 5;
            case PeriodKind.M6:
                return time.Month == 6;
            case PeriodKind.M7:
                return time.Month == 7;
            case PeriodKind.M8:
                return time.Month == 8;
            case PeriodKind.M9:
                return time.Month == 9;

            case PeriodKind.NextMonth:
                if (time.Year == time2.Year)
                {
                    return time.Month - 1 == time2.Month;
                }
                // Mirrors LastMonth: one month ahead in the same year, or January against a
                // current December.
                return time.Year - 1 == time2.Year && time.Month == 1 && time2.Month == 12;

            case PeriodKind.NextQuarter:
                if (time.Year == time2.Year)
                {
                    return Quarter(time) - 1.0 == Quarter(time2);
                }
                return time.Year - 1 == time2.Year && Quarter(time) == 1.0 && Quarter(time2) == 4.0;

            case PeriodKind.NextYear:
                return time.Year - 1 == time2.Year;

            case PeriodKind.Null:
                return true;

            case PeriodKind.Q1:
                return time.Month >= 1 && time.Month <= 3;
            case PeriodKind.Q2:
                return time.Month >= 4 && time.Month <= 6;
            case PeriodKind.Q3:
                return time.Month >= 7 && time.Month <= 9;
            case PeriodKind.Q4:
                return time.Month >= 10 && time.Month <= 12;

            case PeriodKind.ThisMonth:
                return time.Year == time2.Year && time.Month == time2.Month;

            case PeriodKind.ThisQuarter:
                return time.Year == time2.Year && Quarter(time) == Quarter(time2);

            case PeriodKind.ThisYear:
                return time.Year == time2.Year;

            case PeriodKind.Today:
                return time.Year == time2.Year && time.Month == time2.Month && time.Day == time2.Day;

            case PeriodKind.Tomorrow:
            {
                // Matches when stepping the value back one day lands on today's date. Yesterday
                // below steps forward instead.
                DateTime previous = time.AddDays(-1.0);
                return previous.Year == time2.Year && previous.Month == time2.Month && previous.Day == time2.Day;
            }
            case PeriodKind.YearToDate:
                if (time.Year != time2.Year)
                {
                    return false;
                }
                if (time.Month < time2.Month)
                {
                    return true;
                }
                // Takes every day of the current year up to and including today, and later dates
                // in the same year do not match.
                return time.Month == time2.Month && time.Day <= time2.Day;

            case PeriodKind.Yesterday:
            {
                DateTime next = time.AddDays(1.0);
                return next.Year == time2.Year && next.Month == time2.Month && next.Day == time2.Day;
            }
        }

        // Any kind not listed in the switch falls through and matches every value.
        return true;
    }

    private static double Quarter(DateTime date)
    {
        // Dividing by 3f keeps the fraction, so Math.Ceiling rounds up: month 3 gives 1.0, month 4
        // gives 1.333 and so quarter 2, and month 12 gives 4.
        return Math.Ceiling((double) (date.Month / 3f));
    }
}
