/*
 * Represents one member of a ZIP archive: its name, attributes, flags, checksum and sizes, plus a
 * data stream holding either raw content or the bytes exactly as stored in the archive, as hasData
 * records. For writing, WriteEntry emits a local header, copies or compresses the data and then
 * seeks back to patch the CRC and sizes. WriteCentralHeader reuses the offset, checksum and sizes
 * recorded during that pass. For reading, ReadCentralHeader fills the fields from a central
 * directory record, and OpenEntry then seeks to the local header and loads the stored bytes into
 * memory. Decompress turns stored bytes into readable data on demand, when DataStream is read or
 * the compression level changes.
 */
using System;
using System.IO;
using Spire.Compression;
using Spire.Compression.Zip;
using WelriTec;
using System.Text;

internal partial class ZipEntry : IDisposable
{
    const int MaxAnsiChar = 255;
    string fileName;
    /// <summary>
    /// Deflated is the default; WriteEntry switches an entry with no data to Stored before writing
    /// any header.
    /// </summary>
    private CompressionMethod compressionMethod = CompressionMethod.Deflated;
    private CompressionLevel compressionLevel = CompressionLevel.Normal;
    /// <summary>
    /// Zero has a meaning in WriteData: a Stored entry whose crc is still zero gets its checksum
    /// computed while its bytes are copied.
    /// </summary>
    uint crc;
    Stream stream;
    long compressedSize;
    long uncompressedSize;
    /// <summary>
    /// When true, the entry closes stream whenever it replaces or releases it. LoadFromSource sets
    /// it false, and reading or inflating sets it true because the entry then created the memory
    /// stream itself.
    /// </summary>
    bool ownsStream;
    /// <summary>
    /// True while stream holds the bytes as they sit in the archive, already compressed for
    /// Deflated, so WriteData copies them unchanged. False means stream holds raw content that
    /// WriteData compresses according to compressionMethod.
    /// </summary>
    bool hasData;


    /// <summary>
    /// Offset in the output of the local header's CRC field, recorded by WriteLocalHeader so
    /// UpdateLocalHeader can overwrite the CRC and both sizes once they are known.
    /// </summary>
    long crcPosition;
    /// <summary>
    /// Position of the local header, set when writing and read back from the central directory;
    /// OpenEntry seeks to it.
    /// </summary>
    int localHeaderOffset;
    GeneralPurposeBitFlags flags;
    int attributes;


    /// <summary>
    /// Set by OpenEntry and consulted only after inflating into memory.
    /// </summary>
    bool checkCrc;


    bool isEncrypted;
    ZipArchive archive;
    internal ZipEntry(ZipArchive A_0)
    {
        archive = A_0;
    }
    /// <summary>
    /// The name must be non-empty because NeedsUnicode throws on null or empty. Any character above
    /// 255 sets UnicodeFileName, so the name is encoded as UTF-8 rather than with Encoding.Default.
    /// </summary>
    public ZipEntry(ZipArchive A_0, string A_1, Stream A_2, bool A_3, FileAttributes A_4)
        : this(A_0)
    {
        this.fileName = A_1;
        this.ownsStream = A_3;
        this.stream = A_2;
        this.attributes = (int)A_4;
        if (this.NeedsUnicode(this.fileName))
        {
            this.flags |= GeneralPurposeBitFlags.UnicodeFileName;
        }

    }

    public string FileName
    {
        get
        {
            return this.fileName;
        }
        set
        {
            if (value == null) throw new ArgumentOutOfRangeException(BookmarkStart.b("", 18));
            if (value.Length == 0) throw new ArgumentOutOfRangeException(BookmarkStart.b("", 18));
            this.fileName = value;
        }
    }

    public CompressionMethod CompressionMethod
    {
        get
        {
            return this.compressionMethod;
        }
        set
        {
            this.compressionMethod = value;
        }
    }

    public CompressionLevel CompressionLevel
    {
        get
        {
            return this.compressionLevel;
        }
        set
        {
            // A new level only matters for raw content, so stored bytes are decompressed first;
            // hasData is then false and the next WriteEntry compresses the raw data again.
            if (this.compressionLevel != value)
            {
                if (hasData)
                {
                    this.Decompress();
                }
                this.compressionLevel = value;
            }
        }
    }

    public uint Crc
    {
        get
        {
            return this.crc;
        }
    }

    public Stream DataStream
    {
        get
        {
            // Reading this property has a side effect: stored bytes are turned into readable
            // content on the first read, and later reads return that same stream without
            // decompressing again.
            if (hasData)
            {
                Decompress();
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

    public bool OwnsStream
    {
        get
        {
            return this.ownsStream;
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
            return (FileAttributes)this.attributes;
        }
        set
        {
            this.attributes = (int)value;
        }
    }

    public bool IsEncrypted
    {
        get
        {
            return this.isEncrypted;
        }
        set
        {
            this.isEncrypted = value;
        }
    }

    public void LoadFromSource(CompressingStream A_0)
    {
        if (A_0 == null) throw new ArgumentNullException(BookmarkStart.b("", 9));
        // Any current stream is closed only if the entry owned it.
        if (this.stream != null) { if (this.ownsStream) { this.stream.Close(); } }
        // The stream returned by Finish becomes the stored bytes: its length gives compressedSize,
        // BytesWritten the uncompressed size and CurrentChecksum the crc. hasData marks it as
        // already compressed so WriteData copies it unchanged, and the entry does not take
        // ownership of it.
        this.stream = A_0.Finish();
        this.compressedSize = this.stream.Length;
        this.uncompressedSize = A_0.BytesWritten();
        this.hasData = true;
        this.crc = A_0.CurrentChecksum();
        this.ownsStream = false;
    }

    public void SetStream(Stream A_0, bool A_1)
    {
        if (this.stream != null) { if (this.ownsStream) { this.stream.Close(); } }
        this.ownsStream = A_1;
        this.stream = A_0;
        // Reset must run before the size is set because it also zeroes uncompressedSize; a null
        // stream leaves the size at zero. With hasData cleared, the new stream counts as raw
        // content to be compressed on write.
        this.Reset();
        this.uncompressedSize = A_0 != null ? A_0.Length : 0;
    }

    public void Reset()
    {
        this.compressedSize = 0;
        this.uncompressedSize = 0;
        this.hasData = false;
        // Clearing crc matters because WriteData computes a checksum for Stored data only when crc
        // is zero.
        this.crc = 0;
    }

    internal void WriteEntry(Stream A_0)
    {
        // An absent or empty stream is written as Stored with no data, since WriteData writes
        // nothing when the length is zero.
        if (this.stream == null || this.stream.Length == 0)
        {
            this.compressionLevel = CompressionLevel.NoCompression;
            this.compressionMethod = CompressionMethod.Stored;
        }
        // The local header goes out with the current crc and sizes as placeholders, the data
        // follows, and UpdateLocalHeader seeks back to fill in the final values, so the output
        // stream must be seekable.
        this.WriteLocalHeader(A_0);
        this.WriteData(A_0);
        this.UpdateLocalHeader(A_0);
    }

    internal void CloseStream()
    {
        if (this.stream != null)
        {
            this.stream.Flush();
            if (this.ownsStream)
            {
                this.stream.Close();
            }
            this.stream = null;
            // Clearing fileName is what lets Dispose act once, since Dispose does nothing when
            // fileName is null.
            this.fileName = null;
        }
    }

    internal void WriteCentralHeader(Stream A_0)
    {
        // Central directory record in ZIP layout: signature, version made by, version needed to
        // extract, flags and method.
        A_0.Write(BitConverter.GetBytes(33639248), 0, 4);
        A_0.Write(BitConverter.GetBytes((short)45), 0, 2);
        A_0.Write(BitConverter.GetBytes((short)20), 0, 2);
        A_0.Write(BitConverter.GetBytes((short)this.flags), 0, 2);
        A_0.Write(BitConverter.GetBytes((short)this.compressionMethod), 0, 2);

        // The DOS time sits in the low 16 bits and the date in the high 16 bits; writing the bytes
        // lowest first puts the time field before the date field, as the record layout expects.
        int sqt = this.ToDosDateTime(DateTime.Now);
        byte[] numArray = new byte[4];
        numArray[0] = (byte)(sqt & 255);
        numArray[1] = (byte)((sqt & 65280) >> 8);
        numArray[2] = (byte)((sqt & 16711680) >> 16);
        numArray[3] = (byte)((sqt & 4278190080L) >> 24);
        byte[] numArray1 = numArray;

        A_0.Write(numArray1, 0, 4);
        A_0.Write(BitConverter.GetBytes(this.crc), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)this.compressedSize), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)this.uncompressedSize), 0, 4);
        // The name encoding follows the UnicodeFileName flag, and the same encoding produces both
        // the length field and the name bytes, so the two agree.
        Encoding encod = (this.flags & GeneralPurposeBitFlags.UnicodeFileName) != 0 ? Encoding.UTF8 : Encoding.Default;
        byte[] bytes = encod.GetBytes(this.fileName);
        A_0.Write(BitConverter.GetBytes((short)bytes.Length), 0, 2);
        // These eight zero bytes are the extra field length, comment length, disk number start and
        // internal attributes, so no extra field or comment follows the name.
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        // External attributes carry the FileAttributes value, followed by localHeaderOffset as
        // recorded by WriteLocalHeader or read by ReadCentralHeader.
        A_0.Write(BitConverter.GetBytes(this.attributes), 0, 4);
        A_0.Write(BitConverter.GetBytes(this.localHeaderOffset), 0, 4);
        byte[] bytes1 = encod.GetBytes(this.fileName);
        A_0.Write(bytes1, 0, bytes1.Length);
    }

    private int ToDosDateTime(DateTime A_0)
    {
        A_0 = A_0.ToLocalTime();
        // Date bits: day in 0 to 4, month in 5 to 8, years since 1980 in 9 to 15. Time bits:
        // halved seconds in 0 to 4, minutes in 5 to 10, hours in 11 to 15. For 13:45:30 the time
        // word is 15 + 45<<5 + 13<<11 = 15 + 1440 + 26624 = 28079; odd seconds lose their last
        // bit.
        ushort sqt = (ushort)(A_0.Day & 31 | (A_0.Month << 5 & 480) | (A_0.Year - 1980 << 9 & 65024));
        ushort num = (ushort)(A_0.Second / 2 & 31 | (A_0.Minute << 5 & 2016) | (A_0.Hour << 11 & 63488));
        return sqt << 16 | num;
    }

    internal void ReadCentralHeader(Stream A_0)
    {
        // The stream must already be past the four-byte record signature; these four bytes are the
        // version-made-by and version-needed fields.
        A_0.Position += 4;
        this.flags = (GeneralPurposeBitFlags)ZipArchive.ReadInt16(A_0);
        this.compressionMethod = (CompressionMethod)ZipArchive.ReadInt16(A_0);
        // Entries read from an archive start with hasData true, because the bytes OpenEntry loads
        // are in stored form, not raw content.
        this.hasData = true;
        // Skips the DOS time and date.
        A_0.Position += 4;
        this.crc = (uint)ZipArchive.ReadInt32(A_0);
        this.compressedSize = ZipArchive.ReadInt32(A_0);
        this.uncompressedSize = ZipArchive.ReadInt32(A_0);
        // Name, extra field and comment lengths, in that order; the last two are used only to skip
        // those fields at the end.
        int num = ZipArchive.ReadInt16(A_0);
        int num1 = ZipArchive.ReadInt16(A_0);
        int num2 = ZipArchive.ReadInt16(A_0);
        // Skips the disk number start and internal attributes.
        A_0.Position += 4;
        this.attributes = ZipArchive.ReadInt32(A_0);
        this.localHeaderOffset = ZipArchive.ReadInt32(A_0);
        byte[] numArray = new byte[num];
        A_0.Read(numArray, 0, num);
        Encoding encod = (this.flags & GeneralPurposeBitFlags.UnicodeFileName) != 0 ? Encoding.UTF8 : Encoding.Default;
        this.fileName = encod.GetString(numArray, 0, numArray.Length);
        // Leaves the stream at the start of the next central directory record.
        A_0.Position += (num1 + num2); 
    }

    internal void OpenEntry(Stream A_0, bool A_1)
    {
       
        // Requires a seekable stream, and ReadCentralHeader must already have set
        // localHeaderOffset and compressedSize.
        if (A_0 == null) throw new ArgumentNullException(BookmarkStart.b("", 8));
        
        A_0.Position = this.localHeaderOffset;
        this.checkCrc = A_1;
        this.SkipLocalHeader(A_0);
        this.ReadData(A_0);
    }

    private void ReadData(Stream A_0)
    {
        // A compressed size of zero or less means the size is unknown, so the data end is found by
        // scanning for the next record signature, which begins with byte 80 followed by byte 75.
        if (this.compressedSize <= 0)
        {
            long length = A_0.Length;
            long position = A_0.Position;
            int num = 0;
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Capacity = 4096;
            byte num1 = 0;
            byte[] numArray1 = new byte[1];
            while (position <= length)
            {
                int num3 = 1;
                // Reaching the end of the source without finding the pair makes Read return zero
                // and throws, so data of unknown size must be followed by another record.
                if (A_0.Read(numArray1, 0, num3) != num3)
                {
                    throw new ArchiveException(BookmarkStart.b("", 10));
                }
                // By the time the 75 is read, the 80 has already been written, so the source moves
                // back two bytes to sit on the signature. compressedSize excludes that trailing
                // 80: five data bytes before the signature give num 6 and compressedSize 5.
                if (num1 == 80 && numArray1[0] == 75)
                {
                    A_0.Position = A_0.Position - 2;
                    break;
                }
                position = A_0.Position;
                memoryStream.Write(numArray1, 0, num3);
                num1 = numArray1[0];
                num++;
            }
            this.stream = memoryStream;
            this.ownsStream = true;
            this.compressedSize = num - 1;
        }
        else
        {
            // A size larger than the bytes left in the source is rejected before any buffer is
            // allocated.
            if (this.compressedSize > A_0.Length - A_0.Position)
            {
                throw new ArchiveException(BookmarkStart.b("", 10));
            }
            int num4 = (int)this.compressedSize;
            MemoryStream memoryStream1 = new MemoryStream();
            memoryStream1.Capacity = num4;
            byte[] numArray2 = new byte[4096];
            while (num4 > 0)
            {
                // Copies in chunks of at most 4096 bytes, so 10000 bytes are read as 4096, 4096
                // and 1808; any short read throws rather than retrying.
                int num5 = Math.Min(num4, 4096);
                if (A_0.Read(numArray2, 0, num5) != num5)
                {
                    throw new ArchiveException(BookmarkStart.b("", 10));
                }
                memoryStream1.Write(numArray2, 0, num5);
                num4 = num4 - num5;
            }
            // The loaded bytes belong to the entry and stay in stored form until Decompress.
            this.stream = memoryStream1;
            this.ownsStream = true;
        }
    }

    private void SkipLocalHeader(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 5));
        }
        // A wrong local header signature means the offset from the central directory does not
        // point at a header.
        if (ZipArchive.ReadInt32(A_0) != 67324752)
        {
            throw new ArchiveException(BookmarkStart.b("", 5));
        }
        // Skips version, flags, method, time and date, CRC and both sizes, 2+2+2+4+4+4+4 = 22
        // bytes. The local name and extra lengths are then read and skipped, so the stream lands
        // on the data.
        A_0.Position += 22; 
        int num = ZipArchive.ReadInt16(A_0);
        int num1 = ZipArchive.ReadInt16(A_0);
        A_0.Position += (num + num1);
    }

    private void Decompress()
    {
        if (this.hasData)
        {
            // Stored data is already raw, so only hasData is cleared. Deflated data is inflated,
            // and any other method throws NotSupportedException with hasData left true.
            if (this.compressionMethod != CompressionMethod.Stored)
            {
                if (this.compressionMethod != CompressionMethod.Deflated)
                {
                    throw new NotSupportedException(BookmarkStart.b("", 6) + this.compressionMethod.ToString() + BookmarkStart.b("", 6));
                }
                else
                {
                    this.stream.Position = 0;
                    // Encrypted entries are only wrapped in a decompressing stream, with no size
                    // trimming or CRC check; other entries are inflated fully into memory.
                    if (this.isEncrypted)
                    {
                        this.WrapInflateStream();
                    } 
                    else
                    {
                        this.InflateToMemory();
                    }
                }
            }
            this.hasData = false;
        }
    }

    private void InflateWithReader()
    {
        // leaveOpen is true, so the source is closed below only if the entry owns it.
        System.IO.Compression.DeflateStream _DeflateStream = new System.IO.Compression.DeflateStream(this.stream, System.IO.Compression.CompressionMode.Decompress, true);
        MemoryStream memoryStream = new MemoryStream();
        byte[] numArray = new byte[4096];
        long limit = this.uncompressedSize > 0 ? this.uncompressedSize : long.MaxValue;
        int num = 0;
        int num1;
        while (num < limit && (num1 = _DeflateStream.Read(numArray, 0, (int)Math.Min(4096L, limit - num))) > 0)
        {
            memoryStream.Write(numArray, 0, num1);
            num = num + num1;
        }
        // The size is replaced by the count actually produced when it was unknown or larger than
        // that count, so SetLength below never pads with zeros.
        if (this.uncompressedSize <= (long)0 || this.uncompressedSize > (long)num)
        {
            this.uncompressedSize = num;
        }
        if (this.ownsStream)
        {
            this.stream.Close();
        }
        this.ownsStream = true;
        this.stream = memoryStream;
        memoryStream.SetLength(this.uncompressedSize);
        // Trimming capacity to the length makes GetBuffer return exactly the inflated bytes for
        // the CRC check.
        memoryStream.Capacity = (int)this.uncompressedSize;
        if (this.checkCrc)
        {
            this.CheckCrc(memoryStream.GetBuffer());
        }
        this.stream.Position = 0;
    }

    private void WrapInflateStream()
    {
        // When the entry owned the old stream, the deflate stream takes it over and closing the
        // wrapper closes it too. Data is decompressed only as it is read.
        this.stream = new System.IO.Compression.DeflateStream(this.stream, System.IO.Compression.CompressionMode.Decompress, this.ownsStream);
    }

    private void InflateToMemory()
    {
        System.IO.Compression.DeflateStream _InflateStream = new System.IO.Compression.DeflateStream(this.stream, System.IO.Compression.CompressionMode.Decompress, true);
        MemoryStream memoryStream = new MemoryStream();
        memoryStream.Capacity = 4096;
        // A known size caps the output and an unknown one removes the cap. With uncompressedSize
        // 10000, reads ask for 4096, 4096 and then 1808 bytes, and the loop ends at 10000 bytes or
        // on a zero read.
        long limit = this.uncompressedSize > 0 ? this.uncompressedSize : long.MaxValue;
        byte[] numArray = new byte[4096];
        bool flag = false;
        long num = 0;
        while (num < limit)
        {
            int num1 = _InflateStream.Read(numArray, 0, (int)Math.Min(4096L, limit - num));
            int num2 = num1;
            if (num1 > 0)
            {
                flag = true;
                memoryStream.Write(numArray, 0, num2);
                num = num + num2;
            }
            else
            {
                break;
            }
        }
        _InflateStream.Dispose();
        if (this.uncompressedSize <= 0 || this.uncompressedSize > num)
        {
            this.uncompressedSize = num;
        }
        // When no read produced anything, the source is rewound and InflateWithReader makes one
        // more attempt and finishes the entry.
        if (!flag)
        {
            this.stream.Position = 0;
            this.InflateWithReader();
            return;
        }
        // The source is released before the memory stream replaces it, and the CRC check runs only
        // when OpenEntry asked for it.
        if (this.ownsStream)
        {
            this.stream.Close();
        }
        this.ownsStream = true;
        this.stream = memoryStream;
        memoryStream.SetLength(this.uncompressedSize);
        memoryStream.Capacity = (int)this.uncompressedSize;
        if (this.checkCrc)
        {
            this.CheckCrc(memoryStream.GetBuffer());
        }
        this.stream.Position = 0;
    }

    private void WriteLocalHeader(Stream A_0)
    {
        // The current position becomes the offset written to the central record, so the header
        // must start exactly where the entry begins.
        this.localHeaderOffset = (int)A_0.Position;
        A_0.Write(BitConverter.GetBytes(67324752), 0, 4);
        A_0.Write(BitConverter.GetBytes((short)20), 0, 2);
        A_0.Write(BitConverter.GetBytes((short)this.flags), 0, 2);
        A_0.Write(BitConverter.GetBytes((short)this.compressionMethod), 0, 2);

        int sqt = this.ToDosDateTime(DateTime.Now);
        byte[] numArray = new byte[4];
        numArray[0] = (byte)(sqt & 255);
        numArray[1] = (byte)((sqt & 65280) >> 8);
        numArray[2] = (byte)((sqt & 16711680) >> 16);
        numArray[3] = (byte)((sqt & 4278190080L) >> 24);
        byte[] numArray1 = numArray;

        A_0.Write(numArray1, 0, 4);
        // The CRC and sizes written next are placeholders that UpdateLocalHeader overwrites.
        this.crcPosition = A_0.Position;
        A_0.Write(BitConverter.GetBytes(this.crc), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)this.compressedSize), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)this.uncompressedSize), 0, 4);
        Encoding encod = (this.flags & GeneralPurposeBitFlags.UnicodeFileName) != 0 ? Encoding.UTF8 : Encoding.Default;
        byte[] bytes = encod.GetBytes(this.fileName);
        int length = bytes.Length;
        A_0.Write(BitConverter.GetBytes((short)length), 0, 2);
        // Zero extra field length.
        A_0.WriteByte(0);
        A_0.WriteByte(0);
        A_0.Write(bytes, 0, bytes.Length);
    }

    private void WriteData(Stream A_0)
    {
        // With a missing or empty stream nothing is written and compressedSize keeps its value.
        long num = this.stream != null ? this.stream.Length : 0;
        if (num <= 0)
        {
            return;
        }
        long num1 = A_0.Position;
        // Stored bytes, coming from LoadFromSource or from the archive, and raw content under
        // Stored are both copied unchanged.
        if (this.hasData || this.compressionMethod == CompressionMethod.Stored)
        {
            this.stream.Position = 0;
            byte[] numArray = new byte[4096];
            // A checksum is computed only for Stored content whose crc is still zero; already
            // compressed data keeps the crc it came with. The previous value is passed into each
            // chunk's call.
            bool computeCrc = this.compressionMethod == CompressionMethod.Stored && this.crc == 0;
            while (num > 0)
            {
                int num2 = this.stream.Read(numArray, 0, 4096);
                A_0.Write(numArray, 0, num2);
                num = num - num2;
                if (computeCrc)
                {
                    this.crc = Crc32.ahkt(numArray, 0, num2, this.crc);
                }
            }
        }
        else if (this.compressionMethod == CompressionMethod.Deflated)
        {
            // Raw content is compressed through the stream the archive's Factory builds around
            // A_0. uncompressedSize becomes the raw length, and the CRC is taken over the raw
            // bytes, starting from zero.
            this.uncompressedSize = num;
            this.stream.Position = 0;
            this.crc = 0;
            byte[] numArray1 = new byte[4096];
            Stream stream = this.archive.Factory(A_0);
            while (num > 0)
            {
                int num2 = this.stream.Read(numArray1, 0, 4096);
                stream.Write(numArray1, 0, num2);
                num = num - num2;
                this.crc = Crc32.ahkt(numArray1, 0, num2, this.crc);
            }
            // The compressing stream is closed before the size is measured from A_0's position, so
            // anything written on close is counted.
            stream.Close();
        }
        // For raw content with any other method nothing is written and the size comes out as zero.
        this.compressedSize = A_0.Position - num1;
    }

    private void UpdateLocalHeader(Stream A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 10));
        }
        // The position is restored afterwards so the next entry continues after this entry's data.
        long position = A_0.Position;
        A_0.Position = this.crcPosition;
        A_0.Write(BitConverter.GetBytes(this.crc), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)this.compressedSize), 0, 4);
        A_0.Write(BitConverter.GetBytes((int)this.uncompressedSize), 0, 4);
        A_0.Position = position;
    }

    private void CheckCrc()
    {
        this.stream.Position = 0;
        if (Crc32.ahkt(this.stream, (int)this.uncompressedSize) != this.crc)
        {
            throw new ArchiveException(BookmarkStart.b("", 7));
        }
    }

    private void CheckCrc(byte[] A_0)
    {
        // Covers the first uncompressedSize bytes of the buffer, starting from a zero checksum,
        // and throws ArchiveException on a mismatch.
        if (Crc32.ahkt(A_0, 0, (int)this.uncompressedSize, 0) != this.crc)
        {
            throw new ArchiveException(BookmarkStart.b("", 9));
        }
    }

    internal ZipEntry Clone()
    {
        // MemberwiseClone shares every field, including the archive reference and ownsStream. Only
        // the stream is replaced by an in-memory copy, so the clone can be read or closed without
        // touching the original's data.
        ZipEntry _ZipEntry = (ZipEntry)this.MemberwiseClone();
        _ZipEntry.stream = ZipEntry.CopyToMemory(this.stream);
        return _ZipEntry;
    }

    public static Stream CopyToMemory(Stream A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        // The source must be seekable, with a length that fits int. The whole stream is copied
        // from offset zero, whatever its current position.
        long position = A_0.Position;
        MemoryStream memoryStream = new MemoryStream((int)A_0.Length);
        A_0.Position = 0;
        byte[] numArray = new byte[32768];
        while (true)
        {
            int num = A_0.Read(numArray, 0, 32768);
            int num1 = num;
            if (num != 0)
            {
                memoryStream.Write(numArray, 0, num1);
            }
            else
            {
                break;
            }
        }
        // The source and the copy both end at the source's original position, so reading resumes
        // where it was.
        A_0.Position = position;
        memoryStream.Position = position;
        return memoryStream;
    }

    #region IDisposable Members

    public void Dispose()
    {
        // A null fileName marks the entry as already released, which keeps a second Dispose or the
        // finalizer from running the cleanup again.
        if (this.fileName != null)
        {
            this.CloseStream();
            this.fileName = null;
            GC.SuppressFinalize(this);
        }

    }

    ~ZipEntry()
    {
        // Runs the same cleanup when Dispose was never called.
        this.Dispose();
    }
    #endregion

    private bool NeedsUnicode(string A_0)
    {
        bool flag = false;
        // Null or empty names throw ArgumentException, so this call also validates names passed to
        // the constructor.
        if (A_0 == null || A_0 == string.Empty)
        {
            throw new ArgumentException(BookmarkStart.b("", 15));
        }
        char[] charArray = A_0.ToCharArray();
        char[] numArray = charArray;
        for (int i = 0; i < numArray.Length; i++)
        {
            char chr = numArray[i];

            // Characters up to 255 fit the single-byte range; any higher one sets the flag, and
            // the loop still runs through the rest of the name.
            if (chr <= 255)
            {
                continue;
            }
            flag = true;
        }
        return flag;
    }
}
