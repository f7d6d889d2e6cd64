/*
 * Holds one archive entry's name, attributes, flags, CRC, sizes and data stream, and moves the
 * data between plain and compressed form. For reading, ReadCentralHeader fills the metadata and
 * the local header offset, and ReadFromStream then seeks to that offset, skips the local header
 * and copies the compressed bytes into memory with isDataLoaded set. Those bytes are inflated only
 * when DataStream is read or CompressionLevel changes. For writing, WriteEntry emits a local
 * header with provisional CRC and sizes, writes the data, then seeks back to patch them, so the
 * target stream must be seekable. WriteCentralHeader afterwards reuses the offset, sizes and CRC
 * recorded by that write, and only streams the entry owns are ever closed by it.
 */
using System;
using System.IO;
using System.Text;
using Spire.Compression;
using Spire.Compression.Zip;

internal class ZipEntry : IDisposable
{
    /// <summary>
    /// Any name character above this value makes the constructor set flag bit 2048, which switches
    /// name encoding from Encoding.Default to UTF-8.
    /// </summary>
    private const int MaxSingleByteChar = 255;
    private string fileName;
    private CompressionMethod compressionMethod = CompressionMethod.Deflated;
    private CompressionLevel compressionLevel = CompressionLevel.Normal;
    private uint crc32;
    private Stream dataStream;
    private long compressedSize;
    private long uncompressedSize;
    /// <summary>
    /// True when this entry must close dataStream itself; streams obtained from an EntrySource are
    /// left unowned and never closed here.
    /// </summary>
    private bool isStreamOwned;
    /// <summary>
    /// True while dataStream holds compressed bytes read from an archive or source rather than
    /// plain content; DecompressData clears it and WriteData then copies the stream verbatim.
    /// </summary>
    private bool isDataLoaded;
    /// <summary>
    /// Position of the CRC field inside the local header just written, so UpdateLocalHeader can
    /// return there and patch CRC and both sizes.
    /// </summary>
    private long crcPosition;
    /// <summary>
    /// Stream position of this entry's local header, set by WriteLocalHeader or ReadCentralHeader
    /// and stored into the central header.
    /// </summary>
    private int localHeaderOffset;
    private GeneralPurposeBitFlags flags;
    private int fileAttributes;
    /// <summary>
    /// Set per ReadFromStream call; when true, inflating compares the CRC of the result with crc32
    /// from the header.
    /// </summary>
    private bool verifyCrc;
    private bool useDataDescriptor;
    private ArchiveFile archive;

    public string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            if (value.Length <= 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            fileName = value;
        }
    }
    public CompressionMethod CompressionMethod
    {
        get
        {
            return compressionMethod;
        }
        set
        {
            compressionMethod = value;
        }
    }
    public CompressionLevel CompressionLevel
    {
        get
        {
            return compressionLevel;
        }
        set
        {
            // Setting the same level is a no-op, so loaded data is not inflated needlessly.
            if (compressionLevel == value)
            {
                return;
            }
            // Compressed bytes are inflated first so that WriteData recompresses the plain data at
            // the new level instead of copying the old bytes.
            if (isDataLoaded)
            {
                DecompressData();
            }
            compressionLevel = value;
        }
    }
    public uint Crc32
    {
        get
        {
            return crc32;
        }
    }
    public Stream DataStream
    {
        get
        {
            // Reading this property is what triggers lazy inflation of loaded data, so callers
            // always receive plain content or a decompressing wrapper.
            if (isDataLoaded)
            {
                DecompressData();
            }
            return dataStream;
        }
    }
    public long CompressedSize
    {
        get
        {
            return compressedSize;
        }
    }
    public long UncompressedSize
    {
        get
        {
            return uncompressedSize;
        }
    }
    public bool IsStreamOwned
    {
        get
        {
            return isStreamOwned;
        }
    }
    public bool IsDataLoaded
    {
        get
        {
            return isDataLoaded;
        }
    }
    public FileAttributes FileAttributes
    {
        get
        {
            return (FileAttributes)fileAttributes;
        }
        set
        {
            fileAttributes = (int)value;
        }
    }
    public bool UseDataDescriptor
    {
        get
        {
            return useDataDescriptor;
        }
        set
        {
            useDataDescriptor = value;
        }
    }
    internal ZipEntry(ArchiveFile owner)
    {
        archive = owner;
    }
    public ZipEntry(ArchiveFile owner, string name, Stream stream, bool ownsStream, FileAttributes attributes)
        : this(owner)
    {
        fileName = name;
        isStreamOwned = ownsStream;
        dataStream = stream;
        fileAttributes = (int)attributes;
        // A null or empty name throws here via RequiresUtf8, even though the field was already
        // assigned.
        if (RequiresUtf8(fileName))
        {
            flags = (GeneralPurposeBitFlags)((ushort)flags | 2048);
        }
    }
    public void LoadFromSource(EntrySource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException("archive");
        }
        // The old stream is closed only if this entry owned it; a caller-owned stream is just
        // dropped.
        if (dataStream != null && isStreamOwned)
        {
            dataStream.Close();
        }
        dataStream = source.GetCompressedStream();
        compressedSize = dataStream.Length;
        uncompressedSize = source.GetUncompressedSize();
        // Marks the stream as already compressed, so WriteData copies it as is and DataStream
        // inflates it on demand.
        isDataLoaded = true;
        crc32 = source.GetCrc32();
        // The source keeps ownership of its stream, so this entry will not close it.
        isStreamOwned = false;
    }
    public void SetDataStream(Stream stream, bool ownsStream)
    {
        if (dataStream != null && isStreamOwned)
        {
            dataStream.Close();
        }
        isStreamOwned = ownsStream;
        dataStream = stream;
        // Reset zeroes the sizes and CRC and marks the data as plain, so the next write recomputes
        // them; uncompressedSize is then restored from the new stream's length.
        Reset();
        uncompressedSize = stream != null ? stream.Length : 0L;
    }
    public void Reset()
    {
        compressedSize = 0L;
        uncompressedSize = 0L;
        isDataLoaded = false;
        crc32 = 0u;
    }
    internal void WriteEntry(Stream stream)
    {
        // An entry without data is written as Stored with no compression, so WriteData writes
        // nothing and both sizes stay zero.
        if (dataStream == null || dataStream.Length == 0L)
        {
            compressionMethod = CompressionMethod.Stored;
            compressionLevel = CompressionLevel.NoCompression;
        }
        // The header goes out first with whatever CRC and sizes are known (often zero), and
        // UpdateLocalHeader overwrites them after WriteData has measured the real values.
        WriteLocalHeader(stream);
        WriteData(stream);
        UpdateLocalHeader(stream);
    }
    internal void ReleaseStream()
    {
        if (dataStream == null)
        {
            return;
        }
        // fileName is also cleared, so Dispose and the finalizer treat the entry as released;
        // WriteCentralHeader must run before this because it encodes fileName.
        dataStream.Flush();
        if (isStreamOwned)
        {
            dataStream.Close();
        }
        dataStream = null;
        fileName = null;
    }
    internal void WriteCentralHeader(Stream stream)
    {
        stream.Write(BitConverter.GetBytes(33639248), 0, 4);
        stream.Write(BitConverter.GetBytes((short)45), 0, 2);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2);
        stream.Write(BitConverter.GetBytes((short)flags), 0, 2);
        stream.Write(BitConverter.GetBytes((short)compressionMethod), 0, 2);
        // The timestamp is the current time at writing, not a value kept from reading.
        int dosTime = ToDosDateTime(DateTime.Now);
        byte[] buffer = new byte[4];
        // The packed value is split into little-endian bytes, low byte first.
        buffer[0] = (byte)(dosTime & byte.MaxValue);
        buffer[1] = (byte)((dosTime & 65280) >> 8);
        buffer[2] = (byte)((dosTime & 16711680) >> 16);
        buffer[3] = (byte)((dosTime & uint.MaxValue) >> 24);
        stream.Write(buffer, 0, 4);
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        // The name encoding follows flag bit 2048, the same rule WriteLocalHeader and
        // ReadCentralHeader use, so the name bytes match on both sides.
        Encoding encoding = (short)((ushort)flags & 2048) != 0 ? Encoding.UTF8 : Encoding.Default;
        byte[] nameBytes = encoding.GetBytes(fileName);
        stream.Write(BitConverter.GetBytes((short)nameBytes.Length), 0, 2);
        // Eight zero bytes fill the extra-field length, comment length and the following two
        // 16-bit fields, which ReadCentralHeader reads as extra and comment lengths of zero and
        // then skips.
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.Write(BitConverter.GetBytes(fileAttributes), 0, 4);
        // localHeaderOffset must already hold the position recorded by WriteLocalHeader, so this
        // call has to follow WriteEntry for the same entry.
        stream.Write(BitConverter.GetBytes(localHeaderOffset), 0, 4);
        byte[] nameBytesToWrite = encoding.GetBytes(fileName);
        stream.Write(nameBytesToWrite, 0, nameBytesToWrite.Length);
    }
    private int ToDosDateTime(DateTime dateTime)
    {
        dateTime = dateTime.ToLocalTime();
        // Fields are packed with masks: day in bits 0-4, month in bits 5-8, years since 1980 in
        // bits 9-15.
        ushort datePart = (ushort)((dateTime.Day & 31) | (dateTime.Month << 5 & 480) | (dateTime.Year - 1980 << 9 & 65024));
        // Seconds are stored halved, so 10:30:45 gives 22 | 30<<5 (960) | 10<<11 (20480) = 21462.
        ushort timePart = (ushort)((dateTime.Second / 2 & 31) | (dateTime.Minute << 5 & 2016) | (dateTime.Hour << 11 & 63488));
        return (int)(datePart << 16 | timePart);
    }
    internal void ReadCentralHeader(Stream stream)
    {
        // The stream must sit just past the record's 4-byte signature; these 4 bytes are the two
        // version fields, matching the two shorts WriteCentralHeader emits.
        stream.Position += 4L;
        flags = (GeneralPurposeBitFlags)ArchiveFile.ReadInt16(stream);
        compressionMethod = (CompressionMethod)ArchiveFile.ReadInt16(stream);
        // Whatever the method, the data is treated as compressed until DecompressData runs.
        isDataLoaded = true;
        // Skips the 4-byte date and time field; the stored timestamp is not kept.
        stream.Position += 4L;
        crc32 = (uint)ArchiveFile.ReadInt32(stream);
        compressedSize = ArchiveFile.ReadInt32(stream);
        uncompressedSize = ArchiveFile.ReadInt32(stream);
        int nameLength = ArchiveFile.ReadInt16(stream);
        int extraLength = ArchiveFile.ReadInt16(stream);
        int commentLength = ArchiveFile.ReadInt16(stream);
        // Skips the two 16-bit fields that WriteCentralHeader fills with zeros.
        stream.Position += 4L;
        fileAttributes = ArchiveFile.ReadInt32(stream);
        localHeaderOffset = (int)ArchiveFile.ReadInt32(stream);
        byte[] buffer = new byte[nameLength];
        stream.Read(buffer, 0, nameLength);
        Encoding encoding = (short)((ushort)flags & 2048) != 0 ? Encoding.UTF8 : Encoding.Default;
        fileName = encoding.GetString(buffer, 0, buffer.Length);
        // The stream is left at the start of the next record, so successive calls can walk the
        // records in sequence.
        stream.Position += extraLength + commentLength;
    }
    internal void ReadFromStream(Stream stream, bool checkCrc)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("zipFileStream");
        }
        // localHeaderOffset must come from ReadCentralHeader first; the header's own CRC and sizes
        // are skipped and the central header values are kept.
        stream.Position = localHeaderOffset;
        verifyCrc = checkCrc;
        SkipLocalHeader(stream);
        ReadCompressedData(stream);
    }
    private void ReadCompressedData(Stream stream)
    {
        // When the size is unknown (zero), the data is taken to end just before the next pair of
        // bytes 80 followed by 75, and the stream is rewound two bytes so that pair is read next.
        if (compressedSize <= 0L)
        {
            long length = stream.Length;
            long position = stream.Position;
            int count = 0;
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Capacity = 4096;
            byte previousByte = 0;
            byte[] oneByte = new byte[1];
            while (position <= length)
            {
                if (stream.Read(oneByte, 0, oneByte.Length) != oneByte.Length)
                {
                    throw new ArchiveException("Invalid zip archive data.");
                }
                if (previousByte == 80 && oneByte[0] == 75)
                {
                    // The byte 80 has already been copied and counted on the previous pass, which
                    // is why compressedSize is count - 1.
                    stream.Position = stream.Position - 2L;
                    break;
                }
                position = stream.Position;
                memoryStream.Write(oneByte, 0, oneByte.Length);
                previousByte = oneByte[0];
                ++count;
            }
            dataStream = memoryStream;
            isStreamOwned = true;
            compressedSize = count - 1;
        }
        else
        {
            // The declared size must fit in what is left of the stream; a short read in the loop
            // is also treated as corrupt data.
            if (compressedSize > stream.Length - stream.Position)
            {
                throw new ArchiveException("Invalid zip archive data.");
            }
            MemoryStream memoryStream = new MemoryStream();
            // Copying in 4096-byte chunks: 10000 bytes are read as 4096, 4096 and 1808.
            int remaining = (int)compressedSize;
            memoryStream.Capacity = remaining;
            byte[] buffer = new byte[4096];
            while (remaining > 0)
            {
                int count = Math.Min(remaining, 4096);
                if (stream.Read(buffer, 0, count) != count)
                {
                    throw new ArchiveException("Invalid zip archive data.");
                }
                memoryStream.Write(buffer, 0, count);
                remaining -= count;
            }
            dataStream = memoryStream;
            isStreamOwned = true;
        }
    }
    private void SkipLocalHeader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("zipFileStream");
        }
        if (ArchiveFile.ReadInt32(stream) != 67324752)
        {
            throw new ArchiveException("Invalid zip archive data.");
        }
        stream.Position += 22L;
        int nameLength = ArchiveFile.ReadInt16(stream);
        int extraLength = ArchiveFile.ReadInt16(stream);
        stream.Position += nameLength + extraLength;
    }
    private void DecompressData()
    {
        if (!isDataLoaded)
        {
            return;
        }
        // Stored data is already plain, so only the flag changes; any method other than Stored or
        // Deflated throws.
        if (compressionMethod != CompressionMethod.Deflated)
        {
            if (compressionMethod != CompressionMethod.Stored)
            {
                throw new NotSupportedException("Compression method " + CompressionMethodNames.GetName(compressionMethod) + " is not supported.");
            }
            isDataLoaded = false;
            return;
        }
        dataStream.Position = 0L;
        // With a data descriptor the stream is wrapped for on-the-fly inflation, so sizes are not
        // updated and no CRC check takes place; otherwise the data is inflated fully into memory.
        if (!useDataDescriptor)
        {
            InflateData();
        }
        else
        {
            WrapInInflateStream();
        }
        isDataLoaded = false;
    }
    private void ProcessWithCompressor()
    {
        // Fallback used by InflateData when inflating yields no bytes: the data is read through a
        // DeflateCompressor instead, with the same size and CRC rules.
        DeflateCompressor compressor = new DeflateCompressor(dataStream, true);
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[4096];
        int total = 0;
        int count;
        while ((count = compressor.Read(buffer, 0, 4096)) > 0)
        {
            memoryStream.Write(buffer, 0, count);
            total += count;
        }
        if (uncompressedSize <= 0L)
        {
            uncompressedSize = total;
        }
        // A declared size larger than the produced output is an error; a smaller one truncates the
        // result with SetLength below.
        if (uncompressedSize > total)
        {
            throw new ArchiveException("Invalid zip archive data.");
        }
        if (isStreamOwned)
        {
            dataStream.Close();
        }
        isStreamOwned = true;
        dataStream = memoryStream;
        memoryStream.SetLength(uncompressedSize);
        memoryStream.Capacity = (int)uncompressedSize;
        if (verifyCrc)
        {
            VerifyCrc(memoryStream.GetBuffer());
        }
        dataStream.Position = 0L;
    }
    private void WrapInInflateStream()
    {
        // The wrapper inherits the current ownership flag, which decides whether it closes the
        // inner stream.
        dataStream = new InflateStream(dataStream, CompressionMode.Decompress, isStreamOwned);
    }
    private void InflateData()
    {
        InflateStream inflateStream = new InflateStream(dataStream, CompressionMode.Decompress, true);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Capacity = 4096;
        byte[] buffer = new byte[4096];
        bool hasData = false;
        long total = 0L;
        int count;
        while ((count = inflateStream.Read(buffer, 0, 4096)) > 0)
        {
            hasData = true;
            memoryStream.Write(buffer, 0, count);
            total += count;
        }
        inflateStream.Dispose();
        // If no size was known, the inflated total becomes the size; for example 0 declared and
        // 5000 produced gives 5000.
        if (uncompressedSize <= 0L)
        {
            uncompressedSize = total;
        }
        // An empty result is not accepted as is; the original stream is rewound and handed to
        // ProcessWithCompressor.
        if (!hasData)
        {
            dataStream.Position = 0L;
            ProcessWithCompressor();
            return;
        }
        if (uncompressedSize > total)
        {
            throw new ArchiveException("Invalid zip archive data.");
        }
        if (isStreamOwned)
        {
            dataStream.Close();
        }
        isStreamOwned = true;
        dataStream = memoryStream;
        // SetLength and Capacity trim the buffer to exactly uncompressedSize, so GetBuffer in
        // VerifyCrc holds no spare bytes beyond it.
        memoryStream.SetLength(uncompressedSize);
        memoryStream.Capacity = (int)uncompressedSize;
        if (verifyCrc)
        {
            VerifyCrc(memoryStream.GetBuffer());
        }
        dataStream.Position = 0L;
    }
    private void WriteLocalHeader(Stream stream)
    {
        // The offset is stored as int, so headers are assumed to start below 2 GB.
        localHeaderOffset = (int)stream.Position;
        stream.Write(BitConverter.GetBytes(67324752), 0, 4);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2);
        stream.Write(BitConverter.GetBytes((short)flags), 0, 2);
        stream.Write(BitConverter.GetBytes((short)compressionMethod), 0, 2);
        int dosTime = ToDosDateTime(DateTime.Now);
        byte[] buffer = new byte[4];
        buffer[0] = (byte)(dosTime & byte.MaxValue);
        buffer[1] = (byte)((dosTime & 65280) >> 8);
        buffer[2] = (byte)((dosTime & 16711680) >> 16);
        buffer[3] = (byte)((dosTime & uint.MaxValue) >> 24);
        stream.Write(buffer, 0, 4);
        // Remembered so UpdateLocalHeader can come back to the CRC and size fields after the data
        // is written.
        crcPosition = stream.Position;
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        Encoding encoding = (short)((ushort)flags & 2048) != 0 ? Encoding.UTF8 : Encoding.Default;
        byte[] bytes = encoding.GetBytes(fileName);
        int length = bytes.Length;
        stream.Write(BitConverter.GetBytes((short)length), 0, 2);
        // Extra-field length is written as zero, so the name is directly followed by the data.
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.Write(bytes, 0, bytes.Length);
    }
    private void WriteData(Stream stream)
    {
        long remaining = dataStream != null ? dataStream.Length : 0L;
        if (remaining <= 0L)
        {
            return;
        }
        long start = stream.Position;
        // Only plain data with method Deflated is compressed here, through the stream the owning
        // archive's StreamFactory wraps around the output, with the CRC computed over the
        // uncompressed chunks; already loaded data and Stored data fall to the verbatim copy
        // below.
        if (!isDataLoaded && compressionMethod != CompressionMethod.Stored)
        {
            if (compressionMethod == CompressionMethod.Deflated)
            {
                uncompressedSize = remaining;
                dataStream.Position = 0L;
                crc32 = 0U;
                byte[] buffer = new byte[4096];
                Stream compressedStream = archive.StreamFactory(stream);
                while (remaining > 0L)
                {
                    int count = dataStream.Read(buffer, 0, 4096);
                    compressedStream.Write(buffer, 0, count);
                    remaining -= count;
                    crc32 = Crc32Calculator.Calculate(buffer, 0, count, crc32);
                }
                // Closing the compressing stream flushes its remaining output before the size is
                // measured below.
                compressedStream.Close();
            }
        }
        else
        {
            dataStream.Position = 0L;
            byte[] buffer = new byte[4096];
            // A Stored entry computes its CRC only when none is known yet; loaded compressed data
            // keeps the CRC it came with.
            bool computeCrc = compressionMethod == CompressionMethod.Stored && crc32 == 0U;
            while (remaining > 0L)
            {
                int count = dataStream.Read(buffer, 0, 4096);
                stream.Write(buffer, 0, count);
                remaining -= count;
                if (computeCrc)
                {
                    crc32 = Crc32Calculator.Calculate(buffer, 0, count, crc32);
                }
            }
        }
        // The size is measured from the output position, so it counts exactly the bytes written
        // for this entry.
        compressedSize = stream.Position - start;
    }
    private void UpdateLocalHeader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("zipFileStream");
        }
        // The caller's position is restored so the next entry is written after this entry's data.
        long position = stream.Position;
        stream.Position = crcPosition;
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        stream.Position = position;
    }
    private void VerifyCrc(byte[] data)
    {
        // The CRC covers only the first uncompressedSize bytes of the buffer and starts from 0.
        uint crc = Crc32Calculator.Calculate(data, 0, (int)uncompressedSize, 0U);
        if (crc != crc32)
        {
            throw new ArchiveException("CRC check failed.");
        }
    }
    internal ZipEntry CloneEntry()
    {
        // MemberwiseClone shares every field, including the owning archive; only the data stream
        // is replaced by an independent in-memory copy.
        ZipEntry entry = (ZipEntry)MemberwiseClone();
        entry.dataStream = CopyToMemoryStream(dataStream);
        return entry;
    }
    public static Stream CopyToMemoryStream(Stream stream)
    {
        if (stream == null)
        {
            return null;
        }
        // The whole stream is copied from its start, then the source position is restored and the
        // copy is given the same position.
        long position = stream.Position;
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        stream.Position = 0L;
        byte[] buffer = new byte[32768];
        int count;
        while ((count = stream.Read(buffer, 0, 32768)) != 0)
        {
            memoryStream.Write(buffer, 0, count);
        }
        stream.Position = position;
        memoryStream.Position = position;
        return memoryStream;
    }
    public void Dispose()
    {
        // A null fileName marks an entry already released, so repeated Dispose or finalizer calls
        // do nothing.
        if (fileName == null)
        {
            return;
        }
        ReleaseStream();
        fileName = null;
        GC.SuppressFinalize(this);
    }
    ~ZipEntry()
    {
        if (fileName == null)
            return;
        Dispose();
    }
    private bool RequiresUtf8(string name)
    {
        if (name == null || name == string.Empty)
        {
            throw new ArgumentException("File name cannot be null or empty.");
        }
        // Only characters above 255 force UTF-8; a name made only of characters up to 255 returns
        // false and is encoded with Encoding.Default.
        foreach (char ch in name.ToCharArray())
        {
            if (ch > MaxSingleByteChar)
            {
                return true;
            }
        }
        return false;
    }
}
