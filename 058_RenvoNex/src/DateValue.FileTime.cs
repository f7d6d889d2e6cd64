// Member of DateValue (the iCalendar DATE value; DateTimeValue, the DATE-TIME value, derives from it) that its callers use
// and no copy declares (OutlookMessage2.Calendar writes DTSTART/DTEND/CREATED/DTSTAMP as .msg file times): the value as a UTC
// instant. A DATE-TIME marked UTC ("...Z") is taken as it stands; any other value is taken as local time of this machine
// (a TZID zone of the value is not applied here).
using System;

internal partial class DateValue
{
	public DateTime UniversalTime()
	{
		DateTime value = GetDateTime();
		DateTimeValue dateTime = this as DateTimeValue;
		if (dateTime != null && dateTime.GetUtc())
		{
			return DateTime.SpecifyKind(value, DateTimeKind.Utc);
		}
		return DateTime.SpecifyKind(value, DateTimeKind.Local).ToUniversalTime();
	}
}
