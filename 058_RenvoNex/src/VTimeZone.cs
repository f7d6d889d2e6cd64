/// <summary>
/// Holds one stored time zone rule: a base offset and two deltas, all in minutes, plus the local
/// times of the two yearly transitions.
/// </summary>
internal sealed class VTimeZone {
    private int baseOffset;
    
    private int daylightDelta;
    
    private int standardDelta;
    
    private ushort flags;
    
    private SystemTime standardRule;
    
    private SystemTime daylightRule;
    
    private Permissions2 zoneKind;
    
    /// <summary>
    /// Gets or sets TZRule type
    /// </summary>
    public Permissions2 ZoneKind {
        get {
            return this.zoneKind;
        }
        set {
            this.zoneKind = value;
        }
    }
    
    /// <summary>
    /// Gets or sets flags field
    /// </summary>
    public ushort Flags {
        get {
            return this.flags;
        }
        set {
            this.flags = value;
        }
    }
    
    /// <summary>
    /// Gets or sets the base offset, in minutes.
    /// </summary>
    public int BaseOffset {
        get {
            return this.baseOffset;
        }
        set {
            this.baseOffset = value;
        }
    }
    
    /// <summary>
    /// Gets or sets the daylight offset change, in minutes.
    /// </summary>
    public int DaylightDelta {
        get {
            return this.daylightDelta;
        }
        set {
            this.daylightDelta = value;
        }
    }
    
    /// <summary>
    /// Gets or sets the standard offset change, in minutes.
    /// </summary>
    public int StandardDelta {
        get {
            return this.standardDelta;
        }
        set {
            this.standardDelta = value;
        }
    }
    
    /// <summary>
    /// Gets or sets the local time when the transition from daylight time to standard time
    /// occurs.
    /// </summary>
    public SystemTime StandardRule {
        get {
            return this.standardRule;
        }
        set {
            this.standardRule = value;
        }
    }
    
    /// <summary>
    /// Gets or sets the local time when the transition from standard time to daylight
    /// time occurs.
    /// </summary>
    public SystemTime DaylightRule {
        get {
            return this.daylightRule;
        }
        set {
            this.daylightRule = value;
        }
    }
    
    /// <summary>
    /// Parses a TZRule struct
    /// </summary>
    internal static VTimeZone ParseBytes(byte[] timeZoneStruct) {
        if ((timeZoneStruct == null)) {
            throw new System.ArgumentNullException("timeZoneStruct");
        }
        if ((timeZoneStruct.Length < 48)) {
            throw new System.ArgumentException("Time zone struct should contain 48 bytes", "timeZoneStruct");
        }
        VTimeZone result = new VTimeZone();
        // Reads three Int32 offsets in order (base, daylight, standard), then the standard rule,
        // then the daylight rule. This is a shorter layout than the one ReadFrom reads and has no
        // kind or flags fields.
        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(timeZoneStruct))) {
            result.baseOffset = reader.ReadInt32();
            result.daylightDelta = reader.ReadInt32();
            result.standardDelta = reader.ReadInt32();
            // This two-byte word is read and discarded so the following rule starts at the right
            // byte. Dropping either skip shifts every later field.
            reader.ReadUInt16();
            result.standardRule = SystemTime.ReadFrom(reader);
            reader.ReadUInt16();
            result.daylightRule = SystemTime.ReadFrom(reader);
        }
        return result;
    }
    
    /// <summary>
    /// Parses a TZRule struct
    /// </summary>
    internal static VTimeZone ReadFrom(System.IO.BinaryReader reader) {
        if ((reader == null)) {
            throw new System.ArgumentNullException("reader");
        }
        // This counts the bytes left after the current position, not the stream length, so the
        // reader may already be partway through a larger stream.
        if (((reader.BaseStream.Length - reader.BaseStream.Position) 
                    < 66)) {
            throw new System.ArgumentException("TZRule should contain 66 bytes", "reader");
        }
        VTimeZone result = new VTimeZone();
        // The reserved blocks are read only to advance the reader: 4 bytes, then kind and flags,
        // then 14 bytes, so 22 bytes come before the offsets.
        byte[] reserved1 = reader.ReadBytes(4);
        result.zoneKind = ((Permissions2)(reader.ReadUInt16()));
        result.flags = reader.ReadUInt16();
        byte[] reserved2 = reader.ReadBytes(14);
        result.baseOffset = reader.ReadInt32();
        result.daylightDelta = reader.ReadInt32();
        result.standardDelta = reader.ReadInt32();
        result.standardRule = SystemTime.ReadFrom(reader);
        result.daylightRule = SystemTime.ReadFrom(reader);
        return result;
    }
    
    /// <summary>
    /// Converts current TZRule struct into VTIMEZONE
    /// </summary>
    internal CalendarDocument ToVTimeZone() {
        //VTIMEZONE and STANDARD VEVENT objects for non-DST time range
        PropertyList vEvent1 = new PropertyList();
        vEvent1.AddProperty(new StartDateProperty(standardRule.TransitionDate.ToString(
                            "yyyyMMddTHHmmss")));
        vEvent1.AddProperty(new TimeZoneName("Standard Time"));
        // The stored offsets are minutes with the opposite sign to the UTC offset. Multiplying by
        // -60000 turns minutes into milliseconds and flips the sign; for example, base 300 with
        // delta 0 gives -18,000,000, which is minus five hours.
        vEvent1.AddProperty(new TimeZoneOffsetFromProperty(new UtcOffset((
                                (-60000 
                                * (baseOffset + standardDelta))))));
        // The daylight component below uses the same two offset values with "from" and "to"
        // swapped.
        vEvent1.AddProperty(new TimeZoneOffsetToProperty(new UtcOffset((
                                (-60000 
                                * (baseOffset + daylightDelta))))));
        vEvent1.AddProperty(standardRule.ToRecurrenceRule());
        StandardTime nonDstEvent = new StandardTime(vEvent1);
        //VTIMEZONE and DAYLIGHT VEVENT objects for DST time range
        PropertyList vEvent2 = new PropertyList();
        vEvent2.AddProperty(new StartDateProperty(daylightRule.TransitionDate.ToString(
                            "yyyyMMddTHHmmss")));
        vEvent2.AddProperty(new TimeZoneName("Daylight Saving Time"));
        vEvent2.AddProperty(new TimeZoneOffsetFromProperty(new UtcOffset((
                                (-60000 
                                * (baseOffset + daylightDelta))))));
        vEvent2.AddProperty(new TimeZoneOffsetToProperty(new UtcOffset((
                                (-60000 
                                * (baseOffset + standardDelta))))));
        vEvent2.AddProperty(daylightRule.ToRecurrenceRule());
        DaylightComponent dstEvent = new DaylightComponent(vEvent2);
        //Add events to VTIMEZONE object
        CalendarComponentList timeZone = new CalendarComponentList();
        // The daylight component is added before the standard one, and the document keeps that
        // order.
        timeZone.TryAdd(dstEvent);
        timeZone.TryAdd(nonDstEvent);
        return new CalendarDocument(timeZone);
    }
    
    /// <summary>
    /// Both transitions are taken from the year of the date being tested, so a daylight period that
    /// spans New Year is judged piece by piece within that year.
    /// </summary>
    internal bool IsDaylightTime(System.DateTime date) {
        System.DateTime standardStart = this.StandardRule.GetDateForYear(date.Year);
        System.DateTime daylightStart = DaylightRule.GetDateForYear(date.Year);
        //daylight period lies inside the calendar year
        bool isDstInsideYear = (standardStart > daylightStart);
        bool isAfterDaylightStart = (date > daylightStart);
        bool isAfterStandardStart = (date > standardStart);
        // If the date is past exactly one of the two transitions, it lies between them. That
        // stretch is daylight time for an inside-year period and standard time for a wrapping one.
        // The comparisons are strict, so a date exactly at a transition counts as before it.
        if ((isAfterDaylightStart != isAfterStandardStart)) {
            return isDstInsideYear;
        }
        return !isDstInsideYear;
    }
}
