/*
 * Builds, for a UTC offset written as text such as "-0500", a list of named time-zone definitions
 * in iCalendar form. Each definition is a document holding a zone name property and one or two
 * sub-components. CreateZoneGroup picks a per-offset builder by exact string match. Each builder
 * creates a new list and fills it by calling CreateZone for fixed-offset zones or
 * CreateZoneWithDaylight for zones with a yearly switch. Those two leaf builders assemble property
 * lists (start, offsets, recurrence rule, sub-component name), wrap them in standard or daylight
 * components and pair them with the zone name; nothing is cached, so every call yields new
 * objects.
 */
using System.Collections.Generic;

/// <summary>
/// Holds no fields; every member is static and builds its result from literals and arguments alone,
/// so calls need no setup and no particular order.
/// </summary>
internal class TimeZoneCatalog
{
    /// <summary>
    /// Maps the offset text to its group with a case-sensitive ordinal string switch, so the sign
    /// and four digits must match exactly: "+0000" works, but "0000", "-0000" or "+00:00" do not. A
    /// null or unmatched offset, including half-hour values such as "+0530", matches no case and
    /// yields the empty list made on entry rather than null or an exception. Example: "-0500"
    /// selects CreateEasternZones and returns its three documents.
    /// </summary>
    internal static CalendarComponentList CreateZoneGroup (string offset)
    {
        // Default result; each matching case replaces it with the builder's own list, so this
        // instance is returned only when no case matches.
        var zones = new CalendarComponentList ();

        switch (offset)
        {
            case "-0100":

                zones = TimeZoneCatalog.CreateAzoresZones ();

                break;

            case "-0200":

                zones = TimeZoneCatalog.CreateMidAtlanticZones ();

                break;

            case "-0300":

                zones = TimeZoneCatalog.CreateSouthAmericaZones ();

                break;

            case "-0400":

                zones = TimeZoneCatalog.CreateAtlanticSouthZones ();

                break;

            case "-0500":

                zones = TimeZoneCatalog.CreateEasternZones ();

                break;

            case "-0600":

                zones = TimeZoneCatalog.CreateCentralZones ();

                break;

            case "-0700":

                zones = TimeZoneCatalog.CreateMountainZones ();

                break;

            case "-0800":

                zones = TimeZoneCatalog.CreatePacificZones ();

                break;

            case "-0900":

                zones = TimeZoneCatalog.CreateAlaskanZones ();

                break;

            case "-1000":

                zones = TimeZoneCatalog.CreateHawaiianZones ();

                break;

            case "-1100":

                zones = TimeZoneCatalog.CreateSamoaZones ();

                break;

            case "-1200":

                zones = TimeZoneCatalog.CreateDatelineZones ();

                break;

            case "+0000":

                zones = TimeZoneCatalog.CreateGreenwichZones ();

                break;

            case "+0100":

                zones = TimeZoneCatalog.CreateWestEuropeZones ();

                break;

            case "+0200":

                zones = TimeZoneCatalog.CreateSouthAfricaZones ();

                break;

            case "+0300":

                zones = TimeZoneCatalog.CreateArabZones ();

                break;

            case "+0400":

                zones = TimeZoneCatalog.CreateArabianZones ();

                break;

            case "+0500":

                zones = TimeZoneCatalog.CreateWestAsiaZones ();

                break;

            case "+0600":

                zones = TimeZoneCatalog.CreateCentralAsiaZones ();

                break;

            case "+0700":

                zones = TimeZoneCatalog.CreateSouthEastAsiaZones ();

                break;

            case "+0800":

                zones = TimeZoneCatalog.CreateTaipeiZones ();

                break;

            case "+0900":

                zones = TimeZoneCatalog.CreateTokyoZones ();

                break;

            case "+1000":

                zones = TimeZoneCatalog.CreateEastAustraliaZones ();

                break;

            case "+1100":

                zones = TimeZoneCatalog.CreateCentralPacificZones ();

                break;

            case "+1200":

                zones = TimeZoneCatalog.CreateFijiZones ();

                break;
        }

        return zones;
    }

    /// <summary>
    /// The -0100 group. Azores moves between -0100 and +0000, while Cape Verde stays at -0100 all
    /// year.
    /// </summary>
    internal static CalendarComponentList CreateAzoresZones ()
    {
        var item = new CalendarComponentList ();

        // Arguments come in two sets, one per sub-component. Standard begins 20001029T030000 and
        // recurs on the last Sunday of October (BYDAY=-1SU;BYMONTH=10), going from +0000 back to
        // -0100. Daylight begins 20010325T020000 and recurs on the last Sunday of March, going
        // from -0100 to +0000. Each start date is itself an instance of its rule.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Azores Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0000", "-0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "-0100", "+0000", "Daylight Savings Time"));
        // Fixed-offset entry: the null start and rule leave those properties out, and offsetFrom
        // equals offsetTo, so the zone has a single standard sub-component that never changes.
        item.TryAdd (TimeZoneCatalog.CreateZone ("Cape Verde Standard Time", null, null, "-0100", "-0100", "Standard Time"));

        return item;
    }

    /// <summary>
    /// Single-entry group for -0200, with a September-to-March daylight cycle between -0200 and
    /// -0100.
    /// </summary>
    internal static CalendarComponentList CreateMidAtlanticZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Mid-Atlantic Standard Time", "20000924T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=9", "-0100", "-0200", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "-0200", "-0100", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The -0300 group mixes southern zones whose daylight begins in October with northern zones
    /// whose daylight begins in spring, plus one half-hour zone.
    /// </summary>
    internal static CalendarComponentList CreateSouthAmericaZones ()
    {
        var item = new CalendarComponentList ();

        // Southern-hemisphere pattern: the standard rule (second Sunday of February, BYDAY=2SU)
        // falls early in the year and the daylight rule (third Sunday of October, BYDAY=3SU) falls
        // late. As a result, the daylight start 20001015 comes before the standard start 20010211.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("E. South America Standard Time", "20010211T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=2", "-0200", "-0300", "Standard Time", "20001015T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=3SU;BYMONTH=10", "-0300", "-0200", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Greenland Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0200", "-0300", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0300", "-0200", "Daylight Savings Time"));
        // The half-hour offsets -0330/-0230 are listed under the -0300 key. Across the catalog,
        // fractional zones sit in the whole-hour group nearer zero, as "+0530" does under "+0500".
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Newfoundland Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0230", "-0330", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0330", "-0230", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("SA Eastern Standard Time", null, null, "-0300", "-0300", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Montevideo Standard Time", null, null, "-0300", "-0300", "Standard Time"));

        return item;
    }

    internal static CalendarComponentList CreateAtlanticSouthZones ()
    {
        var item = new CalendarComponentList ();

        // Uses the same 2007-based rule as the Eastern, Central Standard Time, Mountain, Pacific,
        // Pacific (Mexico) and Alaskan entries. Standard starts 20071104T020000 on the first
        // Sunday of November (BYDAY=1SU;BYMONTH=11), and daylight starts 20070311T020000 on the
        // second Sunday of March (BYDAY=2SU;BYMONTH=3). Only the offset pair differs between these
        // entries.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Atlantic Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0300", "-0400", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0400", "-0300", "Daylight Savings Time"));
        // Saturday-based rule at midnight: BYDAY=2SA selects the second Saturday. Standard
        // therefore starts 20010310T000000, the second Saturday of March 2001, and daylight starts
        // 20001014T000000, the second Saturday of October 2000.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Pacific SA Standard Time", "20010310T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SA;BYMONTH=3", "-0300", "-0400", "Standard Time", "20001014T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SA;BYMONTH=10", "-0400", "-0300", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("SA Western Standard Time", null, null, "-0400", "-0400", "Standard Time"));

        return item;
    }

    /// <summary>
    /// The -0500 group: one daylight-observing zone and two fixed zones.
    /// </summary>
    internal static CalendarComponentList CreateEasternZones ()
    {
        var item = new CalendarComponentList ();

        // How the offsets read: standard goes from -0400 to -0500, so at 02:00 on 4 November 2007
        // (read in the from-offset, as iCalendar does) local time moves back to 01:00. Daylight
        // goes from -0500 to -0400 on 11 March 2007, moving 02:00 forward to 03:00.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Eastern Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0400", "-0500", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0500", "-0400", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("SA Pacific Standard Time", null, null, "-0500", "-0500", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("US Eastern Standard Time", null, null, "-0500", "-0500", "Standard Time"));

        return item;
    }

    /// <summary>
    /// The -0600 group: three daylight zones and two fixed ones.
    /// </summary>
    internal static CalendarComponentList CreateCentralZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Central Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0500", "-0600", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0600", "-0500", "Daylight Savings Time"));
        // Uses the older pattern, starting in 2000/2001 (last Sunday of October, first Sunday of
        // April), rather than the 2007-based one. The Mexico Standard Time entry that follows
        // carries identical values under its own name.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Central Standard Time (Mexico)", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0500", "-0600", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0600", "-0500", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Mexico Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "-0500", "-0600", "Standard Time", "20010401T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "-0600", "-0500", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Central America Standard Time", null, null, "-0600", "-0600", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Canada Central Standard Time", null, null, "-0600", "-0600", "Standard Time"));

        return item;
    }

    /// <summary>
    /// The -0700 group: one fixed zone and one with the 2007-based daylight rule.
    /// </summary>
    internal static CalendarComponentList CreateMountainZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("US Mountain Standard Time", null, null, "-0700", "-0700", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Mountain Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0600", "-0700", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0700", "-0600", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The -0800 group: both entries share the same rule, times and offsets and differ only in
    /// name.
    /// </summary>
    internal static CalendarComponentList CreatePacificZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Pacific Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0700", "-0800", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0800", "-0700", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Pacific Standard Time (Mexico)", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0700", "-0800", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0800", "-0700", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The -0900 group: one daylight zone moving between -0900 and -0800.
    /// </summary>
    internal static CalendarComponentList CreateAlaskanZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Alaskan Standard Time", "20071104T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=11", "-0800", "-0900", "Standard Time", "20070311T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=2SU;BYMONTH=3", "-0900", "-0800", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// Single fixed-offset group for -1000.
    /// </summary>
    internal static CalendarComponentList CreateHawaiianZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Hawaiian Standard Time", null, null, "-1000", "-1000", "Standard Time"));

        return item;
    }

    /// <summary>
    /// Single fixed-offset group for -1100.
    /// </summary>
    internal static CalendarComponentList CreateSamoaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Samoa Standard Time", null, null, "-1100", "-1100", "Standard Time"));

        return item;
    }

    /// <summary>
    /// Single fixed-offset group for -1200.
    /// </summary>
    internal static CalendarComponentList CreateDatelineZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Dateline Standard Time", null, null, "-1200", "-1200", "Standard Time"));

        return item;
    }

    /// <summary>
    /// The +0000 group: a fixed zone at +0000 and one that moves to +0100 in summer.
    /// </summary>
    internal static CalendarComponentList CreateGreenwichZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Greenwich Standard Time", null, null, "+0000", "+0000", "Standard Time"));
        // The switch times are one hour earlier than those of the +0100 zones (01:00 for daylight,
        // 02:00 for standard), because each is read in its from-offset. 01:00 at +0000 and W.
        // Europe's 02:00 at +0100 are both 01:00 UTC, as is FLE's 03:00 at +0200.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("GMT Standard Time", "20001029T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0100", "+0000", "Standard Time", "20010325T010000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0000", "+0100", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0100 group: one fixed zone and four daylight zones that carry identical rules, times
    /// and offsets under different names.
    /// </summary>
    internal static CalendarComponentList CreateWestEuropeZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("W. Central Africa Standard Time", null, null, "+0100", "+0100", "Standard Time"));
        // Standard returns at 03:00 on the last Sunday of October (from +0200 to +0100), and
        // daylight starts at 02:00 on the last Sunday of March (from +0100 to +0200).
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("W. Europe Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Central Europe Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Romance Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Central European Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0200", "+0100", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0100", "+0200", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0200 group: two fixed zones and four daylight zones whose switch times or rules differ.
    /// </summary>
    internal static CalendarComponentList CreateSouthAfricaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("South Africa Standard Time", null, null, "+0200", "+0200", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Israel Standard Time", null, null, "+0200", "+0200", "Standard Time"));
        // FLE switches at 03:00/04:00 local time, one hour later than E. Europe and GTB, which use
        // 02:00/03:00 with the same offsets. In UTC terms, FLE changes at 01:00 and the other two
        // at 00:00.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("FLE Standard Time", "20001029T040000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0300", "+0200", "Standard Time", "20010325T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0200", "+0300", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("E. Europe Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0300", "+0200", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0200", "+0300", "Daylight Savings Time"));
        // Egypt changes on Fridays at midnight, with the last Friday of September for standard and
        // the first Friday of May for daylight. Its start dates 20000929 and 20010504 follow the
        // same weekday patterns.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Egypt Standard Time", "20000929T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1FR;BYMONTH=9", "+0300", "+0200", "Standard Time", "20010504T000000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1FR;BYMONTH=5", "+0200", "+0300", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("GTB Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0300", "+0200", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0200", "+0300", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0300 group: three fixed zones and three daylight zones, including the half-hour Iran
    /// entry.
    /// </summary>
    internal static CalendarComponentList CreateArabZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Arab Standard Time", null, null, "+0300", "+0300", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("E. Africa Standard Time", null, null, "+0300", "+0300", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Georgian Standard Time", null, null, "+0300", "+0300", "Standard Time"));
        // First-Sunday rules: daylight starts 20010401T030000 (first Sunday of April) and standard
        // starts 20001001T040000 (first Sunday of October), each at a local hour read in its
        // from-offset.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Arabic Standard Time", "20001001T040000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+0400", "+0300", "Standard Time", "20010401T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+0300", "+0400", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Russian Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0400", "+0300", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0300", "+0400", "Daylight Savings Time"));
        // BYDAY=4TU selects the fourth Tuesday of September, matching the start date 20000926.
        // Daylight follows the first Sunday of March, beginning 20010304. The offsets move between
        // +0330 and +0430.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Iran Standard Time", "20000926T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=4TU;BYMONTH=9", "+0430", "+0330", "Standard Time", "20010304T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=3", "+0330", "+0430", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0400 group: four fixed zones, one of them at +0430, and Azerbaijan with the common
    /// last-Sunday rule.
    /// </summary>
    internal static CalendarComponentList CreateArabianZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Arabian Standard Time", null, null, "+0400", "+0400", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Armenian Standard Time", null, null, "+0400", "+0400", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Caucasus Standard Time", null, null, "+0400", "+0400", "Standard Time"));
        // The half-hour +0430 zone is listed under +0400, since CreateZoneGroup has no +0430 key.
        item.TryAdd (TimeZoneCatalog.CreateZone ("Afghanistan Standard Time", null, null, "+0430", "+0430", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Azerbaijan Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0500", "+0400", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0400", "+0500", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0500 group, holding the +0530 and +0545 zones as well.
    /// </summary>
    internal static CalendarComponentList CreateWestAsiaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("West Asia Standard Time", null, null, "+0500", "+0500", "Standard Time"));
        // Offsets are HHMM text, so "+0545" means five hours and 45 minutes, not a decimal
        // fraction of an hour.
        item.TryAdd (TimeZoneCatalog.CreateZone ("India Standard Time", null, null, "+0530", "+0530", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Nepal Standard Time", null, null, "+0545", "+0545", "Standard Time"));
        // Common last-Sunday pattern, shared with the Russian, Azerbaijan, N. Central Asia, North
        // Asia, North Asia East, Yakutsk and Vladivostok entries. Standard starts at 03:00 on the
        // last Sunday of October (20001029), daylight at 02:00 on the last Sunday of March
        // (20010325), with offsets one hour apart.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Ekaterinburg Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0600", "+0500", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0500", "+0600", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0600 group, holding the +0630 zone as well.
    /// </summary>
    internal static CalendarComponentList CreateCentralAsiaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Central Asia Standard Time", null, null, "+0600", "+0600", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Sri Lanka Standard Time", null, null, "+0600", "+0600", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Myanmar Standard Time", null, null, "+0630", "+0630", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("N. Central Asia Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0700", "+0600", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0600", "+0700", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0700 group: one fixed zone and one with the last-Sunday rule.
    /// </summary>
    internal static CalendarComponentList CreateSouthEastAsiaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("SE Asia Standard Time", null, null, "+0700", "+0700", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("North Asia Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0800", "+0700", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0700", "+0800", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0800 group; its first entry is a southern-hemisphere zone whose rules start in 2008.
    /// </summary>
    internal static CalendarComponentList CreateTaipeiZones ()
    {
        var item = new CalendarComponentList ();

        // Standard comes first in the year, on the last Sunday of March (20080330), and daylight
        // on the last Sunday of October (20081026), moving between +0800 and +0900.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("W. Australia Standard Time", "20080330T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0900", "+0800", "Standard Time", "20081026T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0800", "+0900", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Taipei Standard Time", null, null, "+0800", "+0800", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("China Standard Time", null, null, "+0800", "+0800", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Singapore Standard Time", null, null, "+0800", "+0800", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("North Asia East Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+0900", "+0800", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0800", "+0900", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +0900 group, holding two +0930 zones as well: one fixed and one with daylight.
    /// </summary>
    internal static CalendarComponentList CreateTokyoZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Tokyo Standard Time", null, null, "+0900", "+0900", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("Korea Standard Time", null, null, "+0900", "+0900", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("AUS Central Standard Time", null, null, "+0930", "+0930", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Yakutsk Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+1000", "+0900", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+0900", "+1000", "Daylight Savings Time"));
        // Offsets +0930/+1030. Standard starts on the first Sunday of April (20080406T030000) and
        // daylight on the first Sunday of October (20081005T020000), the same dates as the
        // Tasmania and AUS Eastern entries.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Cen. Australia Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1030", "+0930", "Standard Time", "20081005T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+0930", "+1030", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +1000 group: two fixed zones and three daylight zones.
    /// </summary>
    internal static CalendarComponentList CreateEastAustraliaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("E. Australia Standard Time", null, null, "+1000", "+1000", "Standard Time"));
        item.TryAdd (TimeZoneCatalog.CreateZone ("West Pacific Standard Time", null, null, "+1000", "+1000", "Standard Time"));
        // This entry and the AUS Eastern entry carry identical values under different names.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Tasmania Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1100", "+1000", "Standard Time", "20081005T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+1000", "+1100", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("Vladivostok Standard Time", "20001029T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10", "+1100", "+1000", "Standard Time", "20010325T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3", "+1000", "+1100", "Daylight Savings Time"));
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("AUS Eastern Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1100", "+1000", "Standard Time", "20081005T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=10", "+1000", "+1100", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// The +1100 group, with a single fixed zone.
    /// </summary>
    internal static CalendarComponentList CreateCentralPacificZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Central Pacific Standard Time", null, null, "+1100", "+1100", "Standard Time"));

        return item;
    }

    internal static CalendarComponentList CreateFijiZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Fiji Standard Time", null, null, "+1200", "+1200", "Standard Time"));
        // Daylight begins on the last Sunday of September (BYDAY=-1SU;BYMONTH=9, first on
        // 20080928) and standard on the first Sunday of April (20080406), moving between +1200 and
        // +1300.
        item.TryAdd (TimeZoneCatalog.CreateZoneWithDaylight ("New Zealand Standard Time", "20080406T030000", "FREQ=YEARLY;INTERVAL=1;BYDAY=1SU;BYMONTH=4", "+1300", "+1200", "Standard Time", "20080928T020000", "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=9", "+1200", "+1300", "Daylight Savings Time"));

        return item;
    }

    /// <summary>
    /// Builds a one-entry list for a fixed +1300 zone, in the same way as the other groups.
    /// </summary>
    internal static CalendarComponentList CreateTongaZones ()
    {
        var item = new CalendarComponentList ();

        item.TryAdd (TimeZoneCatalog.CreateZone ("Tonga Standard Time", null, null, "+1300", "+1300", "Standard Time"));

        return item;
    }

    /// <summary>
    /// Builds one zone document holding only a standard sub-component. The from and to offsets and
    /// the sub-component name are always set; a null startDate or recurrence leaves that property
    /// out. Fixed zones in this catalog pass null for both and the same offset twice. The name
    /// parameter becomes the document's own zone name property, while zoneName names the
    /// sub-component, such as "Standard Time".
    /// </summary>
    internal static CalendarDocument CreateZone (string name, string startDate, string recurrence, string offsetFrom, string offsetTo, string zoneName)
    {
        var item = new PropertyList ();

        if (startDate != null)
        {
            item.AddProperty (new StartDateProperty (startDate));
        }

        item.AddProperty (new TimeZoneOffsetFromProperty (offsetFrom));
        item.AddProperty (new TimeZoneOffsetToProperty (offsetTo));

        if (recurrence != null)
        {
            // Each rule gets its own new empty NamedNodeList, so no list is shared between rules.
            // The rule text is handed unchanged to the constructor, in forms such as
            // "FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10".
            item.AddProperty (new RecurrenceRule (new NamedNodeList (), recurrence));
        }

        item.AddProperty (new TimeZoneName (zoneName));

        // The filled property list becomes the standard sub-component. A second list carries only
        // the zone name for the document header.
        var item2 = new StandardTime (item);
        var item3 = new PropertyList ();

        item3.AddProperty (new RenvoNex.Outlook.TimeZoneProperty (name));

        var item4 = new CalendarComponentList ();

        // The component list gets one entry, the standard sub-component; the result of TryAdd is
        // ignored here, as it is in the group builders.
        item4.TryAdd (item2);

        return new CalendarDocument (item3, item4);
    }

    /// <summary>
    /// Builds a zone document with both a standard and a daylight sub-component. The parameters
    /// come in two sets of five, each in the order start, rule, from, to, sub-component name. By
    /// the convention every caller follows, standard goes from the daylight offset to the standard
    /// offset and daylight goes the other way; Eastern, for example, passes -0400→-0500 and
    /// -0500→-0400. In every call shown, each start date falls on its rule's weekday pattern.
    /// </summary>
    internal static CalendarDocument CreateZoneWithDaylight (string name, string standardStart, string standardRule, string standardOffsetFrom, string standardOffsetTo, string standardName, string daylightStart, string daylightRule, string daylightOffsetFrom, string daylightOffsetTo, string daylightName)
    {
        // item gathers the standard properties and item2 the daylight ones. Both are filled in the
        // same property order as in CreateZone: optional start, offsets, optional rule, then name.
        var item = new PropertyList ();
        var item2 = new PropertyList ();

        if (standardStart != null)
        {
            item.AddProperty (new StartDateProperty (standardStart));
        }

        if (daylightStart != null)
        {
            item2.AddProperty (new StartDateProperty (daylightStart));
        }

        item.AddProperty (new TimeZoneOffsetFromProperty (standardOffsetFrom));
        item.AddProperty (new TimeZoneOffsetToProperty (standardOffsetTo));
        item2.AddProperty (new TimeZoneOffsetFromProperty (daylightOffsetFrom));
        item2.AddProperty (new TimeZoneOffsetToProperty (daylightOffsetTo));

        if (standardRule != null)
        {
            item.AddProperty (new RecurrenceRule (new NamedNodeList (), standardRule));
        }

        if (daylightRule != null)
        {
            item2.AddProperty (new RecurrenceRule (new NamedNodeList (), daylightRule));
        }

        item.AddProperty (new TimeZoneName (standardName));
        item2.AddProperty (new TimeZoneName (daylightName));

        var item3 = new StandardTime (item);
        var item4 = new DaylightComponent (item2);
        var item5 = new PropertyList ();

        item5.AddProperty (new RenvoNex.Outlook.TimeZoneProperty (name));

        var item6 = new CalendarComponentList ();

        // Standard is added to the component list before daylight, and both sit under the single
        // zone name held in item5.
        item6.TryAdd (item3);
        item6.TryAdd (item4);

        return new CalendarDocument (item5, item6);
    }
}
