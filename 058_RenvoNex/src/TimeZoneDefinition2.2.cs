using System;

internal sealed class TimeZoneDefinition2 {
    private string name;
    /// <summary>
    ///Represents the time zone name</summary>
    public string Name
    {
        get {return name;}
        set {this.name = value;}
    }

    /// <summary>
    ///Represents the VTimezone definition rules</summary>
    public TimeZoneCollection Rules
    {
        get {return this.rules;}
        set {this.rules = value;}
    }

    private TimeZoneCollection rules = new TimeZoneCollection();

    /// <summary>
    /// Builds a definition with a single rule and no name.
    /// </summary>
    internal static TimeZoneDefinition2 FromRuleBytes(byte[] ruleBytes)
    {
        var a = new TimeZoneDefinition2();
        a.rules.Add(OutlookTimeZone2.FromBytes(ruleBytes));
        return a;
    }

    /// <summary>
    /// Parse APPT_TIMEZONEDEF_RECUR to Instance
    /// </summary>
    /// <param name="apptTimeZoneDefRecur">APPT_TIMEZONEDEF_RECUR property</param>
    /// <returns>Instance of this class</returns> 
    internal static TimeZoneDefinition2 Deserialize(byte[] apptTimeZoneDefRecur)
    {
        if (apptTimeZoneDefRecur == null) throw new ArgumentNullException("apptTimeZoneDefRecur");
        var fs = new TimeZoneDefinition2();
        using (var br = new System.IO.BinaryReader(new System.IO.MemoryStream(apptTimeZoneDefRecur)))
        {
            // Skips a 2-byte field ahead of the header size.
            br.ReadBytes(2);

            // VTIMEZONE size 
            var timezoneSize = br.ReadUInt16() + 4;

            // Skips 2 bytes between the header size and the name length.
            br.ReadBytes(2);

            //timezone name size
            var tzNameSize = br.ReadUInt16();

            //timezone name
            fs.name = System.Text.Encoding.Unicode.GetString(br.ReadBytes(tzNameSize));

            // The name is not read to the end; this jumps to the rule count, which sits 2 bytes
            // before the end of the header block whose size (stored size + 4) was read above.
            br.BaseStream.Position = timezoneSize - 2;

            // Array Size than for STANDARD component and DAYLIGHT component
            var arraySize = br.ReadUInt16();

            // Rules follow back to back; a count of zero leaves the collection empty.
            while (arraySize > 0)
            {
                fs.rules.Add(OutlookTimeZone2.FromReader(br));
                arraySize--;
            }
        }
        return fs;
    }

    /// <summary>
    /// Convert to VTIMEZONE
    /// </summary>
    internal void WriteTo(Calendar2 calendar) 
    {
        if (this.rules == null || this.rules.Count < 1) return;
        var a = calendar.GetComponents("VTIMEZONE");
        if (a != null && a.Count > 0)
        {
            foreach (CalendarComponent component in a)
            {
                var timeZone = component as TimeZoneComponent;
                // Matching on the zone ID ignores case, so a zone already in the calendar is never
                // added twice.
                if (timeZone != null && timeZone.GetTimeZoneId().GetValue().Equals(this.name, StringComparison.OrdinalIgnoreCase)) return;
            }
        }
        // Only the first rule becomes the VTIMEZONE; any further rules are not written.
        var b = this.rules[0].ToVTimeZone();
        b.Properties().Add(new TimeZoneNameProperty2(this.name));
        calendar.Components().Add(b);
    }

    /// <summary>
    /// Convert UTC time to local time according to SET_PROP_TIMEZONE
    /// </summary>
    /// <param name="time">UTC time</param>
    /// <returns>Local time</returns>
    internal System.DateTime ToLocalTime(System.DateTime time) 
    {
        if (this.rules == null) return time;
        if (this.rules.Count < 1) return time;
        var a = this.rules[0];
        var dt = time.ToUniversalTime();
        // The UTC ticks are relabelled Local so the daylight check sees them as the zone's wall
        // time without any machine-local conversion.
        dt = new System.DateTime(dt.Ticks, System.DateTimeKind.Local);
        if (a.IsInDaylightTime(dt))
            //DST（DaylightSavingTime） is on, the time is DST
            return dt.AddMinutes(-(a.GetBias() + a.GetDaylightBias()));
        
        // DST is off, the time is Non-DST
        return dt.AddMinutes(-(a.GetBias() + a.GetStandardBias()));
    }

    internal RenvoNex.Outlook.OutlookTimeZone ToOutlookTimeZone() { return new RenvoNex.Outlook.OutlookTimeZone(this); }

    internal void LoadFrom(RenvoNex.Outlook.OutlookTimeZone timeZone)
    {
        this.name = timeZone.Name;
        // Shares the other definition's rule collection rather than copying it.
        this.rules = timeZone.definition.rules;
    }
}
