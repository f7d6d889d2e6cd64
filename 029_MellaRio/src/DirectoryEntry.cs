/// <summary>
/// Holds one 128-byte directory record of a compound file: its UTF-16 name, entry type, color flag,
/// left, right and child links, class id, state bits, two timestamps, start sector and a stream
/// size kept as a low and a high 32-bit word. One constructor builds a fresh entry in memory, and
/// the other decodes a record at a given offset in a byte array. WriteTo encodes the fields back in
/// the same order at the stream's current position. Index records the entry's slot in the directory
/// list, which DirectoryEntryList reassigns when it reuses a slot.
/// </summary>
internal class DirectoryEntry {
    /// <summary>
    /// Fixed record length: the byte-array constructor requires this many bytes from the offset,
    /// and WriteTo emits exactly this many when the name fits its field.
    /// </summary>
    public const int EntrySize = 128;
    /// <summary>
    /// The name occupies the first 64 bytes, which is 32 UTF-16 code units including the
    /// terminating zero.
    /// </summary>
    private const int NameFieldSize = 64;
    private string name;
    private DirectoryEntry.EntryType entryType;
    private System.Guid classId;
    private int stateBits;
    private System.DateTime creationTime;
    private System.DateTime modificationTime;
    private uint streamSize;
    private int streamSizeHigh;
    private int index;
    public string Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }
    public DirectoryEntry.EntryType ObjectType {
        get {
            return entryType;
        }
        set {
            entryType = value;
        }
    }
    public byte ColorFlag {
        get {
            return colorFlag;
        }
        set {
            colorFlag = value;
        }
    }
    public int LeftSiblingId {
        get {
            return leftSiblingId;
        }
        set {
            leftSiblingId = value;
        }
    }
    public int RightSiblingId {
        get {
            return rightSiblingId;
        }
        set {
            rightSiblingId = value;
        }
    }
    public int ChildId {
        get {
            return childId;
        }
        set {
            childId = value;
        }
    }
    public System.Guid ClassId {
        get {
            return classId;
        }
        set {
            classId = value;
        }
    }
    public int StateBits {
        get {
            return stateBits;
        }
        set {
            stateBits = value;
        }
    }
    public System.DateTime CreationTime {
        get {
            return creationTime;
        }
        set {
            creationTime = value;
        }
    }
    public System.DateTime ModificationTime {
        get {
            return modificationTime;
        }
        set {
            modificationTime = value;
        }
    }
    public int StartSector {
        get {
            return startSector;
        }
        set {
            startSector = value;
        }
    }
    public uint StreamSize {
        get {
            return streamSize;
        }
        set {
            streamSize = value;
        }
    }
    public int StreamSizeHigh {
        get {
            return streamSizeHigh;
        }
        set {
        }
    }
    public int Index {
        get {
            return index;
        }
        internal set {
            index = value;
        }
    }
    private byte colorFlag = 1;
    private int leftSiblingId = -1;
    private int rightSiblingId = -1;
    private int childId = -1;
    private int startSector = -2;
    public int CachedSector = -1;
    public int CachedOffset = -1;
    public DirectoryEntry(string entryName, DirectoryEntry.EntryType type, int entryIndex) {
        name = entryName;
        entryType = type;
        index = entryIndex;
        // Both times take the same local clock reading, so a new entry starts with equal creation
        // and modification times.
        modificationTime = creationTime = System.DateTime.Now;
    }
    public DirectoryEntry(byte[] data, int offset, int entryIndex) {
        int stringId = 0;
        if (data == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId));
        }
        // The last test guarantees a full record: for a 512-byte array, offset 384 is accepted,
        // while 385 is rejected because only 127 bytes would remain.
        if (offset < 0 || offset >= data.Length || offset > data.Length - EntrySize) {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId));
        }
        index = entryIndex;
        // The 16-bit value at byte 64 is the name's byte count including the terminator, capped at
        // the field size; for example, a ten-character name stores 22, decodes to eleven chars,
        // and the trailing zero char is dropped below.
        int length = System.Math.Min((int)System.BitConverter.ToUInt16(data, offset + 64), NameFieldSize);
        name = System.Text.Encoding.Unicode.GetString(data, offset, length);
        length = name.Length;
        if (length > 0 && name[length - 1] == 0) {
            name = name.Substring(0, length - 1);
        }
        // Skip the name field and its length to reach the type byte at offset 66; the remaining
        // fields follow with no padding, and the last one starts at byte 124.
        offset += 66;
        entryType = (DirectoryEntry.EntryType)data[offset];
        offset++;
        colorFlag = data[offset];
        offset++;
        leftSiblingId = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        rightSiblingId = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        childId = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        // The class id is copied into its own 16-byte array because this Guid constructor takes a
        // whole array.
        byte[] guidBytes = new byte[16];
        System.Buffer.BlockCopy(data, offset, guidBytes, 0, 16);
        classId = new System.Guid(guidBytes);
        offset += 16;
        stateBits = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        long fileTime = System.BitConverter.ToInt64(data, offset);
        // FromFileTime converts to local time and throws ArgumentOutOfRangeException for negative
        // values, so a corrupt timestamp aborts parsing of the entry.
        creationTime = System.DateTime.FromFileTime(fileTime);
        offset += 8;
        fileTime = System.BitConverter.ToInt64(data, offset);
        modificationTime = System.DateTime.FromFileTime(fileTime);
        offset += 8;
        startSector = System.BitConverter.ToInt32(data, offset);
        offset += 4;
        streamSize = System.BitConverter.ToUInt32(data, offset);
        offset += 4;
        streamSizeHigh = System.BitConverter.ToInt32(data, offset);
    }
    public void WriteTo(System.IO.Stream stream) {
        int stringId = 0;
        if (stream == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId));
        }
        // The record's start is kept so the stream can be moved to the length field after the
        // variable-length name, which means the stream must support seeking.
        long start = stream.Position;
        if (entryType == DirectoryEntry.EntryType.Invalid) {
            // Unused entries get all three links set back to -1, the value new entries start with,
            // and this change stays on the object.
            childId = rightSiblingId = leftSiblingId = -1;
        }
        byte[] buffer = System.Text.Encoding.Unicode.GetBytes(name);
        stream.Write(buffer, 0, buffer.Length);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.Position = start + 64L;
        // The length field matches what the reader expects, the name bytes plus the two-byte
        // terminator, so ten characters give 22.
        buffer = System.BitConverter.GetBytes((short)(buffer.Length + 2));
        stream.Write(buffer, 0, 2);
        stream.WriteByte((byte)entryType);
        stream.WriteByte(colorFlag);
        buffer = System.BitConverter.GetBytes(leftSiblingId);
        stream.Write(buffer, 0, 4);
        buffer = System.BitConverter.GetBytes(rightSiblingId);
        stream.Write(buffer, 0, 4);
        buffer = System.BitConverter.GetBytes(childId);
        stream.Write(buffer, 0, 4);
        // A root entry without a class id receives one before writing; the assignment is kept in
        // the field, so later writes reuse it.
        if (ObjectType == DirectoryEntry.EntryType.Root && classId.CompareTo(System.Guid.Empty) == 0) {
            classId = new System.Guid(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId));
        }
        buffer = classId.ToByteArray();
        stream.Write(buffer, 0, buffer.Length);
        buffer = System.BitConverter.GetBytes(stateBits);
        stream.Write(buffer, 0, 4);
        // Both timestamp fields are written as zero rather than taken from creationTime and
        // modificationTime.
        long time = 0L;
        buffer = System.BitConverter.GetBytes(time);
        stream.Write(buffer, 0, buffer.Length);
        time = 0L;
        buffer = System.BitConverter.GetBytes(time);
        stream.Write(buffer, 0, buffer.Length);
        buffer = System.BitConverter.GetBytes(startSector);
        stream.Write(buffer, 0, 4);
        buffer = System.BitConverter.GetBytes(streamSize);
        stream.Write(buffer, 0, 4);
        buffer = System.BitConverter.GetBytes(streamSizeHigh);
        stream.Write(buffer, 0, 4);
    }
    /// <summary>
    /// Each value is stored as a single byte at record offset 66, so values must stay within a
    /// byte.
    /// </summary>
    internal enum EntryType : int {
        Invalid = 0,
        Storage = 1,
        Stream = 2,
        LockBytes = 3,
        Property = 4,
        Root = 5,
    }
}
