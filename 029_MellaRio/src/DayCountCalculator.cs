/*
 * Turns pairs of dates into day counts under five basis codes (0 to 4), and uses those counts to
 * build coupon schedules, bond and bill prices and yields, depreciation amounts and
 * time-value-of-money results. Coupon dates are found by stepping back from maturity in steps of
 * 12/frequency months until settlement is reached. The counts, period lengths and date fractions
 * that come out of this feed closed-form pricing formulas. Entry points check their arguments and
 * return an ErrorValue3 value for rejected input, so callers must test the type of the object they
 * get back. Every member is static and there are no fields, so calls share no state.
 */
using System;

internal class DayCountCalculator
{
    /// <summary>
    /// Rounds halves away from zero by shifting half a unit toward the sign before taking floor or
    /// ceiling. For example, 2.5 gives 3, -2.5 gives -3 and 2.4 gives 2. Zero takes the second
    /// branch and comes back as zero.
    /// </summary>
    private static double RoundAwayFromZero(double value)
    {
        if (value > 0d)
        {
            return Math.Floor(value + 0.5);
        }
        return Math.Ceiling(value - 0.5);
    }

    /// <summary>
    /// Returns TimeSpan.Days, which keeps whole days only and is negative when end precedes start.
    /// Any time-of-day part drops a partial day.
    /// </summary>
    private static double ActualDays(DateTime startDate, DateTime endDate)
    {
        return endDate.Subtract(startDate).Days;
    }

    /// <summary>
    /// Plain 30/360 count with no month-end rules. For 15 Jan 2024 to 10 Mar 2024 the result is
    /// 0*360 + 2*30 + (10-15) = 55.
    /// </summary>
    private static double Days360Raw(DateTime startDate, DateTime endDate)
    {
        double years = endDate.Year - startDate.Year;
        double months = endDate.Month - startDate.Month;
        double days = endDate.Day - startDate.Day;
        return years * 360d + months * 30d + days;
    }

    /// <summary>
    /// Treats every year as 365 days. The result is whole years times 365, plus the signed actual
    /// days from the start's month and day (placed in the end's year) to the end. For 10 Mar 2020
    /// to 5 Jan 2023, the start moves to 10 Mar 2023, which is 64 days after the end, so the result
    /// is 3*365 - 64 = 1031.
    /// </summary>
    private static double Days365NoLeap(DateTime startDate, DateTime endDate)
    {
        DateTime start = startDate;
        DateTime end = endDate;
        // A 29 February is pulled back to the 28th on either side. This keeps the date built below
        // valid in a non-leap end year and stops the leap day from adding a day.
        if (startDate.Day > 28 && startDate.Month == 2)
        {
            start = new DateTime(start.Year, start.Month, 28);
        }
        if (endDate.Day > 28 && endDate.Month == 2)
        {
            end = new DateTime(end.Year, end.Month, 28);
        }
        DateTime shifted = new DateTime(end.Year, start.Month, start.Day);
        return (end.Year - start.Year) * 365 + ActualDays(shifted, end);
    }

    /// <summary>
    /// 30/360 count with month-end rules. Under method 0 the end day is adjusted only when the
    /// start also sits at a month end; method 1 adjusts it unconditionally. For 31 Jan to 31 Mar
    /// under method 0, both days become 30 and the result is 2*30 = 60.
    /// </summary>
    private static double Days360(DateTime startDate, DateTime endDate, byte method)
    {
        int endDay = endDate.Day;
        int startDay = startDate.Day;
        if (IsLastDayOfFebruary(endDate) && (IsLastDayOfFebruary(startDate) || method == 1))
        {
            endDay = 30;
        }
        // This test reads the unadjusted startDate.Day. So under method 0, 28 Feb 2023 to 31 Mar
        // 2023 keeps end day 31 and gives 30 + (31 - 30) = 31.
        if (endDay == 31 && (startDate.Day >= 30 || method == 1))
        {
            endDay = 30;
        }
        if (startDate.Day == 31)
        {
            startDay = 30;
        }
        if (IsLastDayOfFebruary(startDate))
        {
            startDay = 30;
        }
        return (endDate.Year - startDate.Year) * 360d + (endDate.Month - startDate.Month) * 30d + (endDay - startDay);
    }

    /// <summary>
    /// European 30/360: a day 31 on either side becomes 30, with no February rule. For 28 Feb to 31
    /// Mar the result is 30 + (30 - 28) = 32.
    /// </summary>
    private static double Days360European(DateTime startDate, DateTime endDate)
    {
        int endDay = endDate.Day;
        int startDay = startDate.Day;
        if (startDay == 31)
        {
            startDay = 30;
        }
        if (endDay == 31)
        {
            endDay = 30;
        }
        return Days360Raw(new DateTime(startDate.Year, startDate.Month, startDay), new DateTime(endDate.Year, endDate.Month, endDay));
    }

    private static bool IsLastDayOfFebruary(DateTime date)
    {
        return date.Month == 2 && IsLastDayOfMonth(date);
    }

    private static bool IsLastDayOfMonth(DateTime date)
    {
        int lastDay = DaysInMonth(date.Year, date.Month);
        return lastDay == date.Day;
    }

    /// <summary>
    /// Under basis 1, returns the calendar length of the date's year (365 or 366). Other bases get
    /// AnnualBasis for a zero-length range, which is a fixed 360 or 365.
    /// </summary>
    private static double YearBasisDays(DateTime date, int basis)
    {
        if (basis == 1)
        {
            return IsLeapYear(date.Year) ? 366d : 365d;
        }
        return AnnualBasis(date, date, basis);
    }

    private static bool IsLeapYear(double year)
    {
        return (year % 4d == 0d && year % 100d != 0d) || year % 400d == 0d;
    }

    /// <summary>
    /// Days per year by basis: 360 for bases 0, 2, 4 and any unknown code, 365 for basis 3, and a
    /// range-dependent value for basis 1.
    /// </summary>
    private static double AnnualBasis(DateTime startDate, DateTime endDate, int basis)
    {
        switch (basis)
        {
            case 0:
                return 360d;
            case 1:
                // A range of up to a year uses 366 if IncludesLeapDay reports a leap day,
                // otherwise 365.
                if (IsWithinOneYear(startDate, endDate))
                {
                    return IncludesLeapDay(startDate, endDate) ? 366d : 365d;
                }
                // Longer ranges average the lengths of every calendar year the range touches. For
                // 1 Jun 2019 to 1 Mar 2021 that is (365 + 366 + 365) / 3 ≈ 365.33.
                double years = endDate.Year - startDate.Year + 1;
                double days = ActualDays(new DateTime(startDate.Year, 1, 1), new DateTime(endDate.Year + 1, 1, 1));
                return days / years;
            case 2:
                return 360d;
            case 3:
                return 365d;
            case 4:
                return 360d;
        }
        return 360d;
    }

    /// <summary>
    /// Picks a day count by basis: 0 is 30/360 under method 0, 1 is actual days, 4 is European
    /// 30/360. For bases 2 and 3, method 1 means actual days; method 0 means 30/360 or the 365-day
    /// count respectively. An unknown basis yields 0.
    /// </summary>
    private static double DayCount(DateTime startDate, DateTime endDate, byte method, int basis)
    {
        double days = 0d;
        switch (basis)
        {
            case 0:
                days = Days360(startDate, endDate, (byte)0);
                break;
            case 1:
                days = ActualDays(startDate, endDate);
                break;
            case 2:
                days = method == 1 ? ActualDays(startDate, endDate) : Days360(startDate, endDate, (byte)0);
                break;
            case 3:
                days = method == 1 ? ActualDays(startDate, endDate) : Days365NoLeap(startDate, endDate);
                break;
            case 4:
                days = Days360European(startDate, endDate);
                break;
        }
        return days;
    }

    /// <summary>
    /// Exactly one year counts as within. For example, 15 Mar 2023 to 15 Mar 2024 is within, but to
    /// 16 Mar 2024 is not.
    /// </summary>
    private static bool IsWithinOneYear(DateTime startDate, DateTime endDate)
    {
        if (startDate.Year == endDate.Year)
        {
            return true;
        }
        if (endDate.Year != startDate.Year + 1)
        {
            return false;
        }
        if (startDate.Month > endDate.Month)
        {
            return true;
        }
        if (startDate.Month != endDate.Month)
        {
            return false;
        }
        return startDate.Day >= endDate.Day;
    }

    /// <summary>
    /// True for any range inside one leap year (even one that stops before 29 February) and for a
    /// range that ends on 29 February. Otherwise ContainsFebruary29 decides.
    /// </summary>
    private static bool IncludesLeapDay(DateTime startDate, DateTime endDate)
    {
        if (startDate.Year == endDate.Year && IsLeapYear(startDate.Year))
        {
            return true;
        }
        if (endDate.Month == 2 && endDate.Day == 29)
        {
            return true;
        }
        return ContainsFebruary29(startDate, endDate);
    }

    /// <summary>
    /// Only ranges within one year or across two consecutive years can return true. Within one leap
    /// year, the start must be in January or February and the end in March or later.
    /// </summary>
    private static bool ContainsFebruary29(DateTime startDate, DateTime endDate)
    {
        if (startDate.Year == endDate.Year)
        {
            return IsLeapYear(startDate.Year) && startDate.Month <= 2 && endDate.Month > 2;
        }
        if (endDate.Year != startDate.Year + 1)
        {
            return false;
        }
        // For example, 10 Dec 2023 to 5 Mar 2024 counts, while 10 Dec 2023 to 15 Feb 2024 does
        // not.
        if (IsLeapYear(startDate.Year))
        {
            return startDate.Month <= 2;
        }
        return IsLeapYear(endDate.Year) && endDate.Month > 2;
    }

    /// <summary>
    /// Steps back from maturity by months (a negative value) and returns the first date at or
    /// before settlement. With maturity 15 Jun 2025, settlement 1 Mar 2024 and a step of -6, the
    /// walk visits 15 Dec 2024, 15 Jun 2024 and 15 Dec 2023, and returns 15 Dec 2023.
    /// </summary>
    private static DateTime FindPreviousCouponDate(DateTime settlement, DateTime maturity, int months, int basis, double initialValue, bool endOfMonth)
    {
        // With a negative step this is true only when maturity precedes settlement; settlement
        // then comes back unchanged.
        bool passed = months > 0 ? settlement < maturity : maturity < settlement;
        if (passed)
        {
            return settlement;
        }
        DateTime date = maturity;
        while (date > settlement)
        {
            date = AddMonths(date, months, basis, endOfMonth);
            if (date >= maturity)
            {
                return settlement;
            }
        }
        return date;
    }

    /// <summary>
    /// Same walk as FindPreviousCouponDate, but returns the date just before the last step, i.e.
    /// the first coupon date after settlement (15 Jun 2024 in that example). A settlement that
    /// falls exactly on a coupon date yields the following coupon date.
    /// </summary>
    private static DateTime FindNextCouponDate(DateTime settlement, DateTime maturity, int months, int basis, double initialValue, bool endOfMonth)
    {
        bool passed = months > 0 ? settlement < maturity : maturity < settlement;
        if (passed)
        {
            return settlement;
        }
        DateTime date = maturity;
        DateTime next = maturity;
        while (date > settlement)
        {
            next = date;
            date = AddMonths(date, months, basis, endOfMonth);
            if (date >= maturity)
            {
                return next;
            }
        }
        return next;
    }

    private static DateTime PreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = false;
        int lastDay = DaysInMonth(settlement.Year, settlement.Month);
        if (lastDay == settlement.Day)
        {
            endOfMonth = true;
        }
        // Frequency 1, 2 and 4 give steps of -12, -6 and -3 months.
        int months = -12 / frequency;
        return FindPreviousCouponDate(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// Actual days between the coupon dates around settlement. For 15 Dec 2023 to 15 Jun 2024 that
    /// is 183.
    /// </summary>
    private static double CouponPeriodActualDays(DateTime settlement, DateTime maturity, int frequency)
    {
        DateTime previous = PreviousCouponDate(settlement, maturity, frequency, 1);
        DateTime next = NextCouponDate(settlement, maturity, frequency, 1);
        return ActualDays(previous, next);
    }

    private static DateTime NextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        bool endOfMonth = false;
        int lastDay = DaysInMonth(settlement.Year, settlement.Month);
        if (lastDay == settlement.Day)
        {
            endOfMonth = true;
        }
        int months = -12 / frequency;
        return FindNextCouponDate(settlement, maturity, months, basis, 0d, endOfMonth);
    }

    /// <summary>
    /// Month length is taken as the day before the first of the next month, so leap Februaries are
    /// handled. December is answered directly because month 13 cannot be built.
    /// </summary>
    private static int DaysInMonth(int year, int month)
    {
        if (month != 12)
        {
            DateTime firstOfNext = new DateTime(year, month + 1, 1);
            return firstOfNext.AddDays(-1d).Day;
        }
        return 31;
    }

    /// <summary>
    /// DateTime.AddMonths keeps the day if the target month has it, otherwise it uses that month's
    /// last day. For example, 31 Aug minus 6 months lands on 28 or 29 Feb.
    /// </summary>
    private static DateTime AddMonths(DateTime date, int months, int basis, bool endOfMonth)
    {
        DateTime result = date.AddMonths(months);
        return result;
    }

    /// <summary>
    /// Accrued interest from issue to settlement: par * rate / frequency times the number of coupon
    /// periods accrued. If issue lies before the period that holds settlement, the earlier stretch
    /// adds a second fraction. For example, par 1000, rate 0.1, frequency 2 and a fraction of 0.5
    /// give 25.
    /// </summary>
    internal static object PriceWithScheduleDates(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
    {
        if (rate <= 0d || par <= 0d)
        {
            return ErrorValue3.Num;
        }
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        if (issue >= settlement)
        {
            return ErrorValue3.Num;
        }
        int months = 12 / frequency;
        int step = -months;
        DateTime periodStart;
        // After the first interest date, the walk starts at settlement and steps back by whole
        // periods to a date at or before firstInterest. Before that date, the period start is one
        // period before firstInterest.
        if (settlement > firstInterest)
        {
            periodStart = PreviousCouponDate(firstInterest, settlement, frequency, basis);
        }
        else
        {
            periodStart = AddMonths(firstInterest, step, basis, false);
        }
        DateTime accrualStart = issue > periodStart ? issue : periodStart;
        double days = DayCount(accrualStart, settlement, (byte)1, basis);
        // An ErrorValue3 here, for example when the period start is not before firstInterest, is
        // passed straight back to the caller.
        object periodLength = CouponDays(periodStart, firstInterest, frequency, basis);
        if (periodLength is ErrorValue3)
        {
            return periodLength;
        }
        double length = (double)periodLength;
        double fraction = days / length;
        // Issue precedes periodStart here, and accrualStart equals periodStart, so the basis 0
        // comparison yields method 1 and one day is taken off the 30/360 count.
        if (periodStart > issue)
        {
            if (basis != 0)
            {
                days = DayCount(issue, accrualStart, (byte)1, basis);
            }
            else
            {
                byte method = issue > periodStart ? (byte)0 : (byte)1;
                days = Days360(issue, accrualStart, method) - 1d;
            }
            // The divisor for the earlier stretch is CouponDays for basis 0, 365/frequency for
            // basis 3, and CouponDays less 2 for the remaining bases.
            if (basis == 0)
            {
                length = (double)CouponDays(periodStart, firstInterest, frequency, basis);
            }
            else if (basis == 3)
            {
                length = 365d / frequency;
            }
            else
            {
                length = (double)CouponDays(periodStart, firstInterest, frequency, basis) - 2d;
            }
            fraction += days / length;
        }
        return par * rate / frequency * fraction;
    }

    /// <summary>
    /// Simple interest: par * rate * days / year length. For example, par 1000, rate 0.08 and 90
    /// days of a 360-day year give 20.
    /// </summary>
    internal static object FutureValueAtRate(DateTime issue, DateTime settlement, double rate, double par, int basis)
    {
        if (rate <= 0d || par <= 0d || issue >= settlement || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double days = DayCount(issue, settlement, (byte)1, basis);
        double yearDays = AnnualBasis(issue, settlement, basis);
        return par * rate * days / yearDays;
    }

    /// <summary>
    /// For bases 1 and 3, turns 28 or 29 February of a leap year into the 28th.
    /// </summary>
    private static DateTime ClampLeapFebruary(DateTime date, int basis)
    {
        if ((basis == 1 || basis == 3) && IsLeapYear(date.Year) && date.Month == 2 && date.Day >= 28)
        {
            return new DateTime(date.Year, date.Month, 28);
        }
        return date;
    }

    /// <summary>
    /// Callers pass a whole number from Math.Ceiling, so the gaps between the ranges are never hit.
    /// </summary>
    private static double DepreciationCoefficient(double life)
    {
        if (life >= 3d && life <= 4d)
        {
            return 1.5;
        }
        if (life >= 5d && life <= 6d)
        {
            return 2d;
        }
        if (life > 6d)
        {
            return 2.5;
        }
        return 1d;
    }

    /// <summary>
    /// Declining-balance depreciation for one period. Life is 1/rate rounded up, the rate is raised
    /// by DepreciationCoefficient, and the first period is prorated by the days from purchase to
    /// the first period end and then rounded. Later periods come from DepreciateDegressive. Basis 2
    /// and lives strictly between 0 and 3 or between 4 and 5 are rejected.
    /// </summary>
    internal static object ModifiedDurationFromPrice(double cost, DateTime datePurchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d || salvage < 0d || salvage >= cost || period < 0d || datePurchased >= firstPeriod || rate < 0d || basis == 2)
        {
            return ErrorValue3.Num;
        }
        double life = 1d / rate;
        if (life > 0d && life < 3d)
        {
            return ErrorValue3.Num;
        }
        if (life > 4d && life < 5d)
        {
            return ErrorValue3.Num;
        }
        double periods = Math.Ceiling(1d / rate);
        // A period beyond the rounded-up life yields 0, boxed as an int.
        if (cost == salvage || period > periods)
        {
            return 0;
        }
        double coefficient = DepreciationCoefficient(periods);
        double degressiveRate = rate * coefficient;
        double yearDays = YearBasisDays(datePurchased, basis);
        DateTime start = ClampLeapFebruary(datePurchased, basis);
        DateTime end = ClampLeapFebruary(firstPeriod, basis);
        double days = DayCount(start, end, (byte)1, basis);
        // Worked example: cost 2400 and rate 0.15 give periods 7, coefficient 2.5 and degressive
        // rate 0.375. With purchase on 19 Aug 2008, first period ending 31 Dec 2008 and basis 1,
        // the count is 134 of 366 days, so 134/366 * 0.375 * 2400 ≈ 329.5, which rounds to 330.
        double firstDepreciation = days / yearDays * degressiveRate * cost;
        // A zero day count falls back to a full period at the degressive rate. A non-zero prorated
        // amount adds one extra period to the count.
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * degressiveRate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        double limited = depreciation > depreciable ? depreciable : depreciation;
        double rounded = RoundAwayFromZero(limited);
        if (period == 0d)
        {
            return rounded;
        }
        return DepreciateDegressive(1d, 0d, degressiveRate, cost - rounded, totalPeriods, period, salvage);
    }

    private static bool AreClose(double first, double second)
    {
        double tolerance = 0.0001;
        return Math.Abs(first - second) < tolerance;
    }

    /// <summary>
    /// Each call advances the counter and then computes that period's amount from the remaining
    /// value. The amount for target period p is therefore produced when the counter reaches p + 1,
    /// and it is returned rounded. Recursion depth grows with the target.
    /// </summary>
    private static double DepreciateDegressive(double period, double depreciation, double rate, double remaining, double life, double targetPeriod, double salvage)
    {
        if (period > targetPeriod)
        {
            return RoundAwayFromZero(depreciation);
        }
        period++;
        double periodsLeft = life - period;
        // When two periods remain, half of the remaining value is taken and the rate becomes 1, so
        // the next step takes whatever is left.
        double amount = AreClose(periodsLeft, 2d) ? remaining * 0.5 : remaining * rate;
        rate = AreClose(periodsLeft, 2d) ? 1d : rate;
        // Once the remaining value falls below salvage, the amount is floored at zero.
        if (remaining < salvage)
        {
            depreciation = remaining - salvage < 0d ? 0d : remaining - salvage;
        }
        else
        {
            depreciation = amount;
        }
        remaining -= depreciation;
        return DepreciateDegressive(period, depreciation, rate, remaining, life, targetPeriod, salvage);
    }

    /// <summary>
    /// Straight-line version with the same checks as the declining version. The first period is
    /// prorated by days and is not rounded; later periods take rate * cost, capped at the value
    /// still above salvage. With the earlier inputs and salvage 300, the first amount is ≈ 131.8
    /// and each later period is 360.
    /// </summary>
    internal static object YieldFromPriceSchedule(double cost, DateTime datePurchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
    {
        if (cost < 0d || salvage < 0d || salvage >= cost || period < 0d || datePurchased >= firstPeriod || rate < 0d || basis == 2)
        {
            return ErrorValue3.Num;
        }
        double periods = Math.Ceiling(1d / rate);
        double yearDays = YearBasisDays(datePurchased, basis);
        DateTime start = ClampLeapFebruary(datePurchased, basis);
        DateTime end = ClampLeapFebruary(firstPeriod, basis);
        double days = DayCount(start, end, (byte)1, basis);
        double firstDepreciation = days / yearDays * rate * cost;
        double depreciation = firstDepreciation != 0d ? firstDepreciation : cost * rate;
        double totalPeriods = firstDepreciation != 0d ? periods + 1d : periods;
        double depreciable = cost - salvage;
        double firstAmount = depreciation > depreciable ? depreciable : depreciation;
        if (cost == salvage || period > totalPeriods)
        {
            return 0d;
        }
        if (period == 0d)
        {
            return firstAmount;
        }
        double amount = rate * cost;
        double remaining = cost - salvage - firstAmount;
        return DepreciateLinear(1d, amount, remaining, period);
    }

    /// <summary>
    /// With 360 per period and 1968.2 left, periods 1 to 5 take 360, period 6 takes 168.2, and
    /// every amount after that is 0.
    /// </summary>
    private static double DepreciateLinear(double period, double amount, double remaining, double targetPeriod)
    {
        if (period > targetPeriod)
        {
            return amount;
        }
        amount = amount > remaining ? remaining : amount;
        double left = remaining - amount;
        remaining = left < 0d ? 0d : left;
        return DepreciateLinear(period + 1d, amount, remaining, targetPeriod);
    }

    /// <summary>
    /// Cash-flow-weighted average time to payment, in years.
    /// </summary>
    internal static object Duration(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (coupon < 0d || yield < 0d || settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        return ComputeDuration(settlement, maturity, coupon, yield, frequency, basis, false);
    }

    /// <summary>
    /// Same as Duration, but the result is further divided by 1 + yield / frequency.
    /// </summary>
    internal static object ModifiedDuration(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (coupon < 0d || yield < 0d || settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        return ComputeDuration(settlement, maturity, coupon, yield, frequency, basis, true);
    }

    /// <summary>
    /// Counts days from the previous coupon date to settlement: 30/360 method 0 for basis 0, actual
    /// days for bases 1 to 3, European 30/360 for basis 4.
    /// </summary>
    internal static object CouponDaysBeforeSettlement(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double days = 0d;
        switch (basis)
        {
            case 0:
                days = Days360(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, (byte)0);
                break;
            case 1:
            case 2:
            case 3:
                days = ActualDays(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                break;
            case 4:
                days = Days360European(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                break;
        }
        return days;
    }

    /// <summary>
    /// Coupon period length: 360/frequency for bases 0, 2 and 4, 365/frequency for basis 3 (91.25
    /// quarterly), and actual days for basis 1.
    /// </summary>
    internal static object CouponDays(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double days = 0d;
        switch (basis)
        {
            case 0:
                days = 360d / frequency;
                break;
            case 1:
                days = CouponPeriodActualDays(settlement, maturity, frequency);
                break;
            case 2:
                days = 360d / frequency;
                break;
            case 3:
                days = 365d / frequency;
                break;
            case 4:
                days = 360d / frequency;
                break;
        }
        return days;
    }

    internal static object CouponDaysToNextCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double days = 0d;
        switch (basis)
        {
            // The period length uses method 1 rules while the elapsed part uses method 0 rules, so
            // the two parts can differ at month ends.
            case 0:
                DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
                DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
                double periodDays = Days360(previous, next, (byte)1);
                double elapsedDays = Days360(previous, settlement, (byte)0);
                days = periodDays - elapsedDays;
                break;
            case 1:
            case 2:
            case 3:
                days = ActualDays(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                break;
            case 4:
                days = Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                break;
        }
        return days;
    }

    private static double PositiveDayCount(DateTime startDate, DateTime endDate, int basis)
    {
        double days = DayCount(startDate, endDate, (byte)1, basis);
        if (days > 0d)
        {
            return days;
        }
        return 0d;
    }

    private static double PositiveDays360(DateTime startDate, DateTime endDate)
    {
        double days = Days360(startDate, endDate, (byte)1);
        if (days > 0d)
        {
            return days;
        }
        return 0d;
    }

    /// <summary>
    /// Both branches floor the count at zero, so reversed or empty windows count nothing.
    /// </summary>
    private static double PeriodDays(DateTime startDate, DateTime endDate, int basis)
    {
        if (basis == 0)
        {
            return PositiveDays360(startDate, endDate);
        }
        return PositiveDayCount(startDate, endDate, basis);
    }

    /// <summary>
    /// Steps forward from end until start is reached and returns the step count less one. For end
    /// 10 Feb 2024, start 15 Aug 2024 and 6-month steps, the dates are 10 Aug 2024 and 10 Feb 2025,
    /// which gives 1.
    /// </summary>
    private static double CountCouponPeriods(DateTime start, DateTime end, int months, int basis, bool adjust)
    {
        bool startIsMonthEnd = start.Day == DaysInMonth(start.Year, start.Month);
        bool endOfMonth;
        // The month-end flag follows start, unless start is past the 28th without being its
        // month's last day outside February; in that case it follows end.
        if (startIsMonthEnd || start.Month == 2 || start.Day <= 28 || start.Day >= DaysInMonth(start.Year, start.Month))
        {
            endOfMonth = startIsMonthEnd;
        }
        else
        {
            endOfMonth = end.Day == DaysInMonth(end.Year, end.Month);
        }
        bool passed = months > 0 ? start < end : end < start;
        double count = 0d;
        if (passed)
        {
            return count;
        }
        DateTime date = end;
        while (date < start)
        {
            date = AddMonths(date, months, basis, endOfMonth);
            count++;
        }
        return count - 1d;
    }

    /// <summary>
    /// Checks frequency, signs, and the order last interest &lt; settlement &lt; maturity before
    /// pricing.
    /// </summary>
    internal static object OddLastPrice(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (rate < 0d || yield < 0d || redemption < 0)
        {
            return ErrorValue3.Num;
        }
        if (maturity <= settlement || settlement <= lastInterest || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        return ComputeOddLastPeriod(settlement, maturity, lastInterest, rate, yield, redemption, frequency, basis, true);
    }

    internal static object OddLastYield(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (price < 0d || rate < 0d || redemption < 0)
        {
            return ErrorValue3.Num;
        }
        if (maturity <= settlement || settlement <= lastInterest || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        return ComputeOddLastPeriod(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
    }

    /// <summary>
    /// Splits the odd last period into quasi-coupon periods, starting from the last interest date
    /// and stepping forward. For each one it measures, in units of a normal period, the period
    /// length, the part accrued before settlement and the part from settlement to maturity. These
    /// sums drive either price or yield.
    /// </summary>
    private static object ComputeOddLastPeriod(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool computePrice)
    {
        double freq = frequency;
        int months = 12 / frequency;
        double quasiCoupons = (double)CouponCount(lastInterest, maturity, frequency, basis);
        DateTime periodStart = lastInterest;
        double lengthSum = 0d;
        double accruedSum = 0d;
        double remainingSum = 0d;
        double index = 1d;
        while (index <= quasiCoupons)
        {
            DateTime periodEnd = AddMonths(periodStart, months, basis, false);
            double normalDays = PeriodDays(periodStart, periodEnd, basis);
            double periodLength;
            // Only the final quasi-period is cut short at maturity.
            if (index < quasiCoupons)
            {
                periodLength = normalDays;
            }
            else
            {
                periodLength = PeriodDays(periodStart, maturity, basis);
            }
            double accruedDays;
            // A quasi-period ending before settlement accrues fully, one containing settlement
            // accrues up to it, and a later one accrues nothing.
            if (periodEnd < settlement)
            {
                accruedDays = periodLength;
            }
            else if (periodStart < settlement)
            {
                accruedDays = PeriodDays(periodStart, settlement, basis);
            }
            else
            {
                accruedDays = 0d;
            }
            DateTime from = settlement > periodStart ? settlement : periodStart;
            DateTime to = maturity < periodEnd ? maturity : periodEnd;
            double remainingDays = PeriodDays(from, to, basis);
            periodStart = periodEnd;
            lengthSum += periodLength / normalDays;
            accruedSum += accruedDays / normalDays;
            remainingSum += remainingDays / normalDays;
            index++;
        }
        double coupon = 100d * rate / freq;
        double total = lengthSum * coupon + redemption;
        double denominator;
        double adjustment;
        if (computePrice)
        {
            // Worked example: coupon 2.5, lengthSum 0.5, redemption 100, remainingSum 0.25, yield
            // 0.06 and accruedSum 0.25 give 101.25 / 1.0075 - 0.625 ≈ 99.871.
            denominator = remainingSum * value / freq + 1d;
            adjustment = accruedSum * coupon;
            return total / denominator - adjustment;
        }
        // The yield compares the total paid at maturity with price plus accrued interest, and
        // annualises the result by frequency / remainingSum.
        denominator = accruedSum * coupon + value;
        adjustment = freq / remainingSum;
        return (total - denominator) / denominator * adjustment;
    }

    /// <summary>
    /// For example, discount 0.05, redemption 100 and 180 days of 360 give 97.5.
    /// </summary>
    internal static object DiscountedPrice(DateTime settlement, DateTime maturity, double discount, double redemption, int basis)
    {
        if (discount <= 0d || redemption <= 0d || basis < 0 || basis > 4 || settlement >= maturity)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double price = redemption - discount * redemption * days / yearDays;
        return price;
    }

    /// <summary>
    /// Only accepts maturities no more than one year after settlement.
    /// </summary>
    internal static object TreasuryBillBondEquivalentYield(DateTime settlement, DateTime maturity, double discount)
    {
        if (discount <= 0d || settlement > maturity || settlement.AddYears(1) < maturity)
        {
            return ErrorValue3.Num;
        }
        double result = 0d;
        double days = ActualDays(settlement, maturity);
        // Beyond 182 days the yield is the positive root of a quadratic in price per unit of face,
        // over a 365- or 366-day year.
        if (days > 182d)
        {
            double price = (100d - discount * 100d * days / 360d) / 100d;
            double yearDays = 0d;
            if (days != 366d)
            {
                yearDays = 365d;
            }
            else
            {
                yearDays = 366d;
            }
            double term = Math.Pow(days / yearDays, 2d) - (2d * days / yearDays - 1d) * (1d - 1d / price);
            double root = Math.Sqrt(term);
            double divisor = 2d * days / yearDays - 1d;
            result = 2d * (root - days / yearDays) / divisor;
        }
        else
        {
            // For example, discount 0.05 over 90 days gives 18.25 / 355.5 ≈ 0.05134.
            result = 365d * discount / (360d - discount * days);
        }
        return result;
    }

    /// <summary>
    /// For example, discount 0.05 over 90 days gives 98.75.
    /// </summary>
    internal static object TreasuryBillPrice(DateTime settlement, DateTime maturity, double discount)
    {
        if (discount <= 0d || settlement > maturity || settlement.AddYears(1) < maturity)
        {
            return ErrorValue3.Num;
        }
        double days = ActualDays(settlement, maturity);
        double price = 100d * (1d - discount * days / 360d);
        return price;
    }

    /// <summary>
    /// For example, price 98.75 over 90 days gives 1.25 / 98.75 * 4 ≈ 0.05063.
    /// </summary>
    internal static object TreasuryBillYield(DateTime settlement, DateTime maturity, double price)
    {
        if (price <= 0d || settlement >= maturity || settlement.AddYears(1) < maturity)
        {
            return ErrorValue3.Num;
        }
        double days = ActualDays(settlement, maturity);
        double yield = (100d - price) / price * 360d / days;
        return yield;
    }

    internal static object DiscountRateFromFlows(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (price <= 0d || redemption <= 0d || basis < 0 || basis > 4 || settlement >= maturity)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double result = (redemption - price) / price * yearDays / days;
        return result;
    }

    /// <summary>
    /// Any ErrorValue3 from IrrSolver is replaced by ErrorValue3.NoConvergence.
    /// </summary>
    internal static object SolveIrr(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
    {
        IrrSolver solver = new IrrSolver(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
        object result = solver.Solve(0.05);
        if (result is ErrorValue3)
        {
            return ErrorValue3.NoConvergence;
        }
        return result;
    }

    /// <summary>
    /// Price of a security with an odd first period. A first period shorter than a normal one is
    /// priced directly from day fractions; a longer one is split into quasi-periods walked back
    /// from the first coupon date.
    /// </summary>
    internal static object ComputeIrrSchedule(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (rate < 0d || yield < 0d || redemption < 0)
        {
            return ErrorValue3.Num;
        }
        if (maturity <= firstCoupon || firstCoupon <= settlement || settlement <= issue)
        {
            return ErrorValue3.Num;
        }
        if (basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        int months = 12 / frequency;
        int step = -months;
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
        double freq = frequency;
        double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);
        // Short first period: the first coupon is scaled by its actual length and discounted by
        // the fraction of a period up to it. Later coupons and redemption are discounted by whole
        // periods beyond that, and interest accrued since issue is subtracted.
        if (firstPeriodDays < periodDays)
        {
            double daysToFirst = PositiveDayCount(settlement, firstCoupon, basis);
            double accruedDays = PositiveDayCount(issue, settlement, basis);
            double factor = yield / freq + 1d;
            double fraction = daysToFirst / periodDays;
            double redemptionFactor = Math.Pow(factor, couponCount - 1d + fraction);
            double redemptionValue = redemption / redemptionFactor;
            double firstCouponValue = 100d * rate / freq * firstPeriodDays / periodDays / Math.Pow(factor, fraction);
            double coupons = 0d;
            for (int k = 2; k <= couponCount; k++)
            {
                double couponValue = 100d * rate / freq / Math.Pow(factor, k - 1 + fraction);
                coupons += couponValue;
            }
            double couponRate = rate / freq;
            double accrued = accruedDays / periodDays * couponRate * 100d;
            return redemptionValue + firstCouponValue + coupons - accrued;
        }

        // Long first period: accruedSum collects the odd coupon's length and settledSum the part
        // before settlement, both in normal-period units.
        double quasiCount = (double)CouponCount(issue, firstCoupon, frequency, basis);
        DateTime quasiEnd = firstCoupon;
        double accruedSum = 0d;
        double settledSum = 0d;
        double quasiDays = 0d;
        double overlapDays = 0d;
        double remaining = quasiCount;
        while (remaining >= 1d)
        {
            DateTime quasiStart = AddMonths(quasiEnd, step, basis, false);
            double normalDays = 0d;
            // Only basis 1 measures each quasi-period's own length; other bases reuse periodDays.
            if (basis != 1)
            {
                normalDays = periodDays;
            }
            else
            {
                normalDays = PositiveDayCount(quasiStart, quasiEnd, basis);
            }
            // The last quasi-period reached counts only from issue.
            if (remaining > 1d)
            {
                quasiDays = normalDays;
            }
            else
            {
                quasiDays = PositiveDayCount(issue, quasiEnd, basis);
            }
            DateTime from = issue > quasiStart ? issue : quasiStart;
            DateTime to = settlement < quasiEnd ? settlement : quasiEnd;
            overlapDays = PositiveDayCount(from, to, basis);
            quasiEnd = quasiStart;
            accruedSum += quasiDays / normalDays;
            settledSum += overlapDays / normalDays;
            remaining--;
        }

        double daysToNext = 0d;
        if (basis == 2 || basis == 3)
        {
            DateTime next = (DateTime)CouponNextDate(settlement, firstCoupon, frequency, basis);
            daysToNext = PositiveDayCount(settlement, next, basis);
        }
        else
        {
            DateTime previous = (DateTime)CouponPreviousDate(settlement, firstCoupon, frequency, basis);
            double elapsed = DayCount(previous, settlement, (byte)1, basis);
            daysToNext = periodDays - elapsed;
        }
        // Counts the whole periods between the period holding settlement and the first coupon.
        double firstCouponPeriods = CountCouponPeriods(firstCoupon, settlement, months, basis, true);
        double laterCoupons = (double)CouponCount(firstCoupon, maturity, frequency, basis);
        double discountFactor = yield / freq + 1d;
        double nextFraction = daysToNext / periodDays;
        // Redemption is discounted past the first coupon and all later coupons. The odd coupon,
        // sized by accruedSum, is discounted only up to the first coupon.
        double totalFactor = Math.Pow(discountFactor, nextFraction + firstCouponPeriods + laterCoupons);
        double redemptionPart = redemption / totalFactor;
        double oddCoupon = 100d * rate / freq * accruedSum / Math.Pow(discountFactor, firstCouponPeriods + nextFraction);
        double regularCoupons = 0d;
        for (int k = 1; k <= laterCoupons; k++)
        {
            double couponValue = 100d * rate / freq / Math.Pow(discountFactor, k + firstCouponPeriods + nextFraction);
            regularCoupons += couponValue;
        }
        double accruedInterest = 100d * rate / freq * settledSum;
        return redemptionPart + oddCoupon + regularCoupons - accruedInterest;
    }

    internal static object BondPrice(DateTime settlement, DateTime maturity, double rate, double yield, int redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (rate < 0d || yield < 0d || redemption <= 0)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
        DateTime previous = (DateTime)CouponPreviousDate(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previous, settlement, (byte)1, basis);
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double daysToNext = periodDays - accruedDays;
        double coupon = 100d * rate / frequency;
        double accrued = coupon * accruedDays / periodDays;
        // Redemption is paid with the last coupon, coupons - 1 whole periods after the fraction to
        // the next coupon.
        double redemptionValue = redemption / Math.Pow(1d + yield / frequency, coupons - 1d + daysToNext / periodDays);
        double couponsValue = 0d;
        double price = 0d;
        for (int k = 1; k <= coupons; k++)
        {
            couponsValue += coupon / Math.Pow(1d + yield / frequency, k - 1 + daysToNext / periodDays);
        }
        // With one coupon left the price uses simple interest. For example, coupon 3, yield 0.08,
        // frequency 2 and half a period left and accrued give 103 / 1.02 - 1.5 ≈ 99.48.
        if (coupons != 1d)
        {
            price = redemptionValue + couponsValue - accrued;
        }
        else
        {
            price = (redemption + coupon) / (1d + daysToNext / periodDays * yield / frequency) - accrued;
        }
        return price;
    }

    /// <summary>
    /// Price of a security paying interest at maturity. Face value plus full-term interest is
    /// discounted at the yield over the time left, and interest accrued from issue is then
    /// subtracted. The year length is taken over issue to settlement.
    /// </summary>
    internal static object AccruedInterestValue(DateTime settlement, DateTime maturity, DateTime issue, double rate, double yield, int basis)
    {
        if (rate < 0d || yield < 0d || settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, (byte)1, basis);
        double issueToSettlement = DayCount(issue, settlement, (byte)1, basis);
        // Days to maturity are the difference of the two issue-based counts.
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = 100d + issueToMaturity / yearDays * rate * 100d;
        double denominator = 1d + settlementToMaturity / yearDays * yield;
        double accrued = issueToSettlement / yearDays * rate * 100d;
        return numerator / denominator - accrued;
    }

    /// <summary>
    /// Yield of the same security, annualised over settlement to maturity.
    /// </summary>
    internal static object RealizedYield(DateTime settlement, DateTime maturity, DateTime issue, double rate, double price, int basis)
    {
        if (rate < 0d || price <= 0d || settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(issue, settlement, basis);
        double issueToMaturity = DayCount(issue, maturity, (byte)1, basis);
        double issueToSettlement = DayCount(issue, settlement, (byte)1, basis);
        double settlementToMaturity = issueToMaturity - issueToSettlement;
        double numerator = issueToMaturity / yearDays * rate + 1d - price / 100d - issueToSettlement / yearDays * rate;
        double denominator = price / 100d + issueToSettlement / yearDays * rate;
        double scale = yearDays / settlementToMaturity;
        return numerator / denominator * scale;
    }

    internal static object RateAtPeriodSchedule(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (rate < 0d || price <= 0d || redemption <= 0d)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
        DateTime previous = (DateTime)CouponPreviousDate(settlement, maturity, frequency, basis);
        double accruedDays = DayCount(previous, settlement, (byte)1, basis);
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double daysToNext = periodDays - accruedDays;
        double result = 0d;
        // With one coupon left, the yield is redemption plus coupon over price plus accrued
        // interest, scaled by frequency * periodDays / daysToNext.
        if (coupons <= 1d)
        {
            double priceValue = price;
            double numerator = redemption / 100d + rate / frequency - (priceValue / 100d + accruedDays / periodDays * rate / frequency);
            double denominator = priceValue / 100d + accruedDays / periodDays * rate / frequency;
            result = numerator / denominator * frequency * periodDays / daysToNext;
            return result;
        }
        // The (int) cast drops any fraction of redemption.
        BondYieldSolver solver = new BondYieldSolver(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
        object solved = solver.Solve(0.05);
        if (solved is ErrorValue3)
        {
            return ErrorValue3.NoConvergence;
        }
        return solved;
    }

    /// <summary>
    /// Discounts each coupon and the redemption of 100 per period and weights each by its time in
    /// periods. The weighted total over the value is then divided by frequency to give years. For
    /// example, one coupon half a period away gives 0.25 years at frequency 2.
    /// </summary>
    private static double ComputeDuration(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis, bool modified)
    {
        double daysBefore = (double)CouponDaysBeforeSettlement(settlement, maturity, frequency, basis);
        double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
        double coupons = (double)CouponCount(settlement, maturity, frequency, basis);
        double daysToNext = periodDays - daysBefore;
        double fraction = daysToNext / periodDays;
        double lastTime = fraction + coupons - 1d;
        double factor = yield / frequency + 1d;
        double discount = Math.Pow(factor, lastTime);
        double weightedRedemption = lastTime * 100d / discount;
        double redemptionValue = 100d / discount;
        double weightedCoupons = 0d;
        double couponsValue = 0d;
        for (int k = 1; k <= coupons; k++)
        {
            double time = k - 1 + fraction;
            double couponDiscount = Math.Pow(factor, time);
            double couponValue = 100d * coupon / frequency / couponDiscount;
            weightedCoupons += couponValue * time;
            couponsValue += couponValue;
        }
        double numerator = weightedRedemption + weightedCoupons;
        double denominator = redemptionValue + couponsValue;
        if (modified)
        {
            return numerator / denominator / frequency / factor;
        }
        return numerator / denominator / frequency;
    }

    internal static object CouponPreviousDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        return PreviousCouponDate(settlement, maturity, frequency, basis);
    }

    internal static object CouponNextDate(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        return NextCouponDate(settlement, maturity, frequency, basis);
    }

    /// <summary>
    /// Remaining coupons: months from the previous coupon date to maturity, times frequency / 12.
    /// For example, 18 months at frequency 2 gives 3.
    /// </summary>
    internal static object CouponCount(DateTime settlement, DateTime maturity, int frequency, int basis)
    {
        if (frequency != 1 && frequency != 2 && frequency != 4)
        {
            return ErrorValue3.Num;
        }
        if (settlement >= maturity || basis < 0 || basis > 4)
        {
            return ErrorValue3.Num;
        }
        DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
        double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
        return months * frequency / 12d;
    }

    /// <summary>
    /// Money paid out is negative, and type 1 adds a period of interest to each payment. For
    /// example, rate 0.1, 2 periods, payment -100 and type 0 give 100 * 0.21 / 0.1 = 210.
    /// </summary>
    internal static double FutureValue(double rate, double periods, double payment, double presentValue, double type)
    {
        double result = 0d;
        if (rate != 0d)
        {
            double growth = BinaryOperators.Power(1d + rate, periods);
            result = -presentValue * growth;
            result -= payment * (1d + type * rate) * (growth - 1d) / rate;
        }
        else
        {
            result = -presentValue - payment * periods;
        }
        return result;
    }

    /// <summary>
    /// For example, rate 0.1, 2 periods and payment -100 give 210 / 1.21 ≈ 173.55.
    /// </summary>
    internal static double PresentValue(double rate, double periods, double payment, double futureValue, double type)
    {
        double result = 0d;
        if (rate == 0d)
        {
            result = -futureValue - payment * periods;
            return result;
        }
        result = -futureValue;
        double growth = Math.Pow(1d + rate, periods);
        // An overflowing growth factor leaves only the perpetuity value of the payments.
        if (double.IsInfinity(growth))
        {
            result = -payment * (1d + rate * type) / rate;
            return result;
        }
        result -= payment * (1d + type * rate) * ((growth - 1d) / rate);
        result /= growth;
        return result;
    }

    /// <summary>
    /// Replays the balance period by period. For a loan of 1000 at 0.1 over 2 periods, the payment
    /// is -576.19, first interest is 100 and the principal part is -476.19.
    /// </summary>
    internal static double PrincipalPayment(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = Payment(rate, periods, presentValue, futureValue, type);
        double principal = payment;
        double interest = 0d;
        // When payments come at the start, the first payment carries no interest, so it is applied
        // up front and one fewer period is replayed.
        if (type == 1d)
        {
            period--;
            presentValue += payment;
        }
        for (int k = 0; k < period; k++)
        {
            interest = presentValue * rate;
            principal = payment + interest;
            presentValue += principal;
        }
        return principal;
    }

    /// <summary>
    /// Same replay as PrincipalPayment. For the same loan, period 1 gives -100 and period 2 gives
    /// about -52.38.
    /// </summary>
    internal static double InterestPayment(double rate, double period, double periods, double presentValue, double futureValue, double type)
    {
        double payment = Payment(rate, periods, presentValue, futureValue, type);
        double principal = 0d;
        double interest = 0d;
        if (type == 1d)
        {
            period--;
            presentValue += payment;
        }
        for (int k = 0; k < period; k++)
        {
            interest = presentValue * rate;
            principal = payment + interest;
            presentValue += principal;
        }
        return -interest;
    }

    /// <summary>
    /// For example, a loan of 1000 at 0.1 over 2 periods gives -(1000 * 1.21) / 2.1 ≈ -576.19.
    /// </summary>
    internal static double Payment(double rate, double periods, double presentValue, double futureValue, double type)
    {
        double result = 0d;
        if (rate == 0d)
        {
            result = -(futureValue + presentValue) / periods;
            return result;
        }
        double growth = Math.Pow(1d + rate, periods);
        if (double.IsInfinity(growth))
        {
            result = -presentValue * rate / (1d + rate * type);
            return result;
        }
        result = -futureValue;
        result = (result - presentValue * growth) / ((1d + type * rate) * ((growth - 1d) / rate));
        return result;
    }

    internal static object InterestRate(double periods, double payment, double presentValue, double futureValue, double type, double guess)
    {
        // When all cash flows sum to zero, a zero rate already fits.
        if (presentValue + futureValue + payment * periods == 0d)
        {
            return 0d;
        }
        GrowthSolver solver = new GrowthSolver();
        object result = solver.Solve(periods, payment, presentValue, futureValue, type, guess);
        return result;
    }

    /// <summary>
    /// For example, rate 0.1, payment -100 and future value 210 give a ratio of 1.21, which is 2
    /// periods.
    /// </summary>
    internal static double NumberOfPeriods(double rate, double payment, double presentValue, double futureValue, double type)
    {
        if (rate == 0d)
        {
            return -(presentValue + futureValue) / payment;
        }
        double ratio = (payment * (1d + rate * type) / rate - futureValue) / (presentValue + payment * (1d + rate * type) / rate);
        return Math.Log(ratio, 1d + rate);
    }

    /// <summary>
    /// Uses a rate reducing cost to salvage over life, rounded to three decimals, with the first
    /// period prorated by month/12. For example, cost 1000, salvage 100, life 5 and month 12 give
    /// rate 0.369, so period 2 is 631 * 0.369 ≈ 232.84.
    /// </summary>
    internal static object FixedDecliningBalance(double cost, double salvage, double life, double period, double month)
    {
        if (period > life + 1d)
        {
            return ErrorValue3.Num;
        }
        // A full first year leaves no period after life.
        if (period > life && month == 12d)
        {
            return ErrorValue3.Num;
        }
        if (cost == 0d)
        {
            return 0d;
        }
        double rate = 1d - Math.Pow(salvage / cost, 1d / life);
        rate = Math.Floor(rate * 1000d + 0.5) / 1000d;
        double total = cost * rate * month / 12d;
        if (period <= 1d)
        {
            return total * period;
        }
        // Adds up the depreciation taken in periods 2 to period - 1.
        for (int k = 2; k < period; k++)
        {
            total += (cost - total) * rate;
        }
        if (period > life)
        {
            return (cost - total) * rate * (12d - month) / 12d;
        }
        return (cost - total) * rate;
    }

    /// <summary>
    /// Rounds period half up, replays the balance and never goes below salvage. For example, cost
    /// 2400, salvage 300, life 10 and factor 2 give 480 for period 1 and 384 for period 2.
    /// </summary>
    internal static object DoubleDecliningBalance(double cost, double salvage, double life, double period, double factor)
    {
        if (period >= life + 1d)
        {
            return ErrorValue3.Num;
        }
        double rate = factor / life;
        double accumulated = 0d;
        double depreciation = 0d;
        int lastPeriod = (int)(period + 0.5);
        for (int k = 1; k <= lastPeriod; k++)
        {
            depreciation = Math.Min((cost - accumulated) * rate, cost - accumulated - salvage);
            accumulated += depreciation;
        }
        return depreciation - depreciation * (period - lastPeriod);
    }

    /// <summary>
    /// Sums the amounts for periods after startPeriod up to endPeriod. With those inputs, periods 0
    /// to 2 give 864.
    /// </summary>
    internal static double ComputeRateAdjustedYield(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
    {
        if (endPeriod > life + 1d)
        {
            return 0d;
        }
        double rate = factor / life;
        double accumulated = 0d;
        double total = 0d;
        double depreciation = 0d;
        int lastPeriod = (int)(endPeriod + 0.5);
        for (int k = 1; k <= lastPeriod; k++)
        {
            depreciation = Math.Min((cost - accumulated) * rate, cost - accumulated - salvage);
            if (startPeriod < k)
            {
                total += depreciation;
            }
            accumulated += depreciation;
        }
        return total - depreciation * (lastPeriod - endPeriod);
    }

    /// <summary>
    /// For example, price 97.5, redemption 100 and 180 days of 360 give 0.05.
    /// </summary>
    internal static object SolveForLoanRate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
    {
        if (price <= 0d || redemption <= 0d || basis < 0 || basis > 4 || settlement >= maturity)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double ratio = 1d - price / redemption;
        double result = ratio * yearDays / days;
        return result;
    }

    /// <summary>
    /// For example, 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 = 1.125. The cast and % both
    /// keep the sign.
    /// </summary>
    internal static object PercentageOfPar(double fractionalDollar, double fraction)
    {
        if (fraction < 0d)
        {
            return ErrorValue3.Num;
        }
        if (fraction == 0d)
        {
            return ErrorValue3.Div0;
        }
        double whole = (int)fractionalDollar;
        double remainder = fractionalDollar % 1d;
        double result = whole + remainder / fraction * 100d;
        return result;
    }

    internal static object ConvertDecimalToPercent(double decimalDollar, double fraction)
    {
        if (fraction < 0d)
        {
            return ErrorValue3.Num;
        }
        if (fraction == 0d)
        {
            return ErrorValue3.Div0;
        }
        double whole = (int)decimalDollar;
        double remainder = decimalDollar % 1d;
        double result = whole + remainder * fraction / 100d;
        return result;
    }

    /// <summary>
    /// For example, 0.05 compounded quarterly gives 1.0125^4 - 1 ≈ 0.050945.
    /// </summary>
    internal static object CompoundFutureValue(double nominalRate, int periods)
    {
        if (nominalRate <= 0d || periods < 1)
        {
            return ErrorValue3.Num;
        }
        double result = Math.Pow(1d + nominalRate / periods, (double)periods) - 1d;
        return result;
    }

    internal static object CompoundPeriodicRate(double effectiveRate, int periods)
    {
        if (effectiveRate <= 0d || periods < 1)
        {
            return ErrorValue3.Num;
        }
        double growth = Math.Pow(effectiveRate + 1d, 1d / periods);
        double result = (growth - 1d) * periods;
        return result;
    }

    internal static object NetPresentValue(DateTime settlement, DateTime maturity, double investment, double redemption, int basis)
    {
        if (investment <= 0d || redemption <= 0d || basis < 0 || basis > 4 || settlement >= maturity)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double result = (redemption - investment) / investment * yearDays / days;
        return result;
    }

    /// <summary>
    /// For example, 1000 at 0.05 over 180 days of 360 gives ≈ 1025.64.
    /// </summary>
    internal static object YieldToMaturity(DateTime settlement, DateTime maturity, double investment, double discount, int basis)
    {
        if (investment <= 0d || discount <= 0d || basis < 0 || basis > 4 || settlement >= maturity)
        {
            return ErrorValue3.Num;
        }
        double yearDays = AnnualBasis(settlement, maturity, basis);
        double days = DayCount(settlement, maturity, (byte)1, basis);
        double discounted = discount * days / yearDays;
        double result = investment / (1d - discounted);
        return result;
    }

    /// <summary>
    /// For example, 1000 with rates 0.1 and 0.2 gives 1320. An empty array returns principal
    /// unchanged.
    /// </summary>
    internal static double FutureValueSchedule(double principal, double[] rates)
    {
        foreach (double rate in rates)
        {
            principal *= 1d + rate;
        }
        return principal;
    }

    /// <summary>
    /// For the loan above, periods 1 to 2 give -(100 + 52.38). endPeriod is truncated to an
    /// integer.
    /// </summary>
    internal static double CumulativeInterest(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double principal = 0d;
        double total = 0d;
        double interest = 0d;
        double payment = Payment(rate, periods, presentValue, 0d, type);
        int period = 1;
        if (type == 1d)
        {
            presentValue += payment;
            period++;
        }
        for (; period <= (int)endPeriod; period++)
        {
            interest = presentValue * rate;
            principal = payment + interest;
            presentValue += principal;
            if (startPeriod <= period)
            {
                total += interest;
            }
        }
        return -total;
    }

    /// <summary>
    /// For example, 1000 over 4 periods at 0.1 gives -75 for period 1.
    /// </summary>
    internal static double ComputeResidualPremium(double rate, double period, double periods, double presentValue)
    {
        double installment = presentValue / periods;
        return -(presentValue - installment * period) * rate;
    }

    /// <summary>
    /// For the loan above, 2 * -576.19 + 152.38 ≈ -1000.
    /// </summary>
    internal static double CumulativePrincipal(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
    {
        double interest = CumulativeInterest(rate, periods, presentValue, startPeriod, endPeriod, type);
        return (endPeriod - startPeriod + 1d) * Payment(rate, periods, presentValue, 0d, type) - interest;
    }

    /// <summary>
    /// Discounts the first value by one full period. For example, 110 and 121 at 0.1 give 200.
    /// </summary>
    internal static double WeightedAverageGrowth(double rate, double[] values)
    {
        double discount = rate + 1d;
        double total = 0d;
        for (int i = 0; i < values.Length; i++)
        {
            total += values[i] / discount;
            discount *= rate + 1d;
        }
        return total;
    }

    /// <summary>
    /// Carries non-negative flows forward at the reinvestment rate and brings negative flows back
    /// at the finance rate. For example, flows -100 and 121 with both rates 0 give 0.21.
    /// </summary>
    internal static object InternalRateOfReturnArray(double[] values, double financeRate, double reinvestRate)
    {
        int negatives = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < 0d)
            {
                negatives++;
            }
        }
        // This also catches empty and single-value arrays.
        if (negatives == 0 || negatives == values.Length)
        {
            return ErrorValue3.Div0;
        }
        // Zeros fill the other sign's slots, so each flow keeps its position.
        double[] positive = new double[values.Length];
        double[] negative = new double[values.Length];
        int positiveIndex = 0;
        int negativeIndex = 0;
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] < 0d)
            {
                negative[i] = values[i];
                negativeIndex++;
            }
            else
            {
                positive[i] = values[i];
                positiveIndex++;
            }
        }
        double futureValue = -WeightedAverageGrowth(reinvestRate, positive) * Math.Pow(1d + reinvestRate, (double)positive.Length);
        double presentValue = WeightedAverageGrowth(financeRate, negative) * (1d + financeRate);
        return Math.Pow(futureValue / presentValue, 1d / (values.Length - 1)) - 1d;
    }
}
