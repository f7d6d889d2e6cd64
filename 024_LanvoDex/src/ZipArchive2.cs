/*
 * Keeps an in-memory list of ZIP entries (PackagePart objects) paired with a name-keyed
 * dictionary, and can write them out as an archive or rebuild them from an existing one. AddEntry
 * and RegisterEntry fill the list and the dictionary together, and the removal methods take an
 * entry out of both. Saving has each entry write its own data in list order, then writes one
 * central-directory record per entry and a closing end record that points back at them. Loading
 * finds the end record by scanning backwards from the end of the stream, reads one central header
 * per entry, and only then lets each entry read its local header and adds it to the name index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Spire.Compression;
using System.IO;
using System.Text.RegularExpressions;
using System.IO.Compression;

internal class ZipArchive2 : IDisposable
{
    /// <summary>
    /// Returns the archive's own dictionary; adding or removing through it without also changing
    /// Entries leaves the list and the index out of step.
    /// </summary>
    internal Dictionary<string, PackagePart> EntryIndex
    {
        get { return m_entryIndex; }
    }

    public PackagePart this[int index]
    {
        get
        {
            // Out-of-range indexes throw here, unlike the name indexer below, which returns null.
            if (index >= 0 && index < m_entries.Count)
                return m_entries[index];
            else
                throw new ArgumentOutOfRangeException("index");
        }
    }

    public PackagePart this[string name]
    {
        get
        {
            PackagePart archiveFile;
            // A missing name leaves archiveFile null, so this returns null instead of throwing;
            // SetEntryStream, UpdateEntry and SetEntryBytes test that null to decide what to do.
            m_entryIndex.TryGetValue(name, out archiveFile);
            return archiveFile;
        }
    }

    public int Count
    {
        get
        {
            if (m_entries == null)
                return 0;
            else
                return m_entries.Count;
        }
    }

    /// <summary>
    /// Takes a destination stream and returns a stream that compresses into it; the Transformer
    /// field holds the one in use.
    /// </summary>
    public delegate Stream StreamFactory(Stream stream);

    /// <summary>
    /// Returns the live list, whose order is the order Save writes the entries.
    /// </summary>
    public List<PackagePart> Entries
    {
        get { return m_entries; }
    }

    /// <summary>
    /// When set, AddFile and AddDirectory pass the disk path through it to get the stored name;
    /// AddEntry does not use it.
    /// </summary>
    public ITextTransformer PathMapper
    {
        get { return m_pathMapper; }
        set { m_pathMapper = value; }
    }

    /// <summary>
    /// Handed to each entry as AddEntry creates it; entries read from an existing archive do not
    /// receive it.
    /// </summary>
    public Spire.Compression.CompressionLevel DefaultCompression
    {
        get { return m_defaultCompression; }
        set { m_defaultCompression = value; }
    }

    /// <summary>
    /// Passed to every entry's local-header read during loading; defaults to true.
    /// </summary>
    public bool LeaveStreamsOpen
    {
        get { return m_leaveStreamsOpen; }
        set { m_leaveStreamsOpen = value; }
    }

    /// <summary>
    /// Chooses which stream CreateCompressor builds.
    /// </summary>
    public bool CustomCompression
    {
        get { return m_customCompression; }
        set { m_customCompression = value; }
    }

    /// <summary>
    /// Returns the position of the first byte of the 4-byte match nearest the end, or -1 when the
    /// stream is under 4 bytes or no match lies within maxScan bytes of the end. It reads one
    /// little-endian window, then slides it back one byte per step. Example: Length 1000 and
    /// maxScan 100 give minPos 900, so positions below 900 are never tested.
    /// </summary>
    [CLSCompliant(false)]
    public static long SeekEndRecord(Stream inStream, uint signature, int maxScan)
    {
        if (inStream == null)
            throw new ArgumentNullException("inStream");
        if (!inStream.CanSeek)
            throw new ArgumentOutOfRangeException("inStream");
        if (!inStream.CanRead)
            throw new ArgumentOutOfRangeException("inStream");

        long size_0 = inStream.Length;
        if (size_0 < 4L)
            return -1;

        byte[] buf = new byte[4];
        long minPos = System.Math.Max(0, size_0 - maxScan);
        long pos = size_0 - 1 - 4;
        inStream.Position = pos;
        inStream.Read(buf, 0, 4);
        uint current = BitConverter.ToUInt32(buf, 0);
        while (current != signature)
        {
            if (pos <= minPos)
                return -1;
            // Shifting left drops the window's highest byte; after pos is decremented, adding the
            // byte at the new pos as the low byte makes current the little-endian value of bytes
            // pos..pos+3, as BitConverter would give there.
            current <<= 8;
            pos--;
            inStream.Position = pos;
            current += (uint)inStream.ReadByte();
        }
        return pos;
    }

    /// <summary>
    /// Uses the shared buffer and BitConverter, so the value follows the machine's byte order; a
    /// short read throws ZipException rather than reading again.
    /// </summary>
    public static int ReadInt32(Stream stream)
    {
        if (stream.Read(s_buffer, 0, 4) != 4)
            throw new ZipException("arch-zip-pr-err-1");
        return BitConverter.ToInt32(s_buffer, 0);
    }

    public static short ReadInt16(Stream stream)
    {
        if (stream.Read(s_buffer, 0, 2) != 2)
            throw new ZipException("arch-zip-pr-err-1");
        return BitConverter.ToInt16(s_buffer, 0);
    }

    /// <summary>
    /// One buffer shared by ReadInt32 and ReadInt16 across all instances; every call overwrites it.
    /// </summary>
    private static byte[] s_buffer = new byte[4];

    private ITextTransformer m_pathMapper;
    private List<PackagePart> m_entries = new List<PackagePart>();
    private Dictionary<string, PackagePart> m_entryIndex = new Dictionary<string, PackagePart>();
    private bool m_leaveStreamsOpen = true;
    private Spire.Compression.CompressionLevel m_defaultCompression = Spire.Compression.CompressionLevel.Best;
    private bool m_customCompression;
    /// <summary>
    /// Public field that the constructor sets to CreateCompressor; callers may replace it.
    /// </summary>
    public StreamFactory Transformer;

    public ZipArchive2()
    {
        Transformer = new StreamFactory(CreateCompressor);
    }

    private Stream CreateCompressor(Stream stream)
    {
        if (m_customCompression)
        {
            // This path uses level Best whatever DefaultCompression holds.
            return new CompressionStream(Spire.Compression.CompressionLevel.Best, stream);
        }
        else
        {
            // Passing true keeps the destination open when the DeflateStream is disposed, so
            // writing to it can continue afterwards.
            return new DeflateStream(stream, CompressionMode.Compress, true);
        }
    }

    public PackagePart AddDirectory(string pathName)
    {
        if (pathName == null || pathName.Length == 0)
            throw new ArgumentOutOfRangeException("pathName");
        DirectoryInfo directoryInfo = new DirectoryInfo(pathName);
        // Attributes are read from the real disk path before PathMapper renames it, since the
        // mapped name may not exist on disk.
        FileAttributes fileAttributes = directoryInfo.Attributes;
        if (m_pathMapper != null)
            pathName = m_pathMapper.__n5feceb66ffc86f38d952786c(pathName);

        return AddEntry(pathName, null, false, fileAttributes);
    }

    public PackagePart AddFile(string fileName)
    {
        // The file is opened here and handed to the entry with ownsStream true.
        Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        FileInfo fileInfo = new FileInfo(fileName);
        FileAttributes fileAttributes = fileInfo.Attributes;
        if (m_pathMapper != null)
            fileName = m_pathMapper.__n5feceb66ffc86f38d952786c(fileName);

        return AddEntry(fileName, stream, true, fileAttributes);
    }

    public PackagePart AddEntry(string pathInArchive, Stream data, bool ownsStream, FileAttributes attributes)
    {
        // Slashes are normalised before the duplicate check, so "a\b" and "a/b" count as one name.
        pathInArchive = pathInArchive.Replace('\\', '/');

        // IndexOf and LastIndexOf differ only when the path holds two or more colons: "C:/x"
        // passes, "a:b:c" throws.
        if (pathInArchive.IndexOf(':') != pathInArchive.LastIndexOf(':'))
            throw new ArgumentOutOfRangeException("pathInArchive", "Only plain ASCII is currently supported for path in archive (filename)");

        // The dictionary's default comparer is case-sensitive, so "A.txt" and "a.txt" may both be
        // added.
        if (m_entryIndex.ContainsKey(pathInArchive))
            throw new ArgumentOutOfRangeException("Entry '" + pathInArchive + "' already exists.");

        PackagePart zipFileInfo = new PackagePart(this, pathInArchive, data, ownsStream, attributes);
        zipFileInfo.xin(m_defaultCompression);
        return RegisterEntry(zipFileInfo);
    }

    /// <summary>
    /// Adds to the list first, then indexes the entry under its xik() key; Clone also registers
    /// through here.
    /// </summary>
    public PackagePart RegisterEntry(PackagePart info)
    {
        if (info == null)
            throw new ArgumentNullException("info");
        m_entries.Add(info);
        m_entryIndex.Add(info.xik(), info);
        return info;
    }

    public void RemoveEntry(string name)
    {
        // IndexOfName gives -1 for unknown names, so removing a missing name does nothing.
        int num = IndexOfName(name);
        if (num >= 0)
            RemoveEntryAt(num);
    }

    public void RemoveEntryAt(int index)
    {
        if (index < 0 || index >= m_entries.Count)
            throw new ArgumentOutOfRangeException("index");
        // The entry is fetched before removal so its name key can still be read for the index.
        PackagePart zipFileInfo = this[index];

        m_entries.RemoveAt(index);
        m_entryIndex.Remove(zipFileInfo.xik());
    }

    public void RemoveMatching(Regex pattern)
    {
        int i = 0;
        int count = m_entries.Count;
        string name;
        while (i < count)
        {
            PackagePart zipFileInfo = m_entries[i];
            name = zipFileInfo.xik();
            if (pattern.IsMatch(name))
            {
                m_entries.RemoveAt(i);
                m_entryIndex.Remove(name);
                // After RemoveAt the next entry slides into index i, so i is stepped back and
                // count shortened. With names a, b, c and a pattern matching a and b, both
                // removals happen at index 0 and c is then tested at 0.
                i--;
                count--;
            }
            i++;
        }
    }

    public void SetEntryStream(string name, Stream data, bool ownsStream)
    {
        PackagePart zipFileInfo = this[name];
        if (zipFileInfo == null)
            throw new ArgumentOutOfRangeException("name", "Entry not found.");
        zipFileInfo.xin(data, ownsStream);
    }

    /// <summary>
    /// Attributes are only used when a new entry is added; an existing entry only gets the new
    /// stream.
    /// </summary>
    public void UpdateEntry(string name, Stream data, bool ownsStream, FileAttributes attributes)
    {
        PackagePart zipFileInfo = this[name];
        if (zipFileInfo != null)
            zipFileInfo.xin(data, ownsStream);
        else
            AddEntry(name, data, ownsStream, attributes);
    }

    public void SetEntryBytes(string name, byte[] data)
    {
        PackagePart zipFileInfo = this[name];
        if (zipFileInfo == null)
            throw new ArgumentOutOfRangeException("name", "Entry not found.");
        // The MemoryStream wraps the array without copying, and the entry owns it.
        MemoryStream stream = new MemoryStream(data);
        zipFileInfo.xin(stream, true);
    }

    /// <summary>
    /// Writes the whole archive to path through ExtractFile and Save, without creating missing
    /// directories.
    /// </summary>
    public void ExtractToFile(string path)
    {
        if (path == null || path == "")
            throw new ArgumentOutOfRangeException("path");
        ExtractFile(path, false);
    }

    public void ExtractFile(string path, bool createDirectory)
    {
        if (path == null || path == "")
            throw new ArgumentOutOfRangeException("path");

        if (createDirectory)
        {
            // GetFullPath resolves a relative path against the current directory before the parent
            // is taken; CreateDirectory creates every missing level.
            string fullPath = Path.GetFullPath(path);
            string directoryName = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(directoryName))
                Directory.CreateDirectory(directoryName);
        }

        // FileMode.Create truncates an existing file; Save is told not to close because the using
        // block disposes the stream.
        using (FileStream outStream = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            Save(outStream, false);
        }
    }

    public void Save(Stream stream, bool closeStream)
    {
        if (stream == null)
            throw new ArgumentNullException();
        Stream target = null;
        MemoryStream buffer = null;
        // Non-seekable targets are written into a MemoryStream and copied at the end, because
        // WriteCentralDirectory and WriteEndOfCentralDirectory read Position to record offsets.
        if (!stream.CanSeek)
        {
            target = stream;
            buffer = new MemoryStream();
            stream = buffer;
        }
        int i = 0;
        int count = m_entries.Count;
        while (i < count)
        {
            PackagePart zipFileInfo = m_entries[i];
            // Every entry's data must be written before the central directory so the directory
            // starts right after the last entry.
            zipFileInfo.xiv(stream);
            i++;
        }
        WriteCentralDirectory(stream);
        if (target != null)
        {
            buffer.Position = 0;
            buffer.WriteTo(target);
            buffer.Close();
            // Pointing stream back at the caller's stream makes closeStream close that one, not
            // the already closed buffer.
            stream = target;
        }
        if (closeStream)
            stream.Close();
    }

    public void ReadArchiveFile(string path)
    {
        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException("path");
        using (FileStream inStream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            // The file stream is closed when this method returns.
            ReadCentralDirectory(inStream);
        }
    }

    public void LoadArchive(Stream stream, bool leaveOpen)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        // 65557 is the 65535-byte maximum comment plus the 22-byte fixed end record. Offset 12
        // skips the signature and four 16-bit fields to reach the directory size. The directory is
        // taken to end where the end record begins: a record at 5000 with size 300 puts its start
        // at 4700. This path ignores the stored offset and has no ZIP64 handling.
        long num = SeekEndRecord(stream, 101010256u, 65557);
        if (num < 0)
            throw new ZipException("arch-zip-pr-err-2");
        stream.Position = num + 12;
        int num2 = ReadInt32(stream);
        long num3 = num - num2;
        stream.Position = num3;
        ReadCentralDirectoryHeaders(stream);
        ReadLocalHeaders(stream);
    }

    private ushort ReadUInt16(Stream stream)
    {
        int num;
        int num2;
        num = stream.ReadByte();
        if (num < 0)
            throw new EndOfStreamException("arch-zip-pr-err-1");
        num2 = stream.ReadByte();
        if (num2 < 0)
            throw new EndOfStreamException("arch-zip-pr-err-1");
        // Little-endian regardless of machine byte order: bytes 0x34 then 0x12 give 0x1234. A
        // missing byte throws EndOfStreamException.
        return (ushort)(num | num2 << 8);
    }

    private uint ReadUInt32(Stream stream)
    {
        uint num = ReadUInt16(stream);
        uint num2 = ReadUInt16(stream);
        // The first half read is the low half, keeping little-endian order; ReadUInt64 repeats
        // this with two 32-bit halves.
        return num | (uint)(num2 << 16);
    }

    private ulong ReadUInt64(Stream stream)
    {
        ulong low = ReadUInt32(stream);
        ulong high = ReadUInt32(stream);
        return low | (ulong)(high << 32);
    }

    /// <summary>
    /// Starting at Position minus offset, tests every byte position backwards down to maxScan bytes
    /// earlier (not below 0). On a match the stream is left just after the signature and that
    /// position is returned; otherwise -1. Example: Length 100 and offset 22 make 78 the first
    /// probe, where an end record without a comment begins.
    /// </summary>
    public long FindSignature(int signature, Stream stream, int offset, int maxScan)
    {
        long num = stream.Position - offset;
        if (num < 0L)
            return -1L;
        long num2 = Math.Max(num - maxScan, 0L);
        while (num >= num2)
        {
            stream.Seek(num--, SeekOrigin.Begin);
            if ((long)ReadUInt32(stream) == signature)
                return stream.Position;
        }
        return -1L;
    }

    public void ReadCentralDirectory(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (!stream.CanSeek)
            throw new ZipException("arch-zip-pr-err-2");
        stream.Position = stream.Length;
        long endRecordPos = FindSignature(101010256, stream, 22, 65535);
        if (endRecordPos < 0)
            throw new ZipException("arch-zip-pr-err-2");

        ushort diskNumber = ReadUInt16(stream);
        ushort startDisk = ReadUInt16(stream);
        ulong entriesOnDisk = ReadUInt16(stream);
        ulong totalEntries = ReadUInt16(stream);
        ulong directorySize = ReadUInt32(stream);
        long directoryOffset = ReadUInt32(stream);
        // Skips the 16-bit comment length, the last fixed field of the end record.
        stream.Position += 2;

        // Any field at its all-ones maximum means the real values are in the ZIP64 records, which
        // this branch reads in their place.
        if (diskNumber == 65535 || startDisk == 65535 || entriesOnDisk == 65535ul || totalEntries == 65535ul
            || directorySize == 4294967295ul || directoryOffset == 4294967295L)
        {
            stream.Position = endRecordPos;
            // The search starts just after the end record's signature and scans back up to 4096
            // bytes for the locator.
            long locatorPos = FindSignature(117853008, stream, 0, 4096);
            if (locatorPos < 0)
                throw new ZipException("arch-zip-pr-err-2");
            // Skips the 4 bytes before the locator's 64-bit record offset; the 4 bytes after it
            // are skipped too.
            stream.Position += 4;
            ulong recordOffset = ReadUInt64(stream);
            stream.Position += 4;
            stream.Position = (long)recordOffset;
            long recordSignature = ReadUInt32(stream);
            if (recordSignature != 101075792L)
                throw new ZipException(string.Format("arch-zip-pr-err-3", recordOffset));
            // These 20 bytes lie between the signature and the 64-bit entry counts.
            stream.Position += 20;
            entriesOnDisk = ReadUInt64(stream);
            totalEntries = ReadUInt64(stream);
            directorySize = ReadUInt64(stream);
            directoryOffset = (long)ReadUInt64(stream);
        }

        // Both paths meet here: central headers are read from directoryOffset, then local headers.
        stream.Seek(directoryOffset, SeekOrigin.Begin);
        ReadCentralDirectoryHeaders(stream);
        ReadLocalHeaders(stream);
    }

    public void FlushAll()
    {
        foreach (PackagePart zipFileInfo in m_entries)
            zipFileInfo.xiy();
        m_entries.Clear();
        m_entryIndex.Clear();
        // After this the index is null, so name lookups and adding or removing entries fail, while
        // Count, Entries and Dispose still work on the emptied list.
        m_entryIndex = null;
    }

    /// <summary>
    /// The dictionary finds the entry object, then a reference-equality scan of the list finds its
    /// position; -1 if the name is not indexed or the object is not in the list.
    /// </summary>
    public int IndexOfName(string name)
    {
        PackagePart obj;
        if (!m_entryIndex.TryGetValue(name, out obj))
            return -1;
        int i = 0;
        int count = m_entries.Count;
        while (i < count)
        {
            if (m_entries[i] == obj)
                return i;
            i++;
        }

        return -1;
    }

    /// <summary>
    /// Returns the first match in list order, or -1.
    /// </summary>
    public int IndexOfMatch(Regex pattern)
    {
        int result;
        int i = 0;
        int count = m_entries.Count;
        while (i < count)
        {
            PackagePart zipFileInfo = m_entries[i];
            string name = zipFileInfo.xik();
            if (pattern.IsMatch(name))
            {
                result = i;
                return result;
            }
            i++;
        }
        result = -1;
        return result;
    }

    private void WriteCentralDirectory(Stream stream)
    {
        // The start is recorded before any header is written so the end record can hold the
        // directory's offset and size.
        long num = stream.Position;
        int i = 0;
        int count = m_entries.Count;
        while (i < count)
        {
            PackagePart zipFileInfo = m_entries[i];
            zipFileInfo.xiz(stream);
            i++;
        }
        WriteEndOfCentralDirectory(stream, num);
    }

    /// <summary>
    /// Writes the signature, four zero bytes for the two disk numbers, the entry count twice as
    /// 16-bit values, the directory size and start as 32-bit values, then a zero comment length.
    /// </summary>
    private void WriteEndOfCentralDirectory(Stream outStream, long directoryStart)
    {
        if (outStream == null)
            throw new ArgumentNullException("outStream");
        // The size is the number of bytes written since directoryStart.
        int num = (int)(outStream.Position - directoryStart);
        byte[] array = BitConverter.GetBytes(101010256);
        outStream.Write(array, 0, 4);

        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);

        array = BitConverter.GetBytes((short)m_entries.Count);
        outStream.Write(array, 0, 2);
        outStream.Write(array, 0, 2);
        array = BitConverter.GetBytes(num);
        outStream.Write(array, 0, 4);
        array = BitConverter.GetBytes((int)directoryStart);
        outStream.Write(array, 0, 4);

        outStream.WriteByte(0);
        outStream.WriteByte(0);
    }

    private void ReadCentralDirectoryHeaders(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // Each test consumes 4 bytes, and the loop stops at the first value that is not the header
        // signature; fewer than 4 remaining bytes make ReadInt32 throw. Entries go into the list
        // only; ReadLocalHeaders indexes them later, so the two must run in this order.
        while (ReadInt32(stream) == 33639248)
        {
            PackagePart zipFileInfo = new PackagePart(this);
            zipFileInfo.xiu(stream);
            m_entries.Add(zipFileInfo);
        }
    }

    private void ReadLocalHeaders(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException();
        if (!stream.CanSeek || !stream.CanRead)
            throw new ArgumentOutOfRangeException("path", "Stream must be readable and seekable.");
        int i = 0;
        int count = m_entries.Count;
        while (i < count)
        {
            PackagePart zipFileInfo = m_entries[i];
            zipFileInfo.xil(stream, m_leaveStreamsOpen);
            // Dictionary.Add throws ArgumentException if two entries give the same xik() name.
            m_entryIndex.Add(zipFileInfo.xik(), zipFileInfo);
            i++;
        }
    }

    /// <summary>
    /// MemberwiseClone copies the settings; the clone then gets new collections filled through
    /// RegisterEntry with each entry's xjd() result, so its list and index are not shared with the
    /// original.
    /// </summary>
    public ZipArchive2 Clone()
    {
        ZipArchive2 clone = (ZipArchive2)MemberwiseClone();
        clone.m_entries = new List<PackagePart>();
        clone.m_entryIndex = new Dictionary<string, PackagePart>();
        int i = 0;
        int count = m_entries.Count;
        while (i < count)
        {
            PackagePart zipFileInfo = m_entries[i];
            zipFileInfo = zipFileInfo.xjd();
            clone.RegisterEntry(zipFileInfo);
            i++;
        }
        return clone;
    }

    #region IDisposable对象Dispose方法及相关

    /// <summary>
    /// Disposes every entry in list order; the finalizer below calls this too.
    /// </summary>
    public void Dispose()
    {
        if (m_entries != null)
        {
            int i = 0;
            int count = m_entries.Count;
            while (i < count)
            {
                m_entries[i].Dispose();
                i++;
            }
            GC.SuppressFinalize(this);
        }
    }

    ~ZipArchive2()
    {
        if (m_entries != null)
            Dispose();
    }

    #endregion
}
