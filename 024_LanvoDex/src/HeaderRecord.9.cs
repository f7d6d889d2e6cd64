internal partial class HeaderRecord : RecordBase
{
    internal ushort GetIdentifier()
    {
        return this.Identifier;
    }

    internal void SetIdentifier(ushort value)
    {
        this.Identifier = value;
    }

    internal ushort GetCount2()
    {
        return this.Count2;
    }

    internal ushort GetReserved()
    {
        return this.Reserved;
    }

    internal void SetReserved(ushort value)
    {
        this.Reserved = value;
    }

    internal short GetOffsetX()
    {
        return this.OffsetX;
    }

    internal void SetOffsetX(short value)
    {
        this.OffsetX = value;
    }

    internal short GetOffsetY()
    {
        return this.OffsetY;
    }

    internal void SetOffsetY(short value)
    {
        this.OffsetY = value;
    }

    internal short GetStride()
    {
        return this.Stride;
    }

    internal void SetStride(short value)
    {
        this.Stride = value;
    }

    /// <summary>
    /// Reads nine 16-bit values in fixed order (18 bytes). The third, fifth and sixth are read and
    /// discarded, and Count2 is assigned directly because it has no setter.
    /// </summary>
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        this.SetIdentifier(reader.ReadUInt16());
        this.Count2 = reader.ReadUInt16();
        // Discarded on read. WriteContent always writes 1 in this position.
        reader.ReadUInt16();
        this.SetReserved(reader.ReadUInt16());
        // Both values are discarded on read, and WriteContent always writes 15 and 0 here.
        // Whatever the input held in these positions is not kept on a round trip.
        reader.ReadUInt16();
        reader.ReadUInt16();
        this.SetOffsetX(reader.ReadInt16());
        this.SetOffsetY(reader.ReadInt16());
        this.SetStride(reader.ReadInt16());
    }

    /// <summary>
    /// Writes the same nine 16-bit positions in the order ReadContent uses, with constants in the
    /// three positions the reader skips.
    /// </summary>
    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        writer.Write(this.GetIdentifier());
        writer.Write(this.GetCount2());
        // The cast to short keeps this value at 2 bytes, matching the width of the ReadUInt16 call
        // that skips it.
        writer.Write((short)1);
        writer.Write(this.GetReserved());
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(this.GetOffsetX());
        writer.Write(this.GetOffsetY());
        writer.Write(this.GetStride());
    }
}
