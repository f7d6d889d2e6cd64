// Constructors of TimeOfDayValue (the iCalendar TIME value, Essentials.cs) that its own two-argument constructors and
// DateTimeValue.2 call and no copy declares: the time with its zone and UTC flag; a UTC value is written HHmmss followed by Z.
using System;

internal partial class TimeOfDayValue
{
	public TimeOfDayValue(TimeZoneDefinition2 zone, bool utc)
		: this(DateTime.Now, zone, utc)
	{
	}

	public TimeOfDayValue(DateTime value, TimeZoneDefinition2 zone, bool utc)
		: base(value, utc ? UtcTimeFormat : TimeFormat)
	{
		timeZone = zone;
		isUtc = utc;
	}
}
