/// <summary>
/// Reads and writes a variable-length record through BinaryReader and BinaryWriter. The record has
/// a fixed prefix, then a name and three length-prefixed data blocks, then further parts whose
/// presence depends on Kind, and finally a trailer whose length comes from DataLength near the
/// start. Each length is read just before its bytes, so the field order cannot change without
/// breaking parsing. WriteTo writes the same fields in the same order as far as Index4 and Size4.
/// </summary>
internal class ResourceTable {
    internal uint HeaderId;
    /// <summary>
    /// Read second but used last, because it sizes Trailer, the final bytes of the record.
    /// </summary>
    internal uint DataLength;
    internal uint Kind;
    internal uint Reserved1;
    /// <summary>
    /// ReadFrom always reads exactly 10 bytes here, but WriteTo writes whatever array Tag holds, so
    /// a different length shifts every field written after it.
    /// </summary>
    internal byte[] Tag = new byte[10];
    internal byte Flag;
    internal byte Mode;
    internal uint Seed;
    internal ushort Count1;
    internal ushort Count2;
    /// <summary>
    /// Values, Indices and Ids are filled in place on read and written element by element, so their
    /// lengths (4, 2 and 4) must stay in step with the read loops.
    /// </summary>
    internal uint[] Values = new uint[4];
    internal uint[] Indices = new uint[2];
    internal uint Total;
    internal uint[] Ids = new uint[4];
    internal ushort Width;
    internal ushort NameLength;
    internal byte[] Name;
    internal ushort Index1;
    internal ushort Size1;
    internal byte[] Data1;
    internal ushort Index2;
    internal ushort Size2;
    internal byte[] Data2;
    internal ushort Index3;
    internal ushort Size3;
    internal byte[] Data3;
    internal ushort Index4;
    internal ushort Size4;
    internal byte[] Data4;
    internal uint Address;
    internal uint Offset;
    internal ushort Code;
    internal ushort Length;
    internal byte[] Content;
    internal uint Checksum;
    internal uint ExtraLength;
    internal byte[] ExtraData;
    internal byte[] Trailer;
    internal void ReadFrom(System.IO.BinaryReader reader) {
        HeaderId = reader.ReadUInt32();
        DataLength = reader.ReadUInt32();
        Kind = reader.ReadUInt32();
        Reserved1 = reader.ReadUInt32();
        Tag = reader.ReadBytes(10);
        Flag = reader.ReadByte();
        Mode = reader.ReadByte();
        Seed = reader.ReadUInt32();
        Count1 = reader.ReadUInt16();
        Count2 = reader.ReadUInt16();
        for (int i = 0; i < 4; i++) {
            Values[i] = reader.ReadUInt32();
        }
        for (int i = 0; i < 2; i++) {
            Indices[i] = reader.ReadUInt32();
        }
        Total = reader.ReadUInt32();
        for (int i = 0; i < 4; i++) {
            Ids[i] = reader.ReadUInt32();
        }
        // The prefix up to and including NameLength is 84 bytes: 16 for the first four uints, 10
        // for Tag, 2 for Flag and Mode, 4 for Seed, 4 for the counts, 16 for Values, 8 for
        // Indices, 4 for Total, 16 for Ids and 2 for Width.
        Width = reader.ReadUInt16();
        NameLength = reader.ReadUInt16();
        // NameLength bytes follow immediately, so a NameLength of 5 reads 5 bytes and a NameLength
        // of 0 gives an empty array. Data1 to Data4, Content and ExtraData repeat this
        // length-then-bytes pattern.
        Name = reader.ReadBytes(System.Convert.ToInt32(NameLength));
        Index1 = reader.ReadUInt16();
        Size1 = reader.ReadUInt16();
        Data1 = reader.ReadBytes(System.Convert.ToInt32(Size1));
        Index2 = reader.ReadUInt16();
        Size2 = reader.ReadUInt16();
        Data2 = reader.ReadBytes(System.Convert.ToInt32(Size2));
        Index3 = reader.ReadUInt16();
        Size3 = reader.ReadUInt16();
        Data3 = reader.ReadBytes(System.Convert.ToInt32(Size3));
        // Kind 65536 stops after Data3, and Kind 131073 adds only the fourth block. Any other Kind
        // also reads Address through ExtraData, and the trailer is read last in every case.
        if (Kind != 65536u) {
            Index4 = reader.ReadUInt16();
            Size4 = reader.ReadUInt16();
            Data4 = reader.ReadBytes(System.Convert.ToInt32(Size4));
            if (Kind != 131073u) {
                Address = reader.ReadUInt32();
                Offset = reader.ReadUInt32();
                Code = reader.ReadUInt16();
                Length = reader.ReadUInt16();
                Content = reader.ReadBytes(System.Convert.ToInt32(Length));
                Checksum = reader.ReadUInt32();
                ExtraLength = reader.ReadUInt32();
                // ExtraLength and DataLength are uints, and Convert.ToInt32 throws
                // OverflowException for values above int.MaxValue.
                ExtraData = reader.ReadBytes(System.Convert.ToInt32(ExtraLength));
            }
        }
        Trailer = reader.ReadBytes(System.Convert.ToInt32(DataLength));
    }
    internal void WriteTo(System.IO.BinaryWriter writer) {
        writer.Write(HeaderId);
        writer.Write(DataLength);
        writer.Write(Kind);
        writer.Write(Reserved1);
        writer.Write(Tag);
        writer.Write(Flag);
        writer.Write(Mode);
        writer.Write(Seed);
        writer.Write(Count1);
        writer.Write(Count2);
        foreach (uint value in Values) {
            writer.Write(value);
        }
        foreach (uint index in Indices) {
            writer.Write(index);
        }
        writer.Write(Total);
        foreach (uint id in Ids) {
            writer.Write(id);
        }
        writer.Write(Width);
        writer.Write(NameLength);
        // A zero length writes no bytes, which matches ReadBytes(0) on read. For a nonzero length
        // the Name array itself is written, so its length must equal NameLength for the record to
        // read back the same way; the three data blocks follow the same rule.
        if (NameLength != 0) {
            writer.Write(Name);
        }
        writer.Write(Index1);
        writer.Write(Size1);
        if (Size1 != 0) {
            writer.Write(Data1);
        }
        writer.Write(Index2);
        writer.Write(Size2);
        if (Size2 != 0) {
            writer.Write(Data2);
        }
        writer.Write(Index3);
        writer.Write(Size3);
        if (Size3 != 0) {
            writer.Write(Data3);
        }
        writer.Write(Index4);
        writer.Write(Size4);
    }
}
