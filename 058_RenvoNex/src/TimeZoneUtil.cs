// Written from its callers (TimeOfDayValue's constructors; the NetSpell.cs rendering names it TimeZoneHelper.GetTimeZone):
// whether a date-time's zone is UTC, which makes the value a UTC one. The UTC zone is TimeZoneComponent2.Instance() (the
// zone a date-time gets when none is given) or a zone whose TZID is UTC.
using System;

internal static class TimeZoneUtil
{
	internal static bool IsUtc(TimeZoneDefinition2 zone)
	{
		if (zone == null)
			return false;
		if (ReferenceEquals(zone, TimeZoneDefinition2.Instance()))
			return true;
		return string.Equals(zone.GetTZId(), "UTC", StringComparison.OrdinalIgnoreCase);
	}
}
