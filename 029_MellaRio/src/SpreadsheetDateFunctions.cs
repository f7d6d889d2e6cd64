/*
 * Implements spreadsheet date functions: weekday and week numbering, pulling one part out of a
 * cell value, 360-day day counts, year fractions, workday shifting and counting, and building
 * serials from year, month and day. Serials and DateTime values are converted through
 * FormatDetector, with a bool flag passed through from the options or workbook. Failures come back
 * as ErrorValue2 objects, not exceptions. YearFraction builds on the two Days360 methods, the
 * holiday-aware shift builds on AddWorkdays and SubtractWorkdays, CountWorkdays builds on
 * SpansWeekend, and BuildDateTable calls BuildDate once per cell.
 */
using System;

internal class SpreadsheetDateFunctions
{
	/// <summary>
	/// 返回日期是一周中的第几天。
	/// </summary>
	internal static object WeekDay(int returnType, DateTime date)
	{
		// DayOfWeek casts to 0 for Sunday through 6 for Saturday, so the default branch yields 1
		// (Sunday) through 7 (Saturday).
		int day = (int)date.DayOfWeek;
		switch (returnType)
		{
		// Type 2 numbers Monday 1 through Sunday 7, so Sunday's 0 is turned into 7.
		case 2:
			if (day != 0)
			{
				return (double)day;
			}
			return 7.0;
		// Type 3 numbers Monday 0 through Sunday 6, and the -1 that Sunday gives after the
		// decrement becomes 6.
		case 3:
			day--;
			if (day >= 0)
			{
				return (double)day;
			}
			return 6;
		default:
			return (double)(day + 1);
		}
	}

	/// <summary>
	/// 从日期值中取出日、月、年、秒、分或时。
	/// </summary>
	internal static object ToDateValue(int part, object value, WorkbookOptions2 options)
	{
		// The date and the serial start as placeholders, and parsed records whether the date holds
		// a real value; a zero serial or input that yields no date falls through to the fixed
		// defaults below.
		DateTime date = DateTime.Now;
		double serial = 0.0;
		bool parsed = false;
		if (value != null)
		{
			if (value is ErrorValue2)
			{
				return value;
			}
			if (value is string)
			{
				string text = (string)value;
				// When the active format is date text, the string is tried as a date first, and a
				// failure is swallowed so that numeric parsing can follow.
				if (options.ActiveFormat() == CellKind.DateText)
				{
					try
					{
						date = DateTime.Parse(text);
						parsed = true;
					}
					catch
					{
					}
				}
				if (!parsed)
				{
					if (SpreadsheetUtilities.IsNumericCandidate(text))
					{
						try
						{
							serial = double.Parse(text);
							// A negative serial or one above 2958465.99 gives Num, while zero
							// leaves parsed false so the default results apply.
							if (serial < 0.0)
							{
								return ErrorValue2.Num;
							}
							if (serial != 0.0)
							{
								if (serial > 2958465.99)
								{
									return ErrorValue2.Num;
								}
								date = FormatDetector.ToDateTimeValue(serial, options.IsReadOnly());
								parsed = true;
							}
						}
						catch
						{
							// Text that looked numeric but failed double.Parse is retried as a
							// date, and only a second failure gives Value.
							try
							{
								date = DateTime.Parse(text);
								parsed = true;
							}
							catch
							{
								return ErrorValue2.Value;
							}
						}
					}
					else
					{
						try
						{
							date = DateTime.Parse(text);
							parsed = true;
						}
						catch
						{
							return ErrorValue2.Value;
						}
					}
				}
			}
			else
			{
				// Any value that is not a string is converted to a number through FormulaHelper;
				// an error from it is returned unchanged, and the number then gets the same range
				// checks as numeric text.
				value = FormulaHelper.ParseNumericText(value, options.IsReadOnly());
				if (value is ErrorValue2)
				{
					return value;
				}
				serial = (double)value;
				if (serial < 0.0)
				{
					return ErrorValue2.Num;
				}
				if (serial != 0.0)
				{
					if (serial > 2958465.99)
					{
						return ErrorValue2.Num;
					}
					date = FormatDetector.ToDateTimeValue(serial, options.IsReadOnly());
					parsed = true;
				}
			}
		}
		// With no date and a zero serial, the results are fixed: day 0, month 1, year 1900, and 0
		// for seconds, minutes and hours.
		if (!parsed && serial == 0.0)
		{
			switch (part)
			{
			case 0:
				return 0.0;
			case 1:
				return 1.0;
			case 2:
				return 1900.0;
			case 3:
			case 4:
			case 5:
				return 0.0;
			default:
				return ErrorValue2.Value;
			}
		}
		// part selects 0 day, 1 month, 2 year, 3 second, 4 minute or 5 hour; any other value gives
		// Value.
		switch (part)
		{
		case 0:
			return (double)date.Day;
		case 1:
			return (double)date.Month;
		case 2:
			return (double)date.Year;
		case 3:
		{
			double seconds = date.Second;
			// Seconds round up only when the milliseconds exceed 500, so 12.6 s gives 13 and 12.5
			// s gives 12.
			int roundUp = (date.Millisecond > 500) ? 1 : 0;
			return seconds + roundUp;
		}
		case 4:
			return (double)date.Minute;
		case 5:
			return (double)date.Hour;
		default:
			return ErrorValue2.Value;
		}
	}

	/// <summary>
	/// 为给定的年份返回该年份是否为闰年。
	/// </summary>
	internal static bool IsLeapYear(int year)
	{
		// A century year is a leap year only when it divides by 400, so 1900 is not and 2000 is;
		// other years need only divide by 4.
		if (year % 100 == 0)
		{
			return year % 400 == 0;
		}
		return year % 4 == 0;
	}

	/// <summary>
	/// 按每年 360 天计算两个日期之间的天数。
	/// </summary>
	internal static double Days360Us(double startSerial, double endSerial, bool dateMode)
	{
		DateTime start = FormatDetector.ToDateTimeValue(startSerial, dateMode);
		DateTime end = FormatDetector.ToDateTimeValue(endSerial, dateMode);
		int days = 0;
		if (end == start)
		{
			if (end.Day <= 30)
			{
				return endSerial - startSerial;
			}
			return 0.0;
		}
		// Counts the days left in the start month with the day capped at 30, then 30 for each
		// later month of the start year, 360 for each whole year between, 30 for each earlier
		// month of the end year, and the end day capped at 30; 15 Mar 2020 to 10 Feb 2021 gives 15
		// + 270 + 0 + 30 + 10 = 325.
		if (start.Day < 30)
		{
			days = 30 - start.Day;
		}
		if (start.Month != 12)
		{
			days += (12 - start.Month) * 30;
		}
		days += 360 * (end.Year - start.Year - 1);
		days += 30 * (end.Month - 1);
		days += (end.Day > 30) ? 30 : end.Day;
		return days;
	}

	/// <summary>
	/// 按每年 360 天计算两个日期之间的天数。
	/// </summary>
	internal static double Days360European(double startSerial, double endSerial, bool dateMode)
	{
		DateTime start = FormatDetector.ToDateTimeValue(startSerial, dateMode);
		DateTime end = FormatDetector.ToDateTimeValue(endSerial, dateMode);
		int days = 0;
		if (end == start)
		{
			if (end.Day <= 30)
			{
				return endSerial - startSerial;
			}
			return 0.0;
		}
		// Counts in the same steps as Days360Us; see the example there.
		if (start.Day < 30)
		{
			days = 30 - start.Day;
		}
		if (start.Month != 12)
		{
			days += (12 - start.Month) * 30;
		}
		days += 360 * (end.Year - start.Year - 1);
		days += 30 * (end.Month - 1);
		days += (end.Day > 30) ? 30 : end.Day;
		return days;
	}

	/// <summary>
	/// 返回两个日期之间的天数占全年的比例。
	/// </summary>
	internal static object YearFraction(DateTime startDate, DateTime endDate, int basis, bool dateMode)
	{
		// The int casts drop the time of day, so only whole days count. Basis 1 divides the actual
		// day difference by the length of the end year: 1 Jan to 1 Jul 2024 gives 182 / 366. Any
		// basis outside 0 to 4 returns 0.
		double startSerial = (int)FormatDetector.ToSerialDate(startDate, dateMode);
		double endSerial = (int)FormatDetector.ToSerialDate(endDate, dateMode);
		switch (basis)
		{
		case 0:
			return Days360European(startSerial, endSerial, dateMode) / 360.0;
		case 1:
		{
			int daysInYear = IsLeapYear(endDate.Year) ? 366 : 365;
			return (endSerial - startSerial) / daysInYear;
		}
		case 2:
			return (endSerial - startSerial) / 360.0;
		case 3:
			return (endSerial - startSerial) / 365.0;
		case 4:
			return Days360Us(startSerial, endSerial, dateMode) / 360.0;
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// 返回日期在一年中的周数。
	/// </summary>
	internal static double WeekNumber(DateTime date, int returnType)
	{
		// dayOfYear is 1-based. weekStart is the DayOfWeek index on which weeks begin; type 1 and
		// unlisted types keep 0 (Sunday).
		DateTime firstDay = new DateTime(date.Year, 1, 1);
		TimeSpan span = date - firstDay;
		int dayOfYear = (int)span.TotalDays + 1;
		int firstWeekDay = (int)firstDay.DayOfWeek;
		int weekStart = 0;
		switch (returnType)
		{
		case 2:
		case 11:
		case 21:
			weekStart = 1;
			break;
		case 12:
			weekStart = 2;
			break;
		case 13:
			weekStart = 3;
			break;
		case 14:
			weekStart = 4;
			break;
		case 15:
			weekStart = 5;
			break;
		case 16:
			weekStart = 6;
			break;
		}
		// offset counts the days from Jan 1 to the next week-start day, or 7 when Jan 1 is itself
		// a week-start day. Each 7 days after that adds a week, and a partial remainder adds one
		// more. For 2024, Jan 1 is a Monday and type 1 gives offset 6: Jan 6 leaves 0, which is
		// week 1, and Jan 7 leaves 1, which is week 2.
		int offset;
		if (weekStart == firstWeekDay)
		{
			offset = 7;
		}
		else if (weekStart >= firstWeekDay)
		{
			offset = weekStart - firstWeekDay;
		}
		else
		{
			offset = 7 - (firstWeekDay - weekStart);
		}
		dayOfYear -= offset;
		int week = dayOfYear / 7 + 1;
		if (dayOfYear > 0 && dayOfYear % 7 != 0)
		{
			week++;
		}
		return week;
	}

	/// <summary>
	/// 判断两个日期是否落在同一周内。
	/// </summary>
	internal static bool SpansWeekend(DateTime startDate, DateTime endDate, double startSerial, double endSerial)
	{
		// Equal serials count as one week and gaps over 7 days never do. Otherwise the result is
		// true only when the start's weekday index is below the end's, meaning both dates sit in
		// one Sunday-to-Saturday week; Friday to the next Tuesday gives false.
		if (startSerial == endSerial)
		{
			return true;
		}
		if (endSerial - startSerial > 7.0)
		{
			return false;
		}
		int startDay = (int)startDate.DayOfWeek;
		int endDay = (int)endDate.DayOfWeek;
		if (startDay < endDay)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 从给定日期向后推算指定的工作日数。
	/// </summary>
	internal static DateTime AddWorkdays(DateTime date, int count)
	{
		// From Sunday, counts up to 5 land count + 1 days later, so Sunday + 3 is Wednesday. From
		// Saturday, 2 extra days skip the weekend.
		DayOfWeek dayOfWeek = date.DayOfWeek;
		if (dayOfWeek == DayOfWeek.Sunday)
		{
			if (count <= 5)
			{
				return date.AddDays((1 + count));
			}
			return date.AddDays((count + 2));
		}
		if (dayOfWeek == DayOfWeek.Saturday)
		{
			return date.AddDays((count + 2));
		}
		// If the move reaches Saturday, two extra days jump the weekend: Thursday + 2 becomes +4,
		// which is Monday.
		int daysToSaturday = 6 - (int)date.DayOfWeek;
		if (daysToSaturday <= count)
		{
			return date.AddDays((count + 2));
		}
		return date.AddDays(count);
	}

	/// <summary>
	/// 从给定日期向前推算指定的工作日数。
	/// </summary>
	internal static DateTime SubtractWorkdays(DateTime date, int count)
	{
		// Moving backward from Sunday or Monday always crosses a weekend, so 2 days are added to
		// the step; from Saturday only 1 is. Midweek, Wednesday (3) back 3 reaches the weekend and
		// becomes -5, landing on Friday.
		DayOfWeek dayOfWeek = date.DayOfWeek;
		switch (dayOfWeek)
		{
		case DayOfWeek.Sunday:
			return date.AddDays((-(count + 2)));
		case DayOfWeek.Monday:
			return date.AddDays((-(count + 2)));
		case DayOfWeek.Saturday:
			return date.AddDays((-(count + 1)));
		default:
		{
			int weekDay = (int)date.DayOfWeek;
			if (weekDay <= count)
			{
				return date.AddDays((-(count + 2)));
			}
			return date.AddDays((-count));
		}
		}
	}

	/// <summary>
	/// 按工作日数推算日期，并跳过节假日。
	/// </summary>
	internal static object AddWorkdaysExcludingHolidays(DateTime date, int count, DateTime[] holidays)
	{
		DateTime dateTime;
		if (count > 0)
		{
			// Whole blocks of 5 workdays become 7-day jumps, and the remainder goes through
			// AddWorkdays; 7 workdays from a Monday is next Monday plus 2, which is Wednesday.
			int weeks = count / 5;
			int rest = count % 5;
			dateTime = date.AddDays(weeks * 7);
			dateTime = AddWorkdays(dateTime, rest);
			// Each holiday that falls on a weekday in (date, result] pushes the result one workday
			// later. From Friday that is 3 days, from Saturday 2, and holidays on Saturday or
			// Sunday are skipped.
			if (holidays != null)
			{
				for (int i = 0; i < holidays.Length; i++)
				{
					DayOfWeek holidayDay = holidays[i].DayOfWeek;
					if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
					{
						continue;
					}
					if (holidays[i] > date && holidays[i] <= dateTime)
					{
						switch (dateTime.DayOfWeek)
						{
						case DayOfWeek.Friday:
							dateTime = dateTime.AddDays(3.0);
							break;
						case DayOfWeek.Saturday:
							dateTime = dateTime.AddDays(2.0);
							break;
						default:
							dateTime = dateTime.AddDays(1.0);
							break;
						}
					}
				}
			}
			return dateTime;
		}
		// A count of 0 also takes this backward path, with no whole weeks and a remainder of 0.
		int backWeeks = -count / 5;
		int backRest = -count % 5;
		dateTime = date.AddDays(-backWeeks * 7);
		dateTime = SubtractWorkdays(dateTime, backRest);
		if (holidays != null)
		{
			for (int j = 0; j < holidays.Length; j++)
			{
				DayOfWeek holidayDay = holidays[j].DayOfWeek;
				if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
				{
					continue;
				}
				// A weekday holiday in [result, date) moves the result one workday earlier; from
				// Sunday that is 2 days and from Monday 3, both landing on Friday.
				if (holidays[j] >= dateTime && holidays[j] < date)
				{
					switch (dateTime.DayOfWeek)
					{
					case DayOfWeek.Sunday:
						dateTime = dateTime.AddDays(-2.0);
						break;
					case DayOfWeek.Monday:
						dateTime = dateTime.AddDays(-3.0);
						break;
					default:
						dateTime = dateTime.AddDays(-1.0);
						break;
					}
				}
			}
		}
		return dateTime;
	}

	/// <summary>
	/// 返回两个日期之间的工作日数目，并扣除节假日。
	/// </summary>
	internal static object CountWorkdays(DateTime startDate, DateTime endDate, DateTime[] holidays, bool dateMode)
	{
		double startSerial = (int)FormatDetector.ToSerialDate(startDate, dateMode);
		double endSerial = (int)FormatDetector.ToSerialDate(endDate, dateMode);
		// days counts calendar days inclusively, so equal dates give 1. An end date before the
		// start swaps the two and negates the result.
		int days = (int)(endSerial - startSerial + 1.0);
		bool negative = false;
		if (days <= 0)
		{
			negative = true;
			DateTime swapDate = startDate;
			startDate = endDate;
			endDate = swapDate;
			double swapSerial = startSerial;
			startSerial = endSerial;
			endSerial = swapSerial;
			days = (int)(endSerial - startSerial + 1.0);
		}
		// Inside one week, a Sunday start and a Saturday end are taken off, and so is each weekday
		// holiday in (start, end]; Monday to Friday gives 5.
		if (SpansWeekend(startDate, endDate, startSerial, endSerial))
		{
			if (startDate.DayOfWeek == 0)
			{
				days--;
			}
			if (endDate.DayOfWeek == DayOfWeek.Saturday)
			{
				days--;
			}
			if (holidays != null)
			{
				for (int i = 0; i < holidays.Length; i++)
				{
					DayOfWeek holidayDay = holidays[i].DayOfWeek;
					if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
					{
						continue;
					}
					if (holidays[i] > startDate && holidays[i] <= endDate)
					{
						days--;
					}
				}
			}
			if (negative)
			{
				return -days;
			}
			return days;
		}
		// Otherwise the range is split into a first partial week up to Saturday, a last partial
		// week from Sunday, and the whole weeks between them, which count 5 each. Wed 3 Jan 2024
		// to Tue 16 Jan 2024 gives 14 - 4 - 3 = 7 days between, then 3 + 2 + 5 = 10.
		days -= 7 - (int)startDate.DayOfWeek;
		double workdays = 0.0;
		switch ((int)startDate.DayOfWeek)
		{
		case 0:
		case 1:
			workdays += 5.0;
			break;
		default:
			workdays += 6 - (int)startDate.DayOfWeek;
			break;
		}
		days -= (int)endDate.DayOfWeek + 1;
		int endDay = (int)endDate.DayOfWeek;
		if (endDay != 0)
		{
			if (endDay != 6)
			{
				workdays += (int)endDate.DayOfWeek;
			}
			else
			{
				workdays += 5.0;
			}
		}
		workdays += days / 7 * 5;
		if (holidays != null)
		{
			for (int i = 0; i < holidays.Length; i++)
			{
				DayOfWeek holidayDay = holidays[i].DayOfWeek;
				if (holidayDay == DayOfWeek.Sunday || holidayDay == DayOfWeek.Saturday)
				{
					continue;
				}
				if (holidays[i] > startDate && holidays[i] <= endDate)
				{
					workdays -= 1.0;
				}
			}
		}
		if (negative)
		{
			return -workdays;
		}
		return workdays;
	}

	/// <summary>
	/// 对数组中每组年、月、日构造日期序列号。
	/// </summary>
	internal static object BuildDateTable(object[] args, Workbook2 workbook)
	{
		object[][] years = (object[][])args[0];
		object[][] months = (object[][])args[1];
		object[][] days = (object[][])args[2];
		object[][] result = new object[years.Length][];
		// Every row is given the width of the years array's first row, and an error from BuildDate
		// lands only in its own cell.
		int columns = years[0].Length;
		for (int row = 0; row < years.Length; row++)
		{
			result[row] = new object[columns];
			for (int column = 0; column < columns; column++)
			{
				object[] parts = new object[3];
				parts[0] = years[row][column];
				parts[1] = months[row][column];
				parts[2] = days[row][column];
				result[row][column] = BuildDate(parts, workbook);
			}
		}
		return result;
	}

	/// <summary>
	/// 由年、月、日构造日期序列号。
	/// </summary>
	internal static object BuildDate(object[] parts, Workbook2 workbook)
	{
		int[] values = new int[3];
		for (int i = 0; i < 3; i++)
		{
			// Each part becomes an int. A bool gives 1 or 0, a double is truncated, and a DateTime
			// gives its year, month or day depending on its position. Numeric text is parsed and
			// truncated, while other text or other types give Value.
			TypeCode typeCode = Type.GetTypeCode(parts[i].GetType());
			switch (typeCode)
			{
			case TypeCode.Boolean:
				values[i] = ((bool)parts[i]) ? 1 : 0;
				break;
			case TypeCode.Int32:
				values[i] = (int)parts[i];
				break;
			case TypeCode.Double:
				values[i] = (int)ValueConverter.ToDouble(parts[i]);
				break;
			case TypeCode.DateTime:
				switch (i)
				{
				case 0:
					values[0] = ((DateTime)parts[0]).Year;
					break;
				case 1:
					values[1] = ((DateTime)parts[1]).Month;
					break;
				case 2:
					values[2] = ((DateTime)parts[2]).Day;
					break;
				}
				break;
			case TypeCode.String:
			{
				string text = (string)parts[i];
				if (!SpreadsheetUtilities.IsNumericCandidate(text))
				{
					return ErrorValue2.Value;
				}
				values[i] = (int)double.Parse(text);
				break;
			}
			default:
				return ErrorValue2.Value;
			}
		}
		if (values[0] < 0)
		{
			return ErrorValue2.Num;
		}
		int year = values[0];
		// Years below 1900 are offset by 1900, so 99 becomes 1999.
		if (year < 1900)
		{
			year += 1900;
		}
		int month = values[1];
		int day = values[2];
		object result;
		try
		{
			// Adding from DateTime.MinValue lets months and days roll over: month 13 of 2023 is
			// January 2024, and day 0 is the last day of the month before. Results out of range,
			// or before 1900, give Num.
			DateTime date = DateTime.MinValue.AddYears(year - 1).AddMonths(month - 1).AddDays((day - 1));
			if (date.Year >= 1900)
			{
				result = FormatDetector.ToSerialDate(date, workbook.Document().IsReadOnly());
			}
			else
			{
				result = ErrorValue2.Num;
			}
		}
		catch
		{
			result = ErrorValue2.Num;
		}
		return result;
	}
}
