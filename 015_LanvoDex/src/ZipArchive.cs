/*
 * Builds, reads and writes ZIP archives, keeping entries both in an ordered list and in a
 * name-keyed dictionary that every add and remove updates together. Saving writes each entry's
 * data in list order, then one central-directory record per entry, then an end record that points
 * back at that directory. Loading either scans backwards for the end record (ReadArchive, which
 * also follows the 64-bit record when a field is at its maximum) or uses LocateEndRecord
 * (OpenArchive). It then reads the central directory into the list and only afterwards reads entry
 * data and fills the dictionary, so lookups by name work once loading has finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using Spire.Compression;
using LanvoDex.Actions;

internal class ZipArchive : IDisposable
{
    /// <summary>
    /// Applied to the path only in the folder overload of CreateEntry and in AddFile; names passed
    /// straight to the four-argument CreateEntry are not mapped.
    /// </summary>
    private NameMapper nameMapper;
    private bool useCustomDeflate;
    public StreamFactory Factory;
    private List<ZipEntry> entries = new List<ZipEntry>();
    private Dictionary<string, ZipEntry> entriesByName = new Dictionary<string, ZipEntry>();
    /// <summary>
    /// Passed to each entry's ReadEntry while an archive is loaded.
    /// </summary>
    private bool compressEntries = true;
    /// <summary>
    /// Copied into each new entry's Level by CreateEntry, so a change affects only entries created
    /// afterwards.
    /// </summary>
    private CompressionLevel compression = CompressionLevel.Best;

    #region Constructors
    public ZipArchive()
    {
        // The default factory is bound to this instance, so it picks the compressor from
        // useCustomDeflate at the time each stream is created.
        Factory = new StreamFactory(CreateCompressor);
    }
    #endregion

    public delegate Stream StreamFactory(Stream stream);

    internal Dictionary<string, ZipEntry> EntriesByName
    {
        get { return entriesByName; }
    }

    public ZipEntry this[int index]
    {
        get
        {
            if (index < 0 || index > entries.Count)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 12));
            }

            return entries[index];
        }
    }

    public ZipEntry this[string name]
    {
        get
        {
            ZipEntry entry;
            // TryGetValue leaves entry null when the name is absent, so a missing name returns
            // null rather than throwing.
            entriesByName.TryGetValue(name, out entry);
            return entry;
        }
    }

    public int Count
    {
        get
        {
            // Returns 0 instead of throwing if the list has been replaced by null.
            if (entries == null)
            {
                return 0;
            }

            return entries.Count;
        }
    }

    public List<ZipEntry> Entries
    {
        get { return entries; }
    }

    public NameMapper NameTransform
    {
        get { return nameMapper; }
        set { nameMapper = value; }
    }

    public CompressionLevel Compression
    {
        get { return compression; }
        set { compression = value; }
    }

    public bool CompressEntries
    {
        get { return compressEntries; }
        set { compressEntries = value; }
    }

    public bool UseCustomDeflate
    {
        get { return useCustomDeflate; }
        set { useCustomDeflate = value; }
    }

    [CLSCompliant(false)]
    public static long LocateEndRecord(Stream stream, uint signature, int maxOffset)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }

        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
        }

        // Scans backwards from near the end of the stream for a 4-byte little-endian signature and
        // returns the position where it starts, or -1.
        long length = stream.Length;
        if (length < 4L)
        {
            return -1L;
        }

        byte[] buffer = new byte[4];
        // The search goes no further back than maxOffset bytes from the end, clamped at 0; with
        // length 100 and maxOffset 65557 the limit is 0, so the whole stream is searched.
        long limit = Math.Max(0L, length - maxOffset);
        long position = length - 1L - 4L;
        stream.Position = position;
        stream.Read(buffer, 0, 4);
        uint value = BitConverter.ToUInt32(buffer, 0);
        bool found = value == signature;

        while (!found && position > limit)
        {
            // Rolling window: shifting left drops the top byte when the uint overflows, and the
            // byte one step earlier becomes the low byte, so value always holds the four bytes
            // starting at position in little-endian order without re-reading them all.
            value <<= 8;
            position--;
            stream.Position = position;
            value += (uint)stream.ReadByte();
            found = value == signature;
        }

        return found ? position : -1L;
    }

    public static int ReadInt32(Stream stream)
    {
        byte[] readBuffer = new byte[4];
        if (stream.Read(readBuffer, 0, 4) != 4)
        {
            throw new ZipException(PdfNamedAction.b("", 13));
        }

        // BitConverter decodes in the machine's byte order, unlike the private ReadUInt16 family,
        // which assembles bytes as little-endian explicitly.
        return BitConverter.ToInt32(readBuffer, 0);
    }

    public static short ReadInt16(Stream stream)
    {
        byte[] readBuffer = new byte[2];
        if (stream.Read(readBuffer, 0, 2) != 2)
        {
            throw new ZipException(PdfNamedAction.b("", 11));
        }

        return BitConverter.ToInt16(readBuffer, 0);
    }

    private Stream CreateCompressor(Stream stream)
    {
        if (useCustomDeflate)
        {
            // This path always uses the Best level; the Compression property does not reach it.
            return new CompressionStream(CompressionLevel.Best, stream);
        }

        return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
    }

    public ZipEntry CreateEntry(string folderName)
    {
        if (folderName == null || folderName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
        }

        // Attributes are taken from the real directory before the name is mapped, so they describe
        // the on-disk folder, not the stored name.
        DirectoryInfo directory = new DirectoryInfo(folderName);
        FileAttributes attributes = directory.Attributes;

        if (nameMapper != null)
        {
            folderName = nameMapper.__n5feceb66ffc86f38d952786c(folderName);
        }

        // Folder entries carry no data stream and own nothing.
        return CreateEntry(folderName, null, false, attributes);
    }

    public ZipEntry AddFile(string fileName)
    {
        Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        FileInfo file = new FileInfo(fileName);
        FileAttributes attributes = file.Attributes;

        if (nameMapper != null)
        {
            fileName = nameMapper.__n5feceb66ffc86f38d952786c(fileName);
        }

        // ownsStream is true, so the new entry is responsible for the FileStream opened above.
        return CreateEntry(fileName, stream, true, attributes);
    }

    public ZipEntry CreateEntry(string name, Stream data, bool ownsStream, FileAttributes attributes)
    {
        // Normalising separators first means "a\b" and "a/b" count as the same name in the
        // duplicate check below and are stored in the same form.
        name = name.Replace('\\', '/');

        // Rejects names with two or more colons: "C:/x" passes because its only colon has the same
        // first and last index, while "a:b:c" fails.
        if (name.IndexOf(':') != name.LastIndexOf(':'))
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }

        if (entriesByName.ContainsKey(name))
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18) + name + PdfNamedAction.b("", 18));
        }

        ZipEntry entry = new ZipEntry(this, name, data, ownsStream, attributes);
        entry.Level = compression;
        return this.AddEntry(entry);
    }

    public ZipEntry AddEntry(ZipEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 5));
        }

        // The list keeps write order; the dictionary gives name lookup, and both must hold the
        // same entries.
        entries.Add(entry);
        entriesByName.Add(entry.FileName, entry);
        return entry;
    }

    public void RemoveEntry(string name)
    {
        int index = IndexOfEntry(name);
        if (index >= 0)
        {
            RemoveEntryAt(index);
        }
    }

    public void RemoveEntryAt(int index)
    {
        if (index < 0 || index >= entries.Count)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
        }

        // Fetch the entry before removing it so its name is still available for the dictionary
        // removal.
        ZipEntry entry = this[index];
        entries.RemoveAt(index);
        entriesByName.Remove(entry.FileName);
    }

    public void RemoveMatching(Regex pattern)
    {
        int i = 0;
        int count = entries.Count;

        while (i < count)
        {
            ZipEntry entry = entries[i];
            string name = entry.FileName;

            if (pattern.IsMatch(name))
            {
                entries.RemoveAt(i);
                entriesByName.Remove(name);
                // Stepping back one after a removal makes the next iteration revisit the same
                // index, which now holds the following entry; with [a, b, c] and a matching, i
                // returns to 0 and b is tested next.
                i--;
                count--;
            }

            i++;
        }
    }

    public void WriteEntry(string name, Stream data, bool ownsStream)
    {
        // Replaces the data of an existing entry only; unlike the four-argument overload it never
        // creates one.
        ZipEntry entry = this[name];
        if (entry == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
        }

        entry.SetData(data, ownsStream);
    }

    public void WriteEntry(string name, Stream data, bool ownsStream, FileAttributes attributes)
    {
        ZipEntry entry = this[name];
        if (entry != null)
        {
            entry.SetData(data, ownsStream);
            return;
        }

        // No entry with this name exists yet, so a new one is created with the given attributes.
        CreateEntry(name, data, ownsStream, attributes);
    }

    public void WriteEntry(string name, byte[] data)
    {
        ZipEntry entry = this[name];
        if (entry == null)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }

        // The entry owns the wrapping MemoryStream, so releasing it is left to the entry.
        MemoryStream stream = new MemoryStream(data);
        entry.SetData(stream, true);
    }

    public void SaveFile(string fileName)
    {
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
        }

        this.SaveFile(fileName, false);
    }

    public void SaveFile(string fileName, bool createDirectory)
    {
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
        }

        if (createDirectory)
        {
            string fullPath = Path.GetFullPath(fileName);
            string directory = Path.GetDirectoryName(fullPath);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        // FileMode.Create truncates an existing file; SaveTo is told not to close because the
        // using block disposes the stream.
        using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
        {
            this.SaveTo(stream, false);
        }
    }

    public void SaveTo(Stream stream, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }

        Stream output = null;

        // The directory offsets need a seekable stream, so a non-seekable target is replaced by a
        // MemoryStream and receives the finished bytes afterwards.
        if (!stream.CanSeek)
        {
            output = stream;
            stream = new MemoryStream();
        }

        // Entry data must come before the central directory, which records where each entry was
        // written.
        for (int i = 0, count = entries.Count; i < count; i++)
        {
            ZipEntry entry = entries[i];
            entry.WriteEntry(stream);
        }

        WriteCentralDirectory(stream);

        if (output != null)
        {
            // Rewinding is not required by WriteTo, which copies the whole buffer, and the buffer
            // is closed once copied.
            stream.Position = 0L;
            ((MemoryStream)stream).WriteTo(output);
            stream.Close();
            stream = output;
        }

        if (closeStream)
        {
            stream.Close();
        }
    }

    public void LoadFile(string fileName)
    {
        if (fileName == null || fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
        }

        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            ReadArchive(stream);
        }
    }

    public void OpenArchive(Stream stream, bool closeStream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }

        // The signature is searched for within the last 65557 bytes of the stream.
        long endRecord = LocateEndRecord(stream, 101010256u, 65557);
        if (endRecord < 0L)
        {
            throw new ZipException(PdfNamedAction.b("", 1));
        }

        // The 4-byte field 12 bytes after the end record's start is read as the central directory
        // size.
        stream.Position = endRecord + 12L;
        int directorySize = ReadInt32(stream);
        // Assumes the directory sits immediately before the end record: an end record at 1000 with
        // size 300 gives a directory start of 700.
        long directoryStart = endRecord - directorySize;
        if (directorySize < 0 || directoryStart < 0L || directoryStart > endRecord)
        {
            throw new ZipException(PdfNamedAction.b("", 1));
        }

        stream.Position = directoryStart;

        ReadCentralDirectory(stream);
        this.ReadEntries(stream);
    }

    private ushort ReadUInt16(Stream stream)
    {
        int low = stream.ReadByte();
        if (low < 0)
        {
            throw new EndOfStreamException(PdfNamedAction.b("", 10));
        }

        int high = stream.ReadByte();
        if (high < 0)
        {
            throw new EndOfStreamException(PdfNamedAction.b("", 10));
        }

        // Little-endian: low 0x34 and high 0x12 give 0x1234; a missing byte throws rather than
        // returning a partial value.
        return (ushort)(low | high << 8);
    }

    private uint ReadUInt32(Stream stream)
    {
        return ReadUInt16(stream) | (uint)ReadUInt16(stream) << 16;
    }

    private ulong ReadUInt64(Stream stream)
    {
        return ReadUInt32(stream) | (ulong)ReadUInt32(stream) << 32;
    }

    public long FindSignature(int signature, Stream stream, int endOffset, int maxLength)
    {
        // Starts endOffset bytes before the current position and steps back one byte at a time for
        // at most maxLength bytes.
        long position = stream.Position - endOffset;
        if (position < 0L)
        {
            return -1L;
        }

        long limit = Math.Max(position - maxLength, 0L);

        while (position >= limit)
        {
            stream.Seek(position--, SeekOrigin.Begin);

            if (ReadUInt32(stream) == signature)
            {
                // Returns the position just after the signature, so the caller's next reads start
                // at the record's first field.
                return stream.Position;
            }
        }

        return -1L;
    }

    public void ReadArchive(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        if (!stream.CanSeek)
        {
            throw new ZipException(PdfNamedAction.b("", 3));
        }

        // From the end of the stream, a start 22 bytes back is where an end record with no
        // trailing comment would begin.
        stream.Position = stream.Length;
        long endRecord = this.FindSignature(101010256, stream, 22, 65535);
        if (endRecord < 0L)
        {
            throw new ZipException(PdfNamedAction.b("", 3));
        }

        ushort diskNumber = ReadUInt16(stream);
        ushort directoryDisk = ReadUInt16(stream);
        ulong diskEntries = ReadUInt16(stream);
        ulong totalEntries = ReadUInt16(stream);
        ulong directorySize = ReadUInt32(stream);
        long directoryOffset = ReadUInt32(stream);
        // Skips the 2-byte field that ends the fixed part of the record.
        stream.Position += 2L;

        // Any field at its maximum value (0xFFFF or 0xFFFFFFFF) sends the read to the 64-bit
        // record, whose fields replace the 32-bit ones.
        if (diskNumber == 65535 || directoryDisk == 65535 || diskEntries == 65535ul ||
            totalEntries == 65535ul || directorySize == 4294967295ul || directoryOffset == 4294967295L)
        {
            stream.Position = endRecord;
            // Searches up to 4096 bytes back from just after the end record's signature for a
            // second signature; the stream is left just past it.
            long locator = this.FindSignature(117853008, stream, 0, 4096);
            if (locator < 0L)
            {
                throw new ZipException(PdfNamedAction.b("", 3));
            }

            // After skipping 4 bytes, the next 8 bytes give the absolute offset of the 64-bit
            // record, checked against the stream length before seeking.
            stream.Position += 4L;
            ulong recordOffset = ReadUInt64(stream);
            if (recordOffset > (ulong)stream.Length)
            {
                throw new ZipException(PdfNamedAction.b("", 3));
            }

            stream.Position = (long)recordOffset;

            long recordSignature = ReadUInt32(stream);
            if (recordSignature != 101075792L)
            {
                throw new ZipException(string.Format(PdfNamedAction.b("", 3), recordOffset));
            }

            // Skips 20 bytes past the record signature to reach the four 64-bit count, size and
            // offset fields.
            stream.Position += 20L;
            diskEntries = ReadUInt64(stream);
            totalEntries = ReadUInt64(stream);
            directorySize = ReadUInt64(stream);
            directoryOffset = (long)ReadUInt64(stream);
        }

        if (directoryOffset < 0L || directoryOffset > stream.Length)
        {
            throw new ZipException(PdfNamedAction.b("", 3));
        }

        stream.Seek(directoryOffset, SeekOrigin.Begin);
        ReadCentralDirectory(stream);
        this.ReadEntries(stream);
    }

    public void Clear()
    {
        for (int i = 0, count = entries.Count; i < count; i++)
        {
            ZipEntry entry = entries[i];
            // Streams are closed before both collections are emptied so no entry is dropped with
            // its stream still open.
            entry.CloseStream();
        }

        entries.Clear();
        entriesByName.Clear();
    }

    public int IndexOfEntry(string name)
    {
        int index = -1;
        ZipEntry entry;

        // The dictionary answers whether the name exists; the list position is then found by
        // comparing references, giving -1 when absent.
        if (entriesByName.TryGetValue(name, out entry))
        {
            for (int i = 0, count = entries.Count; i < count; i++)
            {
                if (entries[i] == entry)
                {
                    index = i;
                    break;
                }
            }
        }

        return index;
    }

    public int IndexOfMatch(Regex pattern)
    {
        int index = -1;

        for (int i = 0, count = entries.Count; i < count; i++)
        {
            ZipEntry entry = entries[i];
            string name = entry.FileName;

            // Returns the index of the first entry in list order whose name matches, or -1.
            if (pattern.IsMatch(name))
            {
                index = i;
                break;
            }
        }

        return index;
    }

    private void WriteCentralDirectory(Stream stream)
    {
        // Captured before any directory record is written so the end record can state both the
        // directory's offset and its size.
        long directoryStart = stream.Position;

        for (int i = 0, count = entries.Count; i < count; i++)
        {
            ZipEntry entry = entries[i];
            entry.WriteCentralDirectory(stream);
        }

        this.WriteEndRecord(stream, directoryStart);
    }

    private void WriteEndRecord(Stream stream, long directoryStart)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 18));
        }

        // The size is the number of bytes written since directoryStart, i.e. the central directory
        // records alone.
        int directorySize = (int)(stream.Position - directoryStart);

        stream.Write(BitConverter.GetBytes(101010256), 0, 4);
        // Four zero bytes fill the two 16-bit disk-number fields.
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);

        // The entry count is written as a 16-bit value twice, once for the disk count and once for
        // the total.
        byte[] entryCount = BitConverter.GetBytes((short)entries.Count);
        stream.Write(entryCount, 0, 2);
        stream.Write(entryCount, 0, 2);

        stream.Write(BitConverter.GetBytes(directorySize), 0, 4);
        // The directory offset is cast to 32 bits, followed by two zero bytes for an empty
        // trailing comment.
        stream.Write(BitConverter.GetBytes((int)directoryStart), 0, 4);
        stream.WriteByte(0);
        stream.WriteByte(0);
    }

    private void ReadCentralDirectory(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 9));
        }

        // Each pass reads a 4-byte value and continues only while it equals the directory-record
        // signature; the first other value ends the loop, and those 4 bytes are consumed.
        while (ReadInt32(stream) == 33639248)
        {
            ZipEntry entry = new ZipEntry(this);
            entry.ReadCentralDirectory(stream);
            // Entries go into the list only; ReadEntries adds them to the dictionary after their
            // data has been read.
            entries.Add(entry);
        }
    }

    private void ReadEntries(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException();
        }

        if (!stream.CanSeek || !stream.CanRead)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
        }

        for (int i = 0, count = entries.Count; i < count; i++)
        {
            ZipEntry entry = entries[i];
            // Each entry reads its data from the same stream, so this must follow
            // ReadCentralDirectory, which built the list.
            entry.ReadEntry(stream, compressEntries);
            entriesByName.Add(entry.FileName, entry);
        }
    }

    public ZipArchive Clone()
    {
        // MemberwiseClone copies the settings fields, but the collections are replaced so the
        // clone does not share entry lists with this archive.
        ZipArchive clone = (ZipArchive)MemberwiseClone();
        clone.entries = new List<ZipEntry>();
        clone.entriesByName = new Dictionary<string, ZipEntry>();

        for (int i = 0, count = entries.Count; i < count; i++)
        {
            ZipEntry entry = entries[i];
            // Each entry is cloned and added through AddEntry, keeping the clone's list and
            // dictionary in step.
            entry = entry.Clone();
            clone.AddEntry(entry);
        }

        return clone;
    }

    public void Dispose()
    {
        if (entries != null)
        {
            for (int i = 0, count = entries.Count; i < count; i++)
            {
                ZipEntry entry = entries[i];
                entry.Dispose();
            }

            // Finalization is suppressed only when the entry list was present.
            GC.SuppressFinalize(this);
        }
    }

    ~ZipArchive()
    {
        // The finalizer disposes the entries the same way as an explicit Dispose call.
        if (entries != null)
        {
            Dispose();
        }
    }
}
