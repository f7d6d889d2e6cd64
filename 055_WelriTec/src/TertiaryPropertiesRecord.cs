/*
 * Holds an Escher record of type msofbtTertiaryFOPT whose body is a PropertyTable keyed by integer
 * property id. Reading clears the table and refills it from the stream using the header's instance
 * and length. Writing first sets the header instance to the number of stored ids below 10000, then
 * writes the table. The numbered getters and setters all go through GetPropertyValue and
 * SetPropertyValue, which use uint.MaxValue to mean the property is absent. The flag methods read
 * and write single bits of property 959.
 */
using System.IO;

internal class TertiaryPropertiesRecord : EscherRecord {
    /// <summary>
    /// Flag setters start from this word when property 959 is absent, so setting one bit does not
    /// also leave every other bit set; for example, SetFlag15(true) then stores 0x82000000 | 0x8000
    /// = 0x82008000.
    /// </summary>
    private const uint DefaultFlags = 0x82000000u;

    /// <summary>
    /// Keyed by property id; SetProperties replaces it and ReleaseProperties sets it to null.
    /// </summary>
    private PropertyTable properties;
    private PropertyFlagsRecord propertyView;

    /// <summary>
    /// Built on the first call over whichever table is current at that moment, with 511; later
    /// calls return the same instance, even after SetProperties has swapped the table.
    /// </summary>
    internal PropertyFlagsRecord GetOrCreateView() {
        if (propertyView == null) {
            propertyView = new PropertyFlagsRecord(properties, 511);
        }
        return propertyView;
    }

    internal PropertyTable GetProperties() {
        return properties;
    }

    internal void SetProperties(PropertyTable value) {
        properties = value;
    }

    public uint GetProperty911() {
        return GetPropertyValue(911);
    }

    public void SetProperty911(uint value) {
        SetPropertyValue(911, value);
    }

    public uint GetProperty912() {
        return GetPropertyValue(912);
    }

    public void SetProperty912(uint value) {
        SetPropertyValue(912, value);
    }

    public uint GetProperty913() {
        return GetPropertyValue(913);
    }

    public void SetProperty913(uint value) {
        SetPropertyValue(913, value);
    }

    public uint GetProperty914() {
        return GetPropertyValue(914);
    }

    public void SetProperty914(uint value) {
        SetPropertyValue(914, value);
    }

    public uint GetProperty1343() {
        return GetPropertyValue(1343);
    }

    public void SetProperty1343(uint value) {
        SetPropertyValue(1343, value);
    }

    public uint GetProperty447() {
        return GetPropertyValue(447);
    }

    public void SetProperty447(uint value) {
        SetPropertyValue(447, value);
    }

    /// <summary>
    /// Reads and writes the same id 1343 entry as GetProperty1343 and SetProperty1343, so a change
    /// made through either pair is seen by the other.
    /// </summary>
    public uint GetPropertyAlias1343() {
        return GetPropertyValue(1343);
    }

    public void SetPropertyAlias1343(uint value) {
        SetPropertyValue(1343, value);
    }

    public uint GetProperty959() {
        return GetPropertyValue(959);
    }

    public void SetProperty959(uint value) {
        SetPropertyValue(959, value);
    }

    /// <summary>
    /// Each GetFlagN returns bit N of property 959; when 959 is absent the value is uint.MaxValue,
    /// so every flag reads as true.
    /// </summary>
    internal bool GetFlag15() {
        return (GetProperty959() >> 15 & 1u) != 0u;
    }

    /// <summary>
    /// Each SetFlagN reads property 959, replaces the absence marker with DefaultFlags, then sets
    /// or clears only bit N and writes the word back, creating the entry if needed. Here the mask
    /// is 32768 = 1 &lt;&lt; 15. A stored value of exactly uint.MaxValue is treated the same as an
    /// absent one.
    /// </summary>
    internal void SetFlag15(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 32768u : flags & ~32768u);
    }

    internal bool GetFlag14() {
        return (GetProperty959() >> 14 & 1u) != 0u;
    }

    internal void SetFlag14(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 16384u : flags & ~16384u);
    }

    internal bool GetFlag13() {
        return (GetProperty959() >> 13 & 1u) != 0u;
    }

    internal void SetFlag13(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 8192u : flags & ~8192u);
    }

    internal bool GetFlag12() {
        return (GetProperty959() >> 12 & 1u) != 0u;
    }

    internal void SetFlag12(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 4096u : flags & ~4096u);
    }

    internal bool GetFlag11() {
        return (GetProperty959() >> 11 & 1u) != 0u;
    }

    internal void SetFlag11(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 2048u : flags & ~2048u);
    }

    internal bool GetFlag10() {
        return (GetProperty959() >> 10 & 1u) != 0u;
    }

    internal void SetFlag10(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 1024u : flags & ~1024u);
    }

    internal bool GetFlag9() {
        return (GetProperty959() >> 9 & 1u) != 0u;
    }

    internal void SetFlag9(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 512u : flags & ~512u);
    }

    internal bool GetFlag8() {
        return (GetProperty959() >> 8 & 1u) != 0u;
    }

    internal void SetFlag8(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 256u : flags & ~256u);
    }

    internal bool GetFlag7() {
        return (GetProperty959() >> 7 & 1u) != 0u;
    }

    internal void SetFlag7(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 128u : flags & ~128u);
    }

    internal bool GetFlag6() {
        return (GetProperty959() >> 6 & 1u) != 0u;
    }

    internal void SetFlag6(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 64u : flags & ~64u);
    }

    internal bool GetFlag5() {
        return (GetProperty959() >> 5 & 1u) != 0u;
    }

    internal void SetFlag5(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 32u : flags & ~32u);
    }

    internal bool GetFlag4() {
        return (GetProperty959() >> 4 & 1u) != 0u;
    }

    internal void SetFlag4(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 16u : flags & ~16u);
    }

    internal bool GetFlag3() {
        return (GetProperty959() >> 3 & 1u) != 0u;
    }

    internal void SetFlag3(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 8u : flags & ~8u);
    }

    internal bool GetFlag2() {
        return (GetProperty959() >> 2 & 1u) != 0u;
    }

    internal void SetFlag2(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 4u : flags & ~4u);
    }

    internal bool GetFlag1() {
        return (GetProperty959() >> 1 & 1u) != 0u;
    }

    internal void SetFlag1(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 2u : flags & ~2u);
    }

    internal bool GetFlag0() {
        return (GetProperty959() & 1u) != 0u;
    }

    /// <summary>
    /// Bit 0 needs no shift; for example, clearing it on a stored 0x82000001 leaves 0x82000000.
    /// </summary>
    internal void SetFlag0(bool value) {
        uint flags = GetProperty959();
        if (flags == uint.MaxValue) {
            flags = DefaultFlags;
        }
        SetProperty959(value ? flags | 1u : flags & ~1u);
    }

    /// <summary>
    /// Starts with an empty table so the accessors work before any read.
    /// </summary>
    internal TertiaryPropertiesRecord(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtTertiaryFOPT, 3, document) {
        properties = new PropertyTable();
    }

    protected override void ReadRecordBody(Stream stream) {
        // Clearing first keeps a record that is read again from holding on to entries from the
        // earlier read.
        properties.Clear();
        // The header's instance and length are handed to the table, which parses the body from
        // them.
        properties.Read(stream, GetHeader().GetInstance(), GetHeader().GetLength());
    }

    protected override void WriteRecordBody(Stream stream) {
        // The instance is refreshed from the current table before the body is written; for ids
        // 911, 959 and 10002 it becomes 2.
        GetHeader().SetInstance(CountStoredProperties());
        properties.Write(stream);
    }

    internal override EscherRecord CloneRecord() {
        // The clone gets its own table, each property of this table is added to it through
        // AddProperty, and the document reference is set on it again.
        TertiaryPropertiesRecord clone = new TertiaryPropertiesRecord(document);
        foreach (EscherPropertyBase property in properties.Values) {
            clone.properties.AddProperty(property);
        }
        clone.document = document;
        return clone;
    }

    /// <summary>
    /// Clears and drops the table after the base release; after this, the accessors need
    /// SetProperties to supply a new table before they are used.
    /// </summary>
    internal override void ReleaseProperties() {
        base.ReleaseProperties();
        if (properties != null) {
            properties.Clear();
            properties = null;
        }
    }

    /// <summary>
    /// Returns uint.MaxValue both when the id is missing and when its entry is not a FlaggedRecord,
    /// so callers cannot tell either case from a stored uint.MaxValue.
    /// </summary>
    internal uint GetPropertyValue(int id) {
        if (!properties.ContainsKey(id)) {
            return uint.MaxValue;
        }
        FlaggedRecord record = properties[id] as FlaggedRecord;
        if (record == null) {
            return uint.MaxValue;
        }
        return record.FlagValue;
    }

    /// <summary>
    /// An existing entry is updated in place, which keeps its other state; otherwise a new
    /// FlaggedRecord is added with false as its second argument.
    /// </summary>
    internal void SetPropertyValue(int id, uint value) {
        if (properties.ContainsKey(id)) {
            (properties[id] as FlaggedRecord).FlagValue = value;
            return;
        }
        properties.Add(id, new FlaggedRecord(id, false, value));
    }

    /// <summary>
    /// Returns the stored bytes for an id held as BinaryPropertyData, or null when the id is
    /// absent.
    /// </summary>
    internal byte[] GetComplexData(int id) {
        if (GetProperties().ContainsKey(id)) {
            BinaryPropertyData data = (BinaryPropertyData)GetProperties()[id];
            return data.GetData();
        }
        return null;
    }

    /// <summary>
    /// Ids of 10000 and above stay in the table but are left out of this count, which becomes the
    /// header instance on write.
    /// </summary>
    private int CountStoredProperties() {
        int count = 0;
        foreach (EscherPropertyBase property in properties.Values) {
            if (property.GetId() < 10000) {
                count++;
            }
        }
        return count;
    }
}
