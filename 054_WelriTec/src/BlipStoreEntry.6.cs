/// <summary>
/// Represents one blip store entry of an Escher drawing record: a fixed 36-byte body describing a
/// picture, plus that picture as a BlipData. The picture either follows the body inside this
/// record, which ReadContent detects and marks through blipDelayed so WriteContent writes it back
/// after the body, or it sits elsewhere at DelayOffset, where LoadBlip reads it and SaveBlip places
/// it.
/// </summary>
internal class BlipStoreEntry : EscherRecord2
{
    /// <summary>
    /// Sum of the fields as ReadBody reads them: 1+1+16+2+4+4+4+1+1+1+1 = 36 bytes.
    /// </summary>
    internal const int BodySize = 36;

    internal int WinBlipType;
    internal int MacBlipType;
    internal byte[] Uid;
    internal int Tag;
    internal int Size;
    internal int RefCount;
    internal uint DelayOffset;
    internal int Unused1;
    internal int NameLength;
    internal int Unused2;
    internal int Unused3;
    private BlipData blip;
    private bool blipDelayed;
    internal BlipStoreEntry() :
        base(WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherRecordType.Bse, 2)
    {
    }
    internal void LoadBlip(System.IO.BinaryReader reader)
    {
        // Loads nothing when DelayOffset is 0xFFFFFFFF or RefCount or WinBlipType is zero;
        // otherwise the reader is left past the picture, and the as cast leaves blip null if the
        // record is not a BlipData.
        if (DelayOffset != uint.MaxValue && RefCount != 0 && WinBlipType != 0)
        {
            reader.BaseStream.Position = (long)DelayOffset;
            blip = EscherRecordReader.ᜀ(reader, ᜐ()) as BlipData;
        }
    }

    internal void SaveBlip(System.IO.BinaryWriter writer)
    {
        // DelayOffset takes the writer's current position, so a body written before this call
        // still holds the old offset; blip must already be set or this throws.
        DelayOffset = (uint)writer.BaseStream.Position;
        Size = blip.ᜃ(writer);
    }

    internal bool IsBlipDelayed()
    {
        return blipDelayed;
    }

    internal void SetBlipDelayed(bool value)
    {
        blipDelayed = value;
    }

    internal BlipData Blip()
    {
        return blip;
    }

    internal void SetBlip(BlipData value)
    {
        blip = value;
    }

    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        int end = (int)(reader.BaseStream.Position + ᜑ().ᜄ());
        ReadBody(reader);
        while (reader.BaseStream.Position < end)
        {
            blipDelayed = true;
            // A direct cast, so a record that is not a BlipData throws InvalidCastException; if
            // several records follow the body, only the last is kept.
            blip = (BlipData)EscherRecordReader.ᜀ(reader, ᜐ());
        }
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        int start = (int)writer.BaseStream.Position;
        WriteBody(writer);
        if (blipDelayed)
        {
            Size = blip.ᜃ(writer);
            int end = (int)writer.BaseStream.Position;
            // Size is known only after the picture is written, so the body is rewritten in place
            // at start with the new Size and the position is returned to end; the stream must be
            // seekable.
            writer.BaseStream.Position = (long)start;
            WriteBody(writer);
            writer.BaseStream.Position = (long)end;
        }
    }

    private void ReadBody(System.IO.BinaryReader reader)
    {
        WinBlipType = reader.ReadByte();
        MacBlipType = reader.ReadByte();
        Uid = reader.ReadBytes(16);
        Tag = reader.ReadInt16();
        Size = reader.ReadInt32();
        RefCount = reader.ReadInt32();
        DelayOffset = reader.ReadUInt32();
        Unused1 = reader.ReadByte();
        NameLength = reader.ReadByte();
        Unused2 = reader.ReadByte();
        Unused3 = reader.ReadByte();
        if (NameLength > 0)
        {
            throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 10));
        }
    }

    private void WriteBody(System.IO.BinaryWriter writer)
    {
        writer.Write((byte)WinBlipType);
        writer.Write((byte)MacBlipType);
        writer.Write(Uid);
        writer.Write((short)Tag);
        writer.Write(Size);
        writer.Write(RefCount);
        writer.Write(DelayOffset);
        writer.Write((byte)Unused1);
        writer.Write((byte)NameLength);
        writer.Write((byte)Unused2);
        writer.Write((byte)Unused3);
    }
}
