// Written from its callers (TimeZoneComponent2's constructor and static instance, TimeZoneCache, MeetingInvitation, which
// name it TimeZoneDefinition3: that name is the compiled EWS XML type, another class; the left-out TimeZoneDefinition2.cs
// builds the same zone wrapper from it with GetId/GetDaylightName/GetKey): a time zone of the system's zone list, over
// System.TimeZoneInfo. The TZID is the standard name (the Windows zone key and standard name agree for most zones), the key
// (long name) is the system's zone id.
using System;

internal class TimeZoneData
{
	private readonly TimeZoneInfo zone;

	internal TimeZoneData(TimeZoneInfo zone)
	{
		this.zone = zone;
	}

	/// <summary>
	/// The TZID a VTIMEZONE gets for this zone.
	/// </summary>
	internal string GetTZId()
	{
		return zone.StandardName;
	}

	internal string mie()
	{
		return GetTZId();
	}

	/// <summary>
	/// The daylight saving name.
	/// </summary>
	internal string GetTZName()
	{
		return zone.DaylightName;
	}

	/// <summary>
	/// The key the system knows the zone by.
	/// </summary>
	internal string GetTZLongName()
	{
		return zone.Id;
	}

	/// <summary>
	/// The text shown to a reader ("Time Zone: ..." lines).
	/// </summary>
	internal string GetIdentifier()
	{
		return zone.DisplayName;
	}

	internal DateTime ConvertToUtc(DateTime time)
	{
		if (time.Kind == DateTimeKind.Utc)
			return time;
		return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), zone);
	}

	/// <summary>
	/// The rule in force at a UTC moment: its base (standard) offset and the daylight saving delta.
	/// </summary>
	internal OffsetInfo GetOffsetInfo(DateTime utc)
	{
		DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zone);
		TimeSpan delta = TimeSpan.Zero;
		foreach (TimeZoneInfo.AdjustmentRule rule in zone.GetAdjustmentRules())
		{
			if (rule.DateStart <= local.Date && local.Date <= rule.DateEnd)
			{
				delta = rule.DaylightDelta;
				break;
			}
		}
		return new OffsetInfo(new OffsetRule(zone.BaseUtcOffset), delta);
	}

	internal class OffsetInfo
	{
		internal OffsetInfo(OffsetRule rule, TimeSpan offset)
		{
			Rule = rule;
			Offset = offset;
		}

		internal OffsetRule Rule { get; private set; }

		/// <summary>
		/// What daylight saving time adds to the base offset.
		/// </summary>
		internal TimeSpan Offset { get; private set; }
	}

	internal class OffsetRule
	{
		private readonly TimeSpan baseOffset;

		internal OffsetRule(TimeSpan baseOffset)
		{
			this.baseOffset = baseOffset;
		}

		internal TimeSpan GetBaseOffset()
		{
			return baseOffset;
		}

		internal TimeSpan mhp()
		{
			return baseOffset;
		}
	}
}
