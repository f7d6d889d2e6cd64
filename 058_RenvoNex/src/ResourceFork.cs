/// <summary>
/// Parses and builds a header record made of a file name, version, file type, creator code, flags
/// and two fork lengths, followed by a big-endian checksum from Crc16 over every preceding byte. A
/// record can be read from raw bytes or built from a MacBinaryHeader, written back with ToBytes,
/// and turned into a MacBinaryHeader with ToEntryInfo.
/// </summary>
internal class ResourceFork {
    private long dataForkLength;
    private int creatorCode;
    private byte[] nameBytes;
    private int nameLength;
    private int fileType;
    private int flags;
    private ushort crc;
    private long resourceForkLength;
    private int version;
    public ResourceFork() { }
    /// <summary>
    /// Layout for a name of n bytes: length byte, name, version byte, then from offset n+2 the file
    /// type (4), creator (4), flags (2), data fork length (4) and resource fork length (4), then
    /// the CRC; e.g. n = 5 puts the CRC at bytes 25 and 26 and needs 27 bytes in all.
    /// </summary>
    public ResourceFork(byte[] header) {
        if (header.Length < 23) {
            throw new System.ArgumentException("header too small");
        }
        int length = header[0];
        if (header.Length - 22 < length) {
            throw new BinHexException("header incomplete");
        }
        if (63 < length) {
            throw new BinHexException("Invalide name length");
        }
        if (1 > length) {
            throw new BinHexException("Invalide name length");
        }
        int offset = 2 + length;
        // The checksum covers the first offset+18 bytes, from the length byte through the resource
        // fork length.
        ushort computedCrc = Crc16.ComputeCrc(header, offset + 18);
        ushort storedCrc = Crc16.ReadUInt16BigEndian(header, offset + 18);
        if (computedCrc != storedCrc) {
            throw new BinHexException("Invalid Crc");
        }
        if (header[1 + length] != 0) {
            throw new BinHexException("Unsupported Version");
        }
        nameLength = length;
        nameBytes = new byte[length];
        System.Buffer.BlockCopy(header, 1, nameBytes, 0, nameLength);
        version = header[nameLength + 1];
        fileType = Crc16.ReadInt32BigEndian(header, offset);
        creatorCode = Crc16.ReadInt32BigEndian(header, offset + 4);
        flags = Crc16.ReadUInt16BigEndian(header, offset + 8);
        dataForkLength = Crc16.ReadInt32BigEndian(header, offset + 10);
        resourceForkLength = Crc16.ReadInt32BigEndian(header, offset + 14);
        crc = storedCrc;
    }
    public ResourceFork(MacBinaryHeader header) {
        if (63 < header.GetNameLength() || 1 > header.GetNameLength()) {
            throw new BinHexException("BadFileNameLength");
        }
        SetName(header.GetFileName());
        version = 0;
        fileType = header.GetFileType();
        creatorCode = header.GetCreatorCode();
        flags = 0;
        dataForkLength = header.GetDataForkLength();
        resourceForkLength = header.GetResourceForkLength();
        // The returned bytes are dropped; the call is made so that crc holds the checksum of the
        // new header.
        ToBytes();
    }
    public ResourceFork Clone() {
        // The name array is copied so that changes to one object's bytes don't show in the other.
        ResourceFork copy = MemberwiseClone() as ResourceFork;
        copy.nameBytes = nameBytes.Clone() as byte[];
        return copy;
    }
    public byte[] ToBytes() {
        int offset = 0;
        // Twenty-two fixed bytes plus the name: the length byte, the version byte, 18 bytes of
        // fields and 2 CRC bytes.
        int size = 1 + NameLength() + 1 + 4 + 4 + 2 + 4 + 4 + 2;
        byte[] buffer = new byte[size];
        buffer[offset++] = (byte)nameLength;
        System.Buffer.BlockCopy(nameBytes, 0, buffer, offset, nameLength);
        offset += NameLength();
        buffer[offset++] = (byte)version;
        offset += Crc16.WriteInt32BigEndian(buffer, offset, fileType);
        offset += Crc16.WriteInt32BigEndian(buffer, offset, creatorCode);
        offset += Crc16.WriteUInt16BigEndian(buffer, offset, (ushort)flags);
        offset += Crc16.WriteInt32BigEndian(buffer, offset, dataForkLength);
        offset += Crc16.WriteInt32BigEndian(buffer, offset, resourceForkLength);
        // Computing the CRC also stores it in crc, so each ToBytes call refreshes that field.
        crc = Crc16.ComputeCrc(buffer, offset);
        offset += Crc16.WriteUInt16BigEndian(buffer, offset, crc);
        return buffer;
    }
    public static MacBinaryHeader ToEntryInfo(ResourceFork entry) {
        MacBinaryHeader header = new MacBinaryHeader();
        header.SetFileName(entry.GetName());
        header.SetFileType(entry.fileType);
        header.SetCreatorCode(entry.creatorCode);
        header.SetFlagsHigh(entry.flags);
        header.SetDataForkLength(entry.dataForkLength);
        header.SetResourceForkLength(entry.resourceForkLength);
        return header;
    }
    public long ModifiedTime() {
        return dataForkLength;
    }
    public string GetName() {
        return System.Text.Encoding.ASCII.GetString(nameBytes, 0, nameLength);
    }
    public void SetName(string name) {
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(name);
        if (63 < bytes.Length || 1 > bytes.Length) {
            throw new BinHexException("BadFileNameLength");
        }
        nameBytes = bytes;
        nameLength = bytes.Length;
    }
    public int NameLength() {
        return nameLength;
    }
    public long CreatedTime() {
        return resourceForkLength;
    }
}
