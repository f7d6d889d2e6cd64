/// <summary>
/// Holds a set of Escher shape properties keyed by numeric id and exposes chosen entries as uint
/// accessors, with property 959 further split into sixteen single-bit flags. Reads go through
/// GetOptionValue, which reports an absent or non-simple entry as uint.MaxValue. Writes go through
/// SetOptionValue, which updates an entry in place or adds a new one. ReadContent fills the store
/// from a stream using the header. WriteContent sets the header's instance to the count of ids
/// below 10000 and then writes the store back.
/// </summary>
internal class TertiaryOptionsRecord : EscherRecord {
    private AnchorLink options;
    private ComplexPropertyBlock defaultOptions;

    /// <summary>
    /// Built from the current store with the fixed argument 511 on first access, then cached, so
    /// assigning Options afterwards does not rebuild it.
    /// </summary>
    internal ComplexPropertyBlock DefaultOptions
    {
        get
        {
            if (defaultOptions == null)
            {
                defaultOptions = new ComplexPropertyBlock(options, 511);
            }
            return defaultOptions;
        }
    }
    internal AnchorLink Options
    {
        get { return options; }
        set { options = value; }
    }
    public uint Option911
    {
        get { return GetOptionValue(911); }
        set { SetOptionValue(911, value); }
    }
    public uint Option912
    {
        get { return GetOptionValue(912); }
        set { SetOptionValue(912, value); }
    }
    public uint Option913
    {
        get { return GetOptionValue(913); }
        set { SetOptionValue(913, value); }
    }
    public uint Option914
    {
        get { return GetOptionValue(914); }
        set { SetOptionValue(914, value); }
    }
    public uint Option1343
    {
        get { return GetOptionValue(1343); }
        set { SetOptionValue(1343, value); }
    }
    public uint Option447
    {
        get { return GetOptionValue(447); }
        set { SetOptionValue(447, value); }
    }
    /// <summary>
    /// Reads and writes the same id 1343 entry as Option1343, so a change through either is seen by
    /// both.
    /// </summary>
    public uint AltOption1343
    {
        get { return GetOptionValue(1343); }
        set { SetOptionValue(1343, value); }
    }
    public uint Option959
    {
        get { return GetOptionValue(959); }
        set { SetOptionValue(959, value); }
    }
    /// <summary>
    /// Each FlagN getter and setter follows this pattern on bit N of option 959. While 959 is
    /// absent the getter sees uint.MaxValue and so reports true for every flag. The setter instead
    /// starts from 0x82000000, so setting Flag15 true stores 0x82008000 and setting it false stores
    /// 0x82000000, with all low bits clear.
    /// </summary>
    internal bool Flag15
    {
        get { return (Option959 >> 15 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            // uint.MaxValue is the not-present result of GetOptionValue, so it is swapped for a
            // base value rather than having a single bit changed.
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x8000u : flags & ~0x8000u;
        }
    }
    internal bool Flag14
    {
        get { return (Option959 >> 14 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x4000u : flags & ~0x4000u;
        }
    }
    internal bool Flag13
    {
        get { return (Option959 >> 13 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x2000u : flags & ~0x2000u;
        }
    }
    internal bool Flag12
    {
        get { return (Option959 >> 12 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x1000u : flags & ~0x1000u;
        }
    }
    internal bool Flag11
    {
        get { return (Option959 >> 11 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x800u : flags & ~0x800u;
        }
    }
    internal bool Flag10
    {
        get { return (Option959 >> 10 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x400u : flags & ~0x400u;
        }
    }
    internal bool Flag9
    {
        get { return (Option959 >> 9 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x200u : flags & ~0x200u;
        }
    }
    internal bool Flag8
    {
        get { return (Option959 >> 8 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x100u : flags & ~0x100u;
        }
    }
    internal bool Flag7
    {
        get { return (Option959 >> 7 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x80u : flags & ~0x80u;
        }
    }
    internal bool Flag6
    {
        get { return (Option959 >> 6 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x40u : flags & ~0x40u;
        }
    }
    internal bool Flag5
    {
        get { return (Option959 >> 5 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x20u : flags & ~0x20u;
        }
    }
    internal bool Flag4
    {
        get { return (Option959 >> 4 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x10u : flags & ~0x10u;
        }
    }
    internal bool Flag3
    {
        get { return (Option959 >> 3 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x8u : flags & ~0x8u;
        }
    }
    internal bool Flag2
    {
        get { return (Option959 >> 2 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x4u : flags & ~0x4u;
        }
    }
    internal bool Flag1
    {
        get { return (Option959 >> 1 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x2u : flags & ~0x2u;
        }
    }
    internal bool Flag0
    {
        get { return (Option959 & 1u) != 0u; }
        set
        {
            uint flags = Option959;
            if (flags == uint.MaxValue)
            {
                flags = 0x82000000u;
            }
            Option959 = value ? flags | 0x1u : flags & ~0x1u;
        }
    }
    /// <summary>
    /// Starts with an empty store so the accessors work before any read.
    /// </summary>
    internal TertiaryOptionsRecord(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtTertiaryFOPT, 3, document)
    {
        options = new AnchorLink();
    }
    protected override void ReadContent(System.IO.Stream stream)
    {
        // Clearing first keeps entries from an earlier read from mixing with the new ones.
        options.Clear();
        // The header's instance and length tell the store how many properties and bytes to
        // consume.
        options.Read(stream, Header.Instance, Header.Length);
    }
    protected override void WriteContent(System.IO.Stream stream)
    {
        // Set just before writing so the header count matches the store; for example, ids 911, 959
        // and 10001 give an instance of 2.
        Header.Instance = GetPropertyCount();
        options.Write(stream);
    }
    internal override EscherRecord Clone()
    {
        // The copy gets its own new store filled with each entry from this one, so adding or
        // removing entries on either record afterwards leaves the other's set of ids unchanged.
        TertiaryOptionsRecord clone = new TertiaryOptionsRecord(document);
        foreach (EscherPropertyBase property in options.Values)
        {
            clone.options.AddProperty(property);
        }
        clone.document = document;
        return clone;
    }
    internal override void ReleaseResources()
    {
        base.ReleaseResources();
        // The null check makes a second call harmless. After release the option accessors must not
        // be used, since they dereference the store.
        if (options != null)
        {
            options.Clear();
            options = null;
        }
    }
    internal uint GetOptionValue(int id)
    {
        // An absent id yields uint.MaxValue, the same value as for an entry that is not a simple
        // EscherProperty, so callers cannot tell these apart from a stored MaxValue.
        if (!options.ContainsKey(id))
        {
            return uint.MaxValue;
        }
        EscherProperty property = options[id] as EscherProperty;
        if (property == null)
        {
            return uint.MaxValue;
        }
        return property.Value;
    }
    internal void SetOptionValue(int id, uint value)
    {
        // An existing entry is changed in place; otherwise a new EscherProperty, with false as its
        // second argument, is added under the same id.
        if (options.ContainsKey(id))
        {
            (options[id] as EscherProperty).Value = value;
            return;
        }
        options.Add(id, new EscherProperty(id, false, value));
    }
    internal byte[] GetComplexData(int id)
    {
        // Returns null when the id is absent; otherwise returns the entry's raw bytes.
        if (Options.ContainsKey(id))
        {
            BinaryPropertyValue property = (BinaryPropertyValue)Options[id];
            return property.Data;
        }
        return null;
    }
    private int GetPropertyCount()
    {
        int count = 0;
        // Only ids below 10000 are counted; entries at or above it are left out of the header
        // count.
        foreach (EscherPropertyBase property in options.Values)
        {
            if (property.Id < 10000)
            {
                count++;
            }
        }
        return count;
    }
}
