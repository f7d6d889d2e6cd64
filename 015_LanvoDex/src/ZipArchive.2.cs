/*
 * Builds, reads and writes ZIP archives as an ordered list of entries with a parallel index by
 * name. Adding goes through AddFile, AddDirectory or AddEntry into AttachEntry, which puts each
 * entry in both collections. Writing emits every local entry in list order, then the central
 * directory and a 22-byte end record, buffering in memory when the target cannot seek. Reading
 * locates the end-of-central-directory record (falling back to the Zip64 records when fields hold
 * their maximum values), appends each central-directory entry to the list, and only then lets
 * LoadEntries read the local data and fill the name index.
 */
using System;
using System.Collections.Generic;
using Spire.Compression;
using System.IO;
using System.Text.RegularExpressions;

internal partial class ZipArchive : IDisposable {
    /// <summary>
    /// Holds the entry order used for writing; entriesByName must contain the same entries keyed by
    /// name, and only the methods here keep the two in step.
    /// </summary>
    private List<ZipEntry> entries = new List<ZipEntry>();
    private Dictionary<string, ZipEntry> entriesByName = new Dictionary<string, ZipEntry>();
    private bool compressEntries = true;
    private CompressionLevel compressionLevel = CompressionLevel.Best;
    /// <summary>
    /// Shared by ReadInt32 and ReadInt16 across every instance, so each call overwrites the bytes
    /// of the previous one.
    /// </summary>
    private static byte[] buffer = new byte[4];
    private IStringTransform pathMapper;
    private bool useSpireDeflate;
    /// <summary>
    /// Defaults to CreateCompressionStream in the constructor and can be replaced to supply a
    /// different compressing wrapper.
    /// </summary>
    public StreamFilter CompressionStreamFactory;
    public delegate Stream StreamFilter(Stream stream);

    /// <summary>
    /// Returns the live dictionary, so changes through it bypass the entries list.
    /// </summary>
    internal Dictionary<string, ZipEntry> GetEntriesByName() {
        return entriesByName;
    }

    public ZipEntry this[int index] {
        get {
            if (index >= 0 && index < entries.Count) {
                return entries[index];
            }
            // Out-of-range or negative indexes throw here instead of surfacing the List exception.
            throw new ArgumentOutOfRangeException("value");
        }
    }

    public ZipEntry this[string name] {
        get {
            ZipEntry entry;
            // TryGetValue leaves entry null when the name is absent, so a missing name yields null
            // rather than an exception; a null name still throws from the dictionary.
            entriesByName.TryGetValue(name, out entry);
            return entry;
        }
    }

    public int GetCount() {
        if (entries == null) {
            return 0;
        }
        return entries.Count;
    }

    /// <summary>
    /// Returns the live list, so adding or removing through it leaves entriesByName out of step.
    /// </summary>
    public List<ZipEntry> GetEntries() {
        return entries;
    }

    public IStringTransform GetPathMapper() {
        return pathMapper;
    }

    public void SetPathMapper(IStringTransform value) {
        pathMapper = value;
    }

    public CompressionLevel GetCompressionLevel() {
        return compressionLevel;
    }

    public void SetCompressionLevel(CompressionLevel value) {
        compressionLevel = value;
    }

    public bool GetCompressEntries() {
        return compressEntries;
    }

    public void SetCompressEntries(bool value) {
        compressEntries = value;
    }

    public bool GetUseSpireDeflate() {
        return useSpireDeflate;
    }

    public void SetUseSpireDeflate(bool value) {
        useSpireDeflate = value;
    }

    public ZipArchive() {
        CompressionStreamFactory = new StreamFilter(CreateCompressionStream);
    }

    /// <summary>
    /// The Spire path is always created with CompressionLevel.Best, not the compressionLevel field,
    /// while the BCL path is opened with leaveOpen true so disposing it leaves the underlying
    /// stream open.
    /// </summary>
    private Stream CreateCompressionStream(Stream stream) {
        if (useSpireDeflate) {
            return new DeflateStreamWriter(CompressionLevel.Best, stream);
        }
        return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
    }

    [CLSCompliant(false)]
    public static long FindEndRecordOffset(Stream stream, uint signature, int maxSearch) {
        long length;

        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        if (stream.CanRead == false) {
            throw new ArgumentOutOfRangeException("stream");
        }
        if (stream.CanSeek == false) {
            throw new ArgumentOutOfRangeException("stream");
        }

        length = stream.Length;
        if (length < 4) {
            return -1;
        }

        byte[] bytes = new byte[4];
        long lowerBound = Math.Max((long)0L, (long)(length - maxSearch));
        // Scanning starts five bytes before the end; an end record is at least 22 bytes, so the
        // first candidate lies well inside any valid archive.
        long position = length - 1L - 4L;
        stream.Position = position;
        stream.Read(bytes, 0, 4);
        uint current = BitConverter.ToUInt32(bytes, 0);
        for (bool found = current == signature; !found; found = current == signature) {
            if (position <= lowerBound) {
                return -1;
            }
            // Rolling window: shifting left drops the byte at the highest address and the newly
            // read byte at position becomes the low byte, so current always equals the
            // little-endian uint at position..position+3; for bytes 50 4B 05 06 that value is
            // 0x06054B50.
            current = current << 8;
            position--;
            stream.Position = position;
            current += (uint)stream.ReadByte();
        }

        return position;
    }

    /// <summary>
    /// BitConverter uses machine byte order, which matches the little-endian ZIP layout only on
    /// little-endian platforms; a short read throws ZipFormatException.
    /// </summary>
    public static int ReadInt32(Stream stream) {
        if (stream.Read(buffer, 0, 4) != 4) {
            throw new ZipFormatException("");
        }
        return BitConverter.ToInt32(buffer, 0);
    }

    public static short ReadInt16(Stream stream) {
        if (stream.Read(buffer, 0, 2) != 2) {
            throw new ZipFormatException("");
        }
        return BitConverter.ToInt16(buffer, 0);
    }

    public ZipEntry AddDirectory(string directoryName) {
        // Attributes are read from the file system under the original path, and only afterwards is
        // the name passed through pathMapper, so the entry name can differ from the path on disk.
        FileAttributes attributes = new FileAttributes();
        if ((directoryName != null) && (directoryName.Length != 0)) {
            DirectoryInfo info = new DirectoryInfo(directoryName);
            attributes = info.Attributes;
            if (pathMapper != null) {
                directoryName = pathMapper.Transform(directoryName);
            }
        }
        else {
            throw new ArgumentOutOfRangeException("name");
        }
        return AddEntry(directoryName, null, false, attributes);
    }

    public ZipEntry AddFile(string fileName) {
        // The opened stream is handed to the entry with ownsStream true.
        Stream stream = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read);
        FileAttributes attributes = new FileInfo(fileName).Attributes;
        if (pathMapper != null) {
            fileName = pathMapper.Transform(fileName);
        }
        return AddEntry(fileName, stream, true, attributes);
    }

    public ZipEntry AddEntry(string name, Stream data, bool ownsStream, FileAttributes attributes) {
        // Differing first and last colon positions mean two or more colons, so "C:\a" passes while
        // "C:\a:b" is rejected; a null name throws a NullReferenceException here.
        if (name.IndexOf(':') != name.LastIndexOf(':')) {
            throw new ArgumentOutOfRangeException("name", "");
        }
        // Backslashes become forward slashes before the duplicate check, so "a\b" and "a/b" count
        // as the same name.
        name = name.Replace('\\', '/');
        if (entriesByName.ContainsKey(name)) {
            throw new ArgumentOutOfRangeException("" + name + "");
        }
        ZipEntry item = new ZipEntry(this, name, data, ownsStream, attributes);
        // Each new entry starts with the archive's current level; later changes to the archive
        // level do not reach existing entries.
        item.SetCompressionLevel(compressionLevel);
        return AttachEntry(item);
    }

    /// <summary>
    /// Appends to the list and then registers the name from entry.GetName(); Dictionary.Add throws
    /// ArgumentException if that name is already present.
    /// </summary>
    public ZipEntry AttachEntry(ZipEntry entry) {
        if (entry == null) {
            throw new ArgumentNullException("entry");
        }
        entries.Add(entry);
        entriesByName.Add(entry.GetName(), entry);
        return entry;
    }

    public void RemoveEntry(string name) {
        int index = IndexOfEntry(name);
        if (index >= 0) {
            RemoveEntryAt(index);
        }
    }

    /// <summary>
    /// Removed entries are dropped from both collections but not closed or disposed here.
    /// </summary>
    public void RemoveMatching(Regex pattern) {
        int i = 0; int count = entries.Count;
        string name = null;
        while (i < count) {
            ZipEntry entry = entries[i];
            name = entry.GetName();
            if (pattern.IsMatch(name)) {
                entries.RemoveAt(i);
                entriesByName.Remove(name);
                // Stepping i and count back re-examines the slot the next entry shifted into; for
                // [a, b, c] with a and b matching, both are removed and c is kept.
                i--;
                count--;
            }
            i++;
        }
    }

    public void SaveFile(string fileName) {
        if (fileName == null) {
            throw new ArgumentOutOfRangeException("directoryName");
        }
        if (fileName.Length != 0) {
            // Delegates with createDirectory false, so a missing parent directory makes the
            // FileStream constructor throw.
            WriteFile(fileName, false);
        } else {
            throw new ArgumentOutOfRangeException("directoryName");
        }
    }

    public void WriteFile(string fileName, bool createDirectory) {
        if ((fileName == null) || (fileName.Length == 0)) {
            throw new ArgumentOutOfRangeException("directoryName");
        }
        if (createDirectory) {
            string fullPath = Path.GetFullPath(fileName);
            string directory = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directory)) {
                Directory.CreateDirectory(directory);
            }
        }
        Stream file = null;
        try {
            // FileMode.Create truncates an existing file; closeStream is false because the finally
            // block closes the file.
            file = new FileStream(fileName, FileMode.Create, System.IO.FileAccess.Write);
            WriteEntriesTo(file, false);
        }
        finally {
            if (file != null) {
                file.Close();
            }
        }
    }

    public void WriteEntriesTo(Stream stream, bool closeStream) {
        if (stream == null) {
            throw new ArgumentNullException();
        }
        Stream target = null;
        // WriteCentralDirectory throws on a non-seekable stream, so such output is assembled in a
        // MemoryStream and copied to the real target at the end.
        if (!stream.CanSeek) {
            target = stream;
            stream = new MemoryStream();
        }
        int index = 0; int count = entries.Count;
        while (index < count) {
            ZipEntry entry = entries[index];
            entry.WriteLocalEntry(stream);
            index++;
        }
        // Must follow the local entries, since the central directory start is taken from the
        // stream position at this point.
        WriteCentralDirectory(stream);
        if (target != null) {
            stream.Position = 0L;
            ((MemoryStream)stream).WriteTo(target);
            stream.Close();
            stream = target;
        }
        // closeStream applies to the caller's stream; the temporary buffer, if any, was already
        // closed.
        if (closeStream) {
            stream.Close();
        }
    }

    public void ReadFile(string fileName) {
        if (fileName == null) {
            throw new ArgumentOutOfRangeException("fileName");
        }
        Stream stream = null;
        if (fileName.Length != 0) {
            try {
                stream = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read);
                // Entries are appended to the existing list and LoadEntries then adds every list
                // entry to entriesByName, so reading into a non-empty archive throws on the first
                // name already indexed.
                ReadEndOfCentralDirectory(stream);
            }
            finally {
                if (stream != null) {
                    stream.Close();
                }
            }
        } else {
            throw new ArgumentOutOfRangeException("fileName");
        }
    }

    public void LoadArchive(Stream stream, bool closeStream) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        // 0x10015 equals 65535 + 22, the largest comment length plus the fixed record size.
        long endOffset = FindEndRecordOffset(stream, 0x6054b50, 0x10015);
        if (endOffset < 0L) {
            throw new ZipFormatException("");
        }
        // Offset 12 in the end record holds the central directory size: it follows the four-byte
        // signature and four two-byte disk and count fields.
        stream.Position = endOffset + 12L;
        int directorySize = ReadInt32(stream);
        // The directory start is derived as end record minus directory size instead of read from
        // the stored offset at +16, which holds when the directory directly precedes the end
        // record; no Zip64 lookup is done on this path.
        long directoryOffset = endOffset - directorySize;
        stream.Position = directoryOffset;
        ReadCentralDirectory(stream);
        LoadEntries(stream);
    }

    /// <summary>
    /// Assembles the value byte by byte in little-endian order, independent of the platform, and
    /// throws EndOfStreamException at the end of the stream.
    /// </summary>
    private ushort ReadUInt16(Stream stream) {
        int low = stream.ReadByte();
        if (low < 0) {
            throw new EndOfStreamException("");
        }

        int high = stream.ReadByte();
        if (high < 0) {
            throw new EndOfStreamException("");
        }

        return (ushort)((ushort)low | (ushort)(high << 8));
    }

    private uint ReadUInt32(Stream stream) {
        // C# evaluates the left operand first, so the low half is read before the high half.
        return ReadUInt16(stream) | ((uint)(ReadUInt16(stream) << 16));
    }

    private ulong ReadUInt64(Stream stream) {
        return ((ulong)ReadUInt32(stream)) | (((ulong)ReadUInt32(stream)) << 0x20);
    }

    /// <summary>
    /// Scans backward from Position minus backOffset, reading four bytes at each offset, and
    /// returns the offset just past the signature with the stream left there so the record fields
    /// can be read next; -1 when the start is before zero or nothing matches within maxSearch.
    /// </summary>
    public long FindSignature(int signature, Stream stream, int backOffset, int maxSearch) {
        long position = stream.Position - backOffset;
        if (position >= 0) {
            long lowerBound = Math.Max((long)(position - maxSearch), (long)0L);
            while (position >= lowerBound) {
                stream.Seek(position--, SeekOrigin.Begin);
                if (ReadUInt32(stream) == signature) {
                    return stream.Position;
                }
            }
            return -1L;
        }
        return -1L;
    }

    public void ReadEndOfCentralDirectory(Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        if (!stream.CanSeek) {
            throw new ZipFormatException("");
        }
        stream.Position = stream.Length;
        // A backOffset of 22 starts at the latest spot an end record without comment can begin,
        // and 65535 covers the largest comment.
        long endOffset = FindSignature(0x6054b50, stream, 22, 65535);
        if (endOffset < 0L) {
            throw new ZipFormatException("");
        }
        ushort diskNumber = ReadUInt16(stream);
        ushort directoryDisk = ReadUInt16(stream);
        ulong entriesOnDisk = ReadUInt16(stream);
        ulong totalEntries = ReadUInt16(stream);
        ulong directorySize = ReadUInt32(stream);
        long directoryOffset = ReadUInt32(stream);
        // Skips the two-byte comment length; the counts and size read above are not used later,
        // only directoryOffset.
        stream.Position += 2L;
        // Any field at its maximum value signals that the real value is stored in the Zip64 end
        // record.
        if (diskNumber == 0xFFFF || directoryDisk == 0xFFFF || entriesOnDisk == 0xFFFF
            || totalEntries == 0xFFFF || directorySize == 0xFFFFFFFF || directoryOffset == 0xFFFFFFFFL) {
            stream.Position = endOffset;
            // Searches back from just after the end record's signature for the Zip64 locator.
            long locatorOffset = FindSignature(0x7064b50, stream, 0, 4096);
            if (locatorOffset < 0L) {
                throw new ZipFormatException("");
            }
            // Skips the locator's four-byte disk number to reach the eight-byte offset of the
            // Zip64 end record.
            stream.Position += 4L;
            ulong zip64EndOffset = ReadUInt64(stream);
            stream.Position += 4L;
            stream.Position = (long)zip64EndOffset;
            long zip64Signature = ReadUInt32(stream);
            if (zip64Signature != 0x6064b50L) {
                throw new ZipFormatException(string.Format("", zip64EndOffset));
            }
            // Skips the record size (8), two version fields (2 each) and two disk numbers (4
            // each), 20 bytes in all, to reach the 64-bit counts.
            stream.Position += 20L;
            entriesOnDisk = ReadUInt64(stream);
            totalEntries = ReadUInt64(stream);
            directorySize = ReadUInt64(stream);
            directoryOffset = (long)ReadUInt64(stream);
        }
        // ReadCentralDirectory stops at the first non-directory signature, so the entry counts
        // never bound the loop.
        stream.Seek(directoryOffset, SeekOrigin.Begin);
        ReadCentralDirectory(stream);
        LoadEntries(stream);
    }

    public void ClearEntries() {
        int i = 0; int count = entries.Count;
        while (i < count) {
            ZipEntry entry = entries[i];
            entry.Close();
            i++;
        }
        entries.Clear();
        entriesByName.Clear();
        // With entriesByName left null, name lookups and adding entries fail afterwards, so the
        // archive is not reusable after this call.
        entriesByName = null;
    }

    private void WriteCentralDirectory(Stream baseStream) {
        if (baseStream.CanSeek == false) {
            throw new ArgumentOutOfRangeException("baseStream", "");
        }

        // This position becomes the directory offset written in the end record, measured from the
        // start of the stream.
        long position = baseStream.Position;
        for (int i = 0; i < entries.Count; i++) {
            ZipEntry entry = entries[i];
            entry.WriteCentralDirectoryEntry(baseStream);
        }
        WriteEndOfCentralDirectory(baseStream, position);
    }

    private void WriteEndOfCentralDirectory(Stream baseStream, long directoryStart) {
        if (baseStream == null) {
            throw new ArgumentNullException("baseStream");
        }
        // Entry counts are cast to 16 bits and offsets to 32 bits, and no Zip64 record is written,
        // so (short)70000 is stored as 4464.
        int directorySize = (int)(baseStream.Position - directoryStart);
        baseStream.Write(BitConverter.GetBytes((int)0x6054b50), 0, 4);
        // These four zero bytes are the two-byte disk number and the two-byte disk holding the
        // directory.
        baseStream.WriteByte(0);
        baseStream.WriteByte(0);
        baseStream.WriteByte(0);
        baseStream.WriteByte(0);
        byte[] bytes = BitConverter.GetBytes((short)entries.Count);
        baseStream.Write(bytes, 0, 2);
        // The same count is written for entries on this disk and total entries.
        baseStream.Write(bytes, 0, 2);
        baseStream.Write(BitConverter.GetBytes((int)directorySize), 0, 4);
        baseStream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
        // A zero comment length completes the 22-byte record.
        baseStream.WriteByte(0);
        baseStream.WriteByte(0);
    }

    private void ReadCentralDirectory(Stream stream) {
        ZipEntry entry;
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        // Each iteration consumes a four-byte signature; the first one that is not a
        // central-directory header ends the loop, and the end of the stream throws
        // ZipFormatException.
        while (ReadInt32(stream) == 0x2014b50) {
            entry = new ZipEntry(this);
            entry.ReadCentralDirectoryEntry(stream);
            // Entries go only into the list here; LoadEntries registers their names once local
            // data is read.
            entries.Add(entry);
        }
    }

    private void LoadEntries(Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException();
        }
        if ((stream.CanSeek == false) || (stream.CanRead == false)) {
            throw new ArgumentOutOfRangeException("stream", "");
        }
        int i = 0; int count = entries.Count;
        while (i < count) {
            ZipEntry entry = entries[i];
            // The stream is still open only during this loop when called from ReadFile, which
            // closes it right after.
            entry.ReadLocalEntry(stream, compressEntries);
            // Duplicate names within an archive make Dictionary.Add throw.
            entriesByName.Add(entry.GetName(), entry);
            i++;
        }
    }

    public ZipArchive Clone() {
        // MemberwiseClone shares pathMapper, and the copied CompressionStreamFactory delegate
        // stays bound to the original instance, so it reads the original's useSpireDeflate.
        ZipArchive copy = (ZipArchive)MemberwiseClone();
        copy.entries = new List<ZipEntry>();
        copy.entriesByName = new Dictionary<string, ZipEntry>();

        int count = entries.Count;
        for (int index = 0; index < count; index++) {
            ZipEntry entry = entries[index];
            entry = entry.Clone();
            // AttachEntry fills both fresh collections, keeping the copy's list and index in step.
            copy.AttachEntry(entry);
        }
        return copy;
    }

    public void Dispose() {
        if (entries == null) {
            return;
        }
        int num = 0; int count = entries.Count;
        while (num < count) {
            ZipEntry entry = entries[num];
            entry.Dispose();
            num++;
        }
        GC.SuppressFinalize(this);
    }

    ~ZipArchive() {
        if (entries != null) {
            Dispose();
        }
    }

    public int IndexOfEntry(string name) {
        ZipEntry found;
        int index = -1;
        // The dictionary answers membership; the linear reference scan then finds the list
        // position, returning -1 when the name is absent.
        if (entriesByName.TryGetValue(name, out found)) {
            int i = 0; int count = entries.Count;
            while (i < count) {
                ZipEntry entry = entries[i];
                if (object.ReferenceEquals(entry, found)) {
                    index = i;
                    break;
                }
                ++i;
            }
        }

        return index;
    }

    /// <summary>
    /// Returns the first entry in list order whose name matches, or -1.
    /// </summary>
    public int FindIndex(Regex pattern) {
        int i = 0; int count = entries.Count;
        while (i < count) {
            ZipEntry entry = entries[i];
            string text = entry.GetName();
            if (pattern.IsMatch(text)) {
                return i;
            }
            i++;
        }
        return -1;
    }
}
