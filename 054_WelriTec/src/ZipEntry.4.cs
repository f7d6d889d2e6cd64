/*
 * Holds one ZIP archive entry and moves its content between archived and plain forms. On the write
 * side, WriteHeaders emits a local header and then the entry bytes, either copied as they are or
 * deflated through the archive's stream with a running CRC. It then seeks back to patch the CRC
 * and sizes, and WriteCentralDirectoryHeader later writes the matching central record using the
 * recorded header offset. On the read side, ReadCentralDirectoryHeader fills in the name, sizes
 * and offset, WriteEntry seeks to the local header and loads the raw bytes into memory, and
 * ContentStream or a Level change decodes them on demand. The isBuffered flag decides whether the
 * entry closes a stream it replaces or releases.
 */
using Spire.Compression;
using Spire.Compression.Zip;
using System;
using System.IO;
using System.Text;

internal class ZipEntry : IDisposable
{
    private string name;
    private CompressionMethod method = CompressionMethod.Deflated;
    private CompressionLevel level = CompressionLevel.Normal;
    private uint crc32;
    /// <summary>
    /// Entry content: while hasData is true it holds the bytes as archived, otherwise the plain
    /// bytes or a stream wrapping them.
    /// </summary>
    private Stream stream;
    private long compressedSize;
    private long uncompressedSize;
    /// <summary>
    /// When true, the entry owns stream and closes it when replacing or releasing it; streams the
    /// entry builds in memory set it true, while LoadData sets it false.
    /// </summary>
    private bool isBuffered;
    /// <summary>
    /// True while stream still holds archived bytes; DecompressData clears it, and only while it is
    /// set does WriteCompressedData copy stream unchanged instead of deflating it.
    /// </summary>
    private bool hasData;
    /// <summary>
    /// Output offset of the CRC field in the local header, kept so UpdateLocalHeader can patch the
    /// CRC and both sizes, 12 bytes in all, once the data is written.
    /// </summary>
    private long crcPosition;
    /// <summary>
    /// Start of the entry's local header in the archive, set when writing and read back from the
    /// central record; WriteEntry seeks here.
    /// </summary>
    private int localHeaderOffset;
    private GeneralPurposeBitFlags flags;
    private int attributes;
    /// <summary>
    /// Set by WriteEntry and consulted when the inflated bytes are checked against crc32.
    /// </summary>
    private bool checkCrc;
    /// <summary>
    /// Chooses between wrapping stream for decoding as it is read and inflating it fully into
    /// memory.
    /// </summary>
    private bool hasDataDescriptor;
    private PackageArchive archive;
    private const int MaxSingleByteChar = 0xff;

    internal ZipEntry(PackageArchive archive)
    {
        this.archive = archive;
    }

    public ZipEntry(PackageArchive archive, string name, Stream stream, bool isBuffered, FileAttributes attributes) : this(archive)
    {
        this.name = name;
        this.isBuffered = isBuffered;
        this.stream = stream;
        this.attributes = (int) attributes;
        if (this.IsUnicode(this.name))
        {
            // Bit 0x800 is the ZIP general purpose flag for UTF-8 names; every later encoding of
            // name picks UTF-8 or Encoding.Default by testing it. For example, a name containing
            // U+20AC gets the bit.
            this.flags = (GeneralPurposeBitFlags) (((short) this.flags) | 0x800);
        }
    }

    /// <summary>
    /// Takes bytes that are already archived, together with their sizes and CRC, so hasData is set
    /// and the bytes are written out unchanged unless something decodes them first.
    /// </summary>
    public void LoadData(spr1826 data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        if (this.isBuffered && (this.stream != null))
        {
            // Only an owned stream is closed; the new stream is not owned, so the caller stays
            // responsible for closing it.
            this.stream.Close();
        }
        this.stream = data.kun();
        this.compressedSize = this.stream.Length;
        this.uncompressedSize = data.kup();
        this.hasData = true;
        this.crc32 = data.kuo();
        this.isBuffered = false;
    }

    /// <summary>
    /// Replaces the content with plain bytes: the reset leaves hasData false so the next write
    /// deflates or stores the new stream, and uncompressedSize takes its length, or 0 for null.
    /// </summary>
    public void SetStream(Stream stream, bool isBuffered)
    {
        if ((this.stream != null) && this.isBuffered)
        {
            this.stream.Close();
        }
        this.isBuffered = isBuffered;
        this.stream = stream;
        this.ResetState();
        this.uncompressedSize = (stream == null) ? 0L : stream.Length;
    }

    public void ResetState()
    {
        this.compressedSize = 0L;
        this.uncompressedSize = 0L;
        this.hasData = false;
        this.crc32 = 0;
    }

    /// <summary>
    /// The local header goes out before the data because the CRC and sizes are known only
    /// afterwards, and the localHeaderOffset recorded here is needed by
    /// WriteCentralDirectoryHeader, so this call must come first; outStream must support seeking
    /// for the patch step.
    /// </summary>
    internal void WriteHeaders(Stream outStream)
    {
        // A null or empty stream writes no bytes here; only the method and level switch to stored
        // with no compression.
        if (this.stream == null)
        {
            this.level = CompressionLevel.NoCompression;
            this.method = CompressionMethod.Stored;
        }
        else if (this.stream.Length == 0L)
        {
            this.level = CompressionLevel.NoCompression;
            this.method = CompressionMethod.Stored;
        }
        else
        {
            this.WriteLocalHeader(outStream);
            this.WriteCompressedData(outStream);
            this.UpdateLocalHeader(outStream);
        }
    }

    /// <summary>
    /// Flushes, closes the stream only if owned, and drops both stream and name; with a null
    /// stream, name is left untouched.
    /// </summary>
    internal void ReleaseStream()
    {
        if (this.stream != null)
        {
            this.stream.Flush();
            if (this.isBuffered)
            {
                this.stream.Close();
            }
            this.stream = null;
            this.name = null;
        }
    }

    internal void WriteCentralDirectoryHeader(Stream outStream)
    {
        // 0x02014b50 is the central directory signature; the version-made-by (0x2d) and
        // version-needed (20) fields follow.
        outStream.Write(BitConverter.GetBytes((int) 0x2014b50), 0, 4);
        outStream.Write(BitConverter.GetBytes((short) 0x2d), 0, 2);
        outStream.Write(BitConverter.GetBytes((short) 20), 0, 2);
        outStream.Write(BitConverter.GetBytes((short) this.flags), 0, 2);
        outStream.Write(BitConverter.GetBytes((short) this.method), 0, 2);
        // The time is read again here, so it can differ from the one written earlier in the local
        // header.
        int dosTime = this.ToDosDateTime(DateTime.Now);
        // The bytes are split out low first, so the time half comes before the date half, the
        // little-endian order ZIP uses.
        byte[] buffer = new byte[] { (byte) (dosTime & 0xff), (byte) ((dosTime & 0xff00) >> 8), (byte) ((dosTime & 0xff0000) >> 0x10), (byte) ((dosTime & -16777216) >> 0x18) };
        outStream.Write(buffer, 0, 4);
        outStream.Write(BitConverter.GetBytes(this.crc32), 0, 4);
        outStream.Write(BitConverter.GetBytes((int) this.compressedSize), 0, 4);
        outStream.Write(BitConverter.GetBytes((int) this.uncompressedSize), 0, 4);
        Encoding encoding = ((((short) this.flags) & 0x800) != 0) ? Encoding.UTF8 : Encoding.Default;
        byte[] bytes = encoding.GetBytes(this.name);
        outStream.Write(BitConverter.GetBytes((short) bytes.Length), 0, 2);
        // These eight zero bytes fill the extra field length, comment length, starting disk number
        // and internal attributes, so the record carries no extra field or comment.
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.Write(BitConverter.GetBytes(this.attributes), 0, 4);
        outStream.Write(BitConverter.GetBytes(this.localHeaderOffset), 0, 4);
        byte[] nameBytes = encoding.GetBytes(this.name);
        outStream.Write(nameBytes, 0, nameBytes.Length);
    }

    /// <summary>
    /// Packs a DOS date into the high 16 bits and a DOS time into the low 16. The year is an offset
    /// from 1980 (0x7bc) in 7 bits, the month takes 4 bits and the day 5. Seconds are halved, so
    /// odd seconds round down. Example: 14:30:46 gives 23 | 960 | 28672 = 29655 (0x73D7).
    /// </summary>
    private int ToDosDateTime(DateTime time)
    {
        time = time.ToLocalTime();
        ushort date = (ushort) ((time.Day | ((time.Month << 5) & 480)) | ((time.Year - 0x7bc << 9) & 0xfe00));
        ushort clock = (ushort) ((time.Second / 2) | ((time.Minute << 5) & 0x7e0) | ((time.Hour << 11) & 0xf800));
        return ((date << 0x10) | clock);
    }

    /// <summary>
    /// Expects the stream just past the central record signature. The three 4-byte skips pass the
    /// two version fields, then the time and date, then the disk number and internal attributes.
    /// hasData is set because the CRC and sizes read here describe archived bytes that WriteEntry
    /// loads later.
    /// </summary>
    internal void ReadCentralDirectoryHeader(Stream inStream)
    {
        inStream.Position += 4L;
        this.flags = (GeneralPurposeBitFlags) PackageArchive.afjs(inStream);
        this.method = (CompressionMethod) PackageArchive.afjs(inStream);
        this.hasData = true;
        inStream.Position += 4L;
        this.crc32 = (uint) PackageArchive.afjr(inStream);
        this.compressedSize = PackageArchive.afjr(inStream);
        this.uncompressedSize = PackageArchive.afjr(inStream);
        int nameLength = PackageArchive.afjs(inStream);
        int extraLength = PackageArchive.afjs(inStream);
        int commentLength = PackageArchive.afjs(inStream);
        inStream.Position += 4L;
        this.attributes = PackageArchive.afjr(inStream);
        this.localHeaderOffset = PackageArchive.afjr(inStream);
        byte[] buffer = new byte[nameLength];
        inStream.Read(buffer, 0, nameLength);
        Encoding encoding = ((((short) this.flags) & 0x800) != 0) ? Encoding.UTF8 : Encoding.Default;
        this.name = encoding.GetString(buffer, 0, buffer.Length);
        // Leaves the stream at the start of the next central record.
        inStream.Position += extraLength + commentLength;
    }

    /// <summary>
    /// Loads the entry's archived bytes from inStream, which must be seekable; the flag is only
    /// stored here, and the CRC check runs later during decompression.
    /// </summary>
    internal void WriteEntry(Stream inStream, bool verifyCrc)
    {
        if (inStream == null)
        {
            throw new ArgumentNullException("inStream");
        }
        inStream.Position = this.localHeaderOffset;
        this.checkCrc = verifyCrc;
        this.SkipLocalHeader(inStream);
        this.ReadCompressedData(inStream);
    }

    /// <summary>
    /// With a known compressedSize, copies exactly that many bytes in 4 KB chunks and throws spr350
    /// if the stream ends early; the initial capacity is capped by what the stream still holds.
    /// </summary>
    private void ReadCompressedData(Stream inStream)
    {
        if (this.compressedSize > 0L)
        {
            MemoryStream data = new MemoryStream();
            int remaining = (int) this.compressedSize;
            data.Capacity = (int) Math.Max(0L, Math.Min(this.compressedSize, inStream.Length - inStream.Position));
            byte[] buffer = new byte[0x1000];
            while (remaining > 0)
            {
                int count = Math.Min(remaining, 0x1000);
                if (inStream.Read(buffer, 0, count) != count)
                {
                    throw new spr350(spr3195.afjt<string>("20341057"));
                }
                data.Write(buffer, 0, count);
                remaining -= count;
            }
            this.stream = data;
            this.isBuffered = true;
            return;
        }
        // With a zero size, as when a data descriptor follows, the end of the data is found by
        // scanning byte by byte for 80 followed by 75 ('P','K'), the start of every ZIP signature.
        long length = inStream.Length;
        long position = inStream.Position;
        int read = 0;
        MemoryStream scanned = new MemoryStream();
        scanned.Capacity = 0x1000;
        byte previous = 0;
        byte[] single = new byte[1];
        while (position <= length)
        {
            if (inStream.Read(single, 0, 1) != 1)
            {
                throw new spr350(spr3195.afjt<string>("20341057"));
            }
            if ((previous == 80) && (single[0] == 75))
            {
                // Rewinds two bytes so inStream sits at the signature just found.
                inStream.Position -= 2L;
                break;
            }
            position = inStream.Position;
            scanned.Write(single, 0, 1);
            previous = single[0];
            read++;
        }
        this.stream = scanned;
        this.isBuffered = true;
        // read counts the bytes written to scanned, the last of which is the 'P', and subtracting
        // one leaves it out. Example: data A B followed by P K writes A, B and P, so read is 3 and
        // compressedSize is 2.
        this.compressedSize = read - 1;
    }

    /// <summary>
    /// After the signature check, 0x16 skips 22 bytes: version, flags, method, time, date, CRC and
    /// both sizes. That leaves the name and extra lengths next. The values from the central record
    /// are kept rather than this header's copies.
    /// </summary>
    private void SkipLocalHeader(Stream inStream)
    {
        if (inStream == null)
        {
            throw new ArgumentNullException(spr3195.afjt<string>("20341085"));
        }
        if (PackageArchive.afjr(inStream) != 0x4034b50)
        {
            throw new spr350(spr3195.afjt<string>("20341119"));
        }
        inStream.Position += 0x16L;
        int nameLength = PackageArchive.afjs(inStream);
        int extraLength = PackageArchive.afjs(inStream);
        inStream.Position += nameLength + extraLength;
    }

    /// <summary>
    /// Stored entries (method 0) need no decoding, so only hasData is cleared; any method other
    /// than these two is rejected.
    /// </summary>
    private void DecompressData()
    {
        if (!this.hasData)
        {
            return;
        }
        if (this.method != CompressionMethod.Deflated)
        {
            if ((int) this.method != 0)
            {
                throw new NotSupportedException(spr3195.afjt<string>("20341146") + this.method.ToString() + spr3195.afjt<string>("20341194"));
            }
            this.hasData = false;
            return;
        }
        this.stream.Position = 0L;
        // With a data descriptor, the stream is wrapped in an spr2914 in decompress mode instead
        // of being decoded into memory, so no CRC check happens on this path.
        if (this.hasDataDescriptor)
        {
            this.WrapDecompressionStream();
        }
        else
        {
            this.DecompressToMemory();
        }
        this.hasData = false;
    }

    /// <summary>
    /// Reads stream through InflateStream into memory, then settles the size, the owned stream and
    /// the CRC the same way DecompressToMemory does.
    /// </summary>
    private void InflateData()
    {
        InflateStream inflater = new InflateStream(this.stream, true);
        MemoryStream output = new MemoryStream();
        byte[] buffer = new byte[0x1000];
        int total = 0;
        int count;
        while ((count = inflater.Read(buffer, 0, 0x1000)) > 0)
        {
            output.Write(buffer, 0, count);
            total += count;
        }
        if ((this.uncompressedSize <= 0L) || (this.uncompressedSize > total))
        {
            this.uncompressedSize = total;
        }
        if (this.isBuffered)
        {
            this.stream.Close();
        }
        this.isBuffered = true;
        this.stream = output;
        output.SetLength(this.uncompressedSize);
        output.Capacity = (int) this.uncompressedSize;
        if (this.checkCrc)
        {
            this.CheckCrc(output.GetBuffer());
        }
        this.stream.Position = 0L;
    }

    private void WrapDecompressionStream()
    {
        this.stream = new spr2914(this.stream, CompressionMode.Decompress, this.isBuffered);
    }

    private void DecompressToMemory()
    {
        spr2914 decompressor = new spr2914(this.stream, CompressionMode.Decompress, true);
        MemoryStream output = new MemoryStream();
        output.Capacity = 0x1000;
        byte[] buffer = new byte[0x1000];
        bool anyRead = false;
        long total = 0L;
        int count;
        while ((count = decompressor.Read(buffer, 0, 0x1000)) > 0)
        {
            anyRead = true;
            output.Write(buffer, 0, count);
            total += count;
        }
        decompressor.Dispose();
        // The header size is replaced by the decoded count when it is unknown (0 or less) or too
        // large; a smaller header size is kept and trims the output. Example: header 5000 with
        // 4800 decoded gives 4800, while header 4000 with 4800 decoded keeps 4000 and SetLength
        // drops the last 800 bytes.
        if ((this.uncompressedSize <= 0L) || (anyRead && (this.uncompressedSize > total)))
        {
            this.uncompressedSize = total;
        }
        // If spr2914 produced nothing, the same bytes are tried again from the start with
        // InflateStream.
        if (!anyRead)
        {
            this.stream.Position = 0L;
            this.InflateData();
            return;
        }
        if (this.isBuffered)
        {
            this.stream.Close();
        }
        this.isBuffered = true;
        this.stream = output;
        output.SetLength(this.uncompressedSize);
        // Trimming capacity to the length makes GetBuffer return exactly the decoded bytes that
        // are checked against crc32.
        output.Capacity = (int) this.uncompressedSize;
        if (this.checkCrc)
        {
            this.CheckCrc(output.GetBuffer());
        }
        this.stream.Position = 0L;
    }

    private void WriteLocalHeader(Stream outStream)
    {
        Encoding encoding = ((((short) this.flags) & 0x800) != 0) ? Encoding.UTF8 : Encoding.Default;
        // The header offset is kept as a 32-bit value, as the central record stores it.
        this.localHeaderOffset = (int) outStream.Position;
        outStream.Write(BitConverter.GetBytes((int) 0x4034b50), 0, 4);
        outStream.Write(BitConverter.GetBytes((short) 20), 0, 2);
        outStream.Write(BitConverter.GetBytes((short) this.flags), 0, 2);
        outStream.Write(BitConverter.GetBytes((short) this.method), 0, 2);
        int dosTime = this.ToDosDateTime(DateTime.Now);
        byte[] buffer = new byte[] { (byte) (dosTime & 0xff), (byte) ((dosTime & 0xff00) >> 8), (byte) ((dosTime & 0xff0000) >> 0x10), (byte) ((dosTime & -16777216) >> 0x18) };
        outStream.Write(buffer, 0, 4);
        // Saved so UpdateLocalHeader can overwrite the CRC and sizes, which at this point still
        // hold the entry's earlier values.
        this.crcPosition = outStream.Position;
        outStream.Write(BitConverter.GetBytes(this.crc32), 0, 4);
        outStream.Write(BitConverter.GetBytes((int) this.compressedSize), 0, 4);
        outStream.Write(BitConverter.GetBytes((int) this.uncompressedSize), 0, 4);
        byte[] bytes = encoding.GetBytes(this.name);
        int nameLength = bytes.Length;
        outStream.Write(BitConverter.GetBytes((short) nameLength), 0, 2);
        // Zero extra field length, so the name follows directly.
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.Write(bytes, 0, bytes.Length);
    }

    private void WriteCompressedData(Stream outStream)
    {
        long remaining = (this.stream != null) ? this.stream.Length : 0L;
        if (remaining <= 0L)
        {
            return;
        }
        long position = outStream.Position;
        // Bytes that are still archived, and stored entries, are copied unchanged; for stored
        // entries the CRC is computed only when none is known yet (crc32 is 0).
        if (this.hasData || ((int) this.method == 0))
        {
            this.stream.Position = 0L;
            byte[] buffer = new byte[0x1000];
            bool computeCrc = ((int) this.method == 0) && (this.crc32 == 0);
            while (remaining > 0L)
            {
                int count = this.stream.Read(buffer, 0, 0x1000);
                outStream.Write(buffer, 0, count);
                remaining -= count;
                if (computeCrc)
                {
                    this.crc32 = spr460.icq(buffer, 0, count, this.crc32);
                }
            }
        }
        else if (this.method == CompressionMethod.Deflated)
        {
            // Deflate path: stream holds plain bytes, so its length is the uncompressed size, and
            // the CRC is recomputed from zero while the bytes go through the stream archive.afjj
            // returns for outStream.
            this.uncompressedSize = remaining;
            this.stream.Position = 0L;
            this.crc32 = 0;
            byte[] buffer = new byte[0x1000];
            Stream compressor = this.archive.afjj(outStream);
            while (remaining > 0L)
            {
                int count = this.stream.Read(buffer, 0, 0x1000);
                compressor.Write(buffer, 0, count);
                remaining -= count;
                this.crc32 = spr460.icq(buffer, 0, count, this.crc32);
            }
            // Closed before outStream.Position is read, so compressedSize is measured after the
            // stream has been closed.
            compressor.Close();
        }
        // On either path, compressedSize is the number of bytes written to outStream since the
        // data started.
        this.compressedSize = outStream.Position - position;
    }

    /// <summary>
    /// Seeks back to crcPosition, overwrites the CRC and both sizes, then restores the position so
    /// writing continues after the data.
    /// </summary>
    private void UpdateLocalHeader(Stream outStream)
    {
        if (outStream == null)
        {
            throw new ArgumentNullException("outStream");
        }
        long position = outStream.Position;
        outStream.Position = this.crcPosition;
        outStream.Write(BitConverter.GetBytes(this.crc32), 0, 4);
        outStream.Write(BitConverter.GetBytes((int) this.compressedSize), 0, 4);
        outStream.Write(BitConverter.GetBytes((int) this.uncompressedSize), 0, 4);
        outStream.Position = position;
    }

    private void CheckCrc()
    {
        this.stream.Position = 0L;
        uint crc = spr460.icq(this.stream, (int) this.uncompressedSize);
        if (crc != this.crc32)
        {
            throw new spr350(spr3195.afjt<string>("20341061"));
        }
    }

    /// <summary>
    /// Computes the CRC over the first uncompressedSize bytes of data, seeded with 0, and throws
    /// spr350 if it differs from crc32.
    /// </summary>
    private void CheckCrc(byte[] data)
    {
        uint crc = spr460.icq(data, 0, (int) this.uncompressedSize, 0);
        if (crc != this.crc32)
        {
            throw new spr350(spr3195.afjt<string>("20341061"));
        }
    }

    /// <summary>
    /// A memberwise copy alone would share stream, so the copy gets its own in-memory copy at the
    /// same position.
    /// </summary>
    internal ZipEntry Clone()
    {
        ZipEntry copy = (ZipEntry) base.MemberwiseClone();
        copy.stream = BufferStream(this.stream);
        return copy;
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            if ((value == null) || (value.Length == 0))
            {
                throw new ArgumentOutOfRangeException(spr3195.afjt<string>("20341165"));
            }
            this.name = value;
        }
    }

    public CompressionMethod Method
    {
        get
        {
            return this.method;
        }
        set
        {
            this.method = value;
        }
    }

    public CompressionLevel Level
    {
        get
        {
            return this.level;
        }
        set
        {
            // Changing the level while the bytes are still archived decodes them first, so the
            // next write deflates afresh instead of copying the old bytes.
            if ((this.level != value) && this.hasData)
            {
                this.DecompressData();
            }
            this.level = value;
        }
    }

    public uint Crc32
    {
        get
        {
            return this.crc32;
        }
    }

    public Stream ContentStream
    {
        get
        {
            // The first read decodes archived content; from then on, stream holds the plain bytes
            // or the wrapping stream.
            if (this.hasData)
            {
                this.DecompressData();
            }
            return this.stream;
        }
    }

    public long CompressedSize
    {
        get
        {
            return this.compressedSize;
        }
    }

    public long UncompressedSize
    {
        get
        {
            return this.uncompressedSize;
        }
    }

    public bool IsBuffered
    {
        get
        {
            return this.isBuffered;
        }
    }

    public bool HasData
    {
        get
        {
            return this.hasData;
        }
    }

    public FileAttributes Attributes
    {
        get
        {
            return (FileAttributes) this.attributes;
        }
        set
        {
            this.attributes = (int) value;
        }
    }

    public bool HasDataDescriptor
    {
        get
        {
            return this.hasDataDescriptor;
        }
        set
        {
            this.hasDataDescriptor = value;
        }
    }

    /// <summary>
    /// Copies all of source from position 0 in 32 KB chunks into a MemoryStream presized to its
    /// length. It then restores the source position and gives the copy the same position. A null
    /// source returns null.
    /// </summary>
    public static Stream BufferStream(Stream source)
    {
        if (source == null)
        {
            return null;
        }
        long position = source.Position;
        MemoryStream stream = new MemoryStream((int) source.Length);
        source.Position = 0L;
        byte[] buffer = new byte[0x8000];
        int count = 0;
        while ((count = source.Read(buffer, 0, 0x8000)) != 0)
        {
            stream.Write(buffer, 0, count);
        }
        source.Position = position;
        stream.Position = position;
        return stream;
    }

    /// <summary>
    /// Acts only while name is set, so a second call does nothing; name is cleared here as well
    /// because ReleaseStream clears it only when a stream exists.
    /// </summary>
    public void Dispose()
    {
        if (this.name != null)
        {
            this.ReleaseStream();
            this.name = null;
            GC.SuppressFinalize(this);
        }
    }

    ~ZipEntry()
    {
        this.Dispose();
    }

    /// <summary>
    /// Throws for null or empty text and returns true if any character is above 0xFF, so a name
    /// like one with U+00E9 stays on the default encoding.
    /// </summary>
    private bool IsUnicode(string text)
    {
        bool hasWideChar = false;
        if ((text == null) || (text == string.Empty))
        {
            throw new ArgumentException(spr3195.afjt<string>("20341198"));
        }
        char[] chArray = text.ToCharArray();
        for (int i = 0; i < chArray.Length; i++)
        {
            char ch = chArray[i];
            if (ch > MaxSingleByteChar)
            {
                hasWideChar = true;
            }
        }
        return hasWideChar;
    }
}
