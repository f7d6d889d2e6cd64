/*
 * Filters spreadsheet values by a calendar period relative to the current date, or by how they
 * compare with the average of a column. A PeriodWindow holds a filter kind and two boxed bounds.
 * ComputeWindow must fill those bounds before IsInPeriod or IsTransactionInPeriod runs for the
 * average and week kinds, because both methods unbox Start or start and end as double. Both test
 * methods turn their input into a serial date and then back into a DateTime. They then apply the
 * same rules, reading DateTime.Now once per call.
 */
using System;

internal class PeriodWindow
{
	private FontSizeIndex filterType;

	/// <summary>
	/// Holds a boxed double. For the average kinds it is the column mean; for the week kinds it is
	/// the serial day of the first day of the week.
	/// </summary>
	private object start;

	/// <summary>
	/// Holds the boxed serial day of the last day of the week. Only the week kinds set or read it.
	/// </summary>
	private object end;

	internal PeriodWindow()
	{
	}

	/// <summary>
	/// Copies the kind and both bounds, so a copy behaves the same without calling ComputeWindow
	/// again.
	/// </summary>
	internal void CopyFrom(PeriodWindow other)
	{
		filterType = other.filterType;
		end = other.end;
		start = other.start;
	}

	public FontSizeIndex FilterType
	{
		get
		{
			return filterType;
		}
		set
		{
			filterType = value;
		}
	}

	public object Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	public object End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	/// <summary>
	/// Sets the bounds for the average and week kinds only; other kinds leave start and end
	/// untouched. The average scan covers firstRow through lastRow inclusive, in one column.
	/// </summary>
	internal void ComputeWindow(Allocator allocator, int column, int firstRow, int lastRow)
	{
		DateTime date;
		double serial;
		switch (filterType)
		{
		case FontSizeIndex.AboveAverage:
		case FontSizeIndex.BelowAverage:
			{
				int count = 0;
				double sum = 0.0;
				int row = firstRow;
				while (row <= lastRow)
				{
					Cell cell = allocator.GetCellOrCreate(row, column);
					// Only number and date cells count toward the mean; text, empty and other
					// cells are skipped.
					if (cell != null && (cell.ValueKind() == ValueKind8.DateTime || cell.ValueKind() == ValueKind8.Number))
					{
						sum += cell.ToDouble();
						count++;
					}
					row++;
				}
				// If no cell qualifies, 0.0 / 0 gives NaN. Every later comparison against NaN is
				// false, so no value passes either average filter.
				start = sum / count;
				break;
			}
		case FontSizeIndex.ThisWeek:
			date = DateTime.Now;
			// The cast to int drops the time of day, so the bounds are whole serial days.
			serial = (int)FormatDetector.ToSerialDate(date, allocator.Context().GetWorkbook().GetSettings().IsDate1904());
			// DayOfWeek counts Sunday as 0, so the window runs Sunday to Saturday. On a Wednesday
			// (3) with serial 45000, start is 44997 and end is 45003.
			start = serial - (int)date.DayOfWeek;
			end = serial + 6.0 - (int)date.DayOfWeek;
			break;
		case FontSizeIndex.NextWeek:
			// Shifting now by seven days before the same arithmetic yields the following week's
			// Sunday-to-Saturday window.
			date = DateTime.Now.AddDays(7.0);
			serial = (int)FormatDetector.ToSerialDate(date, allocator.Context().GetWorkbook().GetSettings().IsDate1904());
			start = serial - (int)date.DayOfWeek;
			end = serial + 6.0 - (int)date.DayOfWeek;
			break;
		case FontSizeIndex.LastWeek:
			// Shifting by minus seven days yields the previous week's window.
			date = DateTime.Now.AddDays(-7.0);
			serial = (int)FormatDetector.ToSerialDate(date, allocator.Context().GetWorkbook().GetSettings().IsDate1904());
			start = serial - (int)date.DayOfWeek;
			end = serial + 6.0 - (int)date.DayOfWeek;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Returns true for None. A null value is treated as serial 0, and any value that is not a
	/// DateTime fails.
	/// </summary>
	internal bool IsInPeriod(object value, bool date1904)
	{
		if (filterType == FontSizeIndex.None)
		{
			return true;
		}
		double num;
		if (value == null)
		{
			num = 0.0;
		}
		else if (value is DateTime)
		{
			num = FormatDetector.ToSerialDate((DateTime)value, date1904);
		}
		else
		{
			return false;
		}
		switch (filterType)
		{
		case FontSizeIndex.AboveAverage:
			return num > (double)Start;
		case FontSizeIndex.BelowAverage:
			return num < (double)Start;
		}
		// Converting back to DateTime lets the period rules compare year, month and day against
		// now.
		DateTime dateTime = FormatDetector.ToDateTimeValue(num, date1904);
		DateTime now = DateTime.Now;
		double day;
		switch (filterType)
		{
		case FontSizeIndex.LastMonth:
			// When the years differ, the value passes only if it is December of the previous year
			// and now is January.
			if (dateTime.Year != now.Year)
			{
				if (dateTime.Year + 1 != now.Year || dateTime.Month != 12)
				{
					return false;
				}
				return now.Month == 1;
			}
			return dateTime.Month + 1 == now.Month;
		case FontSizeIndex.LastQuarter:
			if (dateTime.Year != now.Year)
			{
				// The quarter is ceil(month / 3). For month 11, that is 11 / 3 = 3.67, which
				// rounds up to quarter 4. Across a year boundary, only quarter 4 of last year
				// against quarter 1 of now passes.
				if (dateTime.Year + 1 != now.Year || Math.Ceiling(dateTime.Month / 3.0) != 4.0)
				{
					return false;
				}
				return Math.Ceiling(now.Month / 3.0) == 1.0;
			}
			return Math.Ceiling((double)dateTime.Month / 3.0) + 1.0 == Math.Ceiling((double)now.Month / 3.0);
		case FontSizeIndex.LastWeek:
		case FontSizeIndex.NextWeek:
		case FontSizeIndex.ThisWeek:
			// The value is truncated to a whole day and then checked against the inclusive bounds
			// that ComputeWindow set.
			day = (int)FormatDetector.ToSerialDate(dateTime, date1904);
			if (!(day >= (double)start))
			{
				return false;
			}
			return day <= (double)end;
		case FontSizeIndex.LastYear:
			return dateTime.Year + 1 == now.Year;
		case FontSizeIndex.M1:
			return dateTime.Month == 1;
		case FontSizeIndex.M2:
			return dateTime.Month == 2;
		case FontSizeIndex.M3:
			return dateTime.Month == 3;
		case FontSizeIndex.M4:
			return dateTime.Month == 4;
		case FontSizeIndex.M5:
			return dateTime.Month == 5;
		case FontSizeIndex.M6:
			return dateTime.Month == 6;
		case FontSizeIndex.M7:
			return dateTime.Month == 7;
		case FontSizeIndex.M8:
			return dateTime.Month == 8;
		case FontSizeIndex.M9:
			return dateTime.Month == 9;
		case FontSizeIndex.M10:
			return dateTime.Month == 10;
		case FontSizeIndex.M11:
			return dateTime.Month == 11;
		case FontSizeIndex.M12:
			return dateTime.Month == 12;
		case FontSizeIndex.NextMonth:
			if (dateTime.Year != now.Year)
			{
				// Mirrors LastMonth. A January value of next year passes only while now is
				// December.
				if (dateTime.Year - 1 != now.Year || dateTime.Month != 1)
				{
					return false;
				}
				return now.Month == 12;
			}
			return dateTime.Month - 1 == now.Month;
		case FontSizeIndex.NextQuarter:
			if (dateTime.Year != now.Year)
			{
				if (dateTime.Year - 1 != now.Year || Math.Ceiling(dateTime.Month / 3.0) != 1.0)
				{
					return false;
				}
				return Math.Ceiling(now.Month / 3.0) == 4.0;
			}
			return Math.Ceiling((double)dateTime.Month / 3.0) - 1.0 == Math.Ceiling((double)now.Month / 3.0);
		case FontSizeIndex.NextYear:
			return dateTime.Year - 1 == now.Year;
		case FontSizeIndex.None:
			return true;
		case FontSizeIndex.Q1:
			return dateTime.Month >= 1 && dateTime.Month <= 3;
		case FontSizeIndex.Q2:
			return dateTime.Month >= 4 && dateTime.Month <= 6;
		case FontSizeIndex.Q3:
			return dateTime.Month >= 7 && dateTime.Month <= 9;
		case FontSizeIndex.Q4:
			return dateTime.Month >= 10 && dateTime.Month <= 12;
		case FontSizeIndex.ThisMonth:
			return dateTime.Year == now.Year && dateTime.Month == now.Month;
		case FontSizeIndex.ThisQuarter:
			return dateTime.Year == now.Year && Math.Ceiling((double)dateTime.Month / 3.0) == Math.Ceiling((double)now.Month / 3.0);
		case FontSizeIndex.ThisYear:
			return dateTime.Year == now.Year;
		case FontSizeIndex.Today:
			return dateTime.Year == now.Year && dateTime.Month == now.Month && dateTime.Day == now.Day;
		case FontSizeIndex.Tomorrow:
			// Moving the value back one day and comparing it with today avoids handling month and
			// year rollover.
			dateTime = dateTime.AddDays(-1.0);
			return dateTime.Year == now.Year && dateTime.Month == now.Month && dateTime.Day == now.Day;
		case FontSizeIndex.YearToDate:
			if (dateTime.Year != now.Year)
			{
				return false;
			}
			if (dateTime.Month < now.Month)
			{
				return true;
			}
			// The check includes today regardless of the time of day, and excludes later days of
			// the current month.
			return dateTime.Month == now.Month && dateTime.Day <= now.Day;
		case FontSizeIndex.Yesterday:
			dateTime = dateTime.AddDays(1.0);
			return dateTime.Year == now.Year && dateTime.Month == now.Month && dateTime.Day == now.Day;
		// Kinds not listed here let every value through.
		default:
			return true;
		}
	}

	/// <summary>
	/// Applies the same rules as IsInPeriod, but reads a cell. A Number cell is used directly as a
	/// serial date, like a DateTime cell.
	/// </summary>
	internal bool IsTransactionInPeriod(Cell cell, bool date1904)
	{
		if (filterType == FontSizeIndex.None)
		{
			return true;
		}
		// A null cell counts as serial 0; a cell holding any other kind of value fails.
		double num;
		if (cell == null)
		{
			num = 0.0;
		}
		else if (cell.ValueKind() == ValueKind8.Number || cell.ValueKind() == ValueKind8.DateTime)
		{
			num = cell.ToDouble();
		}
		else
		{
			return false;
		}
		switch (filterType)
		{
		case FontSizeIndex.AboveAverage:
			// Compares the raw cell value with the mean, so Start must already come from
			// ComputeWindow over the same column.
			return num > (double)Start;
		case FontSizeIndex.BelowAverage:
			return num < (double)Start;
		}
		// The value is rebuilt as a DateTime so the calendar rules below can work on it.
		DateTime dateTime = FormatDetector.ToDateTimeValue(num, date1904);
		DateTime now = DateTime.Now;
		double day;
		switch (filterType)
		{
		case FontSizeIndex.LastMonth:
			if (dateTime.Year != now.Year)
			{
				if (dateTime.Year + 1 != now.Year || dateTime.Month != 12)
				{
					return false;
				}
				return now.Month == 1;
			}
			return dateTime.Month + 1 == now.Month;
		case FontSizeIndex.LastQuarter:
			if (dateTime.Year != now.Year)
			{
				if (dateTime.Year + 1 != now.Year || Math.Ceiling(dateTime.Month / 3.0) != 4.0)
				{
					return false;
				}
				return Math.Ceiling(now.Month / 3.0) == 1.0;
			}
			return Math.Ceiling((double)dateTime.Month / 3.0) + 1.0 == Math.Ceiling((double)now.Month / 3.0);
		case FontSizeIndex.LastWeek:
		case FontSizeIndex.NextWeek:
		case FontSizeIndex.ThisWeek:
			// Truncating to a whole day makes any time on Saturday still match the end bound.
			day = (int)FormatDetector.ToSerialDate(dateTime, date1904);
			if (!(day >= (double)start))
			{
				return false;
			}
			return day <= (double)end;
		case FontSizeIndex.LastYear:
			return dateTime.Year + 1 == now.Year;
		case FontSizeIndex.M1:
			return dateTime.Month == 1;
		case FontSizeIndex.M2:
			return dateTime.Month == 2;
		case FontSizeIndex.M3:
			return dateTime.Month == 3;
		case FontSizeIndex.M4:
			return dateTime.Month == 4;
		case FontSizeIndex.M5:
			return dateTime.Month == 5;
		case FontSizeIndex.M6:
			return dateTime.Month == 6;
		case FontSizeIndex.M7:
			return dateTime.Month == 7;
		case FontSizeIndex.M8:
			return dateTime.Month == 8;
		case FontSizeIndex.M9:
			return dateTime.Month == 9;
		case FontSizeIndex.M10:
			return dateTime.Month == 10;
		case FontSizeIndex.M11:
			return dateTime.Month == 11;
		case FontSizeIndex.M12:
			return dateTime.Month == 12;
		case FontSizeIndex.NextMonth:
			if (dateTime.Year != now.Year)
			{
				// The year check allows only next January, and only while now is December.
				if (dateTime.Year - 1 != now.Year || dateTime.Month != 1)
				{
					return false;
				}
				return now.Month == 12;
			}
			return dateTime.Month - 1 == now.Month;
		case FontSizeIndex.NextQuarter:
			if (dateTime.Year != now.Year)
			{
				if (dateTime.Year - 1 != now.Year || Math.Ceiling(dateTime.Month / 3.0) != 1.0)
				{
					return false;
				}
				return Math.Ceiling(now.Month / 3.0) == 4.0;
			}
			// In the same year, the value's quarter must be exactly one ahead of now's quarter.
			return Math.Ceiling((double)dateTime.Month / 3.0) - 1.0 == Math.Ceiling((double)now.Month / 3.0);
		case FontSizeIndex.NextYear:
			return dateTime.Year - 1 == now.Year;
		case FontSizeIndex.None:
			return true;
		case FontSizeIndex.Q1:
			return dateTime.Month >= 1 && dateTime.Month <= 3;
		case FontSizeIndex.Q2:
			return dateTime.Month >= 4 && dateTime.Month <= 6;
		case FontSizeIndex.Q3:
			return dateTime.Month >= 7 && dateTime.Month <= 9;
		case FontSizeIndex.Q4:
			return dateTime.Month >= 10 && dateTime.Month <= 12;
		case FontSizeIndex.ThisMonth:
			return dateTime.Year == now.Year && dateTime.Month == now.Month;
		case FontSizeIndex.ThisQuarter:
			return dateTime.Year == now.Year && Math.Ceiling((double)dateTime.Month / 3.0) == Math.Ceiling((double)now.Month / 3.0);
		case FontSizeIndex.ThisYear:
			return dateTime.Year == now.Year;
		case FontSizeIndex.Today:
			return dateTime.Year == now.Year && dateTime.Month == now.Month && dateTime.Day == now.Day;
		case FontSizeIndex.Tomorrow:
			dateTime = dateTime.AddDays(-1.0);
			return dateTime.Year == now.Year && dateTime.Month == now.Month && dateTime.Day == now.Day;
		// The value must fall in the current year, on or before today.
		case FontSizeIndex.YearToDate:
			if (dateTime.Year != now.Year)
			{
				return false;
			}
			if (dateTime.Month < now.Month)
			{
				return true;
			}
			return dateTime.Month == now.Month && dateTime.Day <= now.Day;
		case FontSizeIndex.Yesterday:
			// Moving the value forward one day and comparing it with today matches yesterday.
			dateTime = dateTime.AddDays(1.0);
			return dateTime.Year == now.Year && dateTime.Month == now.Month && dateTime.Day == now.Day;
		default:
			// Any kind not handled above passes the filter.
			return true;
		}
	}
}
