/*
 * Resolves time-zone definitions by id through a per-instance table, then a process-wide
 * Hashtable, and finally TimeZoneProvider. The static constructor seeds the shared table once with
 * zone documents for the local base UTC offset, keyed by their TZID value. Find adds loaded
 * definitions to that table under their Description().
 */
using System;
using System.Collections;

internal class TimeZoneCache
{
    private static readonly Hashtable cache;
    private IDictionary zones;

    static TimeZoneCache()
    {
        cache = new Hashtable();
        DateTime utcNow = TimeZoneProvider.GetLocal().ConvertToUtc(DateTime.Now);
        TimeZoneData.OffsetInfo info = TimeZoneProvider.GetLocal().GetOffsetInfo(utcNow);
        TimeSpan offset = info.Rule.GetBaseOffset();
        // The group string carries whole hours only. A base offset of -05:30 is negated to 05:30
        // and formats as "-0500", while +01:00 formats as "+0100".
        string group = "{0}00";
        if (offset < TimeSpan.Zero)
        {
            offset = offset.Negate();
            group = string.Format(group, "-" + offset.Hours.ToString("00"));
        }
        else
        {
            group = string.Format(group, "+" + offset.Hours.ToString("00"));
        }

        CalendarComponentList documents = RenvoNex.MimeISO.ZoneDataBuilder.GetZonesByName(group);
        try
        {
            for (int i = 0; i < documents.Count; i++)
            {
                CalendarDocument document = (CalendarDocument)documents[i];
                // Hashtable.Add throws on a repeated id, and the empty catch then stops the
                // filling, so any later documents are left out.
                cache.Add(document.GetTimeZoneId().GetValue(), document);
            }
        }
        catch (Exception)
        {
        }
    }

    public static Hashtable Cache
    {
        get { return cache; }
    }

    public TimeZoneCache()
    {
        zones = new Hashtable();
    }

    public void Add(TimeZoneDefinition2 zone)
    {
        // Entries are keyed by Description(), which Find compares against the requested id. A
        // repeated description replaces the earlier zone.
        zones[zone.Description()] = zone;
    }

    public void Clear()
    {
        zones.Clear();
    }

    /// <summary>
    /// Looks in this instance first, then the shared cache, then loads by id. A preloaded
    /// CalendarDocument in the shared cache is treated as a miss.
    /// </summary>
    public TimeZoneDefinition2 Find(string id)
    {
        TimeZoneDefinition2 zone = (TimeZoneDefinition2)zones[id];
        if (zone == null)
        {
            zone = cache[id] as TimeZoneDefinition2;
            if (zone == null)
            {
                lock (cache.SyncRoot)
                {
                    try
                    {
                        zone = Load(id);
                        if (zone != null)
                        {
                            // The entry is keyed by Description() rather than by the requested id,
                            // so later lookups hit it only when the two match. Load errors are
                            // swallowed, and Find then returns null.
                            cache[zone.Description()] = zone;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        return zone;
    }

    private TimeZoneDefinition2 Load(string id)
    {
        TimeZoneData zone = TimeZoneProvider.FindById(id);
        if (zone != null)
        {
            return new TimeZoneDefinition2(zone);
        }
        return null;
    }
}
