/*
 * A recurrence pattern whose start day is set to Monday by every constructor. The two constructors
 * that take an interval run the base constructor first and then throw for a negative interval.
 * BuildRecurrence turns the pattern into a DailyRecurrence, with a count of -1 falling back to 1.
 */
using RenvoNex.Outlook;

internal partial class CalendarPattern : RecurrencePattern {
	public CalendarPattern(System.DateTime start) : base(start)
	{
		pno = RenvoNex.Outlook.OutlookCalendarDay.Monday;
	}

	public CalendarPattern(int count) : base(count)
	{
		pno = RenvoNex.Outlook.OutlookCalendarDay.Monday;
	}

	public CalendarPattern(System.DateTime start, int interval) : base(start, interval)
	{
		pno = RenvoNex.Outlook.OutlookCalendarDay.Monday;

		if (interval < 0)
		{
		    throw new System.ArgumentException("Interval should be >= 0.");
		}
	}

	public CalendarPattern(int count, int interval) : base(count, interval)
	{
		pno = RenvoNex.Outlook.OutlookCalendarDay.Monday;

		if (interval < 0)
		{
		    throw new System.ArgumentException("Interval should be >= 0.");
		}
	}

	internal CalendarPattern()
	{
		pno = RenvoNex.Outlook.OutlookCalendarDay.Monday;
	}

	internal RenvoNex.Outlook.OutlookCalendarDay GetStartDay()
	{
		return pno;
	}

	internal void SetStartDay(RenvoNex.Outlook.OutlookCalendarDay value)
	{
		// Only a value whose integer form is greater than 7 is rejected: 8 throws, while 7 is
		// stored.
		if ((int)value > 7)
		{
		    throw new System.ArgumentOutOfRangeException("StartDay");
		}

		this.pno = value;
	}

	internal override AbstractEntity BuildRecurrence()
	{
		DailyRecurrence    recurrence;
		recurrence = new DailyRecurrence();

		// A count of -1 is passed on as 1; any other count, for example 5, is passed on unchanged.
		recurrence.cib((this.GetCount() != -1) ? this.GetCount() : 1);

		return recurrence;
	}
}
