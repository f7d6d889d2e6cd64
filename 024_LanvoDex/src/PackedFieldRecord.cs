/// <summary>
/// Stores one record's four fields and converts them to and from a packed binary form. ReadFields
/// and WriteFields use the same layout in the same order: a 16-bit word holding the index and the
/// enabled flag, then the 32-bit offset, then a 16-bit word holding the level shifted left by four.
/// The getters and setters only read or assign the fields and check nothing.
/// </summary>
internal class PackedFieldRecord : RecordBase
{
    private short index;
    private bool enabled;
    private uint offset;
    private short level;

    [System.Runtime.CompilerServices.SpecialName]
    public short GetIndex()
    {
        short result;

        result = index;

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIndex(short A_0)
    {
        index = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetEnabled()
    {
        bool result;
        result = enabled;

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnabled(bool A_0)
    {
        enabled = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public uint GetOffset()
    {
        uint result;
        result = offset;

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOffset(uint A_0)
    {
        offset = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short GetLevel()
    {
        short result;
        result = level;

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLevel(short A_0)
    {
        level = A_0;
    }

    protected override void ReadFields(System.IO.BinaryReader A_0)
    {
        ushort num2;
        // Bits 0–11 hold the index and bit 12 holds the flag; bits 13–15 are ignored. For example,
        // 0x1ABC gives index 0xABC (2748) with enabled true.
        ushort num = A_0.ReadUInt16();
        index = (short)((int)num & 4095);
        enabled = ((int)(num >> 12 & 1) == 1);
        offset = A_0.ReadUInt32();
        num2 = A_0.ReadUInt16();
        // The shift is done on the unsigned word, so the level is always 0–4095 and the low four
        // bits are dropped. For example, a stored 80 reads back as 5.
        level = (short)((int)num2 >> 4);
    }

    protected override void WriteFields(System.IO.BinaryWriter A_0)
    {
        short num = index;
        ushort num3;
        if (enabled)
        {
            num3 = 4096;
        }
        else
        {
            num3 = 0;
        }
        // The index is OR-ed in without a mask, so only indexes of 0–4095 keep bit 12 free for the
        // flag and read back unchanged.
        ushort value = (ushort)((int)num | (int)num3);
        A_0.Write(value);
        A_0.Write(offset);
        A_0.Write((ushort)((int)level << 4));
    }
}
