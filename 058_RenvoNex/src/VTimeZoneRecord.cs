/*
 * Parses a binary time-zone definition into a name plus a list of rule properties. It can add the
 * first rule to a calendar as a VTIMEZONE component unless one with the same name is already
 * there. It converts times with the first rule and moves to and from OutlookTimeZone.
 */
using System;
using System.IO;
using System.Text;

internal sealed class VTimeZoneRecord
{
    #region Internal methods
    internal static VTimeZoneRecord Read(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("apptTimeZoneDefRecur");
        }

        VTimeZoneRecord record = new VTimeZoneRecord();
        using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
        {
            reader.ReadBytes(2);
            // Example: a stored value of 30 gives headerEnd 34, so the rule count is read from
            // offset 32.
            int headerEnd = reader.ReadUInt16() + 4;
            reader.ReadBytes(2);
            // The name length is a byte count of UTF-16 text, so 10 bytes give a 5-character name.
            int nameLength = reader.ReadUInt16();
            record.zoneName = Encoding.Unicode.GetString(reader.ReadBytes(nameLength));
            // The seek is taken from the header length, not from where the name ended.
            reader.BaseStream.Position = headerEnd - 2;
            int ruleCount = (int)reader.ReadUInt16();
            while (ruleCount > 0)
            {
                record.components.Add(Property.hnj(reader));
                --ruleCount;
            }
        }
        return record;
    }
    internal static VTimeZoneRecord FromBytes(byte[] data)
    {
        VTimeZoneRecord record = new VTimeZoneRecord();
        record.components.Add(Property.hnj(data));
        return record;
    }

    /// <summary>
    /// Does nothing when there are no rules.
    /// </summary>
    internal void WriteTo(CalendarFile calendar)
    {
        if (components == null)
        {
            return;
        }

        if (components.Count < 1)
        {
            return;
        }

        ExpandOptions timeZones = calendar.GetComponents("VTIMEZONE");
        if (timeZones != null && timeZones.Count > 0)
        {
            foreach (CalendarComponent component in timeZones)
            {
                // A VTIMEZONE whose name matches zoneName, ignoring case, is already present, so
                // nothing is added.
                if (component is TimeZoneInfoSource && ((TimeZoneInfoSource)component).__n5feceb66ffc86f38d952786c().__n4fc82b26aecb47d2868c4efb().Equals(zoneName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
        }

        // Only the first rule is exported, tagged with zoneName as its id.
        TimeZoneInfoSource timeZone = (TimeZoneInfoSource)components[0].hno();
        timeZone.fdu().glf(new TimeZoneIdProperty(zoneName));
        calendar.GetComponents().TryAdd(timeZone);
    }

    /// <summary>
    /// Returns the time unchanged when there are no rules.
    /// </summary>
    internal DateTime ConvertToLocal(DateTime time)
    {
        if (components == null || components.Count < 1)
        {
            return time;
        }

        Property rule = components[0];

        DateTime universaltime = time.ToUniversalTime();
        // The UTC ticks are kept and only the kind is changed to Local.
        universaltime = new DateTime(universaltime.Ticks, DateTimeKind.Local);

        // The offset subtracted is hnl() plus either hnn() or hnm(), chosen by hnj. For example,
        // hnl() of 300 and hnn() of -60 subtract 240 minutes.
        if (rule.hnj(universaltime))
        {
            return universaltime.AddMinutes(-((double)(rule.hnl() + rule.hnn())));
        }
        else
        {
            return universaltime.AddMinutes(-((double)(rule.hnl() + rule.hnm())));
        }
    }

    internal RenvoNex.Outlook.OutlookTimeZone ToOutlookTimeZone()
    {
        return new RenvoNex.Outlook.OutlookTimeZone(this);
    }

    internal void LoadFrom(RenvoNex.Outlook.OutlookTimeZone timeZone)
    {
        zoneName = timeZone.Name;
        components = timeZone.vn.components;
    }
    #endregion

    #region Private fields
    private string zoneName;
    private PropertyList2 components = new PropertyList2();
    #endregion

    #region Properties

    /// <summary>
    /// Time zone name.
    /// </summary>
    public string ZoneName
    {
        get
        {
            return zoneName;
        }
        set
        {
            zoneName = value;
        }
    }

    public PropertyList2 Components
    {
        get
        {
            return components;
        }
        set { components = value; }
    }
    #endregion
}
