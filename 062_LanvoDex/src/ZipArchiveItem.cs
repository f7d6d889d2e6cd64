/*
 * Represents one entry of a ZIP archive: its name, compression method and level, CRC-32, sizes,
 * and a data stream that holds either raw bytes or bytes still in compressed form, as tracked by
 * m_isCompressed. To read an entry, ReadCentralDirectoryData parses a central directory record,
 * then ReadData seeks to the local header, skips it and buffers the compressed bytes;
 * GetDataStream and SetCompressionLevel inflate them on demand through Decompress. To write an
 * entry, Write emits a local header, copies or deflates the content, then seeks back to patch the
 * CRC and sizes; WriteFileHeader then emits the central directory record using the recorded header
 * offset. m_controlStream records whether the item owns its stream and must close it when the
 * stream is replaced or closed.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;
using Spire.Compression.Zip;

internal class ZipArchiveItem : IDisposable
{
    /// <summary>
    /// Any character in the item name above this code point makes RequiresUtf8 return true, which
    /// sets the UTF-8 name flag.
    /// </summary>
    private const int MaxAnsiChar = 0xFF;

    private string m_itemName;
    private CompressionMethod m_compressionMethod = CompressionMethod.Deflated;
    private Spire.Compression.CompressionLevel m_compressionLevel = Spire.Compression.CompressionLevel.Normal;
    /// <summary>
    /// CRC-32 of the uncompressed data. WriteZippedContent recomputes it for Stored items only
    /// while it is zero, so ResetFlags must clear it when the data changes.
    /// </summary>
    private uint m_crc32;
    private Stream m_dataStream;
    private long m_compressedSize;
    private long m_originalSize;
    /// <summary>
    /// When true the item owns m_dataStream and closes it in Update, UpdateCompressed, Close and
    /// when decompression replaces it.
    /// </summary>
    private bool m_controlStream;
    /// <summary>
    /// True while m_dataStream holds compressed bytes. ReadCentralDirectoryData and
    /// UpdateCompressed set it; Decompress and ResetFlags clear it.
    /// </summary>
    private bool m_isCompressed;
    /// <summary>
    /// Output position of the CRC field in the local header, saved by WriteLocalHeader so
    /// UpdateLocalHeader can overwrite the CRC and both sizes.
    /// </summary>
    private long m_crcPosition;
    /// <summary>
    /// Set from the central directory when reading and from the output position when writing;
    /// WriteFileHeader writes it into the central record.
    /// </summary>
    private int m_localHeaderOffset;
    private GeneralPurposeBitFlags m_options;
    private int m_externalAttributes;
    /// <summary>
    /// Set by ReadData; when true, full decompression verifies the inflated bytes against m_crc32.
    /// </summary>
    private bool m_checkCrc;
    /// <summary>
    /// Selects the lazy DeflateStream wrapper instead of full inflation into memory.
    /// </summary>
    private bool m_optimizedDecompress;

    private sprᮿ m_archive;

    internal ZipArchiveItem(sprᮿ archive)
    {
        m_archive = archive;
    }

    public string GetItemName() { return m_itemName; }
    /// <summary>
    /// Null or empty names throw. m_options is not recomputed here; only the constructor sets the
    /// UTF-8 flag.
    /// </summary>
    public void SetItemName(string value) { if (value == null || value.Length == 0) throw new ArgumentOutOfRangeException($"{nameof(value)}"); m_itemName = value; }
    public CompressionMethod GetCompressionMethod() { return m_compressionMethod; }
    public void SetCompressionMethod(CompressionMethod value) { m_compressionMethod = value; }
    public Spire.Compression.CompressionLevel GetCompressionLevel() { return m_compressionLevel; }
    /// <summary>
    /// Changing the level on a compressed item first inflates it, so the next Write deflates the
    /// raw bytes with the new level instead of copying the old compressed bytes. Setting the same
    /// value does nothing.
    /// </summary>
    public void SetCompressionLevel(Spire.Compression.CompressionLevel value)
    {
        if (m_compressionLevel != value)
        {
            if (m_isCompressed)
            {
                Decompress();
            }

            m_compressionLevel = value;
        }
    }
    public uint GetCrc32() { return m_crc32; }
    /// <summary>
    /// Inflates on first access, so the stream returned after that holds uncompressed data; in
    /// optimized mode it is a forward-only DeflateStream.
    /// </summary>
    public Stream GetDataStream() { if (m_isCompressed) Decompress(); return m_dataStream; }
    public long GetCompressedSize() { return m_compressedSize; }
    public long GetOriginalSize() { return m_originalSize; }
    public bool GetControlStream() { return m_controlStream; }
    public bool GetCompressed() { return m_isCompressed; }
    public FileAttributes GetExternalAttributes() { return (FileAttributes)m_externalAttributes; }
    public void SetExternalAttributes(FileAttributes value) { m_externalAttributes = (int)value; }
    public bool GetOptimizedDecompress() { return m_optimizedDecompress; }
    public void SetOptimizedDecompress(bool value) { m_optimizedDecompress = value; }

    /// <summary>
    /// controlStream says whether this item takes ownership of data. The UTF-8 flag is chosen once
    /// from itemName.
    /// </summary>
    public ZipArchiveItem(sprᮿ archive, string itemName, Stream data, bool controlStream, FileAttributes attributes) : this(archive)
    {
        m_itemName = itemName;
        m_controlStream = controlStream;
        m_dataStream = data;
        m_externalAttributes = (int)attributes;
        if (RequiresUtf8(m_itemName))
        {
            m_options |= GeneralPurposeBitFlags.Utf8;
        }
    }

    /// <summary>
    /// Takes precompressed content: the stream from data.ᜁ() becomes the payload and its length the
    /// compressed size, while the original size and CRC come from data. m_controlStream is cleared,
    /// so the item never closes that stream, and Write copies it verbatim because m_isCompressed is
    /// true.
    /// </summary>
    public void UpdateCompressed(sprᣃ data)
    {
        if (data == null) throw new ArgumentNullException(nameof(data));
        if (m_dataStream != null && m_controlStream) m_dataStream.Close();
        m_dataStream = data.ᜁ();
        m_compressedSize = m_dataStream.Length;
        m_originalSize = data.ᜂ();
        m_isCompressed = true;
        m_crc32 = data.ᜈ();
        m_controlStream = false;
    }

    /// <summary>
    /// Replaces the payload with uncompressed data. ResetFlags zeroes the CRC and sizes, then the
    /// original size is taken from the new stream; a null stream gives 0, and Write then stores an
    /// empty entry.
    /// </summary>
    public void Update(Stream newData, bool controlStream)
    {
        if (m_dataStream != null)
        {
            if (m_controlStream)
                m_dataStream.Close();
        }

        m_controlStream = controlStream;
        m_dataStream = newData;
        ResetFlags();
        m_originalSize = newData != null ? newData.Length : 0;
    }

    public void ResetFlags()
    {
        m_compressedSize = 0;
        m_originalSize = 0;
        m_isCompressed = false;
        m_crc32 = 0;
    }

    /// <summary>
    /// The order matters: WriteLocalHeader records the header offset and CRC position,
    /// WriteZippedContent produces the final CRC and compressed size, and UpdateLocalHeader writes
    /// them back. The output stream must be seekable for that patch.
    /// </summary>
    internal void Write(Stream outputStream)
    {
        // If we have no data, we cannot compress it and the method must be store
        if (m_dataStream == null || m_dataStream.Length == 0)
        {
            m_compressionLevel = Spire.Compression.CompressionLevel.NoCompression;
            m_compressionMethod = CompressionMethod.Stored;
        }

        WriteLocalHeader(outputStream);
        WriteZippedContent(outputStream);
        UpdateLocalHeader(outputStream);
    }

    /// <summary>
    /// The stream is flushed and is closed only if owned; the name is cleared only when a stream
    /// was present.
    /// </summary>
    internal void Close()
    {
        if (m_dataStream != null)
        {
            m_dataStream.Flush();

            if (m_controlStream)
                m_dataStream.Close();
            m_dataStream = null;
            m_itemName = null;
        }
    }

    /// <summary>
    /// Writes the central directory record: signature, version made by 45, version needed 20,
    /// flags, method, DOS time and date of the current moment, CRC, both sizes truncated to 32
    /// bits, name length, zero extra, comment, disk and internal-attribute fields, external
    /// attributes, local header offset, then the name. Call it after Write so the CRC, sizes and
    /// offset are final. The name uses the same encoding choice as WriteLocalHeader.
    /// </summary>
    internal void WriteFileHeader(Stream outputStream)
    {
        Encoding encoding = (m_options & GeneralPurposeBitFlags.Utf8) != 0 ? Encoding.UTF8 : Encoding.Default;
        int byteCount = encoding.GetByteCount(m_itemName);

        outputStream.Write(BitConverter.GetBytes(0x02014b50), 0, 4);
        outputStream.Write(BitConverter.GetBytes((short)45), 0, 2);
        outputStream.Write(BitConverter.GetBytes((short)20), 0, 2);
        outputStream.Write(BitConverter.GetBytes((short)m_options), 0, 2);
        outputStream.Write(BitConverter.GetBytes((short)(int)m_compressionMethod), 0, 2);

        // last mod file time and date 
        int dateTimeVal = ConvertDateTime(DateTime.Now);
        // Splits the packed value into little-endian bytes, lowest byte first.
        byte[] timeBytes = new byte[4];
        timeBytes[0] = (byte)(dateTimeVal & 0xFF);
        timeBytes[1] = (byte)((dateTimeVal & 0xFF00) >> 8);
        timeBytes[2] = (byte)((dateTimeVal & 0xFF0000) >> 16);
        timeBytes[3] = (byte)((dateTimeVal & 0xFF000000) >> 24);
        outputStream.Write(timeBytes, 0, 4);
        timeBytes = null;

        outputStream.Write(BitConverter.GetBytes(m_crc32), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)m_originalSize), 0, 4);
        outputStream.Write(BitConverter.GetBytes((short)byteCount), 0, 2);

        //extra length
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);

        //comment length
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);

        //disk start number
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);

        //internal file attributes
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);

        outputStream.Write(BitConverter.GetBytes(m_externalAttributes), 0, 4);
        outputStream.Write(BitConverter.GetBytes(m_localHeaderOffset), 0, 4);

        byte[] encodedBytes = encoding.GetBytes(m_itemName);
        outputStream.Write(encodedBytes, 0, encodedBytes.Length);
        encodedBytes = null;
    }

    /// <summary>
    /// Packs into MS-DOS format. The low 16 bits hold seconds/2 in bits 0-4, the minute in bits
    /// 5-10 and the hour in bits 11-15. The high 16 bits hold the day in bits 0-4, the month in
    /// bits 5-8 and year-1980 in bits 9-15. Example: 14:30:10 gives 5 + (30&lt;&lt;5 = 960) +
    /// (14&lt;&lt;11 = 28672) = 29637 in the low half.
    /// </summary>
    private int ConvertDateTime(DateTime time)
    {
        time = time.ToLocalTime();

        var sec = (ushort)(time.Second / 2
            | (time.Minute & 0x3F) << 5
            | (time.Hour & 0x1F) << 11);
        var bulk = (ushort)(time.Day
              | (time.Month & 0x0F) << 5
              | ((time.Year - 1980) & 0x7F) << 9);

        var dateBits = (int)bulk << 16 | sec;
        return dateBits;
    }

    /// <summary>
    /// Expects the stream just past the record's 4-byte signature, since the first skip covers only
    /// the two version fields. It leaves the stream at the start of the next record.
    /// </summary>
    internal void ReadCentralDirectoryData(Stream stream)
    {
        byte[] nameBuffer;
        int nameLength;
        int extraLength;
        int commentLength;

        stream.Position += 4;  // skip version made by and version needed

        m_options = (GeneralPurposeBitFlags)sprᮿ.ᜄ(stream);
        m_compressionMethod = (CompressionMethod)sprᮿ.ᜄ(stream);

        // Every item read from an archive starts as compressed; Decompress clears the flag without
        // work for Stored entries.
        m_isCompressed = true;
        stream.Position += 4;  // skip dos time and date

        m_crc32 = (uint)sprᮿ.ᜅ(stream);
        m_compressedSize = sprᮿ.ᜅ(stream);
        m_originalSize = sprᮿ.ᜅ(stream);

        nameLength = sprᮿ.ᜄ(stream);
        extraLength = sprᮿ.ᜄ(stream);
        commentLength = sprᮿ.ᜄ(stream);

        stream.Position += 4;  // 2 bytes disk start + 2 bytes internal file attr

        m_externalAttributes = sprᮿ.ᜅ(stream);
        m_localHeaderOffset = sprᮿ.ᜅ(stream);

        // The name bytes are decoded as UTF-8 only when flag bit Utf8 is set, otherwise with
        // Encoding.Default.
        nameBuffer = new byte[nameLength];
        stream.Read(nameBuffer, 0, nameLength);
        Encoding encoding = (m_options & GeneralPurposeBitFlags.Utf8) != 0 ? Encoding.UTF8 : Encoding.Default;
        m_itemName = encoding.GetString(nameBuffer, 0, nameBuffer.Length);

        // skip the extra and comment data        
        stream.Position += extraLength + commentLength;
        nameBuffer = null;
    }

    /// <summary>
    /// ReadCentralDirectoryData must run first, because this relies on m_localHeaderOffset and
    /// m_compressedSize.
    /// </summary>
    internal void ReadData(Stream stream, bool checkCrc)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));

        stream.Position = m_localHeaderOffset;

        m_checkCrc = checkCrc;

        ReadLocalHeader(stream);

        ReadCompressedData(stream);
    }

    /// <summary>
    /// Copies exactly m_compressedSize bytes into a MemoryStream the item then owns. A size of zero
    /// or less returns early and leaves the data stream as it was. Seekable input is checked up
    /// front for too few remaining bytes, and any read that returns fewer bytes than requested
    /// throws sprỖ.
    /// </summary>
    private void ReadCompressedData(Stream stream)
    {
        if (m_compressedSize <= 0) return;

        if (stream.CanSeek && m_compressedSize > stream.Length - stream.Position)
        {
            throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        var dataBuffer = new MemoryStream();
        int leftToCopy = (int)m_compressedSize;
        dataBuffer.Capacity = leftToCopy;

        var buffer = new byte[4096];
        while (leftToCopy > 0)
        {
            int count = Math.Min(leftToCopy, buffer.Length);
            if (stream.Read(buffer, 0, count) != count)
            {
                throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }

            dataBuffer.Write(buffer, 0, count);
            leftToCopy -= count;
        }

        buffer = null;

        m_dataStream = dataBuffer;
        m_controlStream = true;
    }

    /// <summary>
    /// Checks the local signature 0x04034B50, then uses the name and extra lengths from the local
    /// header, which may differ from the central record's, to reach the first data byte.
    /// </summary>
    private void ReadLocalHeader(Stream stream)
    {
        if (stream == null) throw new ArgumentNullException(nameof(stream));

        if (sprᮿ.ᜅ(stream) != 0x04034B50)
        {
            throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        // skip version, bitflags, compression method, dos time, dos date, crc-32 and both sizes (22 bytes)
        stream.Position += 22;

        int nameLength = sprᮿ.ᜄ(stream);
        int extraLength = sprᮿ.ᜄ(stream);

        stream.Position += nameLength + extraLength;
    }

    /// <summary>
    /// Stored data is already raw, so only the flag is cleared. Any method other than Stored or
    /// Deflated throws NotSupportedException, and a zero original size clears the flag without
    /// inflating. The compressed stream is rewound before the lazy or full path runs.
    /// </summary>
    private void Decompress()
    {
        if (m_isCompressed == false) return;

        if (m_compressionMethod != CompressionMethod.Deflated)
        {
            if (m_compressionMethod != CompressionMethod.Stored)
            {
                throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 14) + m_compressionMethod.ToString() + LanvoDex.Actions.PdfNamedAction.b("", 14));
            }

            m_isCompressed = false;
            return;
        }

        if (m_originalSize <= 0)
        {
            m_isCompressed = false;
            return;
        }

        m_dataStream.Position = 0;

        if (m_optimizedDecompress)
        {
            DecompressDataLazy();
        }
        else
        {
            DecompressDataFull();
        }

        m_isCompressed = false;
    }

    /// <summary>
    /// Runs when DeflateStream yielded no bytes. It inflates through sprᷕ with the same limit of
    /// m_originalSize bytes, the same length check, the same handover of the new buffer to the item
    /// and the same optional CRC check.
    /// </summary>
    private void DecompressFallback()
    {
        sprᷕ inflater = new sprᷕ(m_dataStream, true);
        var newStream = new MemoryStream();
        var buffer = new byte[4096];
        int readSize;
        long leftToRead = m_originalSize;
        while (leftToRead > 0 && (readSize = inflater.ᜀ(buffer, 0, (int)Math.Min(leftToRead, 4096))) > 0)
        {
            newStream.Write(buffer, 0, readSize);
            leftToRead -= readSize;
        }

        buffer = null;

        if (newStream.Length != m_originalSize)
        {
            newStream.Dispose();
            throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        if (m_controlStream)
        {
            m_dataStream.Close();
        }

        // The inflated buffer now belongs to the item, so later Update or Close calls close it.
        m_controlStream = true;

        if (m_dataStream != null)
        {
            m_dataStream.Dispose();
        }

        m_dataStream = newStream;
        // Trimming Capacity to the length makes the backing array from GetBuffer hold just the
        // inflated data for CheckCrc.
        newStream.SetLength(m_originalSize);
        newStream.Capacity = (int)m_originalSize;

        if (m_checkCrc)
        {
            CheckCrc(newStream.GetBuffer());
        }

        m_dataStream.Position = 0;
    }

    /// <summary>
    /// No length or CRC check happens here; the returned stream inflates as it is read and cannot
    /// seek.
    /// </summary>
    private void DecompressDataLazy()
    {
        m_dataStream = new DeflateStream(m_dataStream, CompressionMode.Decompress, m_controlStream);
    }

    /// <summary>
    /// Reads at most m_originalSize bytes in 4096-byte chunks; for 10000 bytes that is 4096, 4096,
    /// then 1808. The DeflateStream leaves the inner stream open so the fallback can rewind and
    /// reread it. b_flag records whether any byte was produced.
    /// </summary>
    private void DecompressDataFull()
    {
        var deflateStream = new DeflateStream(m_dataStream, CompressionMode.Decompress, true);
        MemoryStream newStream = new MemoryStream();
        var buffer = new byte[4096];
        int bytesRead;
        bool b_flag = false;
        long leftToRead = m_originalSize;
        while (leftToRead > 0 && (bytesRead = deflateStream.Read(buffer, 0, (int)Math.Min(leftToRead, 4096))) > 0)
        {
            b_flag = true;
            newStream.Write(buffer, 0, bytesRead);
            leftToRead -= bytesRead;
        }

        buffer = null;
        deflateStream.Dispose();

        if (!b_flag)
        {
            newStream.Dispose();
            m_dataStream.Position = 0;
            DecompressFallback();
            return;
        }

        if (newStream.Length != m_originalSize)
        {
            newStream.Dispose();
            throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        if (m_controlStream)
        {
            m_dataStream.Close();
        }

        m_controlStream = true;

        if (m_dataStream != null)
        {
            m_dataStream.Dispose();
        }

        m_dataStream = newStream;
        newStream.SetLength(m_originalSize);
        newStream.Capacity = (int)m_originalSize;

        if (m_checkCrc)
        {
            CheckCrc(newStream.GetBuffer());
        }

        m_dataStream.Position = 0;
    }

    /// <summary>
    /// Writes the local header: signature, version 20, flags, method, four fixed time and date
    /// bytes, then CRC and sizes that UpdateLocalHeader later overwrites, the name length, a zero
    /// extra length and the name. The current output position becomes the local header offset.
    /// </summary>
    private void WriteLocalHeader(Stream outputStream)
    {
        Encoding encoding = (m_options & GeneralPurposeBitFlags.Utf8) != 0 ? Encoding.UTF8 : Encoding.Default;
        var name = encoding.GetByteCount(m_itemName);

        m_localHeaderOffset = (int)outputStream.Position;

        outputStream.Write(BitConverter.GetBytes(0x04034B50), 0, 4);
        outputStream.Write(BitConverter.GetBytes((short)20), 0, 2);
        outputStream.Write(BitConverter.GetBytes((short)m_options), 0, 2);
        outputStream.Write(BitConverter.GetBytes((short)(int)m_compressionMethod), 0, 2);
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);
        outputStream.WriteByte((byte)33);
        outputStream.WriteByte(0);
        m_crcPosition = outputStream.Position;
        outputStream.Write(BitConverter.GetBytes(m_crc32), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)m_originalSize), 0, 4);
        outputStream.Write(BitConverter.GetBytes((ushort)name), 0, 2);
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);

        byte[] encodedBytes = encoding.GetBytes(m_itemName);
        outputStream.Write(encodedBytes, 0, encodedBytes.Length);
        encodedBytes = null;
    }

    /// <summary>
    /// Empty data returns early, leaving both sizes unchanged. Already-compressed data and Stored
    /// data are copied verbatim, with the CRC computed only for Stored items whose CRC is still
    /// zero. Otherwise the data is deflated through m_archive.maq(outputStream), and the CRC and
    /// original size are taken from the uncompressed bytes. In every path that writes, the
    /// compressed size is the number of bytes the output grew.
    /// </summary>
    private void WriteZippedContent(Stream outputStream)
    {
        long dataToCopy = m_dataStream != null ? m_dataStream.Length : 0;

        if (dataToCopy <= 0) return;

        long before = outputStream.Position;

        const int bufferSize = 4096;

        if (m_isCompressed || m_compressionMethod == CompressionMethod.Stored)
        {
            m_dataStream.Position = 0;
            var buffer = new byte[bufferSize];
            bool computeCrc = m_compressionMethod == CompressionMethod.Stored && m_crc32 == 0;
            int readSize;

            while (dataToCopy > 0)
            {
                readSize = m_dataStream.Read(buffer, 0, bufferSize);
                outputStream.Write(buffer, 0, readSize);
                dataToCopy -= readSize;
                if (computeCrc)
                {
                    m_crc32 = sprᩀ.ᜀ(buffer, 0, readSize, m_crc32);
                }
            }

            buffer = null;
        }
        else if (m_compressionMethod == CompressionMethod.Deflated)
        {
            m_originalSize = dataToCopy;
            m_dataStream.Position = 0;
            m_crc32 = 0;

            var buffer = new byte[bufferSize];
            Stream compressedData = m_archive.maq(outputStream);
            int bytesRead;
            while (dataToCopy > 0)
            {
                bytesRead = m_dataStream.Read(buffer, 0, bufferSize);
                compressedData.Write(buffer, 0, bytesRead);
                dataToCopy -= bytesRead;
                m_crc32 = sprᩀ.ᜀ(buffer, 0, bytesRead, m_crc32);
            }

            buffer = null;
            compressedData.Close();
        }

        m_compressedSize = outputStream.Position - before;
    }

    /// <summary>
    /// Seeks back to the saved CRC position, overwrites the CRC and both sizes, then restores the
    /// position so the next item starts at the end.
    /// </summary>
    private void UpdateLocalHeader(Stream outputStream)
    {
        if (outputStream == null) throw new ArgumentNullException(nameof(outputStream));

        long before = outputStream.Position;
        outputStream.Position = m_crcPosition;

        outputStream.Write(BitConverter.GetBytes(m_crc32), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)m_compressedSize), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)m_originalSize), 0, 4);

        outputStream.Position = before;
    }

    /// <summary>
    /// Computes the CRC over m_originalSize bytes from the start of the data stream and throws sprỖ
    /// on mismatch.
    /// </summary>
    private void CheckCrc()
    {
        m_dataStream.Position = 0;
        uint crc32 = sprᩀ.ᜀ(m_dataStream, (int)m_originalSize);
        if (crc32 != m_crc32)
            throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    /// <summary>
    /// Computes the CRC from seed 0 over the first m_originalSize bytes of data and throws sprỖ if
    /// it differs from the stored value.
    /// </summary>
    private void CheckCrc(byte[] data)
    {
        uint readCrc32 = sprᩀ.ᜀ(data, 0, (int)m_originalSize, 0);
        if (readCrc32 != m_crc32)
            throw new sprỖ(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// MemberwiseClone shares every field, including m_archive; only the data stream is copied, so
    /// the clone and the original do not share stream content or position.
    /// </summary>
    internal ZipArchiveItem Clone()
    {
        ZipArchiveItem result = (ZipArchiveItem)MemberwiseClone();

        result.m_dataStream = CloneStream(m_dataStream);

        return result;
    }

    /// <summary>
    /// Copies the whole stream from position 0 into a new MemoryStream, restores the source
    /// position and gives the copy the same position. A null input returns null; the input must
    /// support Length and seeking.
    /// </summary>
    public static Stream CloneStream(Stream stream)
    {
        long before;
        int bytesRead;
        if (stream == null) return null;

        before = stream.Position;
        MemoryStream outStream = new MemoryStream((int)stream.Length);
        stream.Position = 0;
        var buffer = new byte[32768];

        while ((bytesRead = stream.Read(buffer, 0, 32768)) != 0)
            outStream.Write(buffer, 0, bytesRead);

        buffer = null;
        stream.Position = before;
        outStream.Position = before;
        return outStream;
    }

    /// <summary>
    /// Disposes the data stream, then, if the name is still set, runs Close and suppresses
    /// finalization. The finalizer calls this same method.
    /// </summary>
    public void Dispose()
    {
        if (m_dataStream != null)
            m_dataStream.Dispose();
        if (m_itemName != null)
        {
            Close();
            m_itemName = null;
            GC.SuppressFinalize(this);
        }
        m_archive = null;
    }

    ~ZipArchiveItem()
    {
        Dispose();
    }

    /// <summary>
    /// A null name throws and an empty name returns false. Otherwise any character above 0xFF
    /// returns true: "Ü" (220) alone stays false, while "€" (0x20AC) makes it true.
    /// </summary>
    private bool RequiresUtf8(string text)
    {
        if (text == null) throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));

        if (text == string.Empty) return false;

        char[] allChars = text.ToCharArray();

        foreach (char testChar in allChars)
        {
            if (testChar > MaxAnsiChar)
            {
                return true;
            }
        }

        return false;
    }
}
