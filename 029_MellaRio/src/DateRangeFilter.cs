/*
 * Tests spreadsheet date and number values against a period chosen by the kind field, such as this
 * week, last quarter, a fixed month, or above or below a column's average. ComputeRange must run
 * before matching for the average and week kinds, because it stores the average in start or the
 * week's first and last day numbers in start and end. Both Matches overloads reduce their input to
 * a serial number and hand it to MatchesSerial. MatchesSerial compares the number with the stored
 * bounds, or turns it back into a DateTime and compares it with DateTime.Now.
 */
using System;

internal class DateRangeFilter {
	private CellFont kind;
	private object start;
	private object end;

	internal DateRangeFilter() {
	}

	/// <summary>
	/// Copies any bounds ComputeRange stored along with the kind, so the copy can match without
	/// recomputing.
	/// </summary>
	internal void CopyFrom(DateRangeFilter other) {
		this.kind = other.kind;
		this.end = other.end;
		this.start = other.start;
	}

	public CellFont Kind {
		get {
			return this.kind;
		}
		set {
			this.kind = value;
		}
	}

	public object Start {
		get {
			return this.start;
		}
		set {
			this.start = value;
		}
	}

	public object End {
		get {
			return this.end;
		}
		set {
			this.end = value;
		}
	}

	/// <summary>
	/// Reads rows firstRow through lastRow inclusive in a single column; other kinds need no
	/// precomputation and return unchanged.
	/// </summary>
	internal void ComputeRange(SheetDataWriter sheet, int column, int firstRow, int lastRow) {
		DateTime day;
		switch (this.kind) {
			case CellFont.AboveAverage:
			case CellFont.BelowAverage:
				// Empty cells and cells that are neither numbers nor dates are skipped; if none
				// are counted, sum / count is 0 / 0, giving NaN, and every later comparison
				// against it is false.
				int count = 0;
				double sum = 0d;
				for (int row = firstRow; row <= lastRow; row++) {
					Cell3 cell = sheet.GetCellAt(row, column);
					if (cell == null) {
						continue;
					}
					if (cell.ValueType() == CellType2.DateTime || cell.ValueType() == CellType2.Number) {
						sum += cell.ConvertToDouble();
						count++;
					}
				}
				this.start = sum / count;
				return;
			case CellFont.LastWeek:
				day = DateTime.Now.AddDays(-7d);
				break;
			case CellFont.NextWeek:
				day = DateTime.Now.AddDays(7d);
				break;
			case CellFont.ThisWeek:
				day = DateTime.Now;
				break;
			default:
				return;
		}
		// The serial is truncated to a whole day and the week runs Sunday to Saturday: a serial of
		// 45000 on a Wednesday (DayOfWeek 3) gives start 44997 and end 45003.
		double serial = (int)DateConverter.ToSerialDate(day, sheet.Workbook.GetBook().GetSettings().GetDate1904());
		this.start = serial - (int)day.DayOfWeek;
		this.end = serial + 6d - (int)day.DayOfWeek;
	}

	internal bool Matches(object value, bool date1904) {
		if (this.kind == CellFont.Null) {
			return true;
		}
		// Non-date objects never match, while null is tested as serial 0.
		if (value != null && !(value is DateTime)) {
			return false;
		}
		double serial = value == null ? 0d : DateConverter.ToSerialDate((DateTime)value, date1904);
		return this.MatchesSerial(serial, date1904);
	}

	internal bool Matches(Cell3 cell, bool date1904) {
		if (this.kind == CellFont.Null) {
			return true;
		}
		// A missing cell is tested as serial 0; text and other cell types never match.
		if (cell != null && cell.ValueType() != CellType2.Number && cell.ValueType() != CellType2.DateTime) {
			return false;
		}
		double serial = cell == null ? 0d : cell.ConvertToDouble();
		return this.MatchesSerial(serial, date1904);
	}

	private bool MatchesSerial(double serial, bool date1904) {
		// The average kinds unbox Start as a double, so ComputeRange must already have set it.
		switch (this.kind) {
			case CellFont.AboveAverage:
				return serial > (double)this.Start;
			case CellFont.BelowAverage:
				return serial < (double)this.Start;
		}
		DateTime date = DateConverter.FromSerialDate(serial, date1904);
		DateTime now = DateTime.Now;
		switch (this.kind) {
			// Across a year boundary, only a December date matches, and only while the current
			// month is January.
			case CellFont.LastMonth:
				if (date.Year != now.Year) {
					return date.Year + 1 == now.Year && date.Month == 12 && now.Month == 1;
				}
				return date.Month + 1 == now.Month;
			case CellFont.LastQuarter:
				// The quarter is the ceiling of month / 3, so month 11 gives 3.67, which rounds up
				// to 4.
				if (date.Year != now.Year) {
					return date.Year + 1 == now.Year
					       && Math.Ceiling(date.Month / 3f) == 4d
					       && Math.Ceiling(now.Month / 3f) == 1d;
				}
				return Math.Ceiling(date.Month / 3f) + 1d == Math.Ceiling(now.Month / 3f);
			case CellFont.LastWeek:
			case CellFont.NextWeek:
			case CellFont.ThisWeek:
				// Dropping the time of day lets any moment on the first or last day fall inside
				// the inclusive range.
				double day = (int)DateConverter.ToSerialDate(date, date1904);
				if (!(day >= (double)this.start)) {
					return false;
				}
				return day <= (double)this.end;
			case CellFont.LastYear:
				return date.Year + 1 == now.Year;
			// The fixed month and quarter kinds ignore the year.
			case CellFont.M1:
				return date.Month == 1;
			case CellFont.M10:
				return date.Month == 10;
			case CellFont.M11:
				return date.Month == 11;
			case CellFont.M12:
				return date.Month == 12;
			case CellFont.M2:
				return date.Month == 2;
			case CellFont.M3:
				return date.Month == 3;
			case CellFont.M4:
				return date.Month == 4;
			case CellFont.M5:
				return date.Month == 5;
			case CellFont.M6:
				return date.Month == 6;
			case CellFont.M7:
				return date.Month == 7;
			case CellFont.M8:
				return date.Month == 8;
			case CellFont.M9:
				return date.Month == 9;
			case CellFont.NextMonth:
				if (date.Year != now.Year) {
					return date.Year - 1 == now.Year && date.Month == 1 && now.Month == 12;
				}
				return date.Month - 1 == now.Month;
			case CellFont.NextQuarter:
				if (date.Year != now.Year) {
					return date.Year - 1 == now.Year
					       && Math.Ceiling(date.Month / 3f) == 1d
					       && Math.Ceiling(now.Month / 3f) == 4d;
				}
				return Math.Ceiling(date.Month / 3f) - 1d == Math.Ceiling(now.Month / 3f);
			case CellFont.NextYear:
				return date.Year - 1 == now.Year;
			case CellFont.Null:
				return true;
			case CellFont.Q1:
				return date.Month >= 1 && date.Month <= 3;
			case CellFont.Q2:
				return date.Month >= 4 && date.Month <= 6;
			case CellFont.Q3:
				return date.Month >= 7 && date.Month <= 9;
			case CellFont.Q4:
				return date.Month >= 10 && date.Month <= 12;
			case CellFont.ThisMonth:
				return date.Year == now.Year && date.Month == now.Month;
			case CellFont.ThisQuarter:
				return date.Year == now.Year && Math.Ceiling(date.Month / 3f) == Math.Ceiling(now.Month / 3f);
			case CellFont.ThisYear:
				return date.Year == now.Year;
			case CellFont.Today:
				return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
			case CellFont.Tomorrow:
				// Moving the date back one day and comparing it with today tests for tomorrow;
				// Yesterday moves it forward instead.
				date = date.AddDays(-1d);
				return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
			// Today's date counts as inside the range.
			case CellFont.YearToDate:
				if (date.Year != now.Year) {
					return false;
				}
				if (date.Month < now.Month) {
					return true;
				}
				return date.Month == now.Month && date.Day <= now.Day;
			case CellFont.Yesterday:
				date = date.AddDays(1d);
				return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
			default:
				return true;
		}
	}
}
