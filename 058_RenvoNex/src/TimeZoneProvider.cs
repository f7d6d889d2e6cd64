// Written from its callers (TimeZoneCache, MeetingInvitation, the left-out TimeZoneDefinition2.cs: GetLocal, xwi,
// FindById; TimeZoneComponent2, which names it TimeZoneDefaults: GetUTC): the zones of the system's zone list.
using System;

internal static class TimeZoneProvider
{
	internal static TimeZoneData GetLocal()
	{
		return new TimeZoneData(TimeZoneInfo.Local);
	}

	/// <summary>
	/// The zone of this machine (as GetLocal).
	/// </summary>
	internal static TimeZoneData xwi()
	{
		return GetLocal();
	}

	internal static TimeZoneData GetUTC()
	{
		return new TimeZoneData(TimeZoneInfo.Utc);
	}

	/// <summary>
	/// The zone the system knows by id; throws TimeZoneNotFoundException for an unknown id.
	/// </summary>
	internal static TimeZoneData FindById(string id)
	{
		return new TimeZoneData(TimeZoneInfo.FindSystemTimeZoneById(id));
	}
}
