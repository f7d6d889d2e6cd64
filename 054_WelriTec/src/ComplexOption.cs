/// <summary>
/// Holds one property as an option id plus a data array, read and written either in a compact form,
/// with a one- or two-byte count in 2-byte units, or with a 16-bit byte length. In both forms the
/// counted length includes the 2-byte id, and Write and GetSize must stay in step with the reading
/// constructor.
/// </summary>
internal class ComplexOption : CellProperties, IComplexOption
{
    private const int OneByte = 1;
    private const int TwoBytes = 2;
    private const int MaxInlineLength = 485;
    private int optionId;
    internal static bool AllowComplex;

    internal ComplexOption()
    {
    }
    internal ComplexOption(System.IO.BinaryReader reader, bool compact)
    {
        int length;
        if (!compact)
        {
            length = reader.ReadInt16();
        }
        else
        {
            int count = reader.ReadByte();
            if (count != 0)
            {
                // A nonzero first byte gives length count*2-1, so count 3 gives 5 bytes: the
                // 2-byte id plus 3 data bytes.
                length = count * 2 - 1;
            }
            else
            {
                // A zero first byte means the next byte is the count and length is count*2, so 0
                // then 4 gives 8 bytes: the id plus 6 data bytes.
                count = reader.ReadByte();
                length = count * 2;
            }
        }
        int dataLength = 0;
        if (length > 0)
        {
            optionId = reader.ReadInt16();
            dataLength = length - 2;
        }
        if (dataLength > 0)
        {
            this.ᜀ(reader.ReadBytes(dataLength));
            return;
        }
        this.ᜀ(EmptyBytes.jrm);
    }
    internal ComplexOption(int id, byte[] data)
    {
        optionId = id;
        this.ᜀ(data);
    }
    public override int GetHashCode()
    {
        return base.ᜁ() ^ optionId;
    }
    internal bool IsSameAs(ComplexOption other)
    {
        if (base.ᜁ((CellProperties)other))
        {
            return optionId == other.optionId;
        }
        return false;
    }
    internal void Append(CellProperties other)
    {
        byte[] combined = new byte[ᜄ().Length + other.ᜄ().Length];
        ᜄ().CopyTo((System.Array)combined, 0);
        other.ᜄ().CopyTo((System.Array)combined, ᜄ().Length);
        this.ᜀ(combined);
    }
    internal int OptionId()
    {
        return optionId;
    }
    internal static CellProperties ReadAt(System.IO.BinaryReader reader, int offset)
    {
        if ((object)reader == null)
        {
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 8));
        }
        // Seeks from the start of the stream, not from the current position, then reads a 16-bit
        // length before the properties.
        reader.BaseStream.Seek((long)offset, System.IO.SeekOrigin.Begin);
        int length = reader.ReadInt16();
        CellProperties result = new CellProperties(reader, length);
        return result;
    }
    internal static bool IsOversized(ComplexOption option)
    {
        return option.ᜄ().Length > MaxInlineLength;
    }
    internal static ComplexOption CreateHugePapx(System.IO.Stream stream, ComplexOption option)
    {
        // The data goes to the stream's current position with a 16-bit length prefix; the returned
        // option keeps the id but holds only what SprmWriter.ᜂ writes for PHugePapx and that
        // position.
        int position = (int)stream.Position;
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
        writer.Write((short)option.ᜄ().Length);
        writer.Write(option.ᜄ());
        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
        SprmWriter sprmWriter = new SprmWriter(buffer);
        sprmWriter.ᜂ(WelriTec.Documents.Converters.BinaryDoc.SprmCode.PHugePapx, position);
        return new ComplexOption(option.OptionId(), buffer.ToArray());
    }
    public void Write(System.IO.BinaryWriter writer, bool compact)
    {
        if (compact)
        {
            if (ArgumentGuard.ᜀ((long)ᜄ().Length))
            {
                // For 3 data bytes this writes (3+3)/2 = 3, which the reading constructor expands
                // back to 3*2-1 = 5.
                int oddCount = (3 + ᜄ().Length) / 2;
                writer.Write((byte)oddCount);
            }
            else
            {
                writer.Write((byte)0);
                // For 4 data bytes this writes 0 then (2+4)/2 = 3, which is read back as 3*2 = 6.
                int evenCount = (2 + ᜄ().Length) / 2;
                writer.Write((byte)evenCount);
            }
        }
        else
        {
            int length = 2 + ᜄ().Length;
            writer.Write((short)length);
        }
        writer.Write((short)optionId);
        writer.Write(ᜄ());
    }
    public int GetSize(bool compact)
    {
        if (!compact)
        {
            // Non-compact size is the 2-byte length, the 2-byte id, then the data.
            return 4 + ᜄ().Length;
        }
        int size = 3 + ᜄ().Length;
        if (ArgumentGuard.ᜀ((long)size))
        {
            size++;
        }
        return size;
    }
}
