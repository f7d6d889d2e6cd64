/*
 * Computes month-end dates and day counts for spreadsheet-style date functions, working on serial
 * day numbers that FormatDetector.ToDateTimeValue turns into DateTime values under either the 1900
 * or the 1904 date system. EndOfMonth finds the last day of a month shifted by a month count.
 * YearFraction30360 counts the days between two serials under US or European 30/360 rules.
 * YearFractionActualActual returns the average number of days per calendar year over the years the
 * two dates span.
 */
using System;

internal class DateArithmetic
{
    public DateArithmetic()
    {
    }

    // Methods
    public static DateTime EndOfMonth(DateTime dt, int months)
    {
        DateTime firstOfNextMonth;
        // December needs its own branch because Month + 1 would be 13, which the DateTime
        // constructor rejects.
        if (dt.Month != 12)
        {
            firstOfNextMonth = new DateTime(dt.Year, dt.Month + 1, 1);
        }
        else
        {
            firstOfNextMonth = new DateTime(dt.Year + 1, 1, 1);
        }
        DateTime shifted = firstOfNextMonth.AddMonths(months);
        return shifted.AddDays(-1.0);
    }

    internal static double YearFraction30360(double startSerial, double endSerial, bool european, bool date1904)
    {
        double days = 0.0;
        // Serial 60 is moved on one serial, and that day is credited to the count before
        // conversion.
        if (startSerial == 60.0)
        {
            startSerial += 1.0;
            days += 1.0;
        }

        DateTime start = FormatDetector.ToDateTimeValue(startSerial, date1904);
        DateTime end = FormatDetector.ToDateTimeValue(endSerial, date1904);

        // This is taken before the year shift, because AddYears turns 29 February into the 28th in
        // a non-leap year.
        bool endIsLeapDay = end.Day == 29 && end.Month == 2 && DateTime.IsLeapYear(end.Year);

        int years = end.Year - start.Year;
        // Moving end into start's year lets each whole year add 360 days; if end then falls before
        // start, it moves ahead one year and one fewer whole year is counted.
        end = end.AddYears(start.Year - end.Year);
        if (end < start)
        {
            end = end.AddYears(1);
            days += 360 * (years - 1);
            if (endIsLeapDay)
            {
                days += 1.0;
            }
        }
        else
        {
            days += 360 * years;
            if (endIsLeapDay && !DateTime.IsLeapYear(end.Year))
            {
                days += 1.0;
            }
        }

        // Same year: 30 days per month plus the day difference; e.g. 31 Jan to 31 Mar gives 60,
        // plus 1 for a start on the 31st, minus 1 for the US end-on-31 rule, so 60.
        if (end.Year <= start.Year)
        {
            days += ((end.Month - start.Month) * 30) + end.Day - start.Day;
            switch (start.Day)
            {
                case 28:
                    if (!european && start.Month == 2 && start.Year != 1900 && !DateTime.IsLeapYear(start.Year))
                    {
                        days -= 2.0;
                    }
                    break;
                case 29:
                    if (!european && start.Month == 2 && DateTime.IsLeapYear(start.Year))
                    {
                        days -= 1.0;
                    }
                    break;
                case 31:
                    days += 1.0;
                    break;
            }

            if (end.Day == 31)
            {
                if (european)
                {
                    days -= 1.0;
                }
                else if (start.Day == 30 || start.Day == 31)
                {
                    days -= 1.0;
                }
            }
            return days;
        }

        // End is in the next year: 30-day months up to end, plus what remains of start's year;
        // e.g. 15 Nov to 10 Feb gives 40 + 45 = 85.
        days += (end.Month - 1) * 30;
        days += end.Day;
        if (end.Day == 31)
        {
            if (european)
            {
                days -= 1.0;
            }
            else if (start.Day == 30 || start.Day == 31)
            {
                days -= 1.0;
            }
        }

        days += ((13 - start.Month) * 30) - start.Day;
        // US rule: the last day of February counts as day 30.
        if (!european && start.Month == 2)
        {
            if (start.Day == 28 && start.Year != 1900 && !DateTime.IsLeapYear(start.Year))
            {
                days -= 2.0;
            }
            else if (start.Day == 29 && DateTime.IsLeapYear(start.Year))
            {
                days -= 1.0;
            }
        }
        // A start on the 31st was counted from day 31, so one day is added back.
        if (start.Day == 31)
        {
            days += 1.0;
        }
        return days;
    }

    internal static double YearFractionActualActual(double startSerial, double endSerial, bool date1904)
    {
        DateTime start = FormatDetector.ToDateTimeValue(startSerial, date1904);
        DateTime end = FormatDetector.ToDateTimeValue(endSerial, date1904);
        int startYear = start.Year;
        int endYear = end.Year;

        // Both end years count, so 2020 to 2021 gives 731 / 2 = 365.5.
        int yearCount = (endYear - startYear) + 1;
        DateTime firstDay = new DateTime(startYear, 1, 1);
        DateTime afterLastDay = new DateTime(endYear + 1, 1, 1);
        TimeSpan span = afterLastDay - firstDay;
        int totalDays = (int)span.TotalDays;
        return ((double)totalDays) / ((double)yearCount);
    }
}
