/*
 * Holds one zip archive entry (its name, flags, attributes, checksum, sizes and data stream) and
 * converts it between the archive's byte layout and memory. To read an entry, ReadCentralHeader
 * fills in the metadata and localHeaderOffset, then LoadLocalEntry seeks to that offset, skips the
 * local header and copies compressedSize raw bytes into memory with the compressed flag set. Those
 * bytes are inflated only when Data is read or Level changes. To write one, WriteEntry writes a
 * local header with provisional checksum and sizes, streams the data, then seeks back to patch
 * them. WriteCentralHeader reuses localHeaderOffset, crc32 and the sizes, so it must run after
 * WriteEntry.
 */
using System;
using System.IO;
using System.Text;
using Spire.Compression;
using Spire.Compression.Zip;

/// <summary>
/// A single entry of a zip archive.
/// </summary>
internal class ZipEntry : IDisposable
{
    /// <summary>
    /// Any name character above this value makes the entry store its name as UTF-8 instead of
    /// Encoding.Default.
    /// </summary>
    private const int MaxSingleByteChar = 255;

    private string fileName;
    private uint crc32;
    /// <summary>
    /// Holds either the raw compressed bytes (while compressed is true) or the plain data;
    /// ownsStream decides whether this entry closes it when it is replaced or released.
    /// </summary>
    private Stream dataStream;
    private long compressedSize;
    private long uncompressedSize;
    private bool ownsStream;
    /// <summary>
    /// True while dataStream holds bytes as they sit in the archive; WriteData then copies them
    /// unchanged instead of compressing again.
    /// </summary>
    private bool compressed;
    /// <summary>
    /// Output position of the checksum field in the local header, set by WriteLocalHeader so
    /// UpdateLocalHeader can overwrite the checksum and sizes once the data is written.
    /// </summary>
    private long crcPosition;
    /// <summary>
    /// Read from the central header when loading, set by WriteLocalHeader when saving;
    /// LoadLocalEntry seeks here.
    /// </summary>
    private int localHeaderOffset;
    private GeneralPurposeBitFlags flags;
    private int attributes;
    /// <summary>
    /// Set by LoadLocalEntry; when true, decompressing to memory checks the checksum of the result.
    /// </summary>
    private bool checkCrc;
    /// <summary>
    /// Chooses how DecompressData inflates: when true, dataStream is wrapped in a decompressing
    /// stream instead of being inflated into memory.
    /// </summary>
    private bool modified;
    private PackageArchive archive;
    private CompressionMethod compressionMethod = CompressionMethod.Deflated;
    private CompressionLevel level = CompressionLevel.Normal;

    /// <summary>
    /// Gets or sets the name of the entry.
    /// </summary>
    public string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            if (value == null || value.Length == 0)
                throw new ArgumentOutOfRangeException("value");
            fileName = value;
        }
    }

    /// <summary>
    /// Gets or sets the compression method.
    /// </summary>
    public CompressionMethod CompressionType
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

    /// <summary>
    /// Gets or sets the compression level.
    /// </summary>
    public CompressionLevel Level
    {
        get
        {
            return level;
        }
        set
        {
            // Changing the level of a compressed entry inflates it first; otherwise WriteData
            // would copy the old compressed bytes and ignore the new level.
            if (level == value)
                return;
            if (compressed)
                DecompressData();
            level = value;
        }
    }

    /// <summary>
    /// Gets the crc32 checksum of the data.
    /// </summary>
    public uint Checksum
    {
        get
        {
            return crc32;
        }
    }

    /// <summary>
    /// Gets the uncompressed data of the entry.
    /// </summary>
    public Stream Data
    {
        get
        {
            // First access inflates the data, after which compressed is false and later reads
            // return the same stream.
            if (compressed)
                DecompressData();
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

    public bool OwnsStream
    {
        get
        {
            return ownsStream;
        }
    }

    public bool HasData
    {
        get
        {
            // Reports whether dataStream still holds the compressed bytes, not whether any data
            // exists.
            return compressed;
        }
    }

    public FileAttributes Attributes
    {
        get
        {
            return (FileAttributes)attributes;
        }
        set
        {
            attributes = (int)value;
        }
    }

    public bool IsModified
    {
        get
        {
            return modified;
        }
        set
        {
            modified = value;
        }
    }

    internal ZipEntry(PackageArchive archive)
    {
        this.archive = archive;
    }

    public ZipEntry(PackageArchive archive, string fileName, Stream stream, bool ownsStream, FileAttributes attributes)
        : this(archive)
    {
        this.fileName = fileName;
        this.ownsStream = ownsStream;
        this.dataStream = stream;
        this.attributes = (int)attributes;
        // IsUnicodeName throws ArgumentException for a null or empty name, so this constructor
        // rejects such names too.
        if (IsUnicodeName(this.fileName))
            flags = flags | GeneralPurposeBitFlags.Unicode;
    }

    /// <summary>
    /// Takes the compressed data from the given source.
    /// </summary>
    public void LoadSource(ZipEntrySource source)
    {
        if (source == null)
            throw new ArgumentNullException("source");
        // The new source stream is adopted but not owned, so the caller stays responsible for
        // closing it.
        if (dataStream != null && ownsStream)
            dataStream.Close();
        dataStream = source.Stream;
        // The whole source stream counts as compressed data; with compressed set, WriteData copies
        // it verbatim and keeps the source checksum.
        compressedSize = dataStream.Length;
        uncompressedSize = source.UncompressedSize;
        compressed = true;
        crc32 = source.Crc32;
        ownsStream = false;
    }

    /// <summary>
    /// Replaces the data of the entry.
    /// </summary>
    public void SetDataStream(Stream stream, bool ownsStream)
    {
        if (dataStream != null && this.ownsStream)
            dataStream.Close();
        this.ownsStream = ownsStream;
        dataStream = stream;
        // Clearing compressed makes the new stream count as plain data, so it is compressed again
        // on write; ResetState also zeroes the size, so it is set afterwards, or to 0 for a null
        // stream.
        ResetState();
        uncompressedSize = stream != null ? stream.Length : 0L;
    }

    public void ResetState()
    {
        compressedSize = 0L;
        uncompressedSize = 0L;
        compressed = false;
        crc32 = 0u;
    }

    internal void WriteEntry(Stream stream)
    {
        // Entries with no data are always written as Stored with no compression, and this setting
        // stays on the entry afterwards.
        if (dataStream == null || dataStream.Length == 0L)
        {
            level = CompressionLevel.NoCompression;
            compressionMethod = CompressionMethod.Stored;
        }
        // Order matters: the header records crcPosition, WriteData computes checksum and sizes,
        // and UpdateLocalHeader writes them back at that position.
        WriteLocalHeader(stream);
        WriteData(stream);
        UpdateLocalHeader(stream);
    }

    internal void ReleaseStreams()
    {
        if (dataStream == null)
            return;
        // The stream is flushed even when it is not owned and not closed. Clearing fileName here
        // makes a later Dispose return at once.
        dataStream.Flush();
        if (ownsStream)
            dataStream.Close();
        dataStream = null;
        fileName = null;
    }

    internal void WriteCentralHeader(Stream stream)
    {
        stream.Write(BitConverter.GetBytes(33639248), 0, 4);
        stream.Write(BitConverter.GetBytes((short)45), 0, 2);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2);
        stream.Write(BitConverter.GetBytes((short)flags), 0, 2);
        stream.Write(BitConverter.GetBytes((short)(int)compressionMethod), 0, 2);
        // The central header carries the time of writing, not a time stored on the entry.
        int dosTime = ToDosDateTime(DateTime.Now);
        byte[] date = new byte[4];
        // The packed DOS value is split into four bytes, lowest byte first.
        date[0] = (byte)(dosTime & 0xFF);
        date[1] = (byte)((dosTime & 0xFF00) >> 8);
        date[2] = (byte)((dosTime & 0xFF0000) >> 16);
        date[3] = (byte)((dosTime & 0xFF000000L) >> 24);
        stream.Write(date, 0, 4);
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        Encoding encoding = (flags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;
        // The length is measured in the bytes of the chosen encoding, so it matches the name bytes
        // written at the end.
        int nameLength = encoding.GetByteCount(fileName);
        stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
        // These eight zero bytes fill the span that ReadCentralHeader reads as extra length and
        // comment length and then skips as four bytes, so the entry is written with no extra field
        // and no comment.
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.Write(BitConverter.GetBytes(attributes), 0, 4);
        stream.Write(BitConverter.GetBytes(localHeaderOffset), 0, 4);
        byte[] nameBytes = encoding.GetBytes(fileName);
        stream.Write(nameBytes, 0, nameBytes.Length);
    }

    /// <summary>
    /// Converts a date to the MS-DOS date and time format.
    /// </summary>
    private int ToDosDateTime(DateTime dateTime)
    {
        dateTime = dateTime.ToLocalTime();
        // The day takes bits 0-4, the month bits 5-8 and the year offset from 1980 bits 9-15. For
        // day 15 of month 3 the low bits are 15 | 3<<5 = 111.
        ushort date = (ushort)((dateTime.Day & 0x1F) | ((dateTime.Month << 5) & 0x1E0) | (((dateTime.Year - 1980) << 9) & 0xFE00));
        // Seconds are stored halved, so odd seconds are lost. For 10:30:45 this gives 22 | 30<<5 |
        // 10<<11 = 22 + 960 + 20480 = 21462.
        ushort time = (ushort)((dateTime.Second / 2 & 0x1F) | ((dateTime.Minute << 5) & 0x7E0) | ((dateTime.Hour << 11) & 0xF800));
        // The date goes in the upper 16 bits and the time in the lower 16.
        int result = date << 16 | time;
        return result;
    }

    internal void ReadCentralHeader(Stream stream)
    {
        // Four bytes are skipped before the flags, and four more after the compression method,
        // before the checksum.
        stream.Position += 4L;
        flags = (GeneralPurposeBitFlags)PackageArchive.ReadInt16(stream);
        compressionMethod = (CompressionMethod)PackageArchive.ReadInt16(stream);
        // Entries read from an archive start in the compressed state; their data is inflated only
        // on demand.
        compressed = true;
        stream.Position += 4L;
        crc32 = (uint)PackageArchive.ReadInt32(stream);
        compressedSize = PackageArchive.ReadInt32(stream);
        uncompressedSize = PackageArchive.ReadInt32(stream);
        int nameLength = PackageArchive.ReadInt16(stream);
        int extraLength = PackageArchive.ReadInt16(stream);
        int commentLength = PackageArchive.ReadInt16(stream);
        stream.Position += 4L;
        attributes = PackageArchive.ReadInt32(stream);
        localHeaderOffset = PackageArchive.ReadInt32(stream);
        byte[] nameBytes = new byte[nameLength];
        stream.Read(nameBytes, 0, nameLength);
        Encoding encoding = (flags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;
        fileName = encoding.GetString(nameBytes, 0, nameBytes.Length);
        // Skipping the extra field and comment leaves the stream at the start of the next central
        // header record.
        stream.Position += extraLength + commentLength;
    }

    internal void LoadLocalEntry(Stream stream, bool checkCrc)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        // ReadCentralHeader must have run first, because the offset comes from there.
        stream.Position = (long)localHeaderOffset;
        this.checkCrc = checkCrc;
        SkipLocalHeader(stream);
        ReadCompressedData(stream);
    }

    private void ReadCompressedData(Stream stream)
    {
        // Entries with no compressed bytes leave dataStream untouched.
        if (compressedSize <= 0L)
            return;
        // Fails before copying anything if the archive is too short to hold the stated compressed
        // size.
        if (compressedSize > stream.Length - stream.Position)
            throw new ZipException("Unexpected end of the entry data.");
        MemoryStream memoryStream = new MemoryStream();
        // The size is narrowed to int, and the buffer is preallocated to exactly that size.
        int remaining = (int)compressedSize;
        memoryStream.Capacity = remaining;
        byte[] buffer = new byte[4096];
        while (remaining > 0)
        {
            int count = Math.Min(remaining, 4096);
            // A short read on any chunk is treated as truncated data, not as a retry.
            if (stream.Read(buffer, 0, count) != count)
                throw new ZipException("Unexpected end of the entry data.");
            memoryStream.Write(buffer, 0, count);
            remaining -= count;
        }
        dataStream = memoryStream;
        ownsStream = true;
    }

    private void SkipLocalHeader(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (PackageArchive.ReadInt32(stream) != 67324752)
            throw new ZipException("Invalid local header signature.");
        // Skips the 22 bytes between the signature and the name length, so the fixed part of the
        // local header is 30 bytes in all, matching what WriteLocalHeader emits.
        stream.Position += 22L;
        int nameLength = PackageArchive.ReadInt16(stream);
        int extraLength = PackageArchive.ReadInt16(stream);
        // Uses the local header's own name and extra lengths, which may differ from those in the
        // central header.
        stream.Position += nameLength + extraLength;
    }

    private void DecompressData()
    {
        if (!compressed)
            return;
        if (compressionMethod == CompressionMethod.Deflated)
        {
            // A Deflated entry whose uncompressed size is 0 is left with its stored bytes; only
            // the flag is cleared below.
            if (uncompressedSize > 0L)
            {
                dataStream.Position = 0L;
                if (!modified)
                    InflateToMemory();
                else
                    WrapInflateStream();
            }
        }
        else if (compressionMethod != CompressionMethod.Stored)
        {
            throw new NotSupportedException("Compression method " + compressionMethod.ToString() + " is not supported.");
        }
        compressed = false;
    }

    private void CopyRawToMemory()
    {
        // Fallback used when inflating yields nothing: the bytes are copied as they are, then cut
        // to uncompressedSize.
        BufferedStreamReader reader = new BufferedStreamReader(dataStream, true);
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[4096];
        int count;
        while ((count = reader.Read(buffer, 0, 4096)) > 0)
        {
            memoryStream.Write(buffer, 0, count);
        }
        if (memoryStream.Length < uncompressedSize)
            throw new ZipException("Unexpected end of the entry data.");
        if (ownsStream)
            dataStream.Close();
        ownsStream = true;
        dataStream = memoryStream;
        memoryStream.SetLength(uncompressedSize);
        // With capacity equal to the length, GetBuffer returns an array holding exactly the entry
        // data.
        memoryStream.Capacity = (int)uncompressedSize;
        if (checkCrc)
            VerifyCrc(memoryStream.GetBuffer());
        dataStream.Position = 0L;
    }

    private void WrapInflateStream()
    {
        // Replaces dataStream with a stream that inflates on read, so nothing is decompressed up
        // front and no checksum is checked.
        dataStream = new System.IO.Compression.DeflateStream(dataStream, System.IO.Compression.CompressionMode.Decompress, ownsStream);
    }

    private void InflateToMemory()
    {
        // The underlying stream is left open so that CopyRawToMemory can reread it if inflating
        // produces nothing.
        System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(dataStream, System.IO.Compression.CompressionMode.Decompress, true);
        MemoryStream memoryStream = new MemoryStream();
        byte[] buffer = new byte[4096];
        bool hasOutput = false;
        long remaining = uncompressedSize;
        int count;
        // Reads never go past uncompressedSize. For 10000 bytes the reads request 4096, 4096, then
        // 1808.
        while (remaining > 0L && (count = deflateStream.Read(buffer, 0, (int)Math.Min(remaining, 4096L))) > 0)
        {
            hasOutput = true;
            memoryStream.Write(buffer, 0, count);
            remaining -= count;
        }
        deflateStream.Dispose();
        // No output at all means the data could not be inflated, so the raw bytes are taken
        // instead.
        if (!hasOutput)
        {
            dataStream.Position = 0L;
            CopyRawToMemory();
            return;
        }
        // Output shorter than the size stated in the header counts as truncated data.
        if (memoryStream.Length < uncompressedSize)
            throw new ZipException("Unexpected end of the entry data.");
        if (ownsStream)
            dataStream.Close();
        ownsStream = true;
        dataStream = memoryStream;
        memoryStream.SetLength(uncompressedSize);
        memoryStream.Capacity = (int)uncompressedSize;
        if (checkCrc)
            VerifyCrc(memoryStream.GetBuffer());
        dataStream.Position = 0L;
    }

    private void WriteLocalHeader(Stream stream)
    {
        // The offset is narrowed to int, so entries must start within the int range of the output
        // stream.
        localHeaderOffset = (int)stream.Position;
        stream.Write(BitConverter.GetBytes(67324752), 0, 4);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2);
        stream.Write(BitConverter.GetBytes((short)flags), 0, 2);
        stream.Write(BitConverter.GetBytes((short)(int)compressionMethod), 0, 2);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(33);
        stream.WriteByte(0);
        // The checksum and both sizes written next are provisional values; UpdateLocalHeader
        // overwrites these 12 bytes after the data is written.
        crcPosition = stream.Position;
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        Encoding encoding = (flags & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;
        int nameLength = encoding.GetByteCount(fileName);
        stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
        // A zero extra-field length, so the name bytes close the local header.
        stream.WriteByte(0);
        stream.WriteByte(0);
        byte[] nameBytes = encoding.GetBytes(fileName);
        stream.Write(nameBytes, 0, nameBytes.Length);
    }

    private void WriteData(Stream stream)
    {
        long remaining = dataStream != null ? dataStream.Length : 0L;
        if (remaining <= 0L)
            return;
        long start = stream.Position;
        // Compressed bytes and Stored data are both copied unchanged; for Stored data a checksum
        // is computed only if none is known yet.
        if (compressed || compressionMethod == CompressionMethod.Stored)
        {
            dataStream.Position = 0L;
            byte[] buffer = new byte[4096];
            bool computeCrc = compressionMethod == CompressionMethod.Stored && crc32 == 0u;
            while (remaining > 0L)
            {
                int count = dataStream.Read(buffer, 0, 4096);
                stream.Write(buffer, 0, count);
                remaining -= count;
                if (computeCrc)
                    crc32 = Crc32Calculator.ComputeCrc32(buffer, 0, count, crc32);
            }
        }
        else if (compressionMethod == CompressionMethod.Deflated)
        {
            // Deflated output always gets a fresh checksum and uncompressed size taken from the
            // plain data.
            uncompressedSize = remaining;
            dataStream.Position = 0L;
            crc32 = 0u;
            byte[] buffer = new byte[4096];
            Stream compressor = archive.CreateCompressor(stream);
            while (remaining > 0L)
            {
                int count = dataStream.Read(buffer, 0, 4096);
                compressor.Write(buffer, 0, count);
                remaining -= count;
                crc32 = Crc32Calculator.ComputeCrc32(buffer, 0, count, crc32);
            }
            // The compressor is closed before compressedSize is taken from the output position, so
            // that any output it still holds is written first.
            compressor.Close();
        }
        // The compressed size is simply the number of bytes this method added to the output.
        compressedSize = stream.Position - start;
    }

    private void UpdateLocalHeader(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        long position = stream.Position;
        // This requires a seekable output stream. The position is restored afterwards so that the
        // next entry follows this one.
        stream.Position = crcPosition;
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        stream.Position = position;
    }

    private void VerifyCrc(byte[] data)
    {
        // Only the first uncompressedSize bytes count, so spare buffer bytes cannot change the
        // result.
        uint crc = Crc32Calculator.ComputeCrc32(data, 0, (int)uncompressedSize, 0u);
        if (crc != crc32)
            throw new ZipException("Wrong checksum of the entry data.");
    }

    internal ZipEntry Clone()
    {
        // MemberwiseClone shares every field. Only the data gets its own copy, so the two entries
        // do not share a stream or its position.
        ZipEntry entry = (ZipEntry)MemberwiseClone();
        entry.dataStream = CopyToMemoryStream(dataStream);
        return entry;
    }

    /// <summary>
    /// Copies the whole stream into a new memory stream at the same position.
    /// </summary>
    public static Stream CopyToMemoryStream(Stream stream)
    {
        if (stream == null)
            return null;
        long position = stream.Position;
        // The copy starts at the same position as the source, and the source position is restored,
        // so neither reader loses its place.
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
        if (fileName == null)
            return;
        ReleaseStreams();
        fileName = null;
        GC.SuppressFinalize(this);
    }

    ~ZipEntry()
    {
        Dispose();
    }

    private bool IsUnicodeName(string name)
    {
        if (name == null || name == string.Empty)
            throw new ArgumentException("name");
        foreach (char c in name.ToCharArray())
        {
            // Characters in the 0-255 range are treated as fitting Encoding.Default; anything
            // above switches the whole name to UTF-8.
            if (c > MaxSingleByteChar)
                return true;
        }
        return false;
    }
}
