/*
 * Holds a weekly recurrence as a day-of-week flag set plus an interval and turns it into a WEEKLY
 * rule. Read fills the flags from a binary stream; the interval comes from the base class or the
 * setter. ToRecurrenceRule uses whatever state is set when it is called.
 */
using System;
using System.IO;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal sealed class WeeklyRecurrencePattern : RecurrencePatternBase, IOutlookRecurrencePattern
{
	private OutlookCalendarDayOfWeek daysOfWeek;

	public WeeklyRecurrencePattern()
	{
		Frequency = OutlookRecurrenceFrequency.Weekly;
	}

	public override uint Interval
	{
		get
		{
			return interval;
		}
		set
		{
			interval = value;
		}
	}

	public OutlookCalendarDayOfWeek DayOfWeek
	{
		get
		{
			return daysOfWeek;
		}
		set
		{
			daysOfWeek = value;
		}
	}

	internal override void Read(BinaryReader reader)
	{
		// The flags fit in one byte, so only the low byte of the day-of-week mask can be set here.
		daysOfWeek = (OutlookCalendarDayOfWeek)reader.ReadByte();
		// Skips three more bytes, so Read always consumes four bytes from the stream.
		reader.ReadBytes(3);
	}

	internal override RecurrenceRule2 ToRecurrenceRule()
	{
		RecurrenceRule2 rule = new RecurrenceRule2("WEEKLY", (int)GetRecurrenceType());
		rule.SetInterval((int)interval);
		// Days are tested Sunday through Saturday, so ByDay follows week order. Monday|Friday
		// flags give Monday then Friday, and zero flags give no ByDay entries.
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Sunday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Sunday);
		}
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Monday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Monday);
		}
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Tuesday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Tuesday);
		}
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Wednesday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Wednesday);
		}
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Thursday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Thursday);
		}
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Friday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Friday);
		}
		if ((daysOfWeek & OutlookCalendarDayOfWeek.Saturday) != 0)
		{
			rule.ByDay.Add(ByDayEntry.Saturday);
		}
		return rule;
	}
}
