/*
 * Holds the day part of a recurrence: either a fixed day number (StartOffset) or a week-of-month
 * and day-of-week pair, plus an interval stored in Count. CreateRule turns it into one of two
 * DataObject kinds. A nonzero StartOffset gives a ScalarItem; otherwise a RuleWriter carries the
 * week and day where they are set.
 */
using System;
using RenvoNex.Outlook;

internal partial class RecurrenceDayRule : RecurrenceRuleBase {
	public RecurrenceDayRule() {
        // -1 marks the week and day as unset. CreateRule checks this through the Index properties.
        this.weekOfMonth = -1;
		this.dayOfWeek = -1;
		this.startOffset = 0;
	}

    public RecurrenceDayRule(int startOffset, int interval) : this() {
        if (interval < 0) {
            throw new System.ArgumentException("Interval should be >= 0.");
        }
		// The offset is stored here without the 1–31 range check that the property setter applies.
		this.startOffset = startOffset;
		this.Count = interval;
	}

    public RecurrenceDayRule(MeetingResponse weekOfMonth, OutlookCalendarDay dayOfWeek, int interval) : this() {
        if (interval < 0) {
            throw new System.ArgumentException("Interval should be >= 0.");
        }
		this.weekOfMonth = (int) weekOfMonth;
		this.dayOfWeek = (int) dayOfWeek;
		this.Count = interval;
	}

    internal int DayOfWeekIndex {
        get {
            return this.dayOfWeek;
        }
	}

    public OutlookCalendarDay DayOfWeek {
        get {
            return (OutlookCalendarDay) this.dayOfWeek;
        }
        set {
            this.dayOfWeek = (int) value;
        }
	}

    public int StartOffset {
        get {
            return this.startOffset;
        }
        set {
            // Only 1 through 31 is accepted here. The 0 left by the default constructor sends
            // CreateRule down the week/day branch.
            if (value < 1 || value > 31) {
                throw new System.ArgumentException("StartOffset should be 0< and <=31 .");
            }
            this.startOffset = value;
        }
	}

    internal int WeekOfMonthIndex {
        get {
            return this.weekOfMonth;
        }
	}

    public MeetingResponse WeekOfMonth {
        get {
            return (MeetingResponse) this.weekOfMonth;
        }
        set {
            this.weekOfMonth = (int) value;
        }
	}

    internal override DataObject CreateRule() {
		if (this.StartOffset != 0) {
			ScalarItem item = new ScalarItem();
			// A GetCount of -1 becomes an interval of 1.
			item.dcg(GetCount() != -1 ? GetCount() : 1);
			item.SetAmount(this.StartOffset);
			return item;
		}

        RuleWriter writer = new RuleWriter();
        writer.dcg(GetCount() == -1 ? 1 : GetCount());
        if (this.WeekOfMonthIndex != -1) {
            // The week value is shifted down by one, so a WeekOfMonth of 2 is passed as 1.
            writer.dck((ExportFormat4)((int) this.WeekOfMonth - 1));
        }

        if (this.DayOfWeekIndex != -1) {
            // Each day value maps to the TimeZoneCode of the same name. A value outside these
            // cases adds nothing to the writer.
            switch (this.DayOfWeek) {
                case OutlookCalendarDay.Monday:
                    writer.dck(TimeZoneCode.Monday);
                    break;
                case OutlookCalendarDay.Tuesday:
                    writer.dck(TimeZoneCode.Tuesday);
                    break;
                case OutlookCalendarDay.Wednesday:
                    writer.dck(TimeZoneCode.Wednesday);
                    break;
                case OutlookCalendarDay.Thursday:
                    writer.dck(TimeZoneCode.Thursday);
                    break;
                case OutlookCalendarDay.Friday:
                    writer.dck(TimeZoneCode.Friday);
                    break;
                case OutlookCalendarDay.Saturday:
                    writer.dck(TimeZoneCode.Saturday);
                    break;
                case OutlookCalendarDay.Sunday:
                    writer.dck(TimeZoneCode.Sunday);
                    break;
                case OutlookCalendarDay.Day:
                    writer.dck(TimeZoneCode.Day);
                    break;
                case OutlookCalendarDay.WeekDay:
                    writer.dck(TimeZoneCode.WeekDay);
                    break;
                case OutlookCalendarDay.WeekendDay:
                    writer.dck(TimeZoneCode.WeekendDay);
                    break;
            }
        }

		return writer;
	}
}
