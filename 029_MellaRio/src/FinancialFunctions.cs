/*
 * Computes day counts, coupon schedules, prices and yields of coupon and discount securities,
 * depreciation amounts and time-value-of-money figures, all as static methods with no shared
 * state. Private helpers count days under basis codes 0 to 4 through DaysBetween and YearBasis,
 * and find coupon dates by stepping back from maturity in whole months. The internal entry points
 * check frequency (1, 2 or 4), basis range and date order, and return an ErrorValue2 member on bad
 * input or a boxed double or DateTime otherwise. Several entry points call one another and cast
 * their boxed results directly, relying on their own earlier checks having rejected the same
 * inputs. Iterative yield and rate problems go to solver objects built for each call.
 */
using System.Runtime.CompilerServices;
using System.Linq;
using System;

internal class FinancialFunctions
{
	/// <summary>
	/// Rounds .5 away from zero: 2.5 becomes Floor(3.0) = 3 and -2.5 becomes Ceiling(-3.0) = -3.
	/// </summary>
	private static double RoundHalfAwayFromZero(double value)
	{
		if (value > 0.0)
		{
			return Math.Floor(value + 0.5);
		}
		return Math.Ceiling(value - 0.5);
	}

	/// <summary>
	/// Whole days of the TimeSpan; TimeSpan.Days drops any time-of-day remainder and is negative
	/// when end is before start. For example, 2024-01-01 to 2024-03-01 gives 60.
	/// </summary>
	private static double ActualDays(DateTime start, DateTime end)
	{
		return end.Subtract(start).Days;
	}

	/// <summary>
	/// Counts 30-day months and 360-day years with no adjustment of day 31. For example, 2024-01-15
	/// to 2024-03-10 gives 0*360 + 2*30 + (10-15) = 55.
	/// </summary>
	private static double Days360Raw(DateTime start, DateTime end)
	{
		double years = end.Year - start.Year;
		double months = end.Month - start.Month;
		double days = end.Day - start.Day;
		return years * 360.0 + months * 30.0 + days;
	}

	/// <summary>
	/// A 365-day count that ignores leap days: 365 per year of difference, plus the actual days
	/// from the start's month and day placed in the end year up to the end. For example, 2023-12-01
	/// to 2024-01-15 gives 365 + (2024-12-01 to 2024-01-15 = -321) = 44, so the leap day is left
	/// out.
	/// </summary>
	private static double Days365(DateTime start, DateTime end)
	{
		DateTime first = start;
		DateTime last = end;
		// Only February 29 passes this test; clamping it to the 28th lets the shifted date below
		// be built in a non-leap year without DateTime throwing.
		if (start.Day > 28 && start.Month == 2)
		{
			first = new DateTime(first.Year, first.Month, 28);
		}
		if (end.Day > 28 && end.Month == 2)
		{
			last = new DateTime(last.Year, last.Month, 28);
		}
		// Moves the start's month and day into the end's year, so the remaining difference is the
		// part of the span within a single year.
		DateTime shifted = new DateTime(last.Year, first.Month, first.Day);
		return (last.Year - first.Year) * 365 + ActualDays(shifted, last);
	}

	/// <summary>
	/// A 30/360 count in the US style. Method 1 also treats an end on the last day of February as
	/// day 30 when the start is not. Every test compares against the original start day, so the
	/// order of the adjustments does not change the result. For example, 2023-01-31 to 2023-03-31
	/// with method 0 becomes 30 to 30, giving 2*30 + 0 = 60.
	/// </summary>
	private static double Days360(DateTime start, DateTime end, byte method)
	{
		int endDay = end.Day;
		int startDay = start.Day;
		if (IsLastDayOfFebruary(end) && (IsLastDayOfFebruary(start) || method == 1))
		{
			endDay = 30;
		}
		// An end on the 31st becomes 30 when the original start day is 30 or 31, or for method 1
		// in any case.
		if (endDay == 31 && (start.Day >= 30 || method == 1))
		{
			endDay = 30;
		}
		if (start.Day == 31)
		{
			startDay = 30;
		}
		// A start on the last day of February counts as day 30, so a period beginning 2023-02-28
		// and ending 2023-03-30 gives 30.
		if (IsLastDayOfFebruary(start))
		{
			startDay = 30;
		}
		return (end.Year - start.Year) * 360.0 + (end.Month - start.Month) * 30.0 + (endDay - startDay);
	}

	/// <summary>
	/// A 30/360 count in the European style: a 31st becomes 30 at either end, with no special
	/// February rule. Building the new dates is valid because only 31-day months are changed. For
	/// example, 2023-02-28 to 2023-03-31 gives 30 + (30 - 28) = 32.
	/// </summary>
	private static double Days360European(DateTime start, DateTime end)
	{
		int endDay = end.Day;
		int startDay = start.Day;
		if (startDay == 31)
		{
			startDay = 30;
		}
		if (endDay == 31)
		{
			endDay = 30;
		}
		return Days360Raw(new DateTime(start.Year, start.Month, startDay), new DateTime(end.Year, end.Month, endDay));
	}

	private static bool IsLastDayOfFebruary(DateTime date)
	{
		return date.Month == 2 && IsLastDayOfMonth(date);
	}

	/// <summary>
	/// True when the day equals the value DaysInMonth returns for that year and month.
	/// </summary>
	private static bool IsLastDayOfMonth(DateTime date)
	{
		return DaysInMonth(date.Year, date.Month) == date.Day;
	}

	/// <summary>
	/// Under basis 1 the year length is 366 or 365 from the date's own year. Other bases pass the
	/// same date twice to YearBasis, which gives their fixed 360 or 365.
	/// </summary>
	private static double DaysInYear(DateTime date, int basis)
	{
		if (basis != 1)
		{
			return YearBasis(date, date, basis);
		}
		if (IsLeapYear(date.Year))
		{
			return 366.0;
		}
		return 365.0;
	}

	/// <summary>
	/// Gregorian rule for multiples of 4: 2024 is a leap year, 1900 is not (divisible by 100 but
	/// not 400), and 2000 is. A year not divisible by 4 is not divisible by 400 either, so the
	/// first branch yields false.
	/// </summary>
	private static bool IsLeapYear(double year)
	{
		if (year % 4.0 != 0.0)
		{
			return year % 400.0 == 0.0;
		}
		if (year % 100.0 != 0.0)
		{
			return true;
		}
		return year % 400.0 == 0.0;
	}

	/// <summary>
	/// Year length used as the denominator of year fractions. Basis 1 gives 366 or 365 for spans of
	/// at most a year. For longer spans it averages the calendar years touched: 2023-06-01 to
	/// 2025-02-01 gives (365+366+365)/3 = 365.33. Codes outside 0 to 4 fall to 360.
	/// </summary>
	private static double YearBasis(DateTime start, DateTime end, int basis)
	{
		switch (basis)
		{
		case 0:
			return 360.0;
		case 1:
		{
			if (IsWithinOneYear(start, end))
			{
				return ContainsLeapDay(start, end) ? 366.0 : 365.0;
			}
			double years = end.Year - start.Year + 1;
			// Counts from January 1 of the start year to January 1 after the end year, so partly
			// covered years count in full.
			double days = ActualDays(new DateTime(start.Year, 1, 1), new DateTime(end.Year + 1, 1, 1));
			return days / years;
		}
		case 2:
			return 360.0;
		case 3:
			return 365.0;
		case 4:
			return 360.0;
		default:
			return 360.0;
		}
	}

	/// <summary>
	/// Dispatches to the day count for each basis. The actual flag matters only for bases 2 and 3,
	/// and every call in this class passes 1, so those bases count actual days there. Basis codes
	/// outside 0 to 4 give 0.
	/// </summary>
	private static double DaysBetween(DateTime start, DateTime end, byte actual, int basis)
	{
		double days = 0.0;
		switch (basis)
		{
		case 0:
			days = Days360(start, end, 0);
			break;
		case 1:
			days = ActualDays(start, end);
			break;
		case 2:
			days = actual != 1 ? Days360(start, end, 0) : ActualDays(start, end);
			break;
		case 3:
			days = actual != 1 ? Days365(start, end) : ActualDays(start, end);
			break;
		case 4:
			days = Days360European(start, end);
			break;
		}
		return days;
	}

	/// <summary>
	/// True when end is in the same year as start, or in the next year on a month and day no later
	/// than start's. 2023-03-15 to 2024-03-15 is within a year; 2023-03-15 to 2024-03-16 is not.
	/// </summary>
	private static bool IsWithinOneYear(DateTime start, DateTime end)
	{
		if (start.Year == end.Year)
		{
			return true;
		}
		if (end.Year != start.Year + 1)
		{
			return false;
		}
		if (start.Month > end.Month)
		{
			return true;
		}
		if (start.Month != end.Month)
		{
			return false;
		}
		return start.Day >= end.Day;
	}

	/// <summary>
	/// Reached only from YearBasis for spans of at most a year. Any span inside a single leap year
	/// counts as containing February 29, whatever its months, and so does an end on February 29.
	/// </summary>
	private static bool ContainsLeapDay(DateTime start, DateTime end)
	{
		if (start.Year == end.Year && IsLeapYear(start.Year))
		{
			return true;
		}
		if (end.Month == 2 && end.Day == 29)
		{
			return true;
		}
		return SpansLeapDay(start, end);
	}

	/// <summary>
	/// For a single year, needs a leap year with start in January or February and end after
	/// February. For adjacent years it checks the start's leap year when start is in January or
	/// February, otherwise the end's leap year when end is after February. Spans of more than one
	/// year boundary give false.
	/// </summary>
	private static bool SpansLeapDay(DateTime start, DateTime end)
	{
		if (start.Year == end.Year)
		{
			return IsLeapYear(start.Year) && start.Month <= 2 && end.Month > 2;
		}
		if (end.Year != start.Year + 1)
		{
			return false;
		}
		if (IsLeapYear(start.Year))
		{
			return start.Month <= 2;
		}
		if (IsLeapYear(end.Year))
		{
			return end.Month > 2;
		}
		return false;
	}

	/// <summary>
	/// Walks back from maturity by monthStep (negative in every caller) and returns the first date
	/// at or before settlement. For example, maturity 2025-06-15, settlement 2024-08-01 and step -6
	/// pass 2024-12-15 and stop at 2024-06-15. A settlement equal to a schedule date is returned as
	/// that date.
	/// </summary>
	private static DateTime FindPreviousCoupon(DateTime settlement, DateTime maturity, int monthStep, int basis, double value, bool endOfMonth)
	{
		// For a negative step, a maturity earlier than settlement leaves no schedule to walk, and
		// settlement comes back unchanged.
		bool done = monthStep > 0 ? settlement < maturity : maturity < settlement;
		if (done)
		{
			return settlement;
		}
		DateTime current = maturity;
		while (current > settlement)
		{
			current = AddMonths(current, monthStep, basis, endOfMonth);
			if (current >= maturity)
			{
				return settlement;
			}
		}
		return current;
	}

	/// <summary>
	/// Runs the same backward walk as FindPreviousCoupon but keeps the date before the final step,
	/// giving the first schedule date after settlement. In the example above it returns 2024-12-15.
	/// When settlement is itself 2024-06-15, the loop stops there and the next date is still
	/// 2024-12-15.
	/// </summary>
	private static DateTime FindNextCoupon(DateTime settlement, DateTime maturity, int monthStep, int basis, double value, bool endOfMonth)
	{
		bool done = monthStep > 0 ? settlement < maturity : maturity < settlement;
		if (done)
		{
			return settlement;
		}
		DateTime current = maturity;
		DateTime next = maturity;
		while (current > settlement)
		{
			next = current;
			current = AddMonths(current, monthStep, basis, endOfMonth);
			if (current >= maturity)
			{
				return next;
			}
		}
		return next;
	}

	/// <summary>
	/// Turns frequency into a negative step of months: 1 gives -12, 2 gives -6 and 4 gives -3. The
	/// schedule is anchored on maturity, not on settlement.
	/// </summary>
	private static DateTime PreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
		int step = -12 / frequency;
		return FindPreviousCoupon(settlement, maturity, step, basis, 0.0, endOfMonth);
	}

	/// <summary>
	/// Actual length of the coupon period around settlement, with basis 1 forced for the schedule.
	/// For example, 2024-06-15 to 2024-12-15 gives 183.
	/// </summary>
	private static double ActualCouponPeriodDays(DateTime settlement, DateTime maturity, int frequency)
	{
		DateTime previous = PreviousCouponDate(settlement, maturity, frequency, 1);
		DateTime next = NextCouponDate(settlement, maturity, frequency, 1);
		return ActualDays(previous, next);
	}

	private static DateTime NextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		bool endOfMonth = DaysInMonth(settlement.Year, settlement.Month) == settlement.Day;
		int step = -12 / frequency;
		return FindNextCoupon(settlement, maturity, step, basis, 0.0, endOfMonth);
	}

	/// <summary>
	/// Finds the month length as the day before the first of the next month. For example, February
	/// 2024 gives 29.
	/// </summary>
	private static int DaysInMonth(int year, int month)
	{
		if (month != 12)
		{
			DateTime firstOfNext = new DateTime(year, month + 1, 1);
			return firstOfNext.AddDays(-1.0).Day;
		}
		return 30;
	}

	/// <summary>
	/// DateTime.AddMonths clamps the day to the target month's length. Stepping 2025-08-31 back 6
	/// months gives 2025-02-28, and later steps keep the 28th.
	/// </summary>
	private static DateTime AddMonths(DateTime date, int months, int basis, bool endOfMonth)
	{
		return date.AddMonths(months);
	}

	/// <summary>
	/// Returns par * rate / frequency times the fraction of a coupon period accrued up to
	/// settlement. For example, with par 1000, rate 0.08, frequency 2, basis 0, issue 2024-02-15,
	/// firstInterest 2024-08-15 and settlement 2024-05-15: the period starts 2024-02-15, the
	/// accrued days are 90 of 180, and the result is 40 * 0.5 = 20.
	/// </summary>
	internal static object OddFirstPeriodPrice(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
	{
		if (rate <= 0.0 || par <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		if (issue >= settlement)
		{
			return ErrorValue2.Num;
		}
		// This turns frequency into months per period, used to step back from firstInterest.
		int months = 12 / frequency;
		DateTime periodStart;
		// Past the first interest date, the walk goes back from settlement in coupon-length steps
		// and takes the first date at or before firstInterest, so this grid is anchored on
		// settlement.
		if (settlement > firstInterest)
		{
			periodStart = PreviousCouponDate(firstInterest, settlement, frequency, basis);
		}
		else
		{
			periodStart = AddMonths(firstInterest, -months, basis, false);
		}
		// Accrual begins at the later of issue and the period start, so days before issue never
		// accrue.
		DateTime accrualStart = issue > periodStart ? issue : periodStart;
		double days = DaysBetween(accrualStart, settlement, 1, basis);
		// CouponDays returns an error when periodStart is not before firstInterest, and that error
		// is passed straight back.
		object couponDays = CouponDays(periodStart, firstInterest, frequency, basis);
		if (couponDays is ErrorValue2)
		{
			return couponDays;
		}
		double periodLength = (double)couponDays;
		double ratio = days / periodLength;
		// When the period grid starts after issue, the days from issue to the period start are
		// added as a second fraction. Its period length depends on the basis: the coupon days for
		// basis 0, 365/frequency for basis 3, and the coupon days minus 2 for the rest. Basis 0
		// also counts those days with Days360 method 1 minus 1.
		if (periodStart > issue)
		{
			if (basis != 0)
			{
				days = DaysBetween(issue, accrualStart, 1, basis);
			}
			else
			{
				days = Days360(issue, accrualStart, 1) - 1.0;
			}
			if (basis == 0)
			{
				// The cast relies on the same arguments having passed the error check above.
				periodLength = (double)CouponDays(periodStart, firstInterest, frequency, basis);
			}
			else if (basis != 3)
			{
				periodLength = (double)CouponDays(periodStart, firstInterest, frequency, basis) - 2.0;
			}
			else
			{
				periodLength = 365.0 / frequency;
			}
			ratio += days / periodLength;
		}
		return par * rate / frequency * ratio;
	}

	/// <summary>
	/// Simple interest from issue to settlement: par * rate * days / yearDays. For example, par
	/// 1000, rate 0.1, issue 2024-01-01, settlement 2024-07-01 and basis 0 give 1000*0.1*180/360 =
	/// 50.
	/// </summary>
	internal static object DiscountedPrice(DateTime issue, DateTime settlement, double rate, double par, int basis)
	{
		if (rate <= 0.0 || par <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (issue >= settlement)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double days = DaysBetween(issue, settlement, 1, basis);
		double yearDays = YearBasis(issue, settlement, basis);
		return par * rate * days / yearDays;
	}

	/// <summary>
	/// Under bases 1 and 3 in a leap year, February 28 and 29 both become the 28th, so they start
	/// or end a period on the same count.
	/// </summary>
	private static DateTime AdjustLeapFebruary(DateTime date, int basis)
	{
		if ((basis == 1 || basis == 3) && IsLeapYear(date.Year) && date.Month == 2 && date.Day >= 28)
		{
			return new DateTime(date.Year, date.Month, 28);
		}
		return date;
	}

	/// <summary>
	/// Multiplier on the straight-line rate by asset life in years: 3 to 4 gives 1.5, 5 to 6 gives
	/// 2, above 6 gives 2.5, and anything else 1. The caller passes a whole number from
	/// Math.Ceiling, so gaps such as 4.5 are not reached there.
	/// </summary>
	private static double DepreciationCoefficient(double lifeYears)
	{
		if (lifeYears >= 3.0 && lifeYears <= 4.0)
		{
			return 1.5;
		}
		if (lifeYears >= 5.0 && lifeYears <= 6.0)
		{
			return 2.0;
		}
		if (lifeYears > 6.0)
		{
			return 2.5;
		}
		return 1.0;
	}

	/// <summary>
	/// Degressive depreciation with a prorated first period, rounded half away from zero. For
	/// example, cost 2400, salvage 300, rate 0.15, 2008-08-19 to 2008-12-31 and basis 1 give: life
	/// 6.67 rounded up to 7, coefficient 2.5 and rate 0.375. The first period is 134/366 * 0.375 *
	/// 2400 = 329.5, which rounds to 330.
	/// </summary>
	internal static object OddLastPeriodPrice(double cost, DateTime purchaseDate, DateTime firstPeriodEnd, double salvage, double period, double rate, int basis)
	{
		if (cost < 0.0 || salvage < 0.0 || salvage >= cost || period < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (purchaseDate >= firstPeriodEnd || rate < 0.0 || basis == 2)
		{
			return ErrorValue2.Num;
		}
		// Life in years is the reciprocal of the rate. Lives strictly between 0 and 3, or between
		// 4 and 5, have no coefficient and are rejected.
		double lifeYears = 1.0 / rate;
		if (lifeYears > 0.0 && lifeYears < 3.0)
		{
			return ErrorValue2.Num;
		}
		if (lifeYears > 4.0 && lifeYears < 5.0)
		{
			return ErrorValue2.Num;
		}
		double periods = Math.Ceiling(1.0 / rate);
		// A period past the rounded-up life depreciates nothing and returns the boxed int 0.
		if (period > periods)
		{
			return 0;
		}
		double coefficient = DepreciationCoefficient(periods);
		double adjustedRate = rate * coefficient;
		double daysInYear = DaysInYear(purchaseDate, basis);
		DateTime start = AdjustLeapFebruary(purchaseDate, basis);
		DateTime end = AdjustLeapFebruary(firstPeriodEnd, basis);
		double days = DaysBetween(start, end, 1, basis);
		double firstDepreciation = days / daysInYear * adjustedRate * cost;
		// A prorated first amount of exactly 0 falls back to a full year's amount and leaves the
		// life one period shorter. Otherwise the partial first period adds one period to the life.
		double depreciation = firstDepreciation != 0.0 ? firstDepreciation : cost * adjustedRate;
		double lifePeriods = firstDepreciation != 0.0 ? periods + 1.0 : periods;
		double maximum = cost - salvage;
		double capped = depreciation > maximum ? maximum : depreciation;
		double rounded = RoundHalfAwayFromZero(capped);
		if (period != 0.0)
		{
			// Later periods continue from the book value left after the rounded first amount. In
			// the example, period 1 gives round(2070 * 0.375) = 776.
			return DegressiveDepreciation(1.0, 0.0, adjustedRate, cost - rounded, lifePeriods, period, salvage);
		}
		return rounded;
	}

	/// <summary>
	/// Tolerance of 0.0001, so a remaining life computed as 1.99995 still counts as 2.
	/// </summary>
	private static bool ApproximatelyEqual(double first, double second)
	{
		double tolerance = 0.0001;
		return Math.Abs(first - second) < tolerance;
	}

	/// <summary>
	/// Steps one period per recursive call and returns the rounded amount of the step just before
	/// period exceeds targetPeriod. Each step depreciates book * rate. With two life periods left
	/// it takes half the book value and sets the rate to 1, so the next step takes the whole
	/// remaining book. Once book value is below salvage the amount is 0. Recursion depth grows with
	/// targetPeriod.
	/// </summary>
	private static double DegressiveDepreciation(double period, double depreciation, double rate, double bookValue, double lifePeriods, double targetPeriod, double salvage)
	{
		if (period > targetPeriod)
		{
			return RoundHalfAwayFromZero(depreciation);
		}
		period++;
		double remaining = lifePeriods - period;
		double next = ApproximatelyEqual(remaining, 2.0) ? bookValue * 0.5 : bookValue * rate;
		if (ApproximatelyEqual(remaining, 2.0))
		{
			rate = 1.0;
		}
		if (bookValue < salvage)
		{
			depreciation = 0.0;
		}
		else
		{
			depreciation = next;
		}
		bookValue -= depreciation;
		return DegressiveDepreciation(period, depreciation, rate, bookValue, lifePeriods, targetPeriod, salvage);
	}

	/// <summary>
	/// Straight-line depreciation with a prorated first period. With the same inputs as the
	/// degressive example, the first amount is 134/366 * 0.15 * 2400 = 131.80 and the life is 7 + 1
	/// periods. Period 1 gives 360, the full rate * cost, because 1968.20 still remains.
	/// </summary>
	internal static object LinearAmortization(double cost, DateTime purchaseDate, DateTime firstPeriodEnd, double salvage, double period, double rate, int basis)
	{
		if (cost < 0.0 || salvage < 0.0 || salvage >= cost || period < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (purchaseDate >= firstPeriodEnd || rate < 0.0 || basis == 2)
		{
			return ErrorValue2.Num;
		}
		double periods = Math.Ceiling(1.0 / rate);
		double daysInYear = DaysInYear(purchaseDate, basis);
		DateTime start = AdjustLeapFebruary(purchaseDate, basis);
		DateTime end = AdjustLeapFebruary(firstPeriodEnd, basis);
		double days = DaysBetween(start, end, 1, basis);
		double firstDepreciation = days / daysInYear * rate * cost;
		double depreciation = firstDepreciation != 0.0 ? firstDepreciation : cost * rate;
		double lifePeriods = firstDepreciation != 0.0 ? periods + 1.0 : periods;
		double maximum = cost - salvage;
		double firstAmount = depreciation > maximum ? maximum : depreciation;
		// Periods beyond the extended life return 0.
		if (period > lifePeriods)
		{
			return 0.0;
		}
		if (period != 0.0)
		{
			// The remaining amount starts at cost - salvage minus the first period's amount, so
			// the total never passes cost - salvage.
			return LinearDepreciationStep(1.0, rate * cost, cost - salvage - firstAmount, period);
		}
		return firstAmount;
	}

	/// <summary>
	/// Each recursive step caps the yearly amount at what remains and then reduces the remainder,
	/// down to 0 at least. It returns the amount of the last step taken, so once the remainder is
	/// used up later periods give 0.
	/// </summary>
	private static double LinearDepreciationStep(double period, double depreciation, double remaining, double targetPeriod)
	{
		if (period > targetPeriod)
		{
			return depreciation;
		}
		depreciation = depreciation > remaining ? remaining : depreciation;
		double left = remaining - depreciation;
		remaining = left < 0.0 ? 0.0 : left;
		return LinearDepreciationStep(period + 1.0, depreciation, remaining, targetPeriod);
	}

	/// <summary>
	/// Validates the inputs and returns the Macaulay duration from Duration with modified set to
	/// false.
	/// </summary>
	internal static object OddFirstYield(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (coupon < 0.0 || yield < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		return Duration(settlement, maturity, coupon, yield, frequency, basis, false);
	}

	/// <summary>
	/// Same checks as OddFirstYield, but returns the modified duration (modified set to true).
	/// </summary>
	internal static object OddLastYield(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (coupon < 0.0 || yield < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		return Duration(settlement, maturity, coupon, yield, frequency, basis, true);
	}

	/// <summary>
	/// Days from the previous coupon to settlement under each basis. For example, settlement
	/// 2024-08-01, maturity 2025-06-15 and frequency 2 give a previous coupon of 2024-06-15. That
	/// is 2*30 + (1-15) = 46 days under basis 0 and 47 actual days under basis 1.
	/// </summary>
	internal static object CouponDaysBeforeSettlement(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double days = 0.0;
		switch (basis)
		{
		case 0:
			days = Days360(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, 0);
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
	/// Nominal coupon period length: 360/frequency for bases 0, 2 and 4 and 365/frequency for basis
	/// 3. Basis 1 measures the actual period around settlement, for example 183 for 2024-06-15 to
	/// 2024-12-15.
	/// </summary>
	internal static object CouponDays(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double days = 0.0;
		switch (basis)
		{
		case 0:
		case 2:
		case 4:
			days = 360.0 / frequency;
			break;
		case 1:
			days = ActualCouponPeriodDays(settlement, maturity, frequency);
			break;
		case 3:
			days = 365.0 / frequency;
			break;
		}
		return days;
	}

	/// <summary>
	/// Days from settlement to the next coupon. Basis 0 takes the full period under Days360 method
	/// 1 minus the elapsed days under method 0: in the example, 180 - 46 = 134. Bases 1 to 3 count
	/// actual days, 2024-08-01 to 2024-12-15 = 136, and basis 4 uses the European count.
	/// </summary>
	internal static object CouponDaysToNextCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double days = 0.0;
		switch (basis)
		{
		case 0:
		{
			DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
			DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
			double periodDays = Days360(previous, next, 1);
			double elapsed = Days360(previous, settlement, 0);
			days = periodDays - elapsed;
			break;
		}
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

	/// <summary>
	/// Negative counts, such as when end precedes start, are clamped to 0.
	/// </summary>
	private static double PositiveDaysBetween(DateTime start, DateTime end, int basis)
	{
		double days = DaysBetween(start, end, 1, basis);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	private static double PositiveDays360(DateTime start, DateTime end)
	{
		double days = Days360(start, end, 1);
		if (days > 0.0)
		{
			return days;
		}
		return 0.0;
	}

	/// <summary>
	/// Basis 0 uses the Days360 variant that also adjusts an end on the last day of February. Other
	/// bases use the general DaysBetween dispatch.
	/// </summary>
	private static double AccrualDays(DateTime start, DateTime end, int basis)
	{
		if (basis == 0)
		{
			return PositiveDays360(start, end);
		}
		return PositiveDaysBetween(start, end, basis);
	}

	/// <summary>
	/// Counts how many monthStep steps forward from end fit before reaching start, minus one. For
	/// example, end 2024-02-10, start 2024-08-15 and a step of 6 pass 2024-08-10 and stop at
	/// 2025-02-10, giving 2 - 1 = 1. With end 2024-02-20 the first step already reaches start,
	/// giving 0.
	/// </summary>
	private static double CountPeriods(DateTime start, DateTime end, int monthStep, int basis, bool inclusive)
	{
		bool startIsMonthEnd = start.Day == DaysInMonth(start.Year, start.Month);
		bool endOfMonth;
		// For a start on day 29 or 30 of a longer month other than February, the end date's
		// month-end status is used instead of the start's.
		if (startIsMonthEnd || start.Month == 2 || start.Day <= 28 || start.Day >= DaysInMonth(start.Year, start.Month))
		{
			endOfMonth = startIsMonthEnd;
		}
		else
		{
			endOfMonth = end.Day == DaysInMonth(end.Year, end.Month);
		}
		// With a positive step, a start earlier than end means no period lies between them.
		bool reached = monthStep > 0 ? start < end : end < start;
		if (reached)
		{
			return 0.0;
		}
		double count = 0.0;
		DateTime current = end;
		while (current < start)
		{
			current = AddMonths(current, monthStep, basis, endOfMonth);
			count++;
		}
		return count - 1.0;
	}

	/// <summary>
	/// Requires lastInterest &lt; settlement &lt; maturity before pricing the odd last period.
	/// </summary>
	internal static object OddLastCouponPrice(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (rate < 0.0 || yield < 0.0 || redemption < 0)
		{
			return ErrorValue2.Num;
		}
		if (maturity <= settlement || settlement <= lastInterest)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		return OddLastCoupon(settlement, maturity, lastInterest, rate, yield, redemption, frequency, basis, true);
	}

	/// <summary>
	/// Same checks as the price variant plus a non-negative price. It solves for yield in closed
	/// form through OddLastCoupon.
	/// </summary>
	internal static object OddLastCouponYield(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (price < 0.0 || rate < 0.0 || redemption < 0)
		{
			return ErrorValue2.Num;
		}
		if (maturity <= settlement || settlement <= lastInterest)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		return OddLastCoupon(settlement, maturity, lastInterest, rate, price, redemption, frequency, basis, false);
	}

	/// <summary>
	/// Splits the odd last period into quasi-coupon periods stepping forward from lastInterest, and
	/// sums three fractions of a normal period length: coupon days, days accrued before settlement
	/// and days left after it. For example, lastInterest 2024-01-15, settlement 2024-04-15,
	/// maturity 2024-06-15, frequency 2, basis 0, rate 0.06, yield 0.05 and redemption 100 give the
	/// fractions 150/180, 90/180 and 60/180. The price is 102.5/1.00833 - 1.5 = 100.15.
	/// </summary>
	private static object OddLastCoupon(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double value, int redemption, int frequency, int basis, bool computePrice)
	{
		double periodsPerYear = frequency;
		int months = 12 / frequency;
		DateTime periodStart = lastInterest;
		// The count comes from months between maturity and the schedule date before lastInterest,
		// so it is a whole number. The cast relies on the checks the callers make.
		double quasiCoupons = (double)CouponCount(periodStart, maturity, frequency, basis);
		double couponFraction = 0.0;
		double accruedFraction = 0.0;
		double remainingFraction = 0.0;
		double index = 1.0;
		while (index <= quasiCoupons)
		{
			DateTime periodEnd = AddMonths(periodStart, months, basis, false);
			double normalDays = AccrualDays(periodStart, periodEnd, basis);
			// The final quasi-period is cut off at maturity, while earlier ones run their full
			// length.
			double periodDays = index < quasiCoupons ? normalDays : AccrualDays(periodStart, maturity, basis);
			double accrued;
			// A quasi-period ending before settlement accrues in full, one containing settlement
			// accrues up to it, and a later one accrues nothing.
			if (periodEnd < settlement)
			{
				accrued = periodDays;
			}
			else if (periodStart < settlement)
			{
				accrued = AccrualDays(periodStart, settlement, basis);
			}
			else
			{
				accrued = 0.0;
			}
			// The days after settlement are counted from the later of settlement and the period
			// start to the earlier of maturity and the period end, clamped at 0.
			DateTime from = settlement > periodStart ? settlement : periodStart;
			DateTime to = maturity < periodEnd ? maturity : periodEnd;
			double remaining = PositiveDaysBetween(from, to, basis);
			periodStart = periodEnd;
			couponFraction += periodDays / normalDays;
			accruedFraction += accrued / normalDays;
			remainingFraction += remaining / normalDays;
			index++;
		}
		double coupon = 100.0 * rate / periodsPerYear;
		double total = couponFraction * coupon + redemption;
		if (computePrice)
		{
			double discount = remainingFraction * value / periodsPerYear + 1.0;
			double accruedInterest = accruedFraction * coupon;
			return total / discount - accruedInterest;
		}
		// For yield, the buyer's outlay is price plus accrued interest. The simple return on that
		// outlay is scaled to a year by periodsPerYear over the remaining fraction.
		double cost = accruedFraction * coupon + value;
		double scale = periodsPerYear / remainingFraction;
		return (total - cost) / cost * scale;
	}

	/// <summary>
	/// Price from a bank discount rate: redemption less the discount for the term. For example,
	/// redemption 100, discount 0.05, 90 days and basis 0 give 100 - 0.05*100*90/360 = 98.75.
	/// </summary>
	internal static object DiscountSecurityPrice(DateTime settlement, DateTime maturity, double discount, double redemption, int basis)
	{
		if (discount <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DaysBetween(settlement, maturity, 1, basis);
		double price = redemption - discount * redemption * days / yearDays;
		return price;
	}

	/// <summary>
	/// Bond-equivalent yield of a bill held at most one year; settlement equal to maturity passes
	/// the checks. Terms up to 182 days use 365*d/(360 - d*days): with d = 0.05 and 91 days that is
	/// 18.25/355.45 = 0.0513. Longer terms solve a quadratic built from the discount price.
	/// </summary>
	internal static object TreasuryBillEquivalentYield(DateTime settlement, DateTime maturity, double discount)
	{
		if (discount <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement > maturity)
		{
			return ErrorValue2.Num;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return ErrorValue2.Num;
		}
		double days = ActualDays(settlement, maturity);
		if (days > 182.0)
		{
			double price = (100.0 - discount * 100.0 * days / 360.0) / 100.0;
			// A 366-day year applies only when the term is exactly 366 days.
			double yearDays = days != 366.0 ? 365.0 : 366.0;
			double term = Math.Pow(days / yearDays, 2.0) - (2.0 * days / yearDays - 1.0) * (1.0 - 1.0 / price);
			double root = Math.Sqrt(term);
			double denominator = 2.0 * days / yearDays - 1.0;
			return 2.0 * (root - days / yearDays) / denominator;
		}
		return 365.0 * discount / (360.0 - discount * days);
	}

	/// <summary>
	/// Price per 100 face: 100*(1 - d*days/360). For example, 0.05 over 91 days gives 98.736.
	/// </summary>
	internal static object TreasuryBillPrice(DateTime settlement, DateTime maturity, double discount)
	{
		if (discount <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement > maturity)
		{
			return ErrorValue2.Num;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return ErrorValue2.Num;
		}
		double days = ActualDays(settlement, maturity);
		double price = 100.0 * (1.0 - discount * days / 360.0);
		return price;
	}

	/// <summary>
	/// Simple yield on a 360-day year from a price per 100. For example, 98.75 over 90 days gives
	/// 1.25/98.75*4 = 0.0506.
	/// </summary>
	internal static object TreasuryBillYield(DateTime settlement, DateTime maturity, double price)
	{
		if (price <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (settlement.AddYears(1) < maturity)
		{
			return ErrorValue2.Num;
		}
		double days = ActualDays(settlement, maturity);
		double yield = (100.0 - price) / price * 360.0 / days;
		return yield;
	}

	/// <summary>
	/// Simple annual return of a fully invested security. For example, 1000 growing to 1020 over
	/// 180 days on basis 0 gives 0.02 * 360/180 = 0.04.
	/// </summary>
	internal static object InterestRate(DateTime settlement, DateTime maturity, double investment, double redemption, int basis)
	{
		if (investment <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DaysBetween(settlement, maturity, 1, basis);
		double result = (redemption - investment) / investment * yearDays / days;
		return result;
	}

	/// <summary>
	/// Runs no input checks of its own. The price and a starting value of 0.05 go to
	/// BondYieldFunction, and any ErrorValue2 from SolveYield is reported as NotConverged.
	/// </summary>
	internal static object OddFirstCouponYield(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double price, int redemption, int frequency, int basis)
	{
		BondYieldFunction function = new BondYieldFunction(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
		object result = function.SolveYield(0.05);
		if (result is ErrorValue2)
		{
			return ErrorValue2.NotConverged;
		}
		return result;
	}

	/// <summary>
	/// Prices a bond whose first coupon period is odd; it needs issue &lt; settlement &lt;
	/// firstCoupon &lt; maturity. A first period shorter than the nominal period is discounted
	/// directly. A longer one is split into quasi-coupon periods counted back from firstCoupon.
	/// </summary>
	internal static object OddFirstCouponPrice(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (rate < 0.0 || yield < 0.0 || redemption < 0)
		{
			return ErrorValue2.Num;
		}
		if (maturity <= firstCoupon || firstCoupon <= settlement || settlement <= issue)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		int months = 12 / frequency;
		int step = -months;
		// Nominal period length from CouponDays; under basis 1 it is the actual period around
		// settlement on the maturity-anchored schedule.
		double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
		double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
		double periodsPerYear = frequency;
		double firstPeriodDays = PositiveDaysBetween(issue, firstCoupon, basis);
		// Short first period: the odd first coupon is scaled by firstPeriodDays/periodDays, and
		// every cash flow is discounted from the fraction of a period left until firstCoupon.
		if (firstPeriodDays < periodDays)
		{
			double settlementToFirst = PositiveDaysBetween(settlement, firstCoupon, basis);
			double issueToSettlement = PositiveDaysBetween(issue, settlement, basis);
			double factor = yield / periodsPerYear + 1.0;
			double fraction = settlementToFirst / periodDays;
			double redemptionValue = redemption / Math.Pow(factor, couponCount - 1.0 + fraction);
			double firstCouponValue = 100.0 * rate / periodsPerYear * firstPeriodDays / periodDays / Math.Pow(factor, fraction);
			double couponsValue = 0.0;
			// Regular coupons start at index 2, because index 1 is the odd first coupon valued
			// just above.
			for (int index = 2; index <= couponCount; index++)
			{
				couponsValue += 100.0 * rate / periodsPerYear / Math.Pow(factor, index - 1 + fraction);
			}
			double couponRate = rate / periodsPerYear;
			// Accrued interest runs from issue, because no coupon has yet been paid.
			double accrued = issueToSettlement / periodDays * couponRate * 100.0;
			return redemptionValue + firstCouponValue + couponsValue - accrued;
		}
		// Long first period: quasiCoupons counts the whole nominal periods back from firstCoupon
		// that cover issue.
		double quasiCoupons = (double)CouponCount(issue, firstCoupon, frequency, basis);
		DateTime periodEnd = firstCoupon;
		double nominalFraction = 0.0;
		double accruedFraction = 0.0;
		double remainingPeriods = quasiCoupons;
		// Walks back from firstCoupon one quasi-period at a time. The earliest one, handled when
		// remainingPeriods reaches 1, is measured from issue rather than at full length.
		while (remainingPeriods >= 1.0)
		{
			DateTime periodStart = AddMonths(periodEnd, step, basis, false);
			// Under basis 1 each quasi-period's own actual length is the denominator; other bases
			// use the nominal periodDays.
			double normalDays = basis != 1 ? periodDays : PositiveDaysBetween(periodStart, periodEnd, basis);
			double length = remainingPeriods > 1.0 ? normalDays : PositiveDaysBetween(issue, periodEnd, basis);
			// The days accrued in each quasi-period run from the later of issue and its start to
			// the earlier of settlement and its end, clamped at 0.
			DateTime from = issue > periodStart ? issue : periodStart;
			DateTime to = settlement < periodEnd ? settlement : periodEnd;
			double accruedDays = PositiveDaysBetween(from, to, basis);
			periodEnd = periodStart;
			nominalFraction += length / normalDays;
			accruedFraction += accruedDays / normalDays;
			remainingPeriods--;
		}
		double daysToNext;
		// Bases 2 and 3 count actual days to the next date on the grid anchored at firstCoupon.
		// Other bases take periodDays minus the days since the previous grid date.
		if (basis == 2 || basis == 3)
		{
			DateTime nextCoupon = (DateTime)GetNextCouponDate(settlement, firstCoupon, frequency, basis);
			daysToNext = PositiveDaysBetween(settlement, nextCoupon, basis);
		}
		else
		{
			DateTime previousCoupon = (DateTime)GetPreviousCouponDate(settlement, firstCoupon, frequency, basis);
			double elapsed = DaysBetween(previousCoupon, settlement, 1, basis);
			daysToNext = periodDays - elapsed;
		}
		// Whole quasi-periods between settlement and firstCoupon beyond the next one, adding to
		// the exponent of the first coupon and of all later cash flows.
		double periodsBefore = CountPeriods(firstCoupon, settlement, months, basis, true);
		double periodsAfter = (double)CouponCount(firstCoupon, maturity, frequency, basis);
		double growth = yield / periodsPerYear + 1.0;
		double nextFraction = daysToNext / periodDays;
		double total = Math.Pow(growth, nextFraction + periodsBefore + periodsAfter);
		double redemptionPart = redemption / total;
		double firstPart = 100.0 * rate / periodsPerYear * nominalFraction / Math.Pow(growth, periodsBefore + nextFraction);
		double couponPart = 0.0;
		for (int index = 1; index <= periodsAfter; index++)
		{
			double cash = 100.0 * rate / periodsPerYear / Math.Pow(growth, index + periodsBefore + nextFraction);
			couponPart += cash;
		}
		double accruedInterest = 100.0 * rate / periodsPerYear * accruedFraction;
		return redemptionPart + firstPart + couponPart - accruedInterest;
	}

	/// <summary>
	/// Standard coupon bond price per 100 face with accrued interest deducted. For example,
	/// settlement 2024-08-01, maturity 2025-06-15, frequency 2 and basis 0 give 2 coupons, 46 days
	/// elapsed of 180 and accrued 3*46/180 = 0.767. Redemption is discounted over 1 + 134/180
	/// periods.
	/// </summary>
	internal static object BondPrice(DateTime settlement, DateTime maturity, double rate, double yield, int redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (rate < 0.0 || yield < 0.0 || redemption <= 0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
		DateTime previous = (DateTime)GetPreviousCouponDate(settlement, maturity, frequency, basis);
		double elapsed = DaysBetween(previous, settlement, 1, basis);
		double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
		double remaining = periodDays - elapsed;
		double coupon = 100.0 * rate / frequency;
		double accrued = coupon * elapsed / periodDays;
		// Discounts the redemption from maturity over the whole periods after the next coupon plus
		// the fraction of a period until it.
		double redemptionValue = redemption / Math.Pow(1.0 + yield / frequency, couponCount - 1.0 + remaining / periodDays);
		double couponsValue = 0.0;
		double price;
		for (int index = 1; index <= couponCount; index++)
		{
			couponsValue += coupon / Math.Pow(1.0 + yield / frequency, index - 1 + remaining / periodDays);
		}
		// With a single coupon left, the price uses simple-interest discounting over the remaining
		// fraction rather than compounding.
		if (couponCount != 1.0)
		{
			price = redemptionValue + couponsValue - accrued;
		}
		else
		{
			price = (redemption + coupon) / (1.0 + remaining / periodDays * yield / frequency) - accrued;
		}
		return price;
	}

	/// <summary>
	/// Price of a security paying all interest at maturity: face plus the full term's interest,
	/// discounted by simple interest from settlement, less interest accrued since issue. For
	/// example, issue 2024-01-01, settlement 2024-04-01, maturity 2025-01-01, basis 0, rate 0.06
	/// and yield 0.05 give 106/1.0375 - 1.5 = 100.67.
	/// </summary>
	internal static object PriceAtMaturity(DateTime settlement, DateTime maturity, DateTime issue, double rate, double yield, int basis)
	{
		if (rate < 0.0 || yield < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		// The year length is taken over issue to settlement and used for all three day counts.
		double yearDays = YearBasis(issue, settlement, basis);
		double issueToMaturity = DaysBetween(issue, maturity, 1, basis);
		double issueToSettlement = DaysBetween(issue, settlement, 1, basis);
		double settlementToMaturity = issueToMaturity - issueToSettlement;
		double numerator = 100.0 + issueToMaturity / yearDays * rate * 100.0;
		double denominator = 1.0 + settlementToMaturity / yearDays * yield;
		double accrued = issueToSettlement / yearDays * rate * 100.0;
		return numerator / denominator - accrued;
	}

	/// <summary>
	/// Inverts the PriceAtMaturity relation: the value at maturity over the price paid plus accrued
	/// interest, minus one, scaled by yearDays over the days from settlement to maturity.
	/// </summary>
	internal static object YieldAtMaturity(DateTime settlement, DateTime maturity, DateTime issue, double rate, double price, int basis)
	{
		if (rate < 0.0 || price <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double yearDays = YearBasis(issue, settlement, basis);
		double issueToMaturity = DaysBetween(issue, maturity, 1, basis);
		double issueToSettlement = DaysBetween(issue, settlement, 1, basis);
		double settlementToMaturity = issueToMaturity - issueToSettlement;
		double numerator = issueToMaturity / yearDays * rate + 1.0 - price / 100.0 - issueToSettlement / yearDays * rate;
		double denominator = price / 100.0 + issueToSettlement / yearDays * rate;
		double scale = yearDays / settlementToMaturity;
		return numerator / denominator * scale;
	}

	/// <summary>
	/// Yield of a coupon bond from its price. One coupon or fewer left is solved in closed form;
	/// longer schedules go to BondYieldSolver, starting at 0.05.
	/// </summary>
	internal static object BondYield(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (rate < 0.0 || price <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
		DateTime previous = (DateTime)GetPreviousCouponDate(settlement, maturity, frequency, basis);
		double elapsed = DaysBetween(previous, settlement, 1, basis);
		double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
		// Days from settlement to the next coupon, used in the direct formula.
		double remaining = periodDays - elapsed;
		// With at most one coupon left, the yield is the simple return per 100 over the outlay
		// (price plus accrued), annualised by frequency * periodDays / remaining.
		if (couponCount <= 1.0)
		{
			double cost = price;
			double gain = redemption / 100.0 + rate / frequency - (cost / 100.0 + elapsed / periodDays * rate / frequency);
			double paid = cost / 100.0 + elapsed / periodDays * rate / frequency;
			return gain / paid * frequency * periodDays / remaining;
		}
		// The redemption is truncated to an int for the solver, so a fractional redemption loses
		// its fractional part on this path.
		BondYieldSolver solver = new BondYieldSolver(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);
		object result = solver.Solve(0.05);
		if (result is ErrorValue2)
		{
			return ErrorValue2.NotConverged;
		}
		return result;
	}

	/// <summary>
	/// Weighted average time of the discounted cash flows, in years. Each coupon is weighted by its
	/// exponent in periods, and the redemption by the last exponent, fraction + N - 1. For example,
	/// with frequency 2, N = 2 and fraction 0.5, the exponents are 0.5 and 1.5. Modified duration
	/// further divides by 1 + yield/frequency. The casts rely on the callers' checks.
	/// </summary>
	private static double Duration(DateTime settlement, DateTime maturity, double coupon, double yield, int frequency, int basis, bool modified)
	{
		double daysBefore = (double)CouponDaysBeforeSettlement(settlement, maturity, frequency, basis);
		double periodDays = (double)CouponDays(settlement, maturity, frequency, basis);
		double couponCount = (double)CouponCount(settlement, maturity, frequency, basis);
		double daysToNext = periodDays - daysBefore;
		double fraction = daysToNext / periodDays;
		double lastExponent = fraction + couponCount - 1.0;
		double factor = yield / frequency + 1.0;
		double lastDiscount = Math.Pow(factor, lastExponent);
		double weightedRedemption = lastExponent * 100.0 / lastDiscount;
		double redemptionValue = 100.0 / lastDiscount;
		double weightedCoupons = 0.0;
		double coupons = 0.0;
		for (int index = 1; index <= couponCount; index++)
		{
			double exponent = index - 1 + fraction;
			double discount = Math.Pow(factor, exponent);
			double cash = 100.0 * coupon / frequency / discount;
			weightedCoupons += cash * exponent;
			coupons += cash;
		}
		double numerator = weightedRedemption + weightedCoupons;
		double denominator = redemptionValue + coupons;
		if (modified)
		{
			return numerator / denominator / frequency / factor;
		}
		return numerator / denominator / frequency;
	}

	/// <summary>
	/// Checked wrapper that returns a boxed DateTime, which callers in this class unbox directly.
	/// </summary>
	internal static object GetPreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		return PreviousCouponDate(settlement, maturity, frequency, basis);
	}

	internal static object GetNextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		return NextCouponDate(settlement, maturity, frequency, basis);
	}

	/// <summary>
	/// Counts coupons left as the months from the previous coupon date to maturity times
	/// frequency/12. For example, 2024-06-15 to 2025-06-15 at frequency 2 gives 12*2/12 = 2.
	/// </summary>
	internal static object CouponCount(DateTime settlement, DateTime maturity, int frequency, int basis)
	{
		if (frequency != 1 && frequency != 2 && frequency != 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
		double months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
		return months * frequency / 12.0;
	}

	/// <summary>
	/// Cash paid out is negative and cash received positive. Type 1 means payments at the start of
	/// each period, which grows the annuity by (1 + rate). For example, rate 0.05, 10 periods,
	/// payment -100 and type 0 give 100 * 0.6289/0.05 = 1257.79.
	/// </summary>
	internal static double FutureValue(double rate, double periods, double payment, double presentValue, double type)
	{
		double result = 0.0;
		if (rate != 0.0)
		{
			double growth = ApproximateMath.Power(1.0 + rate, periods);
			result = -presentValue * growth;
			result -= payment * (1.0 + type * rate) * (growth - 1.0) / rate;
			return result;
		}
		result = -presentValue - payment * periods;
		return result;
	}

	/// <summary>
	/// Present value with the same sign and timing rules as FutureValue. For example, rate 0.05, 10
	/// periods and payment -100 give 772.17. If the growth factor overflows to infinity, the future
	/// value term vanishes and only the annuity limit -payment*(1+rate*type)/rate is left.
	/// </summary>
	internal static double PresentValue(double rate, double periods, double payment, double futureValue, double type)
	{
		double result = 0.0;
		if (rate != 0.0)
		{
			result = -futureValue;
			double growth = Math.Pow(1.0 + rate, periods);
			if (!double.IsInfinity(growth))
			{
				result -= payment * (1.0 + type * rate) * ((growth - 1.0) / rate);
				result /= growth;
				return result;
			}
			result = -payment * (1.0 + rate * type) / rate;
			return result;
		}
		result = -futureValue - payment * periods;
		return result;
	}

	/// <summary>
	/// Rebuilds the loan balance period by period and returns the principal part of the payment in
	/// the requested period. For example, pv 1000, rate 0.01 and 12 periods give a payment of
	/// -88.85 and a period-1 principal of -88.85 + 10 = -78.85. With type 1, the first payment is
	/// applied at once, so period 1 returns the whole payment. A fractional period runs up to its
	/// ceiling.
	/// </summary>
	internal static double PrincipalPayment(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		double payment = Payment(rate, periods, presentValue, futureValue, type);
		double principal = payment;
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int count = 0; count < period; count++)
		{
			double interest = presentValue * rate;
			principal = payment + interest;
			presentValue += principal;
		}
		return principal;
	}

	/// <summary>
	/// Same balance walk as PrincipalPayment, returning the interest of the requested period with
	/// its sign flipped. In the example, period 1 gives -10. With type 1, period 1 gives 0 because
	/// no time has passed.
	/// </summary>
	internal static double InterestPayment(double rate, double period, double periods, double presentValue, double futureValue, double type)
	{
		double payment = Payment(rate, periods, presentValue, futureValue, type);
		double interest = 0.0;
		if (type == 1.0)
		{
			period--;
			presentValue += payment;
		}
		for (int count = 0; count < period; count++)
		{
			interest = presentValue * rate;
			double principal = payment + interest;
			presentValue += principal;
		}
		return -interest;
	}

	/// <summary>
	/// The level payment that takes presentValue to futureValue. For example, rate 0.01, 12 periods
	/// and pv 1000 give -1126.83/12.68 = -88.85. A zero rate divides the total evenly over the
	/// periods. Overflowing growth leaves only the interest-only payment on the present value.
	/// </summary>
	internal static double Payment(double rate, double periods, double presentValue, double futureValue, double type)
	{
		if (rate == 0.0)
		{
			return -(futureValue + presentValue) / periods;
		}
		double growth = Math.Pow(1.0 + rate, periods);
		if (double.IsInfinity(growth))
		{
			return -presentValue * rate / (1.0 + rate * type);
		}
		double result = -futureValue;
		result = (result - presentValue * growth) / ((1.0 + type * rate) * ((growth - 1.0) / rate));
		return result;
	}

	/// <summary>
	/// Returns 0 when a zero rate already balances the flows exactly, for example pv 1000, payment
	/// -100 and 10 periods. Otherwise the search goes to GrowingAnnuitySolver from the guess.
	/// </summary>
	internal static object Rate(double periods, double payment, double presentValue, double futureValue, double type, double guess)
	{
		if (presentValue + futureValue + payment * periods == 0.0)
		{
			return 0.0;
		}
		GrowingAnnuitySolver solver = new GrowingAnnuitySolver();
		return solver.Solve(periods, payment, presentValue, futureValue, type, guess);
	}

	internal static double PeriodCount(double rate, double payment, double presentValue, double futureValue, double type)
	{
		// Closed form for the number of periods; a rate of 0 uses the linear count. A non-positive
		// ratio makes the log NaN.
		if (rate == 0.0)
		{
			return -(presentValue + futureValue) / payment;
		}
		// For example, rate 0.01, payment -100, pv 1000 and fv 0 give a ratio of -10000/-9000 =
		// 1.111, and log base 1.01 of that is 10.59 periods.
		double ratio = (payment * (1.0 + rate * type) / rate - futureValue) / (presentValue + payment * (1.0 + rate * type) / rate);
		return Math.Log(ratio, 1.0 + rate);
	}

	/// <summary>
	/// Fixed-declining-balance depreciation with a first year of month/12. For example, cost
	/// 1,000,000, salvage 100,000, life 6 and month 7 give a rate of 1 - 0.1^(1/6) = 0.3187,
	/// rounded to 0.319. Period 1 is 186,083.33 and period 2 is (1,000,000 - 186,083.33)*0.319 =
	/// 259,639.42.
	/// </summary>
	internal static object FixedDecliningBalance(double cost, double salvage, double life, double period, double month)
	{
		if (period > life + 1.0)
		{
			return ErrorValue2.Num;
		}
		if (period > life && month == 12.0)
		{
			return ErrorValue2.Num;
		}
		// A zero cost returns early, before salvage/cost is formed.
		if (cost == 0.0)
		{
			return 0.0;
		}
		double rate = 1.0 - Math.Pow(salvage / cost, 1.0 / life);
		// The rate is rounded to three decimals, halves upward, before any use.
		rate = Math.Floor(rate * 1000.0 + 0.5) / 1000.0;
		double depreciation = cost * rate * month / 12.0;
		// A period of 1 or less returns the prorated first-year amount scaled by period.
		if (period <= 1.0)
		{
			return depreciation * period;
		}
		// Accumulates the depreciation of periods 2 up to period - 1 on top of the first year's,
		// so the return line below yields period's own amount.
		for (int current = 2; current < period; current++)
		{
			depreciation += (cost - depreciation) * rate;
		}
		// The extra period after the life takes only the months the first year left out.
		if (period > life)
		{
			return (cost - depreciation) * rate * (12.0 - month) / 12.0;
		}
		return (cost - depreciation) * rate;
	}

	/// <summary>
	/// Declining balance at factor/life per period. Each amount is capped so the book value stops
	/// at salvage. For example, cost 2400, salvage 300, life 10 and factor 2 give 480 in period 1
	/// and 384 in period 2.
	/// </summary>
	internal static object DoubleDecliningBalance(double cost, double salvage, double life, double period, double factor)
	{
		if (period >= life + 1.0)
		{
			return ErrorValue2.Num;
		}
		double rate = factor / life;
		double total = 0.0;
		double current = 0.0;
		// The period is rounded half up to a whole number for the loop. The final line then
		// adjusts by the fractional difference: period 1.4 gives 480 - 480*0.4 = 288.
		int lastPeriod = (int)(period + 0.5);
		for (int index = 1; index <= lastPeriod; index++)
		{
			current = Math.Min((cost - total) * rate, cost - total - salvage);
			total += current;
		}
		return current - current * (period - lastPeriod);
	}

	/// <summary>
	/// Sums the declining-balance amounts of whole periods after startPeriod up to endPeriod
	/// rounded half up, and then removes the part of the last period beyond endPeriod. For example,
	/// 2400, 300, life 10, start 0, end 2 and factor 2 give 480 + 384 = 864. An end past life + 1
	/// gives 0.
	/// </summary>
	internal static double VariableDecliningBalance(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
	{
		if (endPeriod > life + 1.0)
		{
			return 0.0;
		}
		double rate = factor / life;
		double total = 0.0;
		double sum = 0.0;
		double current = 0.0;
		int lastPeriod = (int)(endPeriod + 0.5);
		for (int index = 1; index <= lastPeriod; index++)
		{
			current = Math.Min((cost - total) * rate, cost - total - salvage);
			if (startPeriod < index)
			{
				sum += current;
			}
			total += current;
		}
		return sum - current * (lastPeriod - endPeriod);
	}

	/// <summary>
	/// Bank discount rate from price and redemption. For example, 98.75 and 100 over 90 days on
	/// basis 0 give 0.0125*360/90 = 0.05.
	/// </summary>
	internal static object DiscountRate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
	{
		if (price <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DaysBetween(settlement, maturity, 1, basis);
		double discount = 1.0 - price / redemption;
		double result = discount * yearDays / days;
		return result;
	}

	/// <summary>
	/// Keeps the integer part and reads the fractional part as a count of 1/fraction units. For
	/// example, 1.02 with fraction 16 gives 1 + 0.02/16*100 = 1.125. The cast and % both keep the
	/// sign, so negative prices split the same way. Floating-point parts such as 0.02 are not
	/// exact.
	/// </summary>
	internal static object DollarDecimal(double price, double fraction)
	{
		if (fraction < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (fraction == 0.0)
		{
			return ErrorValue2.Null;
		}
		double whole = (int)price;
		double part = price % 1.0;
		double result = whole + part / fraction * 100.0;
		return result;
	}

	/// <summary>
	/// Inverse of DollarDecimal. For example, 1.125 with fraction 16 gives 1 + 0.125*16/100 = 1.02.
	/// </summary>
	internal static object DollarFraction(double price, double fraction)
	{
		if (fraction < 0.0)
		{
			return ErrorValue2.Num;
		}
		if (fraction == 0.0)
		{
			return ErrorValue2.Null;
		}
		double whole = (int)price;
		double part = price % 1.0;
		double result = whole + part * fraction / 100.0;
		return result;
	}

	/// <summary>
	/// Compounds the nominal rate over its periods per year. For example, 0.0525 compounded 4 times
	/// gives 0.053543.
	/// </summary>
	internal static object EffectiveRate(double nominalRate, int periods)
	{
		if (nominalRate <= 0.0 || periods < 1)
		{
			return ErrorValue2.Num;
		}
		double result = Math.Pow(1.0 + nominalRate / periods, periods) - 1.0;
		return result;
	}

	/// <summary>
	/// Inverse of EffectiveRate. For example, 0.053543 over 4 periods gives 0.0525.
	/// </summary>
	internal static object NominalRate(double effectiveRate, int periods)
	{
		if (effectiveRate <= 0.0 || periods < 1)
		{
			return ErrorValue2.Num;
		}
		double root = Math.Pow(effectiveRate + 1.0, 1.0 / periods);
		double result = (root - 1.0) * periods;
		return result;
	}

	/// <summary>
	/// Simple yield of a discounted security. For example, price 98.75 and redemption 100 over 90
	/// days on basis 0 give 1.25/98.75*4 = 0.0506.
	/// </summary>
	internal static object DiscountYield(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
	{
		if (price <= 0.0 || redemption <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DaysBetween(settlement, maturity, 1, basis);
		double result = (redemption - price) / price * yearDays / days;
		return result;
	}

	/// <summary>
	/// Amount received at maturity for a fully invested discounted security. For example, 1,000,000
	/// at a discount of 0.0575 over 90 days on basis 0 gives 1,000,000/0.985625 = 1,014,584.65.
	/// </summary>
	internal static object AmountReceived(DateTime settlement, DateTime maturity, double investment, double discount, int basis)
	{
		if (investment <= 0.0 || discount <= 0.0)
		{
			return ErrorValue2.Num;
		}
		if (basis < 0 || basis > 4)
		{
			return ErrorValue2.Num;
		}
		if (settlement >= maturity)
		{
			return ErrorValue2.Num;
		}
		double yearDays = YearBasis(settlement, maturity, basis);
		double days = DaysBetween(settlement, maturity, 1, basis);
		double discounted = discount * days / yearDays;
		double result = investment / (1.0 - discounted);
		return result;
	}

	/// <summary>
	/// Compounds the principal once per rate in order; an empty array returns the principal. For
	/// example, 1 with [0.09, 0.11, 0.1] gives 1.33089.
	/// </summary>
	internal static double FutureValueSchedule(double principal, double[] rates)
	{
		for (int index = 0; index < rates.Length; index++)
		{
			double rate = rates[index];
			principal *= 1.0 + rate;
		}
		return principal;
	}

	/// <summary>
	/// Walks the balance like InterestPayment and sums the interest of periods from startPeriod to
	/// endPeriod, truncated to an int, then flips the sign. For example, pv 1000, rate 0.01 and 12
	/// periods over period 1 alone give -10. With type 1 the first payment reduces the balance
	/// first and summing starts at period 2.
	/// </summary>
	internal static double CumulativeInterest(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		double total = 0.0;
		double payment = Payment(rate, periods, presentValue, 0.0, type);
		int period = 1;
		if (type == 1.0)
		{
			presentValue += payment;
			period++;
		}
		while (period <= (int)endPeriod)
		{
			double interest = presentValue * rate;
			double principal = payment + interest;
			presentValue += principal;
			if (startPeriod <= period)
			{
				total += interest;
			}
			period++;
		}
		return -total;
	}

	/// <summary>
	/// Interest on a loan repaid in equal principal parts, charged on the balance left after period
	/// parts. For example, pv 8,000,000 over 10 periods at 0.1 gives -(8,000,000 - 800,000)*0.1 =
	/// -720,000 in period 1.
	/// </summary>
	internal static double StraightLineInterest(double rate, double period, double periods, double presentValue)
	{
		double principalPart = presentValue / periods;
		return -(presentValue - principalPart * period) * rate;
	}

	/// <summary>
	/// Total payments in the range minus their interest, which CumulativeInterest already returns
	/// negated. For period 1 of the 1000 at 0.01 loan this gives -88.85 + 10 = -78.85, matching
	/// PrincipalPayment.
	/// </summary>
	internal static double CumulativePrincipal(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
	{
		double interest = CumulativeInterest(rate, periods, presentValue, startPeriod, endPeriod, type);
		return (endPeriod - startPeriod + 1.0) * Payment(rate, periods, presentValue, 0.0, type) - interest;
	}

	/// <summary>
	/// Discounts the first value by one full period, so every flow is treated as arriving at the
	/// end of its period. For example, rate 0.1 and [-1000, 600, 600] give -909.09 + 495.87 +
	/// 450.79 = 37.57.
	/// </summary>
	internal static double NetPresentValue(double rate, double[] values)
	{
		double divisor = rate + 1.0;
		double total = 0.0;
		for (int index = 0; index < values.Length; index++)
		{
			total += values[index] / divisor;
			divisor *= rate + 1.0;
		}
		return total;
	}

	/// <summary>
	/// Needs at least one negative and one non-negative value; an empty array or a single sign
	/// returns Null. Positives are grown to the last period at the reinvestment rate, and negatives
	/// are discounted to period 0 at the finance rate. For example, [-1000, 600, 600] at 0.1 and
	/// 0.12 give (1272/1000)^(1/2) - 1 = 0.1278.
	/// </summary>
	internal static object ModifiedInternalRate(double[] values, double financeRate, double reinvestRate)
	{
		int negativeCount = 0;
		for (int index = 0; index < values.Length; index++)
		{
			if (values[index] < 0.0)
			{
				negativeCount++;
			}
		}
		if (negativeCount == 0 || negativeCount == values.Length)
		{
			return ErrorValue2.Null;
		}
		double[] positives = new double[values.Length];
		double[] negatives = new double[values.Length];
		for (int index = 0; index < values.Length; index++)
		{
			if (values[index] < 0.0)
			{
				negatives[index] = values[index];
			}
			else
			{
				positives[index] = values[index];
			}
		}
		// Each value keeps its own period; the slots of the other sign stay zero.
		double futurePositive = -NetPresentValue(reinvestRate, positives) * Math.Pow(1.0 + reinvestRate, positives.Length);
		// Multiplying by (1 + financeRate) undoes NetPresentValue's extra period, so the first
		// value is not discounted. The sign flip on the positives keeps the ratio below positive.
		double presentNegative = NetPresentValue(financeRate, negatives) * (1.0 + financeRate);
		return Math.Pow(futurePositive / presentNegative, 1.0 / (values.Length - 1)) - 1.0;
	}

	public FinancialFunctions()
	{
	}
}
