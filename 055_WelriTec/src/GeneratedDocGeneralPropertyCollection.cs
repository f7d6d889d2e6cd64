/*
 * Holds an Escher record of type msofbtTertiaryFOPT whose contents are a map from integer property
 * id to property object. Typed accessors read and write simple numeric values through
 * GetPropertyValue and SetPropertyValue, which report a missing id as uint.MaxValue. The sixteen
 * FlagBit properties each view bits of the packed value under id 959, and their setters go through
 * SetPackedFlag so an absent value starts from DefaultPackedFlags. Read rebuilds the map from a
 * stream, Write passes on a count of stored entries before the map writes itself, and Clone adds
 * each entry to a new record.
 */
using System.IO;

internal class GeneratedDocGeneralPropertyCollection : EscherRecord
{
    /// <summary>
    /// Starting value for the packed flags when none is stored; bits 31, 25 and 19 are set and bits
    /// 0 to 15 are clear.
    /// </summary>
    private const uint DefaultPackedFlags = 0x82080000u;

    private EscherPropertyMap propertyMap;
    private EscherFlagsView flagsView;

    internal GeneratedDocGeneralPropertyCollection(WelriTec.Document document)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtTertiaryFOPT, 3, document)
    {
        this.propertyMap = new EscherPropertyMap();
    }

    internal EscherFlagsView Flags
    {
        get
        {
            if (this.flagsView == null)
            {
                // Built once, over whatever map is current at first access; assigning Properties
                // afterwards leaves this view on the earlier map.
                this.flagsView = new EscherFlagsView(this.propertyMap, 511);
            }
            return this.flagsView;
        }
    }

    internal EscherPropertyMap Properties
    {
        get { return this.propertyMap; }
        set { this.propertyMap = value; }
    }

    public uint Property911
    {
        get { return this.GetPropertyValue(911); }
        set { this.SetPropertyValue(911, value); }
    }

    public uint Property912
    {
        get { return this.GetPropertyValue(912); }
        set { this.SetPropertyValue(912, value); }
    }

    public uint Property913
    {
        get { return this.GetPropertyValue(913); }
        set { this.SetPropertyValue(913, value); }
    }

    public uint Property914
    {
        get { return this.GetPropertyValue(914); }
        set { this.SetPropertyValue(914, value); }
    }

    public uint Property1343
    {
        get { return this.GetPropertyValue(1343); }
        set { this.SetPropertyValue(1343, value); }
    }

    public uint Property447
    {
        get { return this.GetPropertyValue(447); }
        set { this.SetPropertyValue(447, value); }
    }

    /// <summary>
    /// Uses id 1343 just like Property1343, so the two always read and write the same stored value.
    /// </summary>
    public uint Property1343Mirror
    {
        get { return this.GetPropertyValue(1343); }
        set { this.SetPropertyValue(1343, value); }
    }

    public uint PackedFlags
    {
        get { return this.GetPropertyValue(959); }
        set { this.SetPropertyValue(959, value); }
    }

    internal bool FlagBit15
    {
        get
        {
            // Bit 15 set gives true; otherwise the result is true only while bit 31 is clear. With
            // nothing stored (all ones) this is true; after any setter writes the default with bit
            // 15 clear, bit 31 is set and it reads false.
            uint flags = this.PackedFlags;
            if (((flags >> 15) & 1u) != 0u)
            {
                return true;
            }
            return ((flags >> 31) & 1u) == 0u;
        }
        set { this.SetPackedFlag(0x8000u, value); }
    }

    internal bool FlagBit14
    {
        get { return ((this.PackedFlags >> 14) & 1u) != 0u; }
        set { this.SetPackedFlag(0x4000u, value); }
    }

    internal bool FlagBit13
    {
        get { return ((this.PackedFlags >> 13) & 1u) != 0u; }
        set { this.SetPackedFlag(0x2000u, value); }
    }

    internal bool FlagBit12
    {
        get { return ((this.PackedFlags >> 12) & 1u) != 0u; }
        set { this.SetPackedFlag(0x1000u, value); }
    }

    internal bool FlagBit11
    {
        get { return ((this.PackedFlags >> 11) & 1u) != 0u; }
        set { this.SetPackedFlag(0x800u, value); }
    }

    internal bool FlagBit10
    {
        get { return ((this.PackedFlags >> 10) & 1u) != 0u; }
        set { this.SetPackedFlag(0x400u, value); }
    }

    internal bool FlagBit9
    {
        get
        {
            // Same pattern as FlagBit15, with bit 25 standing in when bit 9 is clear.
            uint flags = this.PackedFlags;
            if (((flags >> 9) & 1u) != 0u)
            {
                return true;
            }
            return ((flags >> 25) & 1u) == 0u;
        }
        set { this.SetPackedFlag(0x200u, value); }
    }

    internal bool FlagBit8
    {
        get { return ((this.PackedFlags >> 8) & 1u) != 0u; }
        set { this.SetPackedFlag(0x100u, value); }
    }

    internal bool FlagBit7
    {
        get { return ((this.PackedFlags >> 7) & 1u) != 0u; }
        set { this.SetPackedFlag(0x80u, value); }
    }

    internal bool FlagBit6
    {
        get { return ((this.PackedFlags >> 6) & 1u) != 0u; }
        set { this.SetPackedFlag(0x40u, value); }
    }

    internal bool FlagBit5
    {
        get { return ((this.PackedFlags >> 5) & 1u) != 0u; }
        set { this.SetPackedFlag(0x20u, value); }
    }

    internal bool FlagBit4
    {
        get { return ((this.PackedFlags >> 4) & 1u) != 0u; }
        set { this.SetPackedFlag(0x10u, value); }
    }

    internal bool FlagBit3
    {
        get { return ((this.PackedFlags >> 3) & 1u) != 0u; }
        set { this.SetPackedFlag(0x8u, value); }
    }

    internal bool FlagBit2
    {
        get { return ((this.PackedFlags >> 2) & 1u) != 0u; }
        set { this.SetPackedFlag(0x4u, value); }
    }

    internal bool FlagBit1
    {
        get { return ((this.PackedFlags >> 1) & 1u) != 0u; }
        set { this.SetPackedFlag(0x2u, value); }
    }

    internal bool FlagBit0
    {
        // Like the other bit getters, this reads true when id 959 is absent, since the
        // uint.MaxValue sentinel has every bit set.
        get { return (this.PackedFlags & 1u) != 0u; }
        set { this.SetPackedFlag(0x1u, value); }
    }

    private void SetPackedFlag(uint mask, bool value)
    {
        uint flags = this.PackedFlags;
        // All ones means no stored value, so start from the default rather than keeping every
        // other bit set. Example: setting FlagBit3 to false on an empty map stores 0x82080000 &
        // ~0x8, which is 0x82080000.
        if (flags == uint.MaxValue)
        {
            flags = DefaultPackedFlags;
        }
        if (value)
        {
            this.PackedFlags = flags | mask;
        }
        else
        {
            this.PackedFlags = flags & ~mask;
        }
    }

    protected override void Read(Stream stream)
    {
        // Cleared first so entries from an earlier read don't survive next to the stream's
        // entries.
        this.propertyMap.Clear();
        this.propertyMap.ᜀ(stream, ᜠ().ᜃ(), ᜠ().ᜇ());
    }

    protected override void Write(Stream stream)
    {
        // Only properties whose ᜃ() is below 10000 are counted, so this count can be smaller than
        // the number of entries in the map.
        ᜠ().ᜁ(this.CountStoredProperties());
        this.propertyMap.ᜀ(stream);
    }

    internal override EscherRecord Clone()
    {
        // The new record gets this record's bmt, and each property is added to its fresh map
        // through ᜀ.
        GeneratedDocGeneralPropertyCollection clone = new GeneratedDocGeneralPropertyCollection(this.bmt);
        foreach (EscherProperty property in this.propertyMap.Values)
        {
            clone.propertyMap.ᜀ(property);
        }
        clone.bmt = this.bmt;
        return clone;
    }

    internal override void Dispose()
    {
        base.Dispose();
        if (this.propertyMap != null)
        {
            // The map is released here, so the record's property accessors must not be used after
            // Dispose.
            this.propertyMap.Clear();
            this.propertyMap = null;
        }
    }

    internal uint GetPropertyValue(int id)
    {
        // An absent id and an entry that isn't spr᷏ both yield uint.MaxValue, the same as a stored
        // all-ones value.
        if (!this.propertyMap.ContainsKey(id))
        {
            return uint.MaxValue;
        }
        spr᷏ property = this.propertyMap[id] as spr᷏;
        if (property == null)
        {
            return uint.MaxValue;
        }
        return property.ᜁ();
    }

    internal void SetPropertyValue(int id, uint value)
    {
        // An existing entry is updated in place; otherwise a new spr᷏ is added with false as its
        // second argument.
        if (this.propertyMap.ContainsKey(id))
        {
            (this.propertyMap[id] as spr᷏).ᜀ(value);
            return;
        }
        this.propertyMap.Add(id, new spr᷏(id, false, value));
    }

    internal byte[] GetComplexData(int id)
    {
        // Returns null for an absent id; a present entry that isn't an EscherComplexProperty makes
        // the cast throw InvalidCastException.
        if (this.Properties.ContainsKey(id))
        {
            EscherComplexProperty property = (EscherComplexProperty)this.Properties[id];
            return property.ᜁ();
        }
        return null;
    }

    private int CountStoredProperties()
    {
        int count = 0;
        foreach (EscherProperty property in this.propertyMap.Values)
        {
            if (property.ᜃ() < 10000)
            {
                count++;
            }
        }
        return count;
    }
}
