/*
 * Packs an index and two flags into one 16-bit value, with the low 14 bits holding the index, bit
 * 14 the hidden flag and bit 15 the locked flag. Attributes casts the low 16 bits of Index to
 * Properties.
 */
using System.IO;

internal partial class AttributeRecord : RecordBase
{
    public int Index
    {
        get
        {
            return rte;
        }
        set
        {
            rte = value;
        }
    }

    public bool IsHidden
    {
        get
        {
            return rth;
        }
        set
        {
            rth = value;
        }
    }

    public bool IsLocked
    {
        get
        {
            return rti;
        }
        set
        {
            rti = value;
        }
    }

    public Properties Attributes
    {
        get
        {
            return (Properties)(Index & 65535);
        }
    }

    public RecordBase Parent
    {
        get
        {
            return rtg;
        }
        set
        {
            rtg = value;
        }
    }

    protected override void ReadContent(BinaryReader reader)
    {
        int num = BinaryHelper.ReadUInt16Value(reader);
        // Example: a raw value of 49157 gives Index 5 with both flags true, and WriteContent
        // rebuilds 49157 from those parts.
        Index = num & 16383;
        IsHidden = ((num >> 14) & 1) == 1;
        IsLocked = ((num >> 15) & 1) == 1;
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        // Index should stay below 16384, because larger values spill into the flag bits.
        int num = Index | (IsHidden ? 16384 : 0) | (IsLocked ? 32768 : 0);
        BinaryHelper.WriteInt16FromInt(writer, num);
    }

    public AttributeRecord()
    {
    }
}
