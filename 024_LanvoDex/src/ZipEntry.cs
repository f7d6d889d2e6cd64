/*
 * Holds one ZIP archive entry, loaded from an archive stream or built from caller data, and writes
 * it back out. To read, LoadCentralHeader takes the name, method, sizes, CRC and local header
 * offset from a central directory record, then ReadData seeks to that offset, skips the local
 * header and copies the still-compressed bytes into memory. Inflating is deferred until DataStream
 * or CompressionLevel is used. To write, Write emits a local header with provisional CRC and
 * sizes, streams the data raw or deflated, then seeks back to patch them, so the target stream
 * must be seekable. WriteCentralHeader, called afterwards, reuses the recorded offset, CRC and
 * sizes, and the buffered flag decides who closes the data stream.
 */
using System;
using System.IO;
using System.Text;

using Spire.Compression;
using Spire.Compression.Zip;

internal class ZipEntry : IDisposable {
    private const int MAX_FILENAME_LENGTH = 255;
    private string name;            // entry's name

    private uint crc32value;        // crc-32 value for this entry
    private Stream buffer;          // stream holding this entry's data
    private long csize;             // compressed size of the data
    private long size;              // uncompressed size of the data

    private bool buffered;          // true if the entry owns the data stream
    private bool compressed;        // true if the data is in its compressed form

    /// <summary>
    /// Only meaningful between WriteLocalHeader and WriteFileSizeAndCrc; it is where the CRC and
    /// both sizes are patched once the data has been written.
    /// </summary>
    private long crcPosition;       // location of the crc field in the local header
    /// <summary>
    /// Set from the central header when reading and from the output position when writing; ReadData
    /// seeks here and WriteCentralHeader stores it as the local header offset.
    /// </summary>
    private int headerLocation;     // location of local header

    /// <summary>
    /// Its Unicode bit selects UTF-8 instead of Encoding.Default for the name, both when writing
    /// headers and when decoding a loaded name.
    /// </summary>
    private GeneralPurposeBitFlags gpb;
    private int fileAttributes;

    private bool checkCrc;          // verify the crc after decompression
    /// <summary>
    /// When true, Decompress wraps the buffer in a lazy DeflateStream instead of inflating into
    /// memory, so no length or CRC check is made.
    /// </summary>
    private bool optimizedDecompress;
    private ZipArchive archive;

    private CompressionMethod methodValue = CompressionMethod.Deflated;
    private CompressionLevel levelValue = CompressionLevel.Normal;

    /* Name of the entry
    */
    public string Name{
        get{ return name; }
        set{
            if( value == null ||
                value.Length == 0 )
                throw new ArgumentOutOfRangeException(nameof(value));

            name = value;
        }
    }

    public CompressionMethod CompressionMethod{
        get{ return methodValue; }
        set{ methodValue = value; }
    }

    public CompressionLevel CompressionLevel{
        get {
            return levelValue;
        }
        set {
            // If the data is still compressed, it is inflated first, so the next Write goes
            // through the deflate branch instead of copying the old compressed bytes unchanged.
            if (levelValue != value) {
                if (compressed) {
                    Decompress();
                }
                levelValue = value;
            }
        }
    }

    /* CRC-32 value of the entry
    */
    public uint CRC{
        get{ return crc32value; }
    }

    /* Data of the entry, decompressed on first access
    */
    public Stream DataStream {
        // Reading this property changes state: compressed data is replaced by its inflated form,
        // and the same stream is returned on later calls.
        get {
            if (compressed) {
                Decompress();
            }
            return buffer;
        }
    }

    public long CompressedSize {
        get{ return csize; }
    }

    /* UnCompressed Size of the entry
    */
    public long Size{
        get{ return size; }
    }

    public bool ControlStream {
        get { return buffered; }
    }

    public bool Compressed {
        get { return compressed; }
    }

    /* File Attribute
    */
    public FileAttributes FileAttributes {
        get { return (FileAttributes)fileAttributes; }
        set { fileAttributes = (int)value; }
    }

    public bool OptimizedDecompress {
        get { return optimizedDecompress; }
        set { optimizedDecompress = value; }
    }

    /// <summary>
    /// Used when loading an archive; the other fields stay at defaults until LoadCentralHeader
    /// fills them.
    /// </summary>
    internal ZipEntry(ZipArchive archive) {
        this.archive = archive;
    }

    /* Constructor to initialize the Entry with its archive, name,
    * data stream, whether the entry owns the stream and the
    * file attributes
    */
    public ZipEntry(ZipArchive archive, string name, Stream source, bool controlStream, FileAttributes fileAttributes) : this(archive) {
        this.name = name;
        this.buffered = controlStream;
        this.buffer = source;
        this.fileAttributes = (int)fileAttributes;
        // The flag is computed only here from the initial name; for example, a name containing a
        // character above 255 makes the headers encode the name as UTF-8.
        if (IsUnicode(this.name))
        {
            gpb |= GeneralPurposeBitFlags.Unicode;
        }
    }

    /* Sets the already compressed data of the Entry
    */
    public void SetData(EntrySource data) {
        if (data == null) {
            throw new ArgumentNullException(nameof(data));
        }

        // A previous stream is closed only if the entry owned it; a caller-owned stream is just
        // dropped.
        if (buffer != null && buffered) {
            buffer.Close();
        }

        this.buffer = data.GetInputStream();
        this.csize = buffer.Length;
        this.size = data.OriginalSize;
        // The entry now holds ready-compressed bytes with a known CRC and original size, so
        // WriteData copies them as they are. The source stream is treated as not owned by the
        // entry.
        this.compressed = true;
        this.crc32value = data.CRC;
        this.buffered = false;
    }

    /* Sets the Data in the the Entry
    * The second parameter specifies if the entry
    * owns the stream
    */
    public void SetData(Stream stream, bool controlStream) {
        if (buffer != null && buffered) {
            buffer.Close();
        }

        buffered = controlStream;
        buffer = stream;
        // Clearing the CRC makes WriteData compute it afresh. For a Stored entry it is computed
        // only while the CRC is zero, and a deflated entry always recomputes it.
        ResetData();
        // A null stream gives size 0, and Write then switches the entry to Stored.
        size = stream != null ? stream.Length : 0;
    }

    public void ResetData() {
        csize = 0;
        size = 0;
        compressed = false;
        crc32value = 0;
    }

    /* Write the Local Header and Data to the stream
    */
    internal void Write(Stream stream) {
        // An empty entry is always written Stored, so no compressor is created for zero bytes.
        if (buffer == null || buffer.Length == 0) {
            levelValue = CompressionLevel.NoCompression;
            methodValue = CompressionMethod.Stored;
        }

        // The order matters: the header records its position and the CRC field offset, WriteData
        // measures csize against the stream position, and only then can the final values be
        // patched in.
        WriteLocalHeader(stream);
        WriteData(stream);
        WriteFileSizeAndCrc(stream);
    }

    /* Free the data stream
    */
    internal void Close() {
        // The stream is flushed even when it is not owned. The name is cleared only on this path.
        if (buffer != null) {
            buffer.Flush();
            if (buffered) {
                buffer.Close();
            }
            buffer = null;
            name = null;
        }
    }

    internal void WriteCentralHeader(Stream stream) {
        // Fields go out in ZIP central directory order, little-endian via BitConverter on the
        // usual platforms; each value is cut to the field width, such as sizes and offset to 32
        // bits.
        stream.Write(BitConverter.GetBytes(0x02014B50), 0, 4);
        stream.Write(BitConverter.GetBytes((short)45), 0, 2);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2); // 2.0
        stream.Write(BitConverter.GetBytes((short)gpb), 0, 2);
        stream.Write(BitConverter.GetBytes((short)methodValue), 0, 2);

        // The central record takes the current time, while the local header carries fixed time and
        // date bytes.
        int dosTime = GetDOSTime(DateTime.Now);
        byte[] temp = new byte[4];
        temp[0] = (byte)(dosTime & 0xFF);
        temp[1] = (byte)((dosTime & 0xFF00) >> 8);
        temp[2] = (byte)((dosTime & 0xFF0000) >> 16);
        temp[3] = (byte)((dosTime & 0xFF000000) >> 24);
        stream.Write(temp, 0, 4);
        temp = null;

        // These are the values left by the last Write or load, so this must follow Write for a new
        // entry.
        stream.Write(BitConverter.GetBytes(this.crc32value), 0, 4);
        stream.Write(BitConverter.GetBytes((int)this.csize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)this.size), 0, 4);

        // The byte count, not the character count, goes into the length field, so multi-byte UTF-8
        // names get the right length.
        Encoding fileNameEncoding = (gpb & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;
        int nameLength = fileNameEncoding.GetByteCount(name);

        // file name length
        stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);

        // extra field's length
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)0);

        // file comment length
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)0);

        // disk number start
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)0);

        // internal file attributes
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)0);

        // external file attributes
        stream.Write(BitConverter.GetBytes(this.fileAttributes), 0, 4);

        // relative offset of local header
        stream.Write(BitConverter.GetBytes(this.headerLocation), 0, 4);

        byte[] nameBytes = fileNameEncoding.GetBytes(this.name);
        stream.Write(nameBytes, 0, nameBytes.Length);
        nameBytes = null;
    }

    /* Convert a DateTime to a DOS date and time
    */
    private int GetDOSTime(DateTime value)
    {
        // Packs the date into the high 16 bits and the time into the low 16. For the time 14:30:46
        // the result is 46/2=23, plus 30<<5=960, plus 14<<11=28672, giving 29655, so odd seconds
        // round down.
        value = value.ToLocalTime();
        UInt16 dosdate = (UInt16)((value.Day & 0x1F) | ((value.Month << 5) & 0x1E0) |
                                            (((value.Year - 1980) << 9) & 0xFE00));

        UInt16 dostime = (UInt16)((value.Second / 2 & 0x1F) | ((value.Minute << 5) & 0x7E0) |
                                            ((value.Hour << 11) & 0xF800));
        int _dosTime = (int)((uint)dosdate << 16 | dostime);
        return _dosTime;
    }

    /* Read the Central header of the entry
    */
    internal void LoadCentralHeader(Stream stream) {
        // The signature has already been consumed, so reading starts at the two version fields.
        stream.Position += 4; // version info. skip
        this.gpb = (GeneralPurposeBitFlags)ZipArchive.ReadInt16(stream);
        this.methodValue = (CompressionMethod)ZipArchive.ReadInt16(stream);
        // Entry data in an archive is taken as compressed until Decompress runs, even for Stored
        // entries, for which Decompress only clears the flag.
        this.compressed = true;
        // Skips the modification time and date.
        stream.Position += 4;

        this.crc32value = (uint)ZipArchive.ReadInt32(stream);
        this.csize = ZipArchive.ReadInt32(stream);
        this.size = ZipArchive.ReadInt32(stream);
        int fileNameLength = ZipArchive.ReadInt16(stream);
        int extraFieldLength = ZipArchive.ReadInt16(stream);
        int commentLength = ZipArchive.ReadInt16(stream);
        // Skips disk number start and internal attributes to reach the external attributes and
        // local header offset.
        stream.Position += 4;
        this.fileAttributes = ZipArchive.ReadInt32(stream);
        this.headerLocation = ZipArchive.ReadInt32(stream);

        byte[] fileNameBytes = new byte[fileNameLength];
        stream.Read(fileNameBytes, 0, fileNameLength);

        Encoding fileNameEncoding = (gpb & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;
        this.name = fileNameEncoding.GetString(fileNameBytes,0,fileNameBytes.Length);

        // Leaves the stream at the start of the next central record.
        stream.Position += extraFieldLength + commentLength;
    }

    /* Read the compressed data of the entry from the archive stream
    */
    internal void ReadData(Stream stream, bool checkCrc) {
        if(stream == null)
            throw new ArgumentNullException(nameof(stream));

        // go to the start of the file..
        stream.Position = headerLocation;
        this.checkCrc = checkCrc;

        SkipLocalHeader(stream);
        ReadCompressedData(stream);
    }

    private void ReadCompressedData(Stream stream) {
        // With csize 0 nothing is read, so a freshly loaded entry keeps a null buffer.
        if (csize > 0) {
            if (csize > stream.Length - stream.Position) {
                throw new ZipException("");
            }
            // The whole compressed body is held in memory, and the entry owns that copy.
            MemoryStream data = new MemoryStream();
            int remaining = (int)csize;
            data.Capacity = remaining;
            byte[] tmpBuffer = new byte[4096];

            while (remaining > 0) {
                int count = Math.Min(remaining, 4096);
                // Any short read from the archive aborts the load instead of leaving a partial
                // buffer.
                if (stream.Read(tmpBuffer, 0, count) != count) {
                    throw new ZipException("");
                }
                data.Write(tmpBuffer, 0, count);
                remaining -= count;
            }

            buffer = data;
            buffered = true;
        }
    }

    private void SkipLocalHeader(Stream stream) {
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));

        if (ZipArchive.ReadInt32(stream) != 0x04034B50)
            throw new ZipException("");

        // Jumps over version, flags, method, time, date, CRC and both sizes (2+2+2+2+2+4+4+4 = 22
        // bytes) to reach the two length fields.
        stream.Position += 22;
        int fileNameLength = ZipArchive.ReadInt16(stream);
        int extraFieldLength = ZipArchive.ReadInt16(stream);
        stream.Position += fileNameLength + extraFieldLength;
    }

    private void Decompress() {
        if (!compressed) {
            return;
        }

        if (methodValue == CompressionMethod.Deflated) {
            // A deflated entry with size 0 keeps its buffer as is and is only marked uncompressed.
            if (size > 0) {
                buffer.Position = 0;
                if (optimizedDecompress) {
                    WrapDecompressStream();
                } else {
                    DecompressData();
                }
            }
        } else if (methodValue != CompressionMethod.Stored) {
            // Only Deflated and Stored are handled, and any other method fails here before the
            // flag is cleared.
            throw new NotSupportedException("" + methodValue.ToString() + "");
        }

        compressed = false;
    }

    /// <summary>
    /// Second attempt used by DecompressData when the framework DeflateStream yields no bytes; it
    /// inflates the same buffer with the Spire CompressingStream from position 0.
    /// </summary>
    private void DecompressWithInflater() {
        CompressingStream inflater = new CompressingStream(buffer, true);
        MemoryStream data = new MemoryStream();
        byte[] tmpBuffer = new byte[4096];
        int count;

        while ((count = inflater.Read(tmpBuffer, 0, 4096)) > 0) {
            data.Write(tmpBuffer, 0, count);
        }

        // Output shorter than the recorded size fails; longer output is trimmed to size below.
        if (data.Length < size) {
            data.Dispose();
            throw new ZipException("");
        }

        if (buffered) {
            buffer.Close();
        }
        buffered = true;

        if (buffer != null) {
            buffer.Dispose();
        }
        buffer = data;
        // Setting Capacity to size makes GetBuffer return exactly the entry bytes, so CheckCrc
        // covers only real data.
        data.SetLength(size);
        data.Capacity = (int)size;

        if (checkCrc) {
            CheckCrc(data.GetBuffer());
        }
        buffer.Position = 0;
    }

    private void WrapDecompressStream() {
        // The DeflateStream takes over the old buffer and closes it on disposal only if the entry
        // owned it.
        buffer = new System.IO.Compression.DeflateStream(buffer, System.IO.Compression.CompressionMode.Decompress, buffered);
    }

    private void DecompressData() {
        // leaveOpen is true so the compressed buffer can still be rewound and reused by the
        // fallback path.
        System.IO.Compression.DeflateStream inflater = new System.IO.Compression.DeflateStream(buffer, System.IO.Compression.CompressionMode.Decompress, true);
        MemoryStream data = new MemoryStream();
        byte[] tmpBuffer = new byte[4096];
        bool hasRead = false;
        int count;

        while ((count = inflater.Read(tmpBuffer, 0, 4096)) > 0) {
            hasRead = true;
            data.Write(tmpBuffer, 0, count);
        }
        inflater.Dispose();

        // Zero bytes out while size is positive triggers the fallback inflater, which gets a
        // rewound buffer.
        if (!hasRead) {
            data.Dispose();
            buffer.Position = 0;
            DecompressWithInflater();
            return;
        }

        if (data.Length < size) {
            data.Dispose();
            throw new ZipException("");
        }

        if (buffered) {
            buffer.Close();
        }
        buffered = true;

        if (buffer != null) {
            buffer.Dispose();
        }
        buffer = data;
        data.SetLength(size);
        data.Capacity = (int)size;

        if (checkCrc) {
            CheckCrc(data.GetBuffer());
        }
        buffer.Position = 0;
    }

    /* Write a Local file header
    */
    private void WriteLocalHeader(Stream stream) {
        // Cast to int, so the recorded offset matches the 32-bit central header field.
        headerLocation = (int)stream.Position;

        stream.Write(BitConverter.GetBytes(0x04034B50), 0, 4);
        stream.Write(BitConverter.GetBytes((short)20), 0, 2); // 2.0
        stream.Write(BitConverter.GetBytes((short)gpb), 0, 2);
        stream.Write(BitConverter.GetBytes((short)methodValue), 0, 2);

        // last modification time and date
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)33);
        stream.WriteByte((byte)0);

        // The CRC and sizes written next are provisional; WriteFileSizeAndCrc overwrites these 12
        // bytes later.
        crcPosition = stream.Position;
        stream.Write(BitConverter.GetBytes(this.crc32value), 0, 4);
        stream.Write(BitConverter.GetBytes((int)this.csize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)this.size), 0, 4);

        Encoding fileNameEncoding = (gpb & GeneralPurposeBitFlags.Unicode) != 0 ? Encoding.UTF8 : Encoding.Default;
        int nameLength = fileNameEncoding.GetByteCount(name);

        // file name length
        stream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);

        // extra field's length
        stream.WriteByte((byte)0);
        stream.WriteByte((byte)0);

        byte[] nameBytes = fileNameEncoding.GetBytes(this.name);
        stream.Write(nameBytes, 0, nameBytes.Length);
        nameBytes = null;
    }

    private void WriteData(Stream stream) {
        // Nothing is written for an empty or missing buffer, and csize keeps its earlier value.
        long remaining = buffer != null ? buffer.Length : 0;
        if (remaining <= 0) {
            return;
        }

        long startPosition = stream.Position;

        // Compressed data is copied byte for byte. Stored data is also copied, and its CRC is
        // computed only if none is known.
        if (compressed || methodValue == CompressionMethod.Stored) {
            buffer.Position = 0;
            byte[] tmpBuffer = new byte[4096];
            bool calculateCrc = crc32value == 0;

            while (remaining > 0) {
                int count = buffer.Read(tmpBuffer, 0, 4096);
                stream.Write(tmpBuffer, 0, count);
                remaining -= count;

                if (methodValue == CompressionMethod.Stored && calculateCrc) {
                    crc32value = Crc32.Compute(tmpBuffer, 0, count, crc32value);
                }
            }
        } else if (methodValue == CompressionMethod.Deflated) {
            // Size becomes the uncompressed length, and the CRC is built over the uncompressed
            // chunks. For 10000 bytes the chunks are 4096, 4096 and 1808.
            size = remaining;
            buffer.Position = 0;
            crc32value = 0;
            byte[] tmpBuffer = new byte[4096];
            Stream compressor = archive.CreateCompressor(stream);

            while (remaining > 0) {
                int count = buffer.Read(tmpBuffer, 0, 4096);
                compressor.Write(tmpBuffer, 0, count);
                remaining -= count;
                crc32value = Crc32.Compute(tmpBuffer, 0, count, crc32value);
            }

            // Closing the compressor flushes its last block before the stream position is
            // measured.
            compressor.Close();
        }

        // csize is the number of bytes this call added to the output, whether copied or deflated.
        csize = stream.Position - startPosition;
    }

    /* Update the CRC, Compressed Size and UnCompressed Size
    * in the Local header that was already written
    */
    private void WriteFileSizeAndCrc(Stream stream) {
        if(stream == null)
            throw new ArgumentNullException(nameof(stream));

        // The current position is restored afterwards so the next entry follows this one's data.
        long position = stream.Position;
        stream.Position = crcPosition;
        stream.Write(BitConverter.GetBytes(this.crc32value), 0, 4);
        stream.Write(BitConverter.GetBytes((int)this.csize), 0, 4);
        stream.Write(BitConverter.GetBytes((int)this.size), 0, 4);
        stream.Position = position;
    }

    private void CheckCrc(byte[] data) {
        // Only the first size bytes are checked against the CRC taken from the header.
        uint crc = Crc32.Compute(data, 0, (int)size, 0);
        if (crc != crc32value) {
            throw new ZipException("CRC32 check failed");
        }
    }

    /* Clone the entry with a distinct copy of its data stream
    */
    internal ZipEntry Clone() {
        // All fields except the buffer are shared copies, so the clone has its own data stream.
        ZipEntry entry = (ZipEntry)this.MemberwiseClone();
        entry.buffer = Clone(buffer);
        return entry;
    }

    /* Copy the source stream into a new MemoryStream
    * keeping the same position
    */
    static public Stream Clone(Stream stream) {
        if( stream == null )
            return null;

        long position = stream.Position;

        // The copy starts at the source's current length, and both streams keep the position the
        // source had.
        MemoryStream copy = new MemoryStream((int)stream.Length);
        stream.Position = 0;
        byte[] tmpBuffer = new byte[32768];
        int readBytes;
        while((readBytes = stream.Read(tmpBuffer, 0, 32768)) != 0) {
            copy.Write(tmpBuffer, 0, readBytes);
        }

        stream.Position = position;
        copy.Position = position;
        return copy;
    }

    #region IDisposable Implementation
    /// <summary>
    /// Disposes the data stream whether or not the entry owns it. Close runs and finalization is
    /// suppressed only while the name is still set.
    /// </summary>
    public void Dispose()
    {
        if (buffer != null) {
            buffer.Dispose();
        }

        if (name != null) {
            Close();
            name = null;
            GC.SuppressFinalize(this);
        }

        archive = null;
    }
    ~ZipEntry() { Dispose(); }
    #endregion

    /* Check if a string holds characters outside of the single byte range
    */
    private bool IsUnicode(string stringVal)
    {
        // An empty or null name is rejected here, so the public constructor throws for such names.
        if (stringVal == null || stringVal == string.Empty)
        {
            throw new ArgumentException(nameof(stringVal));
        }

        foreach (char val in stringVal.ToCharArray())
        {
            // Any character above 255 counts as outside the single-byte range. For example, "abc"
            // gives false, while a name with one CJK character gives true.
            if (val > 255)
            {
                return true;
            }
        }
        return false;
    }
}
