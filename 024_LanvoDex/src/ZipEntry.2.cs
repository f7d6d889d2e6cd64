/*
 * Holds one ZIP entry and moves its bytes between a data stream and the ZIP byte layout. When
 * reading, ReadLocalHeader parses a central-directory-style record, and LoadEntry then seeks to
 * the stored local header offset, skips that header and buffers the still-compressed bytes.
 * Decompress inflates those bytes lazily, when DataStream is read or CompressionLevel changes.
 * When writing, WriteData emits a local header with provisional CRC and sizes, writes raw or
 * deflated data, then seeks back to patch them, and WriteCentralDirectoryHeader later records the
 * header offset. mIsArchived tracks whether mDataStream holds compressed bytes, and
 * mLeaveStreamOpen decides whether the entry closes a stream it replaces or releases.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Spire.Compression.Zip;
using CompressionLevel = Spire.Compression.CompressionLevel;

internal class ZipEntry : IDisposable
{
    #region Constant Fields
    /// <summary>
    /// Highest code for a single-byte name character; IsUnicode compares every character against
    /// it.
    /// </summary>
    private const int MaxAnsiChar = 255;
    #endregion

    #region Fields
    private string mFileName;
    private CompressionMethod mCompressionMethod = CompressionMethod.Deflated;
    private CompressionLevel mCompressionLevel = CompressionLevel.Normal;
    private uint mCrc32;
    private Stream mDataStream;
    private long mCompressedSize;
    private long mUncompressedSize;
    /// <summary>
    /// Despite its name, true means this entry closes mDataStream when the stream is replaced or
    /// released, and false means the caller keeps ownership.
    /// </summary>
    private bool mLeaveStreamOpen;
    /// <summary>
    /// True while mDataStream holds compressed bytes as read from an archive; Decompress clears it.
    /// </summary>
    private bool mIsArchived;
    /// <summary>
    /// Archive position of the CRC field in the local header, saved so UpdateLocalHeader can
    /// overwrite CRC and both sizes after the data is written.
    /// </summary>
    private long mCrcPosition;
    /// <summary>
    /// Set by WriteLocalHeader or read from the directory record, then written into the central
    /// directory and used by LoadEntry to seek.
    /// </summary>
    private int mLocalHeaderOffset;
    private GeneralPurposeBitFlags mFlags;
    private int mAttributes;
    private bool mCheckCrc;
    private bool mNeedsRecompression;
    private ZipArchive mArchive;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the name of the entry.
    /// </summary>
    public string FileName
    {
        get { return mFileName; }
        set
        {
            // Null and empty names are both rejected with ArgumentOutOfRangeException rather than
            // ArgumentNullException.
            if (value == null) { throw new ArgumentOutOfRangeException(spr6717.pjb(0, 5)); }
            if (value.Length == 0) { throw new ArgumentOutOfRangeException(spr6717.pjb(23, 4)); }

            mFileName = value;
        }
    }

    /// <summary>
    /// Gets or sets the compression method that will be used.
    /// </summary>
    public CompressionMethod CompressionMethod
    {
        get { return mCompressionMethod; }
        set { mCompressionMethod = value; }
    }

    /// <summary>
    /// Gets or sets the level of compression that will be used.
    /// </summary>
    public CompressionLevel CompressionLevel
    {
        get { return mCompressionLevel; }
        set
        {
            if (mCompressionLevel == value) return;

            // Archived data is copied to the archive verbatim on write, so it is inflated first,
            // and a changed level then takes effect when the entry is recompressed.
            if (mIsArchived)
                Decompress();

            mCompressionLevel = value;
        }
    }

    /// <summary>
    /// Gets the Cyclical Redundancy Check value of the uncompressed data.
    /// </summary>
    public uint Crc32
    {
        get { return mCrc32; }
    }

    /// <summary>
    /// Gets the stream associated with the entry.
    /// </summary>
    public Stream DataStream
    {
        get
        {
            // Reading the stream forces inflation, so callers always get uncompressed bytes, or a
            // lazily inflating wrapper when NeedsRecompression is set.
            if (mIsArchived) { Decompress(); }

            return mDataStream;
        }
    }

    /// <summary>
    /// Gets the compressed length of the data in bytes.
    /// </summary>
    public long CompressedSize
    {
        get { return mCompressedSize; }
    }

    /// <summary>
    /// Gets the uncompressed length of the data in bytes.
    /// </summary>
    public long UncompressedSize
    {
        get { return mUncompressedSize; }
    }

    /// <summary>
    /// Gets whether the data stream is left open.
    /// </summary>
    public bool LeaveStreamOpen
    {
        get { return mLeaveStreamOpen; }
    }

    /// <summary>
    /// Gets whether the data stream contains compressed data.
    /// </summary>
    public bool IsArchived
    {
        get { return mIsArchived; }
    }

    public FileAttributes Attributes
    {
        get { return (FileAttributes)mAttributes; }
        set { mAttributes = (int)value; }
    }

    public bool NeedsRecompression
    {
        get { return mNeedsRecompression; }
        set { mNeedsRecompression = value; }
    }

    #endregion

    #region Construction

    internal ZipEntry(ZipArchive archive)
    {
        mArchive = archive;
    }

    public ZipEntry(ZipArchive archive, string entryName, Stream data, bool canWrite, FileAttributes attributes)
        : this(archive)
    {
        mFileName = entryName;
        mLeaveStreamOpen = canWrite;
        mDataStream = data;
        mAttributes = (int)attributes;

        // Any character above 255 switches the name to UTF-8 and sets the flag that the header
        // writers later test; otherwise Encoding.Default is used.
        if (IsUnicode(mFileName))
            mFlags |= GeneralPurposeBitFlags.UnicodeEncoding;
    }

    #endregion

    #region Methods

    public void LoadFromSource(EntrySource file)
    {
        if (file == null)
        {
            throw new ArgumentNullException(spr6717.pjb(52, 4));
        }

        // The old stream is closed only if this entry owned it.
        if (mDataStream != null && mLeaveStreamOpen)
        {
            mDataStream.Close();
        }

        mDataStream = file.qsh();
        mCompressedSize = mDataStream.Length;
        mUncompressedSize = file.qsj();
        // The source supplies compressed bytes with known sizes and CRC, so the entry is marked
        // archived and the CRC is kept instead of recomputed.
        mIsArchived = true;
        mCrc32 = file.qsi();
        // The entry does not close a stream obtained from the source.
        mLeaveStreamOpen = false;
    }

    public void AssignStream(Stream source, bool canWrite)
    {
        if(mDataStream != null && mLeaveStreamOpen)
        {
            mDataStream.Close();
        }
        mLeaveStreamOpen = canWrite;
        mDataStream = source;
        // ResetState zeroes the uncompressed size, so the size must be taken from the new stream
        // after this call; a null source leaves it at 0.
        ResetState();
        mUncompressedSize = source != null ? source.Length : 0;
    }

    public void ResetState()
    {
        mCompressedSize = 0;
        mUncompressedSize = 0;
        mIsArchived = false;
        mCrc32 = 0;
    }

    internal void WriteData(Stream archiveStream)
    {
        // Empty or missing data is stored uncompressed, so WriteCompressedData writes nothing and
        // both sizes stay 0.
        if (mDataStream == null || mDataStream.Length == 0)
        {
            mCompressionLevel = CompressionLevel.NoCompression;
            mCompressionMethod = CompressionMethod.Stored;
        }

        // Order matters: the header records mCrcPosition, the data write computes CRC and sizes,
        // and UpdateLocalHeader patches them at that position.
        WriteLocalHeader(archiveStream);
        WriteCompressedData(archiveStream);
        UpdateLocalHeader(archiveStream);
    }

    internal void ReleaseStream()
    {
        if (mDataStream != null)
        {
            mDataStream.Flush();
            if (mLeaveStreamOpen)
            {
                mDataStream.Close();
            }
            // Clearing the name also makes a later Dispose skip this method.
            mDataStream = null;
            mFileName = null;
        }
    }

    internal void WriteCentralDirectoryHeader(Stream archiveStream)
    {
        Encoding entryNameEncoding;

        // Central directory file header signature, followed by the version fields, flags and
        // method.
        archiveStream.Write(BitConverter.GetBytes(0x02014b50), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((short)45), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)20), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)mFlags), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)mCompressionMethod), 0, 2);

        // The timestamp is taken at write time, not from the entry, and is split into four bytes
        // lowest first.
        int dosTime = ToDosDateTime(DateTime.Now);
        byte[] timestamp = new byte[4];

        timestamp[0] = (byte)(dosTime & 0xff);
        timestamp[1] = (byte)((dosTime & 0xff00) >> 8);
        timestamp[2] = (byte)((dosTime & 0xff0000) >> 16);
        timestamp[3] = (byte)((dosTime & 0xff000000) >> 24);

        archiveStream.Write(timestamp, 0, 4);
        timestamp = null;

        archiveStream.Write(BitConverter.GetBytes(mCrc32), 0, 4);
        // Sizes are truncated to 32 bits.
        archiveStream.Write(BitConverter.GetBytes((int)mCompressedSize), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((int)mUncompressedSize), 0, 4);

        if ((mFlags & GeneralPurposeBitFlags.UnicodeEncoding) != 0)
        {
            entryNameEncoding = Encoding.UTF8;
        }
        else
        {
            entryNameEncoding = Encoding.Default;
        }

        int nameLength = entryNameEncoding.GetByteCount(mFileName);

        archiveStream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
        // Extra-field length, comment length, disk number and internal attributes are all written
        // as zero.
        archiveStream.Write(BitConverter.GetBytes((short)0), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)0), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)0), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)0), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((int)mAttributes), 0, 4);
        // Must follow WriteData, which sets mLocalHeaderOffset for this entry.
        archiveStream.Write(BitConverter.GetBytes((int)mLocalHeaderOffset), 0, 4);

        byte[] name = entryNameEncoding.GetBytes(mFileName);
        archiveStream.Write(name, 0, name.Length);

        name = null;
    }

    private int ToDosDateTime(DateTime currentTime)
    {
        currentTime = currentTime.ToLocalTime();

        // Packs day in bits 0 to 4, month in bits 5 to 8 and years since 1980 in bits 9 to 15; day
        // 15 of month 3 gives 15 | 96 = 111 before the year bits.
        ushort ushDate = (ushort)((currentTime.Day & 0x1F) |
                                ((currentTime.Month << 5) & 0x1E0) |
                                (((currentTime.Year - 1980) << 9) & 0xFE00));

        // Seconds are stored halved; 10:30:20 gives 10 | 960 | 20480 = 21450.
        ushort ushTime = (ushort)((currentTime.Second >> 1) |
                                (currentTime.Minute << 5) |
                                (currentTime.Hour << 11));

        // Date occupies the high 16 bits and time the low 16.
        int ret = (int)ushDate << 16 | ushTime;
        return ret;
    }

    internal void ReadLocalHeader(Stream archiveStream)
    {
        // Fields are consumed in the order WriteCentralDirectoryHeader writes them, starting after
        // the signature; the skipped blocks are the version fields, the timestamp and the
        // disk/internal-attribute fields.
        archiveStream.Position += 4;
        mFlags = (GeneralPurposeBitFlags)ZipArchive.tpd(archiveStream);
        mCompressionMethod = (CompressionMethod)ZipArchive.tpd(archiveStream);
        // Data found in an archive is treated as compressed until Decompress runs.
        mIsArchived = true;
        archiveStream.Position += 4;
        mCrc32 = (uint)ZipArchive.tpg(archiveStream);
        mCompressedSize = ZipArchive.tpg(archiveStream);
        mUncompressedSize = ZipArchive.tpg(archiveStream);
        int nameLength = ZipArchive.tpd(archiveStream);
        int extraFieldLength = ZipArchive.tpd(archiveStream);
        int commentLength = ZipArchive.tpd(archiveStream);
        archiveStream.Position += 4;
        mAttributes = ZipArchive.tpg(archiveStream);
        mLocalHeaderOffset = ZipArchive.tpg(archiveStream);

        byte[] name = new byte[nameLength];
        archiveStream.Read(name, 0, nameLength);

        Encoding entryNameEncoding;
        if ((mFlags & GeneralPurposeBitFlags.UnicodeEncoding) != 0)
        {
            entryNameEncoding = Encoding.UTF8;
        }
        else
        {
            entryNameEncoding = Encoding.Default;
        }

        mFileName = entryNameEncoding.GetString(name, 0, name.Length);

        // Leaves the stream at the start of the next record.
        archiveStream.Position += extraFieldLength + commentLength;
        name = null;
    }

    internal void LoadEntry(Stream archiveStream, bool checkCrc)
    {
        if (archiveStream == null)
        {
            throw new ArgumentNullException(spr6717.pjb(52, 4));
        }

        // Requires ReadLocalHeader to have set mLocalHeaderOffset first.
        archiveStream.Position = mLocalHeaderOffset;

        mCheckCrc = checkCrc;
        SkipLocalHeader(archiveStream);
        ReadCompressedData(archiveStream);
    }

    #endregion

    private void ReadCompressedData(Stream archiveStream)
    {
        if (mCompressedSize > 0)
        {
            // Fails before reading if fewer bytes remain in the archive than the recorded
            // compressed size.
            if (mCompressedSize > archiveStream.Length - archiveStream.Position)
            {
                throw new ZipException(spr6717.pjb(56, 17));
            }

            MemoryStream temp = new MemoryStream();
            // Despite its name, this counts compressed bytes still to copy; 10000 bytes are read
            // as 4096, 4096 and 1808.
            int uncompressedSize = (int)mCompressedSize;
            temp.Capacity = uncompressedSize;
            byte[] buffer = new byte[4096];
            int bytesRead;
            while (uncompressedSize > 0)
            {
                bytesRead = Math.Min(uncompressedSize, 4096);
                // A short read is treated as a truncated archive.
                if (archiveStream.Read(buffer, 0, bytesRead) != bytesRead)
                {
                    throw new ZipException(spr6717.pjb(56, 17));
                }
                temp.Write(buffer, 0, bytesRead);
                uncompressedSize -= bytesRead;
            }

            buffer = null;

            mDataStream = temp;
            // The buffered copy belongs to the entry, so it is closed when later replaced.
            mLeaveStreamOpen = true;
        }
    }

    private void SkipLocalHeader(Stream archiveStream)
    {
        if (archiveStream == null) { throw new ArgumentNullException(spr6717.pjb(52, 4)); }

        if (ZipArchive.tpg(archiveStream) != 0x04034b50)
        {
            throw new ZipException(spr6717.pjb(0, 39));
        }

        // In the layout WriteLocalHeader produces, the name length sits 22 bytes after the
        // signature, followed by the extra-field length.
        archiveStream.Position += 22;
        int filenameLength = ZipArchive.tpd(archiveStream);
        int extraFieldLength = ZipArchive.tpd(archiveStream);
        archiveStream.Position += filenameLength + extraFieldLength;
    }

    private void Decompress()
    {
        if (!mIsArchived)
        {
            return;
        }

        // Stored data needs no work beyond clearing the flag; any method other than Deflated or
        // Stored throws.
        if (mCompressionMethod == CompressionMethod.Deflated)
        {
            // Deflated data with a recorded uncompressed size of 0 is left as is, and only the
            // flag is cleared.
            if (mUncompressedSize > 0)
            {
                mDataStream.Position = 0;

                // NeedsRecompression yields a lazy decompressing wrapper instead of a fully
                // inflated memory copy.
                if (mNeedsRecompression)
                {
                    WrapInflaterStream();
                }
                else
                {
                    InflateData();
                }
            }
        }
        else if (mCompressionMethod != CompressionMethod.Stored)
        {
            throw new NotSupportedException(spr6717.pjb(18, 6) + mCompressionMethod.ToString() + spr6717.pjb(18, 6));
        }

        mIsArchived = false;
    }

    #region Io

    /// <summary>
    /// Second attempt at inflation, used by InflateData when the framework DeflateStream yields no
    /// bytes; it reads through DeflateCompressStream's abtw.
    /// </summary>
    private void InflateFallback()
    {
        DeflateCompressStream source;

        source = new DeflateCompressStream(mDataStream, true);
        MemoryStream dest = new MemoryStream();
        byte[] buffer = new byte[4096];

        while (true)
        {
            int bytesRead = source.abtw(buffer, 0, 4096);
            if (bytesRead <= 0)
            {
                break;
            }

            dest.Write(buffer, 0, bytesRead);
        }

        buffer = null;

        // The recorded size is lowered to what was actually produced, so the later SetLength never
        // pads with zeros; longer output is trimmed to the recorded size.
        if (dest.Length < mUncompressedSize)
        {
            mUncompressedSize = dest.Length;
        }

        if (mLeaveStreamOpen)
        {
            mDataStream.Close();
        }
        mLeaveStreamOpen = true;

        if (mDataStream != null)
        {
            mDataStream.Dispose();
        }

        mDataStream = dest;
        dest.SetLength(mUncompressedSize);
        dest.Capacity = (int)mUncompressedSize;

        if (mCheckCrc)
        {
            // GetBuffer returns the backing array, and VerifyCrc checks only its first
            // mUncompressedSize bytes.
            VerifyCrc(dest.GetBuffer());
        }

        mDataStream.Position = 0;
    }

    private void WrapInflaterStream()
    {
        // The wrapper is created with the current ownership flag, so it closes the compressed
        // stream only when the entry owned that stream.
        mDataStream = new DeflateStream(mDataStream, CompressionMode.Decompress, mLeaveStreamOpen);
    }

    private void InflateData()
    {
        DeflateStream source;
        MemoryStream dest;

        source = new DeflateStream(mDataStream, CompressionMode.Decompress, true);
        dest = new MemoryStream();
        byte[] buffer = new byte[4096];
        bool bytesSkiped = false;

        while (true)
        {
            int bytesGot = source.Read(buffer, 0, 4096);
            if (bytesGot <= 0)
            {
                break;
            }
            // Set once any bytes come out; if none do, the data is retried through InflateFallback
            // from position 0.
            bytesSkiped = true;
            dest.Write(buffer, 0, bytesGot);
        }

        buffer = null;
        source.Dispose();

        if (!bytesSkiped)
        {
            dest.Dispose();
            mDataStream.Position = 0;
            InflateFallback();
            return;
        }

        if (dest.Length < mUncompressedSize)
        {
            mUncompressedSize = dest.Length;
        }

        // The compressed stream is closed only if owned, then disposed whenever present, and the
        // new buffer becomes owned by the entry.
        if (mLeaveStreamOpen)
        {
            mDataStream.Close();
        }
        mLeaveStreamOpen = true;

        if (mDataStream != null)
        {
            mDataStream.Dispose();
        }

        mDataStream = dest;
        dest.SetLength(mUncompressedSize);
        dest.Capacity = (int)mUncompressedSize;

        if (mCheckCrc)
        {
            VerifyCrc(dest.GetBuffer());
        }

        mDataStream.Position = 0;
    }

    private void WriteLocalHeader(Stream archiveStream)
    {
        Encoding entryNameEncoding;

        // The offset is truncated to int, as it is later written as a 4-byte field.
        mLocalHeaderOffset = (int)archiveStream.Position;

        archiveStream.Write(BitConverter.GetBytes(0x04034b50), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((short)20), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)mFlags), 0, 2);
        archiveStream.Write(BitConverter.GetBytes((short)mCompressionMethod), 0, 2);
        archiveStream.WriteByte((byte)0);
        archiveStream.WriteByte((byte)0);
        archiveStream.WriteByte((byte)33);
        archiveStream.WriteByte((byte)0);
        // CRC and sizes written here are provisional: zero or stale values are patched by
        // UpdateLocalHeader once the data is written.
        mCrcPosition = archiveStream.Position;
        archiveStream.Write(BitConverter.GetBytes(mCrc32), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((int)mCompressedSize), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((int)mUncompressedSize), 0, 4);

        if ((mFlags & GeneralPurposeBitFlags.UnicodeEncoding) != 0)
        {
            entryNameEncoding = Encoding.UTF8;
        }
        else
        {
            entryNameEncoding = Encoding.Default;
        }

        int nameLength = entryNameEncoding.GetByteCount(mFileName);

        archiveStream.Write(BitConverter.GetBytes((short)nameLength), 0, 2);
        // Extra-field length is zero, so SkipLocalHeader skips only the name when the entry is
        // read back.
        archiveStream.WriteByte((byte)0);
        archiveStream.WriteByte((byte)0);

        byte[] name = entryNameEncoding.GetBytes(mFileName);
        archiveStream.Write(name, 0, name.Length);

        name = null;
    }

    private void WriteCompressedData(Stream archiveStream)
    {
        // Nothing is written for a missing or empty stream, leaving mCompressedSize unchanged.
        long remaining = mDataStream != null ? mDataStream.Length : 0;

        if (remaining <= 0)
        {
            return;
        }

        long startingPosition = archiveStream.Position;

        // Archived data is copied as-is, keeping its loaded CRC; stored data is copied too, and a
        // CRC is computed only if none is set yet.
        if (mIsArchived || mCompressionMethod == CompressionMethod.Stored)
        {
            mDataStream.Position = 0;
            byte[] buffer = new byte[4096];
            bool computeCrc = mCompressionMethod == CompressionMethod.Stored && mCrc32 == 0;

            while (remaining > 0)
            {
                int count = mDataStream.Read(buffer, 0, 4096);
                archiveStream.Write(buffer, 0, count);
                remaining -= count;

                if (computeCrc)
                {
                    mCrc32 = global::Crc32.pjb(buffer, 0, count, mCrc32);
                }
            }

            buffer = null;
        }
        else if (mCompressionMethod == CompressionMethod.Deflated)
        {
            // The uncompressed size and CRC are recomputed from the source bytes, since
            // compression runs over those bytes and not over the output.
            mUncompressedSize = remaining;
            mDataStream.Position = 0;
            mCrc32 = 0;
            byte[] buffer = new byte[4096];
            Stream compressionWriteTarget = mArchive.toy(archiveStream);

            while (remaining > 0)
            {
                int count = mDataStream.Read(buffer, 0, 4096);
                compressionWriteTarget.Write(buffer, 0, count);
                remaining -= count;
                mCrc32 = global::Crc32.pjb(buffer, 0, count, mCrc32);
            }

            buffer = null;
            // Closing the target happens before the position is measured below, so the measured
            // size covers whatever the close writes.
            compressionWriteTarget.Close();
        }

        // Compressed size is the number of bytes the archive stream advanced during the write.
        mCompressedSize = archiveStream.Position - startingPosition;
    }

    private void UpdateLocalHeader(Stream archiveStream)
    {
        if (archiveStream == null)
        {
            throw new ArgumentNullException(spr6717.pjb(0, 15));
        }

        // The archive position is restored so the next entry continues after this entry's data.
        long savedPosition = archiveStream.Position;

        archiveStream.Position = mCrcPosition;
        archiveStream.Write(BitConverter.GetBytes(mCrc32), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((int)mCompressedSize), 0, 4);
        archiveStream.Write(BitConverter.GetBytes((int)mUncompressedSize), 0, 4);

        archiveStream.Position = savedPosition;
    }

    private void VerifyCrc(byte[] data)
    {
        uint crc = global::Crc32.pjb(data, 0, (int)mUncompressedSize, 0u);

        if (crc != mCrc32)
        {
            // Raised when the inflated bytes do not match the CRC recorded for the entry.
            throw new ZipException(LanvoDex.Annotations.Pdf3DActivation.b("", 4));
        }
    }

    #endregion

    #region Clone

    internal ZipEntry Clone()
    {
        // All fields, including the archive reference, are shared with the original except the
        // data stream, which is copied.
        ZipEntry cl = (ZipEntry)MemberwiseClone();
        cl.mDataStream = CopyToMemoryStream(mDataStream);

        return cl;
    }

    #endregion

    #region clonestream
    public static Stream CopyToMemoryStream(Stream inputStream)
    {
        if (inputStream == null)
        {
            return null;
        }

        long startPosition = inputStream.Position;

        // The copy always starts from position 0 whatever the current position; both streams end
        // at the original position.
        MemoryStream result = new MemoryStream((int)inputStream.Length);
        inputStream.Position = 0;

        byte[] temp = new byte[32768];
        int got;

        while ((got = inputStream.Read(temp, 0, 32768)) != 0)
        {
            result.Write(temp, 0, got);
        }

        temp = null;

        inputStream.Position = startPosition;
        result.Position = startPosition;
        return result;
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        if (mDataStream != null)
        {
            mDataStream.Dispose();
        }
        if (mFileName != null)
        {
            ReleaseStream();
            mFileName = null;
            // Finalization is suppressed only when the name was still set.
            GC.SuppressFinalize(this);
        }

        mArchive = null;
    }

    ~ZipEntry()
    {
        Dispose();
    }

    #endregion

    #region SpecificStuff
    private bool IsUnicode(string value)
    {
        if (value == null || value == string.Empty)
        {
            // Null or empty names are rejected; for a non-empty name, "é" (233) keeps the default
            // encoding, while "Ω" (937) returns true.
            throw new ArgumentException(spr6717.pjb(63, 8));
        }

        char[] chars = value.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            char ch = chars[i];
            if (ch > MaxAnsiChar)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
