internal partial class PackedRecord: RecordBase2
{
    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetElementIndex()
    {
        return pwt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetElementIndex(ushort value)
    {
        pwt = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetFlags()
    {
        return pwu;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFlags(ushort value)
    {
        pwu = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetCategory()
    {
        return pwv;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCategory(ushort value)
    {
        pwv = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetKind()
    {
        return pww;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(ushort value)
    {
        pww = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetMode()
    {
        return pwx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMode(ushort value)
    {
        pwx = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort GetLength()
    {
        return pwy;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLength(ushort value)
    {
        pwy = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PackedPayload GetPayload()
    {
        return pwz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPayload(PackedPayload value)
    {
        pwz = value;
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // Four 16-bit words in order: element index, flags with category, kind with mode, then
        // length, followed by the payload.
        ushort value = reader.ReadUInt16();
        // Only the low 12 bits are kept, so the top four bits of the first word are dropped on
        // read.
        SetElementIndex((ushort)(value & 0x0FFF));
        value = reader.ReadUInt16();
        SetFlags((ushort)(value & 0x000F));
        // Low 4 bits are flags and the high 12 the category: 0x1234 gives flags 0x4 and category
        // 0x123; kind and mode below split the same way.
        SetCategory((ushort)(value >> 4));
        value = reader.ReadUInt16();
        SetKind((ushort)(value & 0x000F));
        SetMode((ushort)(value >> 4));
        SetLength(reader.ReadUInt16());
        // The payload is filled in place, so it must be non-null; the constructor creates one for
        // this.
        GetPayload().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Written whole, so a value above 0x0FFF does not come back the same after a read.
        writer.Write(GetElementIndex());
        // Inverse of the read split; flags and kind must stay within 0 to 15 and category and mode
        // within 0 to 0xFFF, or bits overlap or are cut by the ushort cast.
        ushort value = (ushort)(GetFlags() | (GetCategory() << 4));
        writer.Write(value);
        value = (ushort)(GetKind() | (GetMode() << 4));
        writer.Write(value);
        writer.Write(GetLength());
        GetPayload().__n353767b239099863e13ca954(writer);
    }

    public PackedRecord()
    {
        pwz = new PackedPayload();
    }
}
