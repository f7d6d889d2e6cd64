/*
 * Represents one entry of a ZIP archive: it writes the entry's local header, data and central
 * directory record, and it reads them back. Writing must go WriteLocalHeader, WriteData,
 * UpdateLocalHeader, because the CRC and sizes are known only after the data is written and are
 * then patched into the header through a seek back. On reading, ReadCentralDirectory supplies the
 * sizes, flags and header offset that ReadEntry later uses to copy the still-compressed bytes into
 * memory. While hasData is set, dataStream holds compressed bytes, and DecompressData inflates
 * them on first access through DataStream or on a Level change.
 */
using System;
using System.IO;
using System.Text;
using Spire.Compression;
using Spire.Compression.Zip;
using LanvoDex.Actions;

internal class ZipEntry : IDisposable
{
    private const int MaxAnsiChar = 255;
    private const int BufferSize = 4096;
    private const int CopyBufferSize = 32768;
    /// <summary>
    /// Bit 11 of the general purpose flags, which the ZIP format uses to mark a file name stored as
    /// UTF-8.
    /// </summary>
    private const short Utf8NameFlag = 2048;
    private const int LocalHeaderSignature = 0x04034b50;
    private const int CentralHeaderSignature = 0x02014b50;

    private string fileName;
    private uint crc32;
    private Stream dataStream;
    private long compressedSize;
    private long uncompressedSize;
    private bool leaveStreamOpen;
    /// <summary>
    /// True while dataStream holds compressed bytes taken from an archive or a source, so writing
    /// copies them as they are and reading must inflate them first.
    /// </summary>
    private bool hasData;
    /// <summary>
    /// Stream offset of the local header's CRC field, saved so UpdateLocalHeader can seek back and
    /// patch the CRC and both sizes.
    /// </summary>
    private long crcPosition;
    private int localHeaderOffset;
    private GeneralPurposeBitFlags flags;
    private int attributes;
    private bool checkCrc;
    private bool isDirectory;
    private ZipArchive archive;
    private CompressionMethod method = CompressionMethod.Deflated;
    private CompressionLevel level = CompressionLevel.Normal;

    internal ZipEntry(ZipArchive archive)
    {
        this.archive = archive;
    }

    public ZipEntry(ZipArchive archive, string fileName, Stream stream, bool leaveStreamOpen, FileAttributes attributes)
        : this(archive)
    {
        this.fileName = fileName;
        this.leaveStreamOpen = leaveStreamOpen;
        dataStream = stream;
        this.attributes = (int)attributes;
        // Choosing the encoding here means every later header write and name read uses the same
        // encoding as long as the flag is unchanged.
        if (RequiresUtf8(this.fileName))
        {
            flags = (GeneralPurposeBitFlags)((short)flags | Utf8NameFlag);
        }
    }

    ~ZipEntry()
    {
        Dispose();
    }

    public string FileName
    {
        get { return fileName; }
        set
        {
            if (value == null || value.Length == 0)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
            }
            fileName = value;
        }
    }

    public CompressionMethod Method
    {
        get { return method; }
        set { method = value; }
    }

    public CompressionLevel Level
    {
        get { return level; }
        set
        {
            // Setting the current level again keeps any compressed data as it is.
            if (level == value)
            {
                return;
            }
            // Held compressed bytes are inflated first, so the next write goes through the
            // compressing path of WriteData instead of copying the old compressed bytes unchanged.
            if (hasData)
            {
                DecompressData();
            }
            level = value;
        }
    }

    public uint Crc32
    {
        get { return crc32; }
    }

    public Stream DataStream
    {
        get
        {
            // Decompression is lazy and runs only once, because DecompressData clears hasData.
            if (hasData)
            {
                DecompressData();
            }
            return dataStream;
        }
    }

    public long CompressedSize
    {
        get { return compressedSize; }
    }

    public long UncompressedSize
    {
        get { return uncompressedSize; }
    }

    public bool LeaveStreamOpen
    {
        get { return leaveStreamOpen; }
    }

    public bool HasData
    {
        get { return hasData; }
    }

    public FileAttributes Attributes
    {
        get { return (FileAttributes)attributes; }
        set { attributes = (int)value; }
    }

    public bool IsDirectory
    {
        get { return isDirectory; }
        set { isDirectory = value; }
    }

    public void SetSource(ZipEntrySource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        }
        if (dataStream != null && leaveStreamOpen)
        {
            dataStream.Close();
        }
        // The source's stream is taken as already compressed, so its length becomes the compressed
        // size, while the uncompressed size and CRC come from the source itself.
        dataStream = source.tbm();
        compressedSize = dataStream.Length;
        uncompressedSize = source.tbo();
        hasData = true;
        crc32 = source.tbn();
        leaveStreamOpen = false;
    }

    public void SetData(Stream stream, bool leaveOpen)
    {
        if (dataStream != null && leaveStreamOpen)
        {
            dataStream.Close();
        }
        leaveStreamOpen = leaveOpen;
        dataStream = stream;
        // Clearing hasData marks the new stream as raw input, so WriteData compresses it and
        // computes its CRC.
        ResetSizes();
        uncompressedSize = stream != null ? stream.Length : 0L;
    }

    public void ResetSizes()
    {
        compressedSize = 0L;
        uncompressedSize = 0L;
        hasData = false;
        crc32 = 0u;
    }

    internal void WriteEntry(Stream stream)
    {
        // A null or empty data stream is written as Stored, so the deflate path never runs for an
        // entry without content.
        if (dataStream == null || dataStream.Length == 0L)
        {
            level = CompressionLevel.NoCompression;
            method = CompressionMethod.Stored;
        }
        WriteLocalHeader(stream);
        WriteData(stream);
        UpdateLocalHeader(stream);
    }

    internal void CloseStream()
    {
        if (dataStream == null)
        {
            return;
        }
        dataStream.Flush();
        if (leaveStreamOpen)
        {
            dataStream.Close();
        }
        dataStream = null;
        fileName = null;
    }

    internal void WriteCentralDirectory(Stream stream)
    {
        stream.Write(BitConverter.GetBytes(CentralHeaderSignature), 0, 4);
        // Per the central header layout, 45 fills the version-made-by field and 20 the
        // version-needed field.
        stream.Write(BitConverter.GetBytes((short)45), 0, 2);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2);
        stream.Write(BitConverter.GetBytes((short)flags), 0, 2);
        stream.Write(BitConverter.GetBytes((short)method), 0, 2);

        // The central record is stamped with the current time, while the local header gets fixed
        // bytes in the same fields, so the two timestamps can differ.
        int dosDateTime = ToDosDateTime(DateTime.Now);
        byte[] timeBytes = new byte[4];
        timeBytes[0] = (byte)(dosDateTime & 0xFF);
        timeBytes[1] = (byte)((dosDateTime & 0xFF00) >> 8);
        timeBytes[2] = (byte)((dosDateTime & 0xFF0000) >> 16);
        timeBytes[3] = (byte)((dosDateTime & 0xFF000000L) >> 24);
        stream.Write(timeBytes, 0, 4);

        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        // Sizes are truncated to 32 bits; no ZIP64 fields are written.
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

        Encoding encoding = ((short)flags & Utf8NameFlag) != 0 ? Encoding.UTF8 : Encoding.Default;
        int nameLength = encoding.GetByteCount(fileName);
        stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);

        // extra field length, comment length, disk number, internal attributes
        for (int i = 0; i < 8; i++)
        {
            stream.WriteByte(0);
        }

        stream.Write(BitConverter.GetBytes(attributes), 0, 4);
        stream.Write(BitConverter.GetBytes(localHeaderOffset), 0, 4);

        byte[] nameBytes = encoding.GetBytes(fileName);
        stream.Write(nameBytes, 0, nameBytes.Length);
    }

    private int ToDosDateTime(DateTime dateTime)
    {
        dateTime = dateTime.ToLocalTime();
        // The date packs day in bits 0 to 4, month in bits 5 to 8 and years since 1980 in bits 9
        // to 15, and the time packs seconds divided by two, minutes and hours the same way; for
        // 14:30:46 the time is 23 | (30 << 5) | (14 << 11) = 29655.
        ushort date = (ushort)((dateTime.Day & 31) | ((dateTime.Month << 5) & 480) | (((dateTime.Year - 1980) << 9) & 65024));
        ushort time = (ushort)(((dateTime.Second / 2) & 31) | ((dateTime.Minute << 5) & 2016) | ((dateTime.Hour << 11) & 63488));
        return (date << 16) | time;
    }

    internal void ReadCentralDirectory(Stream stream)
    {
        // The stream must stand just after the central header signature; this skip passes the two
        // version fields.
        stream.Position += 4L;
        flags = (GeneralPurposeBitFlags)ZipArchive.ReadInt16(stream);
        method = (CompressionMethod)ZipArchive.ReadInt16(stream);
        // Data read from an archive counts as compressed until DecompressData runs.
        hasData = true;
        // Skips the modification time and date.
        stream.Position += 4L;
        crc32 = (uint)ZipArchive.ReadInt32(stream);
        compressedSize = ZipArchive.ReadInt32(stream);
        uncompressedSize = ZipArchive.ReadInt32(stream);
        int nameLength = ZipArchive.ReadInt16(stream);
        int extraLength = ZipArchive.ReadInt16(stream);
        int commentLength = ZipArchive.ReadInt16(stream);
        // Skips the disk number and internal attribute fields.
        stream.Position += 4L;
        attributes = ZipArchive.ReadInt32(stream);
        localHeaderOffset = ZipArchive.ReadInt32(stream);

        byte[] nameBytes = new byte[nameLength];
        stream.Read(nameBytes, 0, nameLength);
        Encoding encoding = ((short)flags & Utf8NameFlag) != 0 ? Encoding.UTF8 : Encoding.Default;
        fileName = encoding.GetString(nameBytes, 0, nameBytes.Length);
        // The extra field and comment are skipped unread, leaving the stream at the next central
        // record.
        stream.Position += extraLength + commentLength;
    }

    internal void ReadEntry(Stream stream, bool checkCrc)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 11));
        }
        // ReadCentralDirectory must have run first, since it sets localHeaderOffset and the sizes
        // used by ReadData.
        stream.Position = (long)localHeaderOffset;
        this.checkCrc = checkCrc;
        SkipLocalHeader(stream);
        ReadData(stream);
    }

    private void ReadData(Stream stream)
    {
        // Entries with no compressed bytes, such as empty files, keep their current dataStream.
        if (compressedSize <= 0L)
        {
            return;
        }
        if (compressedSize > stream.Length - stream.Position)
        {
            throw new ZipException(PdfNamedAction.b("", 11));
        }
        MemoryStream output = new MemoryStream();
        // Bytes are copied in chunks of at most BufferSize; for a compressed size of 9000 the
        // reads are 4096, 4096 and 808, and any short read throws instead of keeping a truncated
        // entry.
        int remaining = (int)compressedSize;
        output.Capacity = remaining;
        byte[] buffer = new byte[BufferSize];
        while (remaining > 0)
        {
            int count = Math.Min(remaining, BufferSize);
            if (stream.Read(buffer, 0, count) != count)
            {
                throw new ZipException(PdfNamedAction.b("", 11));
            }
            output.Write(buffer, 0, count);
            remaining -= count;
        }
        dataStream = output;
        leaveStreamOpen = true;
    }

    private void SkipLocalHeader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }
        if (ZipArchive.ReadInt32(stream) != LocalHeaderSignature)
        {
            throw new ZipException(PdfNamedAction.b("", 6));
        }
        // The 22 bytes cover version, flags, method, time, date, CRC and both sizes, leaving the
        // stream at the name length field.
        stream.Position += 22L;
        int nameLength = ZipArchive.ReadInt16(stream);
        int extraLength = ZipArchive.ReadInt16(stream);
        // The local header's own name and extra lengths are used here, which can differ from those
        // in the central record.
        stream.Position += nameLength + extraLength;
    }

    private void DecompressData()
    {
        if (!hasData)
        {
            return;
        }
        if (method == CompressionMethod.Deflated)
        {
            if (uncompressedSize > 0L)
            {
                dataStream.Position = 0L;
                // Directory entries only get a decompressing wrapper over the current stream
                // instead of being inflated into memory.
                if (isDirectory)
                {
                    WrapInDeflateStream();
                }
                else
                {
                    Inflate();
                }
            }
        }
        else if (method != CompressionMethod.Stored)
        {
            throw new NotSupportedException(PdfNamedAction.b("", 18) + method.ToString() + PdfNamedAction.b("", 18));
        }
        hasData = false;
    }

    private void InflateWithFallback()
    {
        Inflater inflater = new Inflater(dataStream, true);
        MemoryStream output = new MemoryStream();
        byte[] buffer = new byte[BufferSize];
        int count;
        // Each read asks for no more than the bytes still missing; for an uncompressed size of
        // 10000 the requests are 4096, 4096 and 1808, so output never exceeds the expected size.
        while (output.Length < uncompressedSize
            && (count = inflater.Read(buffer, 0, (int)Math.Min((long)BufferSize, uncompressedSize - output.Length))) > 0)
        {
            output.Write(buffer, 0, count);
        }
        // Output shorter than the recorded uncompressed size throws, so a truncated entry is never
        // kept.
        if (output.Length < uncompressedSize)
        {
            output.Dispose();
            throw new ZipException(PdfNamedAction.b("", 11));
        }

        if (leaveStreamOpen)
        {
            dataStream.Close();
        }
        leaveStreamOpen = true;
        if (dataStream != null)
        {
            dataStream.Dispose();
        }
        dataStream = output;
        // The loop guard keeps the length at or below uncompressedSize and the check above rules
        // out shorter output, so trimming capacity to that size cannot fail, and GetBuffer then
        // holds exactly the inflated bytes for VerifyCrc.
        output.SetLength(uncompressedSize);
        output.Capacity = (int)uncompressedSize;
        if (checkCrc)
        {
            VerifyCrc(output.GetBuffer());
        }
        dataStream.Position = 0L;
    }

    private void WrapInDeflateStream()
    {
        dataStream = new System.IO.Compression.DeflateStream(dataStream, System.IO.Compression.CompressionMode.Decompress, leaveStreamOpen);
    }

    private void Inflate()
    {
        System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(dataStream, System.IO.Compression.CompressionMode.Decompress, true);
        MemoryStream output = new MemoryStream();
        byte[] buffer = new byte[BufferSize];
        bool anyRead = false;
        int count;
        while (output.Length < uncompressedSize
            && (count = inflater.Read(buffer, 0, (int)Math.Min((long)BufferSize, uncompressedSize - output.Length))) > 0)
        {
            anyRead = true;
            output.Write(buffer, 0, count);
        }
        inflater.Dispose();

        // When the framework decoder yields no bytes, the stream is rewound and the same data is
        // decoded again with the Inflater in InflateWithFallback.
        if (!anyRead)
        {
            output.Dispose();
            dataStream.Position = 0L;
            InflateWithFallback();
            return;
        }
        if (output.Length < uncompressedSize)
        {
            output.Dispose();
            throw new ZipException(PdfNamedAction.b("", 11));
        }

        if (leaveStreamOpen)
        {
            dataStream.Close();
        }
        // From here on leaveStreamOpen is set for the in-memory result, so CloseStream will close
        // it.
        leaveStreamOpen = true;
        if (dataStream != null)
        {
            dataStream.Dispose();
        }
        dataStream = output;
        output.SetLength(uncompressedSize);
        output.Capacity = (int)uncompressedSize;
        if (checkCrc)
        {
            VerifyCrc(output.GetBuffer());
        }
        dataStream.Position = 0L;
    }

    private void WriteLocalHeader(Stream stream)
    {
        // The offset is recorded for the central directory record written later and is truncated
        // to 32 bits.
        localHeaderOffset = (int)stream.Position;
        stream.Write(BitConverter.GetBytes(LocalHeaderSignature), 0, 4);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2);
        stream.Write(BitConverter.GetBytes((short)flags), 0, 2);
        stream.Write(BitConverter.GetBytes((short)method), 0, 2);
        stream.WriteByte(0);
        stream.WriteByte(0);
        stream.WriteByte(33);
        stream.WriteByte(0);
        // CRC and sizes written next may still be placeholders; UpdateLocalHeader overwrites them
        // once WriteData has run.
        crcPosition = stream.Position;
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);

        Encoding encoding = ((short)flags & Utf8NameFlag) != 0 ? Encoding.UTF8 : Encoding.Default;
        int nameLength = encoding.GetByteCount(fileName);
        stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
        // Extra field length is written as zero, so the name follows directly.
        stream.WriteByte(0);
        stream.WriteByte(0);
        byte[] nameBytes = encoding.GetBytes(fileName);
        stream.Write(nameBytes, 0, nameBytes.Length);
    }

    private void WriteData(Stream stream)
    {
        long remaining = dataStream != null ? dataStream.Length : 0L;
        if (remaining <= 0L)
        {
            return;
        }
        long start = stream.Position;
        // Compressed data held from a source or archive, and all Stored data, are copied byte for
        // byte.
        if (hasData || method == CompressionMethod.Stored)
        {
            dataStream.Position = 0L;
            byte[] buffer = new byte[BufferSize];
            // A CRC is computed only for Stored data that has none yet, by chaining
            // Crc32Calculator.yrl over each chunk starting from zero; compressed data keeps the
            // CRC it came with.
            bool computeCrc = method == CompressionMethod.Stored && crc32 == 0u;
            while (remaining > 0L)
            {
                int count = dataStream.Read(buffer, 0, BufferSize);
                stream.Write(buffer, 0, count);
                remaining -= count;
                if (computeCrc)
                {
                    crc32 = Crc32Calculator.yrl(buffer, 0, count, crc32);
                }
            }
        }
        else if (method == CompressionMethod.Deflated)
        {
            // On this path dataStream holds raw data, so its length is the uncompressed size and
            // the CRC is computed over the raw input while the archive's factory writes the
            // compressed form.
            uncompressedSize = remaining;
            dataStream.Position = 0L;
            crc32 = 0u;
            byte[] buffer = new byte[BufferSize];
            Stream compressor = archive.Factory.Invoke(stream);
            while (remaining > 0L)
            {
                int count = dataStream.Read(buffer, 0, BufferSize);
                compressor.Write(buffer, 0, count);
                remaining -= count;
                crc32 = Crc32Calculator.yrl(buffer, 0, count, crc32);
            }
            // Closing the compressor flushes its remaining output before the stream position is
            // measured.
            compressor.Close();
        }
        // The compressed size is the number of bytes this method added to the output stream.
        compressedSize = stream.Position - start;
    }

    private void UpdateLocalHeader(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        long position = stream.Position;
        // Seeking back requires a seekable output stream, and the position is restored so the next
        // entry follows this one's data.
        stream.Position = crcPosition;
        stream.Write(BitConverter.GetBytes(crc32), 0, 4);
        stream.Write(BitConverter.GetBytes((int)compressedSize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)uncompressedSize), 0, 4);
        stream.Position = position;
    }

    private void VerifyCrc(byte[] data)
    {
        // Only the first uncompressedSize bytes of the buffer are hashed, starting from a zero
        // CRC.
        uint computed = Crc32Calculator.yrl(data, 0, (int)uncompressedSize, 0u);
        if (computed != crc32)
        {
            throw new ZipException(PdfNamedAction.b("", 3));
        }
    }

    internal ZipEntry Clone()
    {
        // MemberwiseClone shares the archive and copies every other field; only the data stream
        // gets its own copy, so clone and original don't share a read position.
        ZipEntry copy = (ZipEntry)MemberwiseClone();
        copy.dataStream = CopyStream(dataStream);
        return copy;
    }

    public static Stream CopyStream(Stream source)
    {
        if (source == null)
        {
            return null;
        }
        // The source's position is saved and restored, and the copy starts at that same position,
        // so callers see no change in where reading continues.
        long position = source.Position;
        MemoryStream copy = new MemoryStream((int)source.Length);
        source.Position = 0L;
        byte[] buffer = new byte[CopyBufferSize];
        int count;
        while ((count = source.Read(buffer, 0, CopyBufferSize)) != 0)
        {
            copy.Write(buffer, 0, count);
        }
        source.Position = position;
        copy.Position = position;
        return copy;
    }

    public void Dispose()
    {
        if (dataStream != null)
        {
            dataStream.Dispose();
        }
        // fileName acts as the marker that teardown has not run; CloseStream and this block both
        // clear it, so a second call skips this block.
        if (fileName != null)
        {
            CloseStream();
            fileName = null;
            GC.SuppressFinalize(this);
        }
        archive = null;
    }

    private bool RequiresUtf8(string name)
    {
        // A null or empty name throws here, so the UTF-8 decision is never made for a missing
        // name.
        if (name == null || name == string.Empty)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5));
        }
        foreach (char c in name.ToCharArray())
        {
            // Any character above 255 sets the UTF-8 flag; names with only lower characters are
            // written with Encoding.Default.
            if (c > MaxAnsiChar)
            {
                return true;
            }
        }
        return false;
    }
}
