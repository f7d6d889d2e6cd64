/*
 * Keeps an ordered list of archive entries and a dictionary of the same entries keyed by their
 * name, and every add, remove and load updates both together. Loading finds the ZIP end record by
 * scanning backwards from the end of a seekable stream, falls back to the ZIP64 records when a
 * field is saturated, then walks the central directory headers before initializing each entry
 * against the stream. Saving writes every entry's data in list order, then each entry's directory
 * header, then a 32-bit end record. A non-seekable target is first filled through a memory buffer.
 * Loading adds to the entries already held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using CompressionLevel = Spire.Compression.CompressionLevel;

internal class ZipArchive : IDisposable
{
    /// <summary>
    /// One 4-byte buffer shared by every ReadInt32 and ReadInt16 call in all instances; each call
    /// converts its bytes before returning, so the next read may reuse it.
    /// </summary>
    private static byte[] readBuffer;

    /// <summary>
    /// Holds entries in archive order; Save writes them in this order and the integer indexer reads
    /// from it.
    /// </summary>
    private List<ArchiveEntry> entries = new List<ArchiveEntry>();

    /// <summary>
    /// Name-keyed view of the same entries as the list; lookups by name, IndexOf and duplicate
    /// checks depend on the two staying in step.
    /// </summary>
    private Dictionary<string, ArchiveEntry> entryMap = new Dictionary<string, ArchiveEntry>();

    private EntryNameConverter nameConverter;

    /// <summary>
    /// Handed to each entry's xjk call when a loaded archive is initialized.
    /// </summary>
    private bool compressEntries = true;

    /// <summary>
    /// Given to every entry created by AddEntry.
    /// </summary>
    private CompressionLevel compressionLevel = CompressionLevel.Best;

    private bool useCustomDeflater;

    /// <summary>
    /// Public and replaceable; the constructor points it at CreateDefaultCompressor.
    /// </summary>
    public CompressorFactory CreateCompressor;

    public delegate Stream CompressorFactory(Stream stream);

    static ZipArchive()
    {
        readBuffer = new byte[4];
    }

    public ZipArchive()
    {
        // Binds the default factory to this instance, so the bound delegate reads this instance's
        // UseCustomDeflater each time it is invoked.
        this.CreateCompressor = new CompressorFactory(this.CreateDefaultCompressor);
    }

    internal Dictionary<string, ArchiveEntry> EntryMap
    {
        get { return this.entryMap; }
    }

    /// <summary>
    /// Throws for any index outside 0 to Count - 1 instead of returning null.
    /// </summary>
    public ArchiveEntry this[int index]
    {
        get
        {
            if (index < 0 || index >= this.entries.Count)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 16));
            }
            return this.entries[index];
        }
    }

    /// <summary>
    /// Returns null when no entry has the name, because TryGetValue leaves the out value at its
    /// default.
    /// </summary>
    public ArchiveEntry this[string name]
    {
        get
        {
            ArchiveEntry entry;
            this.entryMap.TryGetValue(name, out entry);
            return entry;
        }
    }

    public int Count
    {
        get
        {
            if (this.entries == null)
            {
                return 0;
            }
            return this.entries.Count;
        }
    }

    /// <summary>
    /// Returns the live list, so changes made through it do not reach EntryMap.
    /// </summary>
    public List<ArchiveEntry> Entries
    {
        get { return this.entries; }
    }

    public EntryNameConverter EntryNameConverter
    {
        get { return this.nameConverter; }
        set { this.nameConverter = value; }
    }

    public CompressionLevel CompressionLevel
    {
        get { return this.compressionLevel; }
        set { this.compressionLevel = value; }
    }

    public bool CompressEntries
    {
        get { return this.compressEntries; }
        set { this.compressEntries = value; }
    }

    public bool UseCustomDeflater
    {
        get { return this.useCustomDeflater; }
        set { this.useCustomDeflater = value; }
    }

    /// <summary>
    /// Returns the offset where the 4-byte little-endian signature begins, or -1 when it isn't
    /// found within maxScan bytes of the end. The stream must be seekable and readable.
    /// </summary>
    [CLSCompliant(false)]
    public static long SearchSignature(Stream stream, uint signature, int maxScan)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        if (!stream.CanSeek)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
        }
        if (!stream.CanRead)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
        }

        long length = stream.Length;
        if (length < 4L)
        {
            return -1L;
        }

        byte[] buffer = new byte[4];
        // Lower bound for the backward scan, never below 0; for a 100-byte stream with maxScan
        // 65557 it is 0.
        long minPosition = Math.Max(0L, length - maxScan);
        // The first 4-byte window is read from this position before the backward walk.
        long position = length - 1L - 4L;
        stream.Position = position;
        stream.Read(buffer, 0, 4);
        uint value = BitConverter.ToUInt32(buffer, 0);
        bool found = value == signature;

        if (!found)
        {
            while (position > minPosition)
            {
                // Rolls the window back one byte: the top byte drops out, and the byte just before
                // becomes the low byte. The value therefore always equals the little-endian uint
                // at the current position without reading 4 bytes again.
                value <<= 8;
                position--;
                stream.Position = position;
                value += (uint)stream.ReadByte();
                if (value == signature)
                {
                    found = true;
                    break;
                }
            }
        }

        if (found)
        {
            return position;
        }
        return -1L;
    }

    /// <summary>
    /// Throws ZipException when fewer than 4 bytes arrive, which also ends the header loop in
    /// ReadEntryHeaders at the end of the stream.
    /// </summary>
    public static int ReadInt32(Stream stream)
    {
        if (stream.Read(readBuffer, 0, 4) != 4)
        {
            throw new ZipException(PdfNamedAction.b("", 1));
        }
        return BitConverter.ToInt32(readBuffer, 0);
    }

    public static short ReadInt16(Stream stream)
    {
        if (stream.Read(readBuffer, 0, 2) != 2)
        {
            throw new ZipException(PdfNamedAction.b("", 13));
        }
        return BitConverter.ToInt16(readBuffer, 0);
    }

    /// <summary>
    /// The custom deflater always gets CompressionLevel.Best, whatever the CompressionLevel
    /// property holds. The framework DeflateStream is created with leaveOpen true, so disposing it
    /// leaves the caller's stream open.
    /// </summary>
    private Stream CreateDefaultCompressor(Stream stream)
    {
        if (this.useCustomDeflater)
        {
            return new DeflateOutputStream(CompressionLevel.Best, stream);
        }
        return new DeflateStream(stream, CompressionMode.Compress, true);
    }

    public ArchiveEntry AddDirectory(string path)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }

        // Attributes are read from the path as given, before the name converter rewrites it into
        // the entry name.
        DirectoryInfo directoryInfo = new DirectoryInfo(path);
        FileAttributes attributes = directoryInfo.Attributes;

        if (this.nameConverter != null)
        {
            path = this.nameConverter.__n5feceb66ffc86f38d952786c(path);
        }
        // A directory entry carries no data stream, and there is nothing for the entry to dispose.
        return this.AddEntry(path, null, false, attributes);
    }

    public ArchiveEntry AddFile(string path)
    {
        // The file is opened before anything else, and disposeStream true hands the entry
        // ownership of this stream.
        Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
        FileInfo fileInfo = new FileInfo(path);
        FileAttributes attributes = fileInfo.Attributes;

        if (this.nameConverter != null)
        {
            path = this.nameConverter.__n5feceb66ffc86f38d952786c(path);
        }
        return this.AddEntry(path, stream, true, attributes);
    }

    public ArchiveEntry AddEntry(string name, Stream data, bool disposeStream, FileAttributes attributes)
    {
        // Names are normalized to forward slashes first, so "a\b.txt" and "a/b.txt" collide as the
        // same key.
        name = name.Replace('\\', '/');
        // The first and last colon positions differ only when there are two or more colons; "C:/x"
        // passes and "a:b:c" is rejected.
        if (name.IndexOf(':') != name.LastIndexOf(':'))
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }
        if (this.entryMap.ContainsKey(name))
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4) + name + PdfNamedAction.b("", 4));
        }

        ArchiveEntry entry = new ArchiveEntry(this, name, data, disposeStream, attributes);
        // Applies the archive's current CompressionLevel to the new entry before it becomes
        // visible in the list and map.
        entry.xjm(this.compressionLevel);
        return this.Register(entry);
    }

    /// <summary>
    /// Adds to the list before the map; if the key from xjj already exists, Dictionary.Add throws
    /// after the list has grown.
    /// </summary>
    public ArchiveEntry Register(ArchiveEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }
        this.entries.Add(entry);
        this.entryMap.Add(entry.xjj(), entry);
        return entry;
    }

    public void RemoveEntry(string name)
    {
        // Does nothing when the name is absent, unlike RemoveAt, which throws.
        int index = this.IndexOf(name);
        if (index >= 0)
        {
            this.RemoveAt(index);
        }
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= this.entries.Count)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
        }
        ArchiveEntry entry = this[index];
        this.entries.RemoveAt(index);
        // The map key comes from the entry itself through xjj, the same key Register used.
        this.entryMap.Remove(entry.xjj());
    }

    public void RemoveMatching(Regex pattern)
    {
        int i = 0;
        int count = this.entries.Count;
        while (i < count)
        {
            ArchiveEntry entry = this.entries[i];
            string key = entry.xjj();
            if (pattern.IsMatch(key))
            {
                this.entries.RemoveAt(i);
                this.entryMap.Remove(key);
                // Steps back so the element that shifted into slot i is tested next. For [a,b,c]
                // with b and c matching: b is removed at i=1, c moves to 1, i returns to 1 and c
                // is removed, and count ends at 1.
                i--;
                count--;
            }
            i++;
        }
    }

    public void UpdateEntry(string name, Stream data, bool disposeStream)
    {
        ArchiveEntry entry = this[name];
        if (entry == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }
        entry.xjm(data, disposeStream);
    }

    /// <summary>
    /// The attributes are used only when no entry with the name exists yet; an existing entry just
    /// gets the new stream.
    /// </summary>
    public void UpdateOrAddEntry(string name, Stream data, bool disposeStream, FileAttributes attributes)
    {
        ArchiveEntry entry = this[name];
        if (entry != null)
        {
            entry.xjm(data, disposeStream);
            return;
        }
        this.AddEntry(name, data, disposeStream, attributes);
    }

    public void UpdateBytes(string name, byte[] data)
    {
        ArchiveEntry entry = this[name];
        if (entry == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
        }
        // The array is wrapped, and the entry is told to dispose the wrapper.
        MemoryStream stream = new MemoryStream(data);
        entry.xjm(stream, true);
    }

    /// <summary>
    /// Writes the whole archive to the file at path; it reads nothing out.
    /// </summary>
    public void ExtractFile(string path)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10));
        }
        this.ExtractToFile(path, false);
    }

    /// <summary>
    /// FileMode.Create truncates any existing file. The parent directory is created only when
    /// createDirectory is true.
    /// </summary>
    public void ExtractToFile(string path, bool createDirectory)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1));
        }

        if (createDirectory)
        {
            string fullPath = Path.GetFullPath(path);
            string directoryName = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            this.Save(fileStream, false);
        }
    }

    /// <summary>
    /// The archive is written through this stream; closeStream decides whether the caller's stream
    /// is closed afterwards.
    /// </summary>
    public void Save(Stream stream, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }

        Stream target = null;
        // Writing needs positions, for example to measure the central directory, so a non-seekable
        // target gets a MemoryStream first and receives its bytes at the end.
        if (!stream.CanSeek)
        {
            target = stream;
            stream = new MemoryStream();
        }

        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            entry.xju(stream);
        }
        // Must follow all entry data, because the directory start is taken from the stream
        // position reached here.
        this.WriteCentralDirectory(stream);

        if (target != null)
        {
            // WriteTo copies the whole buffer to the real target; the buffer is then closed, and
            // closeStream applies to the caller's stream.
            stream.Position = 0L;
            ((MemoryStream)stream).WriteTo(target);
            stream.Close();
            stream = target;
        }

        if (closeStream)
        {
            stream.Close();
        }
    }

    public void LoadFile(string path)
    {
        if (path == null || path.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 8));
        }

        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            this.ReadCentralDirectory(stream);
        }
    }

    public void LoadFromStream(Stream stream, bool leaveOpen)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        // The returned offset is where the end-record signature begins, searched within the last
        // 65557 bytes.
        long endOffset = SearchSignature(stream, 101010256u, 65557);
        if (endOffset < 0L)
        {
            throw new ZipException(PdfNamedAction.b("", 19));
        }

        // Skips the 4-byte signature and the four 2-byte count fields to reach the 4-byte
        // directory size.
        stream.Position = endOffset + 12L;
        int directorySize = ReadInt32(stream);
        // Places the directory directly before the end record; a directory of 460 bytes ending at
        // offset 1000 starts at 540.
        long directoryStart = endOffset - directorySize;
        stream.Position = directoryStart;
        this.ReadEntryHeaders(stream);
        this.InitializeEntries(stream);
    }

    /// <summary>
    /// Little-endian: bytes 0x34 then 0x12 give 0x1234. Throws EndOfStreamException if either byte
    /// is missing.
    /// </summary>
    private ushort ReadUInt16(Stream stream)
    {
        int low = stream.ReadByte();
        if (low < 0)
        {
            throw new EndOfStreamException(PdfNamedAction.b("", 12));
        }
        int high = stream.ReadByte();
        if (high < 0)
        {
            throw new EndOfStreamException(PdfNamedAction.b("", 12));
        }
        return (ushort)((ushort)low | (ushort)(high << 8));
    }

    private uint ReadUInt32(Stream stream)
    {
        // C# evaluates the left operand first, so the first two bytes read become the low half;
        // ReadUInt64 relies on the same order.
        return this.ReadUInt16(stream) | (uint)this.ReadUInt16(stream) << 16;
    }

    private ulong ReadUInt64(Stream stream)
    {
        return this.ReadUInt32(stream) | (ulong)this.ReadUInt32(stream) << 32;
    }

    /// <summary>
    /// Scans backwards from Position - endOffset down to maxScan bytes earlier, testing each
    /// offset. On a match it returns the position just after the 4 signature bytes, leaving the
    /// stream there.
    /// </summary>
    public long FindSignatureOffset(int signature, Stream stream, int endOffset, int maxScan)
    {
        long position = stream.Position - endOffset;
        if (position < 0L)
        {
            return -1L;
        }

        long limit = Math.Max(position - maxScan, 0L);
        while (position >= limit)
        {
            // The post-decrement moves the next test one byte earlier; a fully unmatched scan
            // returns -1.
            stream.Seek(position--, SeekOrigin.Begin);
            if ((long)this.ReadUInt32(stream) == signature)
            {
                return stream.Position;
            }
        }
        return -1L;
    }

    public void ReadCentralDirectory(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }
        if (!stream.CanSeek)
        {
            throw new ZipException(PdfNamedAction.b("", 5));
        }

        // Starting at Length with endOffset 22 makes the first test at the smallest possible
        // end-record position; for a 1000-byte archive with no comment that is 978, and the call
        // returns 982.
        stream.Position = stream.Length;
        long endOffset = this.FindSignatureOffset(101010256, stream, 22, 65535);
        if (endOffset < 0L)
        {
            throw new ZipException(PdfNamedAction.b("", 5));
        }

        // These reads rely on FindSignatureOffset leaving the stream just after the signature.
        ushort diskNumber = this.ReadUInt16(stream);
        ushort directoryDisk = this.ReadUInt16(stream);
        ulong entriesOnDisk = this.ReadUInt16(stream);
        ulong totalEntries = this.ReadUInt16(stream);
        ulong directorySize = this.ReadUInt32(stream);
        long directoryOffset = this.ReadUInt32(stream);
        // Skips the 2-byte comment length field.
        stream.Position += 2L;

        // A field holding its all-ones maximum means the real value lives in the ZIP64 end record,
        // so all values are re-read from there.
        if (diskNumber == 65535 || directoryDisk == 65535 || entriesOnDisk == 65535ul
            || totalEntries == 65535ul || directorySize == 4294967295ul || directoryOffset == 4294967295L)
        {
            stream.Position = endOffset;
            // The ZIP64 locator sits before the end record, so the scan starts at the end record
            // and looks back up to 4096 bytes.
            long locatorOffset = this.FindSignatureOffset(117853008, stream, 0, 4096);
            if (locatorOffset < 0L)
            {
                throw new ZipException(PdfNamedAction.b("", 5));
            }

            // Skips the locator's 4-byte disk number to reach the 8-byte offset of the ZIP64 end
            // record.
            stream.Position += 4L;
            ulong zip64EndOffset = this.ReadUInt64(stream);
            stream.Position += 4L;
            stream.Position = (long)zip64EndOffset;
            long zip64Signature = this.ReadUInt32(stream);
            if (zip64Signature != 101075792L)
            {
                throw new ZipException(string.Format(PdfNamedAction.b("", 5), zip64EndOffset));
            }

            // Skips the 8-byte record size, two 2-byte version fields and two 4-byte disk numbers
            // to reach the 8-byte counts.
            stream.Position += 20L;
            entriesOnDisk = this.ReadUInt64(stream);
            totalEntries = this.ReadUInt64(stream);
            directorySize = this.ReadUInt64(stream);
            directoryOffset = (long)this.ReadUInt64(stream);
        }

        // Both load paths meet here: headers are read from the directory start, then entries are
        // initialized against the same stream.
        stream.Seek(directoryOffset, SeekOrigin.Begin);
        this.ReadEntryHeaders(stream);
        this.InitializeEntries(stream);
    }

    /// <summary>
    /// After this call entryMap is null, so name lookups, adds and removals on this instance throw
    /// until a new map exists.
    /// </summary>
    public void ReleaseEntries()
    {
        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            entry.xjx();
        }
        this.entries.Clear();
        this.entryMap.Clear();
        this.entryMap = null;
    }

    /// <summary>
    /// Finds the entry by name, then finds its position by reference comparison in the list;
    /// returns -1 when the name is absent.
    /// </summary>
    public int IndexOf(string name)
    {
        int result = -1;
        ArchiveEntry entry;
        if (this.entryMap.TryGetValue(name, out entry))
        {
            for (int i = 0, count = this.entries.Count; i < count; i++)
            {
                if ((object)this.entries[i] == (object)entry)
                {
                    result = i;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first match in list order, or -1.
    /// </summary>
    public int IndexOfMatch(Regex pattern)
    {
        int result = -1;
        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            string key = entry.xjj();
            if (pattern.IsMatch(key))
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The start position is recorded so the end record can report both the directory offset and
    /// its size.
    /// </summary>
    private void WriteCentralDirectory(Stream stream)
    {
        long start = stream.Position;
        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            entry.xjy(stream);
        }
        this.WriteEndOfCentralDirectory(stream, start);
    }

    private void WriteEndOfCentralDirectory(Stream stream, long directoryStart)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        // Size is the bytes the headers just added; start and size are written as 32-bit values,
        // and no ZIP64 record is written.
        int directorySize = (int)(stream.Position - directoryStart);
        stream.Write(BitConverter.GetBytes(101010256), 0, 4);
        // Four zero bytes: this disk's number and the number of the disk holding the directory.
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        // The cast keeps the low 16 bits, so 70000 entries would be written as 4464; the same
        // count fills both the per-disk and total fields.
        byte[] bytes = BitConverter.GetBytes((short)this.entries.Count);
        stream.Write(bytes, 0, 2);
        stream.Write(bytes, 0, 2);
        stream.Write(BitConverter.GetBytes(directorySize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
        // A zero comment length; nothing follows the end record.
        stream.WriteByte(0);
        stream.WriteByte(0);
    }

    /// <summary>
    /// Reads consecutive directory headers for as long as the next 4 bytes carry the header
    /// signature. Each new entry is handed the stream through xjt and added to the list only;
    /// InitializeEntries adds them to the map.
    /// </summary>
    private void ReadEntryHeaders(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        while (ReadInt32(stream) == 33639248)
        {
            ArchiveEntry entry = new ArchiveEntry(this);
            entry.xjt(stream);
            this.entries.Add(entry);
        }
    }

    /// <summary>
    /// Runs after ReadEntryHeaders. A repeated name makes Dictionary.Add throw partway, leaving the
    /// earlier entries mapped.
    /// </summary>
    private void InitializeEntries(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }
        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
        }

        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            entry.xjk(stream, this.compressEntries);
            this.entryMap.Add(entry.xjj(), entry);
        }
    }

    /// <summary>
    /// MemberwiseClone copies the settings and the name converter reference. The copied
    /// CreateCompressor delegate is still bound to the source instance, so its deflater choice
    /// follows the source's UseCustomDeflater.
    /// </summary>
    public ZipArchive Clone()
    {
        ZipArchive clone = (ZipArchive)this.MemberwiseClone();
        clone.entries = new List<ArchiveEntry>();
        clone.entryMap = new Dictionary<string, ArchiveEntry>();
        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            // Each copy comes from xkc and goes through Register, so the clone's list and map stay
            // in step.
            entry = entry.xkc();
            clone.Register(entry);
        }
        return clone;
    }

    /// <summary>
    /// Disposes every entry but keeps the list, so a second call reaches the same entries again.
    /// </summary>
    public void Dispose()
    {
        if (this.entries == null)
        {
            return;
        }
        for (int i = 0, count = this.entries.Count; i < count; i++)
        {
            ArchiveEntry entry = this.entries[i];
            entry.Dispose();
        }
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs only if Dispose has not suppressed finalization, and then only while the list exists.
    /// </summary>
    ~ZipArchive()
    {
        if (this.entries != null)
        {
            this.Dispose();
        }
    }
}
