/// <summary>
/// Copies a length-prefixed byte run out of an OffsetReader and writes it back unchanged. Read
/// peeks at a 16-bit format code to size the run, rewinds to its start and copies the whole run,
/// format code included.
/// </summary>
internal class ByteBlock {
    byte[] data;
    ByteBlock() { }
    public int Length {
        get {
            return data.Length;
        }
    }
    public static ByteBlock Read(OffsetReader reader, int count) {
        ByteBlock block = new ByteBlock();
        long start = reader.BaseStream().Position;
        short format = reader.ReadInt16();
        int length;
        if (format == 0) {
            length = GetFormat0Length(count);
        } else if (format == 3) {
            length = GetFormat3Length(reader);
        } else {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        reader.BaseStream().Position = start;
        block.data = reader.ReadBytes(length);
        return block;
    }

    static int GetFormat0Length(int count) {
        return count + 1;
    }

    static int GetFormat3Length(OffsetReader reader) {
        int ranges = reader.ReadUInt16();
        // For example, 2 ranges give 3 + 6 + 2 = 11 bytes.
        return 3 + (ranges * 3) + 2;
    }

    public void Write(DataWriter writer) {
        writer.abnz(data);
    }
}
