/*
 * Turns a UTC offset string such as "-0500" into a collection of time zone definitions grouped
 * under that offset. GetZonesByName looks the string up in a table built on first use and shared
 * through KeywordTables.KeyTableDk, which maps 25 whole-hour offsets from -1200 to +1200 to case
 * numbers. The switch then calls the matching Build...Zones method. Each of those builds its zones
 * with CreateStandardRule, for a single fixed offset, or CreateZoneWithDaylightRule, for a
 * standard plus a daylight sub-rule, and passes each zone to rmw on a fresh ExpandOptions. The
 * sub-rules hold iCalendar-style properties: a start time, the offsets in force before and after a
 * change, a yearly recurrence rule and a name.
 */
using System.Collections.Generic;
namespace RenvoNex.MimeISO
{
	/// <summary>
	/// Has only static members, and the only state kept between calls is the lookup table stored on
	/// KeywordTables.
	/// </summary>
	internal class ZoneDataBuilder
	{
		/// <summary>
		/// Returns the zones grouped under an offset key, or an empty ExpandOptions when offset is
		/// null or is not one of the 25 keys. The dictionary uses its default string comparer, so
		/// the match is exact and the key must be a sign plus four digits. For example, "-0500"
		/// finds the Eastern group, while "-05:00", "-500" or "0500" fall through to the empty
		/// result. Every path builds new objects, so each call returns a fresh collection.
		/// </summary>
		internal static ExpandOptions GetZonesByName(string offset)
		{
			if (offset != null)
			{
				int num;
				// The table is created only when the static field is still null, so later calls
				// skip this block. The capacity of 25 equals the number of entries.
				if (KeywordTables.KeyTableDk == null)
				{
					// Values 0 to 11 stand for -0100 through -1200, 12 stands for +0000, and 13 to
					// 24 stand for +0100 through +1200. The switch below depends on these exact
					// numbers, so adding or renumbering a key here also needs the matching case
					// changed.
					KeywordTables.KeyTableDk = new Dictionary<string, int>(25)
					{
						{
							"-0100",
							0
						},
						{
							"-0200",
							1
						},
						{
							"-0300",
							2
						},
						{
							"-0400",
							3
						},
						{
							"-0500",
							4
						},
						{
							"-0600",
							5
						},
						{
							"-0700",
							6
						},
						{
							"-0800",
							7
						},
						{
							"-0900",
							8
						},
						{
							"-1000",
							9
						},
						{
							"-1100",
							10
						},
						{
							"-1200",
							11
						},
						{
							"+0000",
							12
						},
						{
							"+0100",
							13
						},
						{
							"+0200",
							14
						},
						{
							"+0300",
							15
						},
						{
							"+0400",
							16
						},
						{
							"+0500",
							17
						},
						{
							"+0600",
							18
						},
						{
							"+0700",
							19
						},
						{
							"+0800",
							20
						},
						{
							"+0900",
							21
						},
						{
							"+1000",
							22
						},
						{
							"+1100",
							23
						},
						{
							"+1200",
							24
						}
					};
				}
				// On a miss, TryGetValue sets num to 0, but the switch is reached only on a hit,
				// so a missing key never lands in case 0.
				if (KeywordTables.KeyTableDk.TryGetValue(offset, out num))
				{
					// Each value from 0 to 24 held by the table has a case here, so only null or
					// unknown keys reach the empty result below.
					switch (num)
					{
					case 0:
						return ZoneDataBuilder.BuildAzoresZones();
					case 1:
						return ZoneDataBuilder.BuildMidAtlanticZones();
					case 2:
						return ZoneDataBuilder.BuildSouthAmericaZones();
					case 3:
						return ZoneDataBuilder.BuildAtlanticZones();
					case 4:
						return ZoneDataBuilder.BuildEasternZones();
					case 5:
						return ZoneDataBuilder.BuildCentralZones();
					case 6:
						return ZoneDataBuilder.BuildMountainZones();
					case 7:
						return ZoneDataBuilder.BuildPacificZones();
					case 8:
						return ZoneDataBuilder.BuildAlaskanZones();
					case 9:
						return ZoneDataBuilder.BuildHawaiianZones();
					case 10:
						return ZoneDataBuilder.BuildSamoaZones();
					case 11:
						return ZoneDataBuilder.BuildDatelineZones();
					case 12:
						return ZoneDataBuilder.BuildGreenwichZones();
					case 13:
						return ZoneDataBuilder.BuildCentralEuropeZones();
					case 14:
						return ZoneDataBuilder.BuildEasternEuropeZones();
					case 15:
						return ZoneDataBuilder.BuildMiddleEastZones();
					case 16:
						return ZoneDataBuilder.BuildArabianZones();
					case 17:
						return ZoneDataBuilder.BuildWestAsiaZones();
					case 18:
						return ZoneDataBuilder.BuildCentralAsiaZones();
					case 19:
						return ZoneDataBuilder.BuildSoutheastAsiaZones();
					case 20:
						return ZoneDataBuilder.BuildChinaZones();
					case 21:
						return ZoneDataBuilder.BuildJapanZones();
					case 22:
						return ZoneDataBuilder.BuildAustraliaZones();
					case 23:
						return ZoneDataBuilder.BuildCentralPacificZones();
					case 24:
						return ZoneDataBuilder.BuildNewZealandZones();
					}
				}
			}
			// An unknown or null key yields a collection with no zones rather than null.
			return new ExpandOptions();
		}

		/// <summary>
		/// Key -0100. Azores gets both sub-rules. Standard time begins on the last Sunday of
		/// October at 03:00, moving from +0000 to -0100. Daylight time begins on the last Sunday of
		/// March at 02:00, moving from -0100 to +0000. Cape Verde keeps -0100 all year, so it has
		/// no start and no recurrence rule.
		/// </summary>
		internal static ExpandOptions BuildAzoresZones()
		{
			ExpandOptions zones = new ExpandOptions();
			// After the id, the arguments come in two groups of five: start, rule, offset from,
			// offset to and name for standard time, then the same five for daylight time. "From"
			// is the offset in force before the change and "to" is the offset after it.
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Azores Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0000", "-0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "-0100", "+0000", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Cape Verde Standard Time", null, null, "-0100", "-0100", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0200 maps to a single zone. Its standard period starts on the last Sunday of
		/// September and its daylight period on the last Sunday of March, moving between -0200 and
		/// -0100.
		/// </summary>
		internal static ExpandOptions BuildMidAtlanticZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Mid-Atlantic Standard Time", "20000924T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=9", "-0100", "-0200", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "-0200", "-0100", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0300. Not every zone here has exactly -0300 as its standard offset: Newfoundland
		/// uses -0330, with -0230 in daylight time. E. South America starts standard time on the
		/// second Sunday of February and daylight time on the third Sunday of October, the reverse
		/// of the northern zones.
		/// </summary>
		internal static ExpandOptions BuildSouthAmericaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("E. South America Standard Time", "20010211T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=2", "-0200", "-0300", "Standard Time", "20001015T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=3SU;BYMONTH=10", "-0300", "-0200", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Greenland Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0200", "-0300", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0300", "-0200", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Newfoundland Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0230", "-0330", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0330", "-0230", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("SA Eastern Standard Time", null, null, "-0300", "-0300", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Montevideo Standard Time", null, null, "-0300", "-0300", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0400. Atlantic uses the second-Sunday-of-March and first-Sunday-of-November rules
		/// with 2007 start dates. Pacific SA changes at midnight on the second Saturday (2SA) of
		/// March, when standard time begins, and of October.
		/// </summary>
		internal static ExpandOptions BuildAtlanticZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Atlantic Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0300", "-0400", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0400", "-0300", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Pacific SA Standard Time", "20010310T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SA;BYMONTH=3", "-0300", "-0400", "Standard Time", "20001014T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SA;BYMONTH=10", "-0400", "-0300", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("SA Western Standard Time", null, null, "-0400", "-0400", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0500. Eastern's standard sub-rule starts 2007-11-04 at 02:00 and recurs on the
		/// first Sunday (1SU) of November, shifting from -0400 to -0500. Its daylight sub-rule
		/// recurs on the second Sunday (2SU) of March, shifting from -0500 to -0400. The other two
		/// zones stay at -0500.
		/// </summary>
		internal static ExpandOptions BuildEasternZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Eastern Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0400", "-0500", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0500", "-0400", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("SA Pacific Standard Time", null, null, "-0500", "-0500", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("US Eastern Standard Time", null, null, "-0500", "-0500", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0600. The first zone uses the March and November rules. The two Mexico entries
		/// switch to standard time on the last Sunday of October and to daylight time on the first
		/// Sunday of April.
		/// </summary>
		internal static ExpandOptions BuildCentralZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Central Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0500", "-0600", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0600", "-0500", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Central Standard Time (Mexico)", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0500", "-0600", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0600", "-0500", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Mexico Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0500", "-0600", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0600", "-0500", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Central America Standard Time", null, null, "-0600", "-0600", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Canada Central Standard Time", null, null, "-0600", "-0600", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0700. Unlike most groups, the fixed -0700 zone is passed to rmw here before the
		/// zone with daylight rules.
		/// </summary>
		internal static ExpandOptions BuildMountainZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("US Mountain Standard Time", null, null, "-0700", "-0700", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Mountain Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0600", "-0700", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0700", "-0600", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0800. Both entries carry the same dates, rules and offsets and differ only in their
		/// id.
		/// </summary>
		internal static ExpandOptions BuildPacificZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Pacific Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0700", "-0800", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0800", "-0700", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Pacific Standard Time (Mexico)", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0700", "-0800", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0800", "-0700", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -0900: a single zone using the same March and November rules as Eastern, but
		/// shifting between -0900 and -0800.
		/// </summary>
		internal static ExpandOptions BuildAlaskanZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Alaskan Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0800", "-0900", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0900", "-0800", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -1000: a single zone fixed at -1000 with no daylight sub-rule.
		/// </summary>
		internal static ExpandOptions BuildHawaiianZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Hawaiian Standard Time", null, null, "-1000", "-1000", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -1100: a single zone fixed at -1100.
		/// </summary>
		internal static ExpandOptions BuildSamoaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Samoa Standard Time", null, null, "-1100", "-1100", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key -1200, the lowest key in the table: a single zone fixed at -1200.
		/// </summary>
		internal static ExpandOptions BuildDatelineZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Dateline Standard Time", null, null, "-1200", "-1200", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0000. GMT Standard Time moves from +0000 to +0100 at 01:00 on the last Sunday of
		/// March and back at 02:00 on the last Sunday of October. Greenwich keeps +0000 all year.
		/// </summary>
		internal static ExpandOptions BuildGreenwichZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Greenwich Standard Time", null, null, "+0000", "+0000", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("GMT Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0100", "+0000", "Standard Time", "20010325T010000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0000", "+0100", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0100. The four daylight zones have identical rules. On the last Sunday of March at
		/// 02:00 the clock moves from +0100 to +0200, and on the last Sunday of October at 03:00 it
		/// moves back from +0200 to +0100. W. Central Africa stays at +0100.
		/// </summary>
		internal static ExpandOptions BuildCentralEuropeZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("W. Central Africa Standard Time", null, null, "+0100", "+0100", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("W. Europe Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Central Europe Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Romance Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Central European Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0200. FLE changes one hour later than E. Europe and GTB: at 03:00 in March and
		/// 04:00 in October. Egypt uses Fridays: the last Friday of September (-1FR) for standard
		/// time and the first Friday of May (1FR) for daylight time, both at midnight.
		/// </summary>
		internal static ExpandOptions BuildEasternEuropeZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("South Africa Standard Time", null, null, "+0200", "+0200", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Israel Standard Time", null, null, "+0200", "+0200", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("FLE Standard Time", "20001029T040000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0300", "+0200", "Standard Time", "20010325T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0200", "+0300", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("E. Europe Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0300", "+0200", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0200", "+0300", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Egypt Standard Time", "20000929T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1FR;BYMONTH=9", "+0300", "+0200", "Standard Time", "20010504T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1FR;BYMONTH=5", "+0200", "+0300", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("GTB Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0300", "+0200", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0200", "+0300", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0300. Iran, whose standard offset is +0330, is grouped here. Its standard period
		/// starts on the fourth Tuesday of September (4TU) and its daylight period on the first
		/// Sunday of March. Arabic Standard Time uses the first Sundays of October and April.
		/// </summary>
		internal static ExpandOptions BuildMiddleEastZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Arab Standard Time", null, null, "+0300", "+0300", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("E. Africa Standard Time", null, null, "+0300", "+0300", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Georgian Standard Time", null, null, "+0300", "+0300", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Arabic Standard Time", "20001001T040000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+0400", "+0300", "Standard Time", "20010401T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+0300", "+0400", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Russian Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0400", "+0300", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0300", "+0400", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Iran Standard Time", "20000926T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=4TU;BYMONTH=9", "+0430", "+0330", "Standard Time", "20010304T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=3", "+0330", "+0430", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0400. Afghanistan at +0430 sits beside the whole-hour zones, and Azerbaijan is the
		/// only zone here with a daylight sub-rule.
		/// </summary>
		internal static ExpandOptions BuildArabianZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Arabian Standard Time", null, null, "+0400", "+0400", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Armenian Standard Time", null, null, "+0400", "+0400", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Caucasus Standard Time", null, null, "+0400", "+0400", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Afghanistan Standard Time", null, null, "+0430", "+0430", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Azerbaijan Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0500", "+0400", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0400", "+0500", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0500. India (+0530) and Nepal (+0545) can be reached through GetZonesByName only
		/// with this key, because the table has no half-hour or quarter-hour keys.
		/// </summary>
		internal static ExpandOptions BuildWestAsiaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("West Asia Standard Time", null, null, "+0500", "+0500", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("India Standard Time", null, null, "+0530", "+0530", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Nepal Standard Time", null, null, "+0545", "+0545", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Ekaterinburg Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0600", "+0500", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0500", "+0600", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0600. Myanmar at +0630 is grouped here, and N. Central Asia is the only zone with a
		/// daylight sub-rule.
		/// </summary>
		internal static ExpandOptions BuildCentralAsiaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Central Asia Standard Time", null, null, "+0600", "+0600", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Sri Lanka Standard Time", null, null, "+0600", "+0600", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Myanmar Standard Time", null, null, "+0630", "+0630", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("N. Central Asia Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0700", "+0600", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0600", "+0700", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0700. North Asia uses the last-Sunday rules of March and October, moving between
		/// +0700 and +0800.
		/// </summary>
		internal static ExpandOptions BuildSoutheastAsiaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("SE Asia Standard Time", null, null, "+0700", "+0700", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("North Asia Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0800", "+0700", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0700", "+0800", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0800. W. Australia starts standard time on the last Sunday of March and daylight
		/// time on the last Sunday of October, with 2008 start dates. This is the reverse of North
		/// Asia East, which is added last.
		/// </summary>
		internal static ExpandOptions BuildChinaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateZoneWithDaylightRule("W. Australia Standard Time", "20080330T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0900", "+0800", "Standard Time", "20081026T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0800", "+0900", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Taipei Standard Time", null, null, "+0800", "+0800", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("China Standard Time", null, null, "+0800", "+0800", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Singapore Standard Time", null, null, "+0800", "+0800", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("North Asia East Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0900", "+0800", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0800", "+0900", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +0900. AUS Central (+0930) and Cen. Australia (+0930 standard, +1030 daylight)
		/// appear here. Cen. Australia switches to standard time on the first Sunday of April and
		/// to daylight time on the first Sunday of October.
		/// </summary>
		internal static ExpandOptions BuildJapanZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Tokyo Standard Time", null, null, "+0900", "+0900", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("Korea Standard Time", null, null, "+0900", "+0900", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("AUS Central Standard Time", null, null, "+0930", "+0930", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Yakutsk Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+1000", "+0900", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0900", "+1000", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Cen. Australia Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1030", "+0930", "Standard Time", "20081005T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+0930", "+1030", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +1000. Tasmania and AUS Eastern share the April and October rules, while Vladivostok
		/// uses the March and October last-Sunday rules. All three move between +1000 and +1100.
		/// </summary>
		internal static ExpandOptions BuildAustraliaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("E. Australia Standard Time", null, null, "+1000", "+1000", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateStandardRule("West Pacific Standard Time", null, null, "+1000", "+1000", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Tasmania Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1100", "+1000", "Standard Time", "20081005T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+1000", "+1100", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("Vladivostok Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+1100", "+1000", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+1000", "+1100", "Daylight Savings Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("AUS Eastern Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1100", "+1000", "Standard Time", "20081005T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+1000", "+1100", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +1100: a single fixed-offset zone.
		/// </summary>
		internal static ExpandOptions BuildCentralPacificZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Central Pacific Standard Time", null, null, "+1100", "+1100", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Key +1200, the highest key in the table. New Zealand's daylight period starts on the
		/// last Sunday of September (-1SU) and its standard period on the first Sunday of April,
		/// moving between +1200 and +1300. Fiji stays at +1200.
		/// </summary>
		internal static ExpandOptions BuildNewZealandZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Fiji Standard Time", null, null, "+1200", "+1200", "Standard Time");
			zones.rmw(zone);
			zone = ZoneDataBuilder.CreateZoneWithDaylightRule("New Zealand Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1300", "+1200", "Standard Time", "20080928T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=9", "+1200", "+1300", "Daylight Savings Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Builds a collection holding one zone fixed at +1300, in the same shape as the
		/// fixed-offset groups above.
		/// </summary>
		internal static ExpandOptions BuildTongaZones()
		{
			ExpandOptions zones = new ExpandOptions();
			TimeZoneInfoSource zone = ZoneDataBuilder.CreateStandardRule("Tonga Standard Time", null, null, "+1300", "+1300", "Standard Time");
			zones.rmw(zone);
			return zones;
		}

		/// <summary>
		/// Builds one zone with a single standard sub-rule. Properties are added in a fixed order:
		/// start if given, offset from, offset to, rule if given, then name. Every caller in this
		/// file passes null for both start and rule, so those zones carry only two equal offsets
		/// and a name, which is a constant offset with no transitions. The rule is placed in its
		/// own ExpandOptions and handed to TimeZoneInfoSource together with the zone-level list.
		/// </summary>
		internal static TimeZoneInfoSource CreateStandardRule(string zoneId, string start, string rule, string offsetFrom, string offsetTo, string name)
		{
			PropertyList properties = new PropertyList();
			// A null start leaves the start property out entirely, rather than adding it with an
			// empty value.
			if (start != null)
			{
				properties.AddProperty(new DtStartProperty(start));
			}
			properties.AddProperty(new UtcOffsetFromProperty(offsetFrom));
			properties.AddProperty(new TzOffsetToProperty(offsetTo));
			// The rule string goes to RecurrenceRuleProperty unchanged, with an empty parameter
			// list. This method does no checking of the string.
			if (rule != null)
			{
				properties.AddProperty(new RecurrenceRuleProperty(new ParameterList(), rule));
			}
			properties.AddProperty(new TimeZoneNameProperty(name));
			StandardRule value = new StandardRule(properties);
			PropertyList zoneProperties = new PropertyList();
			// The zone-level list holds only the id. The type is written with its full
			// RenvoNex.Outlook namespace, so it resolves to that TimeZoneProperty.
			zoneProperties.AddProperty(new RenvoNex.Outlook.TimeZoneProperty(zoneId));
			ExpandOptions rules = new ExpandOptions();
			rules.rmw(value);
			return new TimeZoneInfoSource(zoneProperties, rules);
		}

		/// <summary>
		/// Builds one zone with a standard and a daylight sub-rule from two parallel groups of five
		/// arguments. Each list gets start, from, to, rule and name in the same order
		/// CreateStandardRule uses. For Eastern, standard goes from -0400 to -0500 and daylight
		/// from -0500 to -0400, so each sub-rule's "from" offset is the other's "to" offset. The
		/// standard rule is passed to rmw before the daylight rule, into one shared ExpandOptions.
		/// </summary>
		internal static TimeZoneInfoSource CreateZoneWithDaylightRule(string zoneId, string standardStart, string standardRule, string standardOffsetFrom, string standardOffsetTo, string standardName, string daylightStart, string daylightRule, string daylightOffsetFrom, string daylightOffsetTo, string daylightName)
		{
			PropertyList standardProperties = new PropertyList();
			PropertyList daylightProperties = new PropertyList();
			// Each start is optional on its own, although every caller in this file passes both.
			if (standardStart != null)
			{
				standardProperties.AddProperty(new DtStartProperty(standardStart));
			}
			if (daylightStart != null)
			{
				daylightProperties.AddProperty(new DtStartProperty(daylightStart));
			}
			standardProperties.AddProperty(new UtcOffsetFromProperty(standardOffsetFrom));
			standardProperties.AddProperty(new TzOffsetToProperty(standardOffsetTo));
			daylightProperties.AddProperty(new UtcOffsetFromProperty(daylightOffsetFrom));
			daylightProperties.AddProperty(new TzOffsetToProperty(daylightOffsetTo));
			if (standardRule != null)
			{
				standardProperties.AddProperty(new RecurrenceRuleProperty(new ParameterList(), standardRule));
			}
			if (daylightRule != null)
			{
				daylightProperties.AddProperty(new RecurrenceRuleProperty(new ParameterList(), daylightRule));
			}
			// Names go last in both lists, after the optional rules.
			standardProperties.AddProperty(new TimeZoneNameProperty(standardName));
			daylightProperties.AddProperty(new TimeZoneNameProperty(daylightName));
			// The lists are wrapped only after every property has been added to them.
			StandardRule standard = new StandardRule(standardProperties);
			DaylightRule daylight = new DaylightRule(daylightProperties);
			PropertyList zoneProperties = new PropertyList();
			zoneProperties.AddProperty(new RenvoNex.Outlook.TimeZoneProperty(zoneId));
			ExpandOptions rules = new ExpandOptions();
			rules.rmw(standard);
			rules.rmw(daylight);
			return new TimeZoneInfoSource(zoneProperties, rules);
		}
	}
}
