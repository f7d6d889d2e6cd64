internal partial class FontMetricsRecord : RecordBase2 {
    internal ushort Identifier {
        get { return aitv; }
        set { aitv = value; }
    }

    /// <summary>
    /// Length has no setter; only Read assigns it, and Write emits it unchanged, so it is written
    /// exactly as last read.
    /// </summary>
    internal ushort Length {
        get { return aitw; }
    }

    internal ushort Flags {
        get { return aitx; }
        set { aitx = value; }
    }

    internal short Ascent {
        get { return aity; }
        set { aity = value; }
    }

    internal short Descent {
        get { return aitz; }
        set { aitz = value; }
    }

    internal short LineGap {
        get { return aiua; }
        set { aiua = value; }
    }

    /// <summary>
    /// Reads nine 2-byte values in order; the third, fifth and sixth are read only to advance the
    /// reader and are not kept.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader) {
        Identifier = reader.ReadUInt16();
        aitw = reader.ReadUInt16();
        reader.ReadUInt16();
        Flags = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        Ascent = reader.ReadInt16();
        Descent = reader.ReadInt16();
        LineGap = reader.ReadInt16();
    }

    /// <summary>
    /// Writes the same nine-slot layout, putting fixed 1, 15 and 0 in the slots Read discards, so a
    /// read-then-write round trip replaces whatever those slots held.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer) {
        writer.Write(Identifier);
        writer.Write(Length);
        writer.Write((short)1);
        writer.Write(Flags);
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(Ascent);
        writer.Write(Descent);
        writer.Write(LineGap);
    }
}
