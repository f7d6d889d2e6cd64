using System;
using System.Text;

/// <summary>
/// Layout: name length byte, 1–63 ASCII name bytes, version byte, fileSize 4, storedSize 4, flags
/// 2, timestamp 4, offset 4, checksum 2, so 22 + name length bytes.
/// </summary>
internal class ArchiveHeader
{
    private long timestamp;

    private int storedSize;

    private byte[] nameBytes;

    private int nameLength;

    private int fileSize;

    private int flags;

    private ushort checksum;

    private long offset;

    private int version;

    public ArchiveHeader()
    {
    }

    public ArchiveHeader(byte[] data)
    {
        // 23 is the smallest valid header: 22 fixed bytes plus a one-byte name.
        if (data.Length < 23)
        {
            throw new ArgumentException("header too small");
        }

        int length = data[0];
        // The buffer must hold 22 + name length bytes, e.g. a 10-byte name needs 32.
        if (data.Length - 22 < length)
        {
            throw new DecodeException("header incomplete");
        }

        if (63 < length)
        {
            throw new DecodeException("Invalide name length");
        }

        if (1 > length)
        {
            throw new DecodeException("Invalide name length");
        }

        // fieldStart skips the length byte and the name; the checksum sits 18 bytes past it, and
        // no field is taken until it matches.
        int fieldStart = 2 + length;
        ushort computed = BinaryFieldCodec.scx(data, fieldStart + 18);
        ushort stored = BinaryFieldCodec.scw(data, fieldStart + 18);
        if (computed != stored)
        {
            throw new DecodeException("Invalid Crc");
        }

        // Only version 0 is accepted, and only after the checksum has matched.
        if (data[1 + length] != 0)
        {
            throw new DecodeException("Unsupported Version");
        }

        nameLength = length;
        nameBytes = new byte[length];
        Buffer.BlockCopy(data, 1, nameBytes, 0, nameLength);
        version = data[nameLength + 1];
        fileSize = BinaryFieldCodec.scy(data, fieldStart);
        storedSize = BinaryFieldCodec.scy(data, fieldStart + 4);
        flags = BinaryFieldCodec.scw(data, fieldStart + 8);
        // Timestamp and offset take 4 bytes each in the layout even though they are held as longs.
        timestamp = BinaryFieldCodec.scy(data, fieldStart + 10);
        offset = BinaryFieldCodec.scy(data, fieldStart + 14);
        checksum = stored;
    }

    public ArchiveHeader(FileEntry entry)
    {
        if (63 < entry.rj())
        {
            throw new DecodeException("BadFileNameLength");
        }

        if (1 > entry.rj())
        {
            throw new DecodeException("BadFileNameLength");
        }

        FileName(entry.ri());
        version = 0;
        fileSize = entry.rk();
        storedSize = entry.rd();
        flags = 0;
        timestamp = entry.re();
        offset = entry.rr();
        // Called for its side effect of setting the checksum field; the bytes are discarded.
        ToBytes();
    }

    public ArchiveHeader Clone()
    {
        ArchiveHeader copy = MemberwiseClone() as ArchiveHeader;
        // MemberwiseClone would share the name array, so the copy gets its own.
        copy.nameBytes = nameBytes.Clone() as byte[];
        return copy;
    }

    public byte[] ToBytes()
    {
        int position = 0;
        // Equals nameLength + 22, the size the byte[] constructor accepts.
        int size = 1 + NameLength() + 1 + 4 + 4 + 2 + 4 + 4 + 2;
        byte[] buffer = new byte[size];
        buffer[position++] = (byte)nameLength;
        Buffer.BlockCopy(nameBytes, 0, buffer, position, nameLength);
        position += NameLength();
        buffer[position++] = (byte)version;
        position += BinaryFieldCodec.scw(buffer, position, (long)fileSize);
        position += BinaryFieldCodec.scw(buffer, position, (long)storedSize);
        position += BinaryFieldCodec.scw(buffer, position, (ushort)flags);
        position += BinaryFieldCodec.scw(buffer, position, timestamp);
        position += BinaryFieldCodec.scw(buffer, position, offset);
        // The checksum is computed over the bytes already written and stored last, so every call
        // refreshes the checksum field.
        checksum = BinaryFieldCodec.scx(buffer, position);
        position += BinaryFieldCodec.scw(buffer, position, checksum);
        return buffer;
    }

    public static FileEntry ToEntry(ArchiveHeader header)
    {
        FileEntry entry = new FileEntry();
        entry.qz(header.FileName());
        entry.rj(header.fileSize);
        entry.rf(header.storedSize);
        entry.ra(header.flags);
        entry.rd(header.timestamp);
        entry.qz(header.offset);
        return entry;
    }

    public long Timestamp()
    {
        return timestamp;
    }

    public string FileName()
    {
        return Encoding.ASCII.GetString(nameBytes, 0, nameLength);
    }

    public void FileName(string name)
    {
        // Non-ASCII characters become '?', so the byte count equals the string length; the 1–63
        // limit keeps it within the length byte and the reader's check.
        byte[] bytes = Encoding.ASCII.GetBytes(name);
        if (63 < bytes.Length)
        {
            throw new DecodeException("BadFileNameLength");
        }

        if (1 > bytes.Length)
        {
            throw new DecodeException("BadFileNameLength");
        }

        nameBytes = bytes;
        nameLength = bytes.Length;
    }

    public int NameLength()
    {
        return nameLength;
    }

    public long Offset()
    {
        return offset;
    }
}
