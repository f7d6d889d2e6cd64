/// <summary>
/// Holds a time zone name and a list of rule records. The list is filled either from raw rule
/// bytes, which gives one rule and no name, or from a binary definition with a header, a UTF-16
/// name and a counted list of rules. WriteComponent adds a VTIMEZONE built from the first rule to a
/// calendar unless one with the same id is already there. ToLocalTime converts using that same
/// first rule, and CopyFrom takes the name and rule collection from an OutlookTimeZone.
/// </summary>
internal sealed class TimeZoneDefinition {
    private string zoneName;

    [System.Runtime.CompilerServices.SpecialName()]
    public string GetZoneName() {
        return this.zoneName;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetZoneName(string value) {
        this.zoneName = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public ItemCollection5 GetRules() {
        return this.rules;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetRules(ItemCollection5 value) {
        this.rules = value;
    }

    /// <summary>
    /// zoneName stays null here. WriteComponent will therefore attach a TimeZoneProperty built from
    /// null.
    /// </summary>
    internal static TimeZoneDefinition FromRuleBytes(byte[] data) {
        TimeZoneDefinition definition = new TimeZoneDefinition();
        definition.rules.Add(VTimeZone.ParseBytes(data));
        return definition;
    }

    internal static TimeZoneDefinition Parse(byte[] apptTimeZoneDefRecur) {
        if ((apptTimeZoneDefRecur == null)) {
            throw new System.ArgumentNullException("apptTimeZoneDefRecur");
        }
        TimeZoneDefinition definition = new TimeZoneDefinition();
        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(apptTimeZoneDefRecur))) {
            // The layout is: two skipped bytes, a UInt16 header size, two skipped bytes, and a
            // UInt16 name length in bytes followed by the UTF-16 name. Example: a header size of
            // 10 gives headerEnd 14, and the rule count is then read at offset 12. A blob that is
            // too short makes ReadUInt16 throw EndOfStreamException.
            reader.ReadBytes(2);
            int headerEnd = (reader.ReadUInt16() + 4);
            reader.ReadBytes(2);
            int nameLength = reader.ReadUInt16();
            definition.zoneName = System.Text.Encoding.Unicode.GetString(reader.ReadBytes(nameLength));
            reader.BaseStream.Position = (headerEnd - 2);
            int ruleCount = reader.ReadUInt16();
            for (; ruleCount > 0; ruleCount--) {
                definition.rules.Add(VTimeZone.ReadFrom(reader));
            }
        }

        return definition;
    }

    internal void WriteComponent(CalendarObject calendar) {
        if (((this.rules == null)
                    || (this.rules.Count < 1))) {
            return;
        }
        CalendarComponentList existing = calendar.GetComponents("VTIMEZONE");
        if (((existing != null)
                    && (existing.Count > 0))) {
            // Any existing VTIMEZONE document whose id matches zoneName, ignoring case, stops the
            // method so the zone is not added twice.
            foreach (CalendarComponent component in existing) {
                if (((component is CalendarDocument)
                            && ((CalendarDocument)component).GetTimeZoneId().GetValue().Equals(this.zoneName, System.StringComparison.OrdinalIgnoreCase))) {
                    return;
                }
            }
        }
        CalendarDocument timeZone = this.rules[0].ToVTimeZone();
        timeZone.GetProperties().AddProperty(new RenvoNex.Outlook.TimeZoneProperty(this.zoneName));
        calendar.GetComponents().TryAdd(timeZone);
    }

    /// <summary>
    /// Returns value unchanged when there are no rules. Otherwise it converts to UTC, relabels the
    /// ticks as Local, and adds minus BaseOffset minus a delta chosen by IsDaylightTime on that
    /// relabeled time.
    /// </summary>
    internal System.DateTime ToLocalTime(System.DateTime value) {
        if (((this.rules == null)
                    || (this.rules.Count < 1))) {
            return value;
        }
        VTimeZone rule = this.rules[0];
        System.DateTime result = value.ToUniversalTime();
        result = new System.DateTime(result.Ticks, System.DateTimeKind.Local);
        if (rule.IsDaylightTime(result)) {
            return result.AddMinutes(((-rule.BaseOffset - rule.StandardDelta)));
        }
        return result.AddMinutes(((-rule.BaseOffset - rule.DaylightDelta)));
    }

    internal RenvoNex.Outlook.OutlookTimeZone ToOutlookTimeZone() {
        return new RenvoNex.Outlook.OutlookTimeZone(this);
    }

    internal void CopyFrom(RenvoNex.Outlook.OutlookTimeZone source) {
        this.zoneName = source.Name;
        // The rule collection is replaced with the source's collection rather than having rules
        // appended to it.
        this.rules = source.timeZoneRecord.rules;
    }

    /// <summary>
    /// Initialised here so that Parse and FromRuleBytes can add rules straight away.
    /// </summary>
    private ItemCollection5 rules = new ItemCollection5();
}
