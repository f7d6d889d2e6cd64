/*
 * Builds a VFREEBUSY calendar component whose typed getters each fetch one named property, cast to
 * its property class. The copying constructor takes a request component and a collection of
 * calendar components, copies the request's start and end, and computes a free/busy property.
 * Without DURATION the property lists the busy periods of events that overlap the window; with
 * DURATION it lists the free gaps that are at least that long. GetFreeBusyIntervals feeds both
 * computations, and the property is added only when it holds at least one period.
 */
using System;
using System.Collections;

internal class FreeBusyComponent : CalendarComponent
{
	public virtual ContactProperty Contact
	{
		get
		{
			return (ContactProperty)GetUniqueProperty("CONTACT");
		}
	}

	public virtual DtStartProperty DtStart
	{
		get
		{
			return (DtStartProperty)GetUniqueProperty("DTSTART");
		}
	}

	public virtual DateEndProperty DtEnd
	{
		get
		{
			return (DateEndProperty)GetUniqueProperty("DTEND");
		}
	}

	public virtual DurationProperty Duration
	{
		get
		{
			return (DurationProperty)GetUniqueProperty("DURATION");
		}
	}

	public virtual DateStampProperty DtStamp
	{
		get
		{
			return (DateStampProperty)GetUniqueProperty("DTSTAMP");
		}
	}

	public virtual OrganizerProperty Organizer
	{
		get
		{
			return (OrganizerProperty)GetUniqueProperty("ORGANIZER");
		}
	}

	public virtual UrlProperty Url
	{
		get
		{
			return (UrlProperty)GetUniqueProperty("URL");
		}
	}

	public virtual UidProperty Uid
	{
		get
		{
			return (UidProperty)GetUniqueProperty("UID");
		}
	}

	/// <summary>
	/// Each constructor that chains here starts with a DTSTAMP property; the AttendeeCollection
	/// overload does not add one.
	/// </summary>
	public FreeBusyComponent()
		: base("VFREEBUSY")
	{
		Properties.Add(new DateStampProperty());
	}

	public FreeBusyComponent(AttendeeCollection factory)
		: base("VFREEBUSY", factory)
	{
	}

	public FreeBusyComponent(DateTimeValue dtStart, DateTimeValue dtEnd)
		: this()
	{
		Properties.Add(new DtStartProperty(dtStart, true));
		Properties.Add(new DateEndProperty(dtEnd, true));
	}

	public FreeBusyComponent(DateTimeValue dtStart, DateTimeValue dtEnd, TimeSpanValue duration)
		: this()
	{
		Properties.Add(new DtStartProperty(dtStart, true));
		Properties.Add(new DateEndProperty(dtEnd, true));
		Properties.Add(new DurationProperty(duration));
	}

	public FreeBusyComponent(FreeBusyComponent source, ComponentCollection periods)
		: this()
	{
		// The source must carry DTSTART and DTEND, since both are dereferenced without a check;
		// DURATION is optional and decides which computation runs.
		DtStartProperty start = (DtStartProperty)source.GetUniqueProperty("DTSTART");
		DateEndProperty end = (DateEndProperty)source.GetUniqueProperty("DTEND");
		DurationProperty duration = (DurationProperty)source.GetUniqueProperty("DURATION");
		Properties.Add(new DtStartProperty(start.GetDate(), true));
		Properties.Add(new DateEndProperty(end.GetDate(), true));
		if (duration != null)
		{
			Properties.Add(new DurationProperty(duration.GetDuration()));
			System.DateTime value = start.GetDate().ToDateTime();
			DateTimeValue arg = new DateTimeValue(value);
			System.DateTime value2 = end.GetDate().ToDateTime();
			DateTimeValue arg2 = new DateTimeValue(value2);
			FreeBusyProperty freeBusy = GetFreeBusy(arg, arg2, duration.GetDuration(), periods);
			if (freeBusy != null && freeBusy.Periods.Count > 0)
			{
				Properties.Add(freeBusy);
			}
		}
		else
		{
			System.DateTime value3 = start.GetDate().ToDateTime();
			DateTimeValue arg3 = new DateTimeValue(value3);
			System.DateTime value4 = end.GetDate().ToDateTime();
			DateTimeValue arg4 = new DateTimeValue(value4);
			FreeBusyProperty freeBusy = GetFreeBusy(arg3, arg4, periods);
			if (freeBusy != null && freeBusy.Periods.Count > 0)
			{
				Properties.Add(freeBusy);
			}
		}
	}

	/// <summary>
	/// Keeps the combined busy periods and removes those lying wholly outside the window, meaning
	/// those that start after dtEnd or end before dtStart.
	/// </summary>
	private FreeBusyProperty GetFreeBusy(DateTimeValue dtStart, DateTimeValue dtEnd, ComponentCollection periods)
	{
		ComponentList intervals = GetFreeBusyIntervals(periods, dtStart, dtEnd);
		intervals.IsSorted(true);
		IEnumerator enumerator = intervals.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Period period = (Period)enumerator.Current;
			if (ObjectComparer.IsAfter(period.GetStart(), dtEnd) || ObjectComparer.IsBefore(period.GetEnd(), dtStart))
			{
				intervals.RemovePeriod(period);
			}
		}
		return new FreeBusyProperty(intervals);
	}

	/// <summary>
	/// Walks the busy periods and records the free gaps between them. Example: window 09:00–17:00,
	/// duration 1h, busy 10:00–11:00 and 11:30–16:30. The leading gap 09:00–10:00 is kept because
	/// 1h &gt;= 1h. The gap 11:00–11:30 and the trailing gap 16:30–17:00 are both dropped as too
	/// short.
	/// </summary>
	private FreeBusyProperty GetFreeBusy(DateTimeValue dtStart, DateTimeValue dtEnd, TimeSpanValue duration, ComponentCollection periods)
	{
		FreeBusyProperty freeBusy = new FreeBusyProperty();
		freeBusy.GetParameters().Add(ContentTypeSettings.PeriodValue);
		ComponentList busyPeriods = GetFreeBusyIntervals(periods, dtStart, dtEnd);
		DateTimeValue lastEnd = null;
		// With no busy periods at all, lastEnd starts at the window start, so the trailing check
		// reports the whole window as one gap if it is long enough.
		if (busyPeriods.Count == 0)
		{
			lastEnd = new DateTimeValue(dtStart.ToDateTime());
		}
		IEnumerator enumerator = busyPeriods.GetEnumerator();
		while (enumerator.MoveNext())
		{
			Period period = (Period)enumerator.Current;
			if (ObjectComparer.IsAfter(period.GetStart(), dtEnd) || ObjectComparer.IsBefore(period.GetEnd(), dtStart))
			{
				continue;
			}
			// A leading gap exists only when the first overlapping period starts after dtStart;
			// otherwise lastEnd stays null until that period's end.
			if (ObjectComparer.AreEqual(lastEnd, null) && ObjectComparer.IsAfter(period.GetStart(), dtStart))
			{
				lastEnd = new DateTimeValue(dtStart.ToDateTime());
			}
			if (ObjectComparer.AreNotEqual(lastEnd, null))
			{
				DurationProperty gap = new DurationProperty(lastEnd.ToDateTime(), period.GetStart().ToDateTime());
				// A gap exactly equal to the requested duration still counts as free.
				if (gap.GetDuration().CompareTo(duration) >= 0)
				{
					freeBusy.Periods.Add(new Period(lastEnd, gap.GetDuration()));
				}
			}
			lastEnd = period.GetEnd();
		}
		// Handles the trailing gap from the last busy end up to the window end.
		if (ObjectComparer.AreNotEqual(lastEnd, null))
		{
			DurationProperty gap = new DurationProperty(lastEnd.ToDateTime(), dtEnd.ToDateTime());
			if (gap.GetDuration().CompareTo(duration) >= 0)
			{
				freeBusy.Periods.Add(new Period(lastEnd, gap.GetDuration()));
			}
		}
		return freeBusy;
	}

	/// <summary>
	/// Gathers periods only from CalendarEvent2 items, ignoring other component types, and returns
	/// them combined through Union.
	/// </summary>
	private ComponentList GetFreeBusyIntervals(ComponentCollection components, DateTimeValue dtStart, DateTimeValue dtEnd)
	{
		ComponentList list = new ComponentList();
		IEnumerator enumerator = components.GetEnumerator();
		while (enumerator.MoveNext())
		{
			CalendarComponent current = (CalendarComponent)enumerator.Current;
			if (current is CalendarEvent2)
			{
				list.AddRange(((CalendarEvent2)current).GetPeriods(dtStart, dtEnd));
			}
		}
		return list.Union();
	}
}
