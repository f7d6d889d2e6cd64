using System;
/// <summary>
/// Holds one user's busy entries, per-weekday working windows and time zone, built from a free/busy
/// result, and turns a date into that day's working time range.
/// </summary>
internal sealed class WorkingHoursSettings
{
	private string userName;
	private TimeZoneDefinition4 timeZone;
	private UserBusyEntryCollection calendarEvents = new UserBusyEntryCollection();
	private ReferenceCollection daySchedules = new ReferenceCollection();
	public WorkingHoursSettings()
	{
	}
	/// <summary>
	/// Throws ArgumentException on a null or empty user and ArgumentNullException on a null view; a
	/// null event array or null working hours just leaves the lists empty.
	/// </summary>
	internal WorkingHoursSettings(string user, FreeBusyResult freeBusyView)
	{
		this.calendarEvents = new UserBusyEntryCollection();
		this.daySchedules = new ReferenceCollection();
		if (string.IsNullOrEmpty(user))
		{
			throw new System.ArgumentException("User is not specified.", "user");
		}
		if (freeBusyView == null)
		{
			throw new System.ArgumentNullException("freeBusyView");
		}
		this.userName = user;
		if (freeBusyView.CalendarEventArray != null)
		{
			CalendarEvent[] events = freeBusyView.CalendarEventArray;
			for (int i = 0; i < events.Length; i++)
			{
				CalendarEvent calendarEvent = events[i];
				this.calendarEvents.Add(new UserBusyEntry(calendarEvent));
			}
		}
		if (freeBusyView.GetWorkingHours() != null)
		{
			this.timeZone = freeBusyView.GetWorkingHours().mka();
			PagingInfo[] periods = freeBusyView.GetWorkingHours().WorkingPeriodArray;
			for (int i = 0; i < periods.Length; i++)
			{
				PagingInfo period = periods[i];
				// Offset and Limit are read as minutes after midnight, so 540 and 1020 give a
				// 09:00 to 17:00 window.
				System.TimeSpan t = System.TimeSpan.FromMinutes((double)period.Offset);
				System.TimeSpan t2 = System.TimeSpan.FromMinutes((double)period.Limit);
				// Cursor holds space-separated day names; repeated spaces are dropped, and names
				// are matched case-insensitively after ToLower.
				string[] days = period.Cursor.Split(new char[]
				{
					' '
				}, System.StringSplitOptions.RemoveEmptyEntries);
				for (int k = 0; k < days.Length; k++)
				{
					string text = days[k];
					// Unknown day names fall through with no window added, so that day counts as
					// non-working.
					switch (text.ToLower())
					{
						case "sunday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Sunday, t, t2));
							break;
						case "monday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Monday, t, t2));
							break;
						case "tuesday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Tuesday, t, t2));
							break;
						case "wednesday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Wednesday, t, t2));
							break;
						case "thursday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Thursday, t, t2));
							break;
						case "friday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Friday, t, t2));
							break;
						case "saturday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Saturday, t, t2));
							break;
						// The group names expand to several days: weekday is Monday to Friday,
						// weekendday is Saturday and Sunday, day is all seven.
						case "weekday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Monday, t, t2));
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Tuesday, t, t2));
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Wednesday, t, t2));
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Thursday, t, t2));
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Friday, t, t2));
							break;
						case "weekendday":
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Saturday, t, t2));
							this.daySchedules.Add(new DayTimeWindow(System.DayOfWeek.Sunday, t, t2));
							break;
						case "day":
							// Relies on DayOfWeek running Sunday=0 to Saturday=6 in order.
							for (System.DayOfWeek dayOfWeek = System.DayOfWeek.Sunday; dayOfWeek <= System.DayOfWeek.Saturday; dayOfWeek++)
							{
								this.daySchedules.Add(new DayTimeWindow(dayOfWeek, t, t2));
							}
							break;
					}
				}
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string UserName()
	{
		return this.userName;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public UserBusyEntryCollection CalendarEvents()
	{
		return this.calendarEvents;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ReferenceCollection DaySchedules()
	{
		return this.daySchedules;
	}
	/// <summary>
	/// Only the first window matching the date's weekday is used; later duplicates for the same day
	/// are ignored.
	/// </summary>
	public SizeRange GetTimeRange(System.DateTime date)
	{
		DayTimeWindow window = null;
		for (int i = 0; i < this.daySchedules.Count; i++)
		{
			if (this.daySchedules[i].Weekday() == date.DayOfWeek)
			{
				window = this.daySchedules[i];
				break;
			}
		}
		if (window == null)
		{
			// A day with no window yields an empty SizeRange rather than null.
			return new SizeRange();
		}
		SizeRange result = new SizeRange();
		// The window is first stamped on the date as UTC, then shifted by the zone and daylight
		// offsets, and finally turned into machine local time.
		result.bli(new System.DateTime(date.Year, date.Month, date.Day, window.Start().Hours, window.Start().Minutes, window.Start().Seconds, System.DateTimeKind.Utc));
		result.blj(new System.DateTime(date.Year, date.Month, date.Day, window.End().Hours, window.End().Minutes, window.End().Seconds, System.DateTimeKind.Utc));
		if (this.timeZone != null)
		{
			// The base zone offset in minutes is added to both ends before the daylight check, so
			// the comparisons below run on the shifted times.
			result.bli(result.blh().AddMinutes((double)this.timeZone.iiq()));
			result.blj(result.blj().AddMinutes((double)this.timeZone.iiq()));
			try
			{
				System.DateTime standardStart = this.timeZone.iir().gji(date.Year);
				System.DateTime daylightStart = this.timeZone.iis().gji(date.Year);
				// The two transition dates for the year split it into periods; the ordering check
				// covers zones where the daylight date falls before or after the standard date in
				// the calendar year.
				if (result.blh() > standardStart)
				{
					if (daylightStart > standardStart && result.blh() > daylightStart)
					{
						result.bli(result.blh().AddMinutes((double)this.timeZone.iis().gje()));
					}
					else
					{
						result.bli(result.blh().AddMinutes((double)this.timeZone.iir().gje()));
					}
				}
				else if (daylightStart < standardStart && result.blh() < daylightStart)
				{
					result.bli(result.blh().AddMinutes((double)this.timeZone.iir().gje()));
				}
				else
				{
					result.bli(result.blh().AddMinutes((double)this.timeZone.iis().gje()));
				}
				// The end time goes through the same test on its own, so a window that crosses a
				// transition can get different offsets at each end.
				if (result.blj() > standardStart)
				{
					if (daylightStart > standardStart && result.blj() > daylightStart)
					{
						result.blj(result.blj().AddMinutes((double)this.timeZone.iis().gje()));
					}
					else
					{
						result.blj(result.blj().AddMinutes((double)this.timeZone.iir().gje()));
					}
				}
				else if (daylightStart < standardStart && result.blj() < daylightStart)
				{
					result.blj(result.blj().AddMinutes((double)this.timeZone.iir().gje()));
				}
				else
				{
					result.blj(result.blj().AddMinutes((double)this.timeZone.iis().gje()));
				}
			}
			catch (System.InvalidOperationException)
			{
			}
		}
		// ToLocalTime reads the UTC kind set above; the result is in the local zone of the running
		// machine.
		result.bli(result.blh().ToLocalTime());
		result.blj(result.blj().ToLocalTime());
		return result;
	}
}
