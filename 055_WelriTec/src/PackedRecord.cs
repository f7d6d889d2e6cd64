/// <summary>
/// Keeps a 16-bit flag word split into bit fields, two 16-bit dimensions and two byte blocks, and
/// reads and writes them in one order: flags, width, height, payload, trailer. With the default
/// block sizes of 202 and 102 bytes, that is 308 bytes. The bit layout is: bit 0 IsLocked, bits 1–2
/// Mode, bits 3–4 Kind, bit 5 IsHidden, bits 7–9 Level, bit 10 IsMarked. Bit 6 and bits 11–15 are
/// kept as read. Each setter clears its own bits with a mask and then ORs in the shifted value.
/// </summary>
internal class PackedRecord
{
    internal PackedRecord() { }

    private ushort flags;

    internal bool IsLocked
    {
        get { return (flags & 1) != 0; }
        set { flags = (ushort)((flags & 65534) | (value ? 1 : 0)); }
    }

    internal byte Mode
    {
        get { return (byte)((flags & 6) >> 1); }
        // For example, setting Mode to 2 when flags is 1 gives (1 & 65529) | 4 = 5, and the getter
        // returns (5 & 6) >> 1 = 2 with IsLocked unchanged.
        set { flags = (ushort)((flags & 65529) | (value << 1)); }
    }

    internal byte Kind
    {
        get { return (byte)((flags & 24) >> 3); }
        set { flags = (ushort)((flags & 65511) | (value << 3)); }
    }

    internal bool IsHidden
    {
        get { return ((flags & 32) >> 5) != 0; }
        set { flags = (ushort)((flags & 65503) | ((value ? 1 : 0) << 5)); }
    }

    internal byte Level
    {
        // Level reads back as 0–7 and Mode and Kind as 0–3, because of the width of their masks.
        get { return (byte)((flags & 896) >> 7); }
        set { flags = (ushort)((flags & 64639) | (value << 7)); }
    }

    internal bool IsMarked
    {
        get { return ((flags & 1024) >> 10) != 0; }
        set { flags = (ushort)((flags & 64511) | ((value ? 1 : 0) << 10)); }
    }

    private ushort width;

    internal ushort Width
    {
        get { return width; }
        set { width = value; }
    }

    private ushort height;

    internal ushort Height
    {
        get { return height; }
        set { height = value; }
    }

    /// <summary>
    /// ReadFully and WriteTo use the current array length, so assigning a different array through
    /// Payload or Trailer changes how many bytes are read and written.
    /// </summary>
    private byte[] payload = new byte[202];

    internal byte[] Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    private byte[] trailer = new byte[102];

    internal byte[] Trailer
    {
        get { return trailer; }
        set { trailer = value; }
    }

    internal void ReadFrom(System.IO.Stream stream)
    {
        flags = BinaryStreamHelper.ReadUInt16(stream);
        width = BinaryStreamHelper.ReadUInt16(stream);
        height = BinaryStreamHelper.ReadUInt16(stream);
        ReadFully(stream, payload);
        ReadFully(stream, trailer);
    }

    /// <summary>
    /// Loops because Stream.Read may return fewer bytes than requested; a return of 0 before the
    /// buffer is full throws EndOfStreamException.
    /// </summary>
    private static void ReadFully(System.IO.Stream stream, byte[] buffer)
    {
        int offset = 0;
        while (offset < buffer.Length)
        {
            int read = stream.Read(buffer, offset, buffer.Length - offset);
            if (read <= 0)
                throw new System.IO.EndOfStreamException();
            offset += read;
        }
    }

    /// <summary>
    /// Fields are written in the same order ReadFrom reads them, so a written record reads back
    /// unchanged.
    /// </summary>
    internal void WriteTo(System.IO.Stream stream)
    {
        BinaryStreamHelper.WriteUInt16(stream, flags);
        BinaryStreamHelper.WriteUInt16(stream, width);
        BinaryStreamHelper.WriteUInt16(stream, height);
        stream.Write(payload, 0, payload.Length);
        stream.Write(trailer, 0, trailer.Length);
    }
}
