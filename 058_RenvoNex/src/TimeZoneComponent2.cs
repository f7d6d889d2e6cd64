/*
 * Wraps time zone data behind a shared default instance built from TimeZoneDefaults.GetUTC(). One
 * constructor takes the id from a VTIMEZONE component and keeps that component. The other copies
 * the id, name and long name from a TimeZoneData. The offset and daylight queries read the kept
 * component's STANDARD and DAYLIGHT subcomponents.
 */
using System;

internal class TimeZoneComponent2
{
	private static TimeZoneComponent2 instance;

	private TimeZoneComponent timeZone;

	private string tzId;

	private string tzName;

	private string tzLongName;

	public static TimeZoneComponent2 Instance()
	{
		return instance;
	}

	public virtual string GetTZId()
	{
		return tzId;
	}

	public virtual string GetTZName()
	{
		return tzName;
	}

	public string Description()
	{
		return tzLongName;
	}

	public TimeZoneComponent2(TimeZoneComponent timeZone)
	{
		this.timeZone = timeZone;
		RenvoNex.Outlook.TimeZoneProperty prop = timeZone.GetTimeZoneId();
		tzId = prop.GetValue();
	}

	internal TimeZoneComponent2(TimeZoneData data)
	{
		tzId = data.GetTZId();
		tzName = data.GetTZName();
		tzLongName = data.GetTZLongName();
	}

	internal int GetUtcOffset()
	{
		// STANDARD is preferred, and DAYLIGHT is used only when no STANDARD is found.
		CalendarComponent component = timeZone.GetComponents().FindByName("STANDARD");
		if (component == null)
		{
			component = timeZone.GetComponents().FindByName("DAYLIGHT");
		}
		TimeZoneOffsetToProperty offsetTo = (TimeZoneOffsetToProperty)component.FindProperty("TZOFFSETTO");
		if (offsetTo == null)
		{
			// A component without a TZOFFSETTO property reports an offset of 0.
			return 0;
		}
		return (int)offsetTo.UtcOffsetTo.ToLong();
	}

	internal void UpdateOffset(int offset)
	{
		// Always throws, because offsets change only through the VTIMEZONE component itself.
		throw new NotSupportedException("Updates to the VTIMEZONE object must be performed directly");
	}

	internal bool HasDaylightTime()
	{
		CalendarComponentList components = timeZone.GetComponents().FilterByName("DAYLIGHT");
		return components.Count != 0;
	}

	static TimeZoneComponent2()
	{
		instance = new TimeZoneComponent2(TimeZoneDefaults.GetUTC());
	}
}
