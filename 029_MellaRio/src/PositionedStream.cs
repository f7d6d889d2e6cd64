using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Zip format constants.
/// </summary>
[System.CLSCompliant(false)]
internal sealed class ZipConstants
{
    /// <summary>
    /// Valid zip local file header.
    /// </summary>
    public const int LocalFileHeaderSignature = 0x04034b50;

    /// <summary>
    /// Minimum version.
    /// </summary>
    public const int MinimumVersion = 4;

    /// <summary>
    /// Buffer size for unzipping data.
    /// </summary>
    public const int BufferSize = 0x1000;

    /// <summary>
    /// Version needed to extract.
    /// </summary>
    public const short VersionNeededToExtract = 20;

    /// <summary>
    /// Version needed to extract Zip64 entries.
    /// </summary>
    public const short Zip64VersionNeeded = 45;

    /// <summary>
    /// Deflate compression method.
    /// </summary>
    public const int DeflateMethod = 2;

    /// <summary>
    /// Maximal stored version.
    /// </summary>
    public const int MaxStoredVersion = 4;

    /// <summary>
    /// Central directory signature.
    /// </summary>
    public const int CentralDirectorySignature = 0x02014b50;

    /// <summary>
    /// End of central directory signature.
    /// </summary>
    public const int EndOfCentralDirectorySignature = 0x06054b50;

    /// <summary>
    /// Corresponds to invalid cache element index value.
    /// </summary>
    public const uint InvalidCacheElementIndex = (uint) 0xffffffff;

    /// <summary>
    /// Zip64 end record size.
    /// </summary>
    public const int Zip64EndRecordSize = 12;

    /// <summary>
    /// Zip64 locator size.
    /// </summary>
    public const int Zip64LocatorSize = 80;

    /// <summary>
    /// Private constructor so the class cannot be instantiated.
    /// </summary>
    private ZipConstants()
    {
    }
}

/// <summary>
/// Entry stream which keeps its own position and works directly on the
/// archive when no buffered stream is held.
/// </summary>
internal class PositionedStream : EntryStream, IEntryStream
{
    #region Constants

    /// <summary>
    /// Default block size for stream parts.
    /// </summary>
    private const int DefaultBlockSize = 32768;

    #endregion

    #region Private members

    /// <summary>
    /// Current position within the stream.
    /// </summary>
    private long position;

    #endregion

    #region Constructors and destructors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="ole">Archive which contains this stream.</param>
    /// <param name="dirEntry">Referenced entry.</param>
    public PositionedStream(EmbeddingArchive ole, PackageEntry dirEntry)
        : base(ole, dirEntry)
    {
    }

    #endregion

    #region Reading

    /// <summary>
    /// Resets the source.
    /// </summary>
    public override void Reset()
    {
        // The base reset runs only for entries smaller than 0x8000 bytes. The own position is
        // always set back to zero.
        if (GetEntry().GetSize() < 0x8000)
            base.Reset();
        this.position = 0;
    }

    /// <summary>
    /// Performs reading from the storage.
    /// </summary>
    /// <param name="bytes">Array of <see cref="Byte"/>s to fill with
    /// read data.</param>
    /// <param name="offset">Zero based index at which to start filling
    /// <paramref name="bytes"/>.</param>
    /// <param name="count">Amount of bytes to read.</param>
    /// <returns>Amount of bytes actually been read.</returns>
    public override int Read(byte [] bytes, int offset, int count)
    {
        int readen;
        // When a buffered stream is held, reads go through it. Otherwise data is read straight
        // from the archive at the tracked position.
        if (GetStream() != null)
            readen = base.Read(bytes, offset, count);
        else if (offset == 0)
            readen = this.GetArchive().ReadData(GetEntry(), this.position,
                bytes, count);
        else
        {
            byte [] temp = new byte [count];
            readen = this.GetArchive().ReadData(GetEntry(), this.position,
                temp, count);
            Buffer.BlockCopy(temp, 0, bytes, offset, readen);
        }
        // The position advances by the bytes actually read, not by count, so a short read leaves
        // it at the true end.
        this.position += readen;
        return readen;
    }

    #endregion

    #region Writing

    /// <summary>
    /// Writes to the storage.
    /// </summary>
    /// <param name="bytes">Array of <see cref="Byte"/>s to read from.</param>
    /// <param name="offset">Zero based index in <paramref name="bytes"/> to start from.</param>
    /// <param name="count">Amount of bytes to write.</param>
    public override void Write(byte [] bytes, int offset, int count)
    {
        if (this.GetStream() != null)
        {
            base.Write(bytes, offset, count);

            // Once the buffer grows past 0x8000 (32768) bytes, it is saved into the archive and
            // dropped. From then on, writes go directly to the archive at the tracked position.
            if (this.GetStream().Length > 0x8000)
            {
                this.GetArchive().SaveStream(GetEntry(), this.GetStream());
                this.SetStream(null);
            }
        }
        else
            this.GetArchive().WriteData(GetEntry(), this.position,
               bytes, offset, count);
        // The position always advances by count, on both the buffered and the direct path.
        this.position += count;
    }

    #endregion

    #region Stream implementation

    /// <summary>
    /// Seeks to the specified position.
    /// </summary>
    /// <returns>Requested position.</returns>
    public override long Seek(long offset, SeekOrigin origin)
    {
        // The buffered stream is moved too, so it stays in step with the tracked position.
        if (GetStream() != null)
            GetStream().Seek(offset, origin);

        switch (origin)
        {
            case SeekOrigin.Begin:
                this.position = offset;
                break;

            case SeekOrigin.Current:
                this.position += offset;
                break;

            case SeekOrigin.End:
                // End-relative seeks use the entry's recorded size, even while a buffer is held.
                this.position = GetEntry().GetSize() + offset;
                break;
        }

        return this.position;
    }

    /// <summary>
    /// Sets stream length.
    /// </summary>
    /// <param name="value">New length.</param>
    public override void SetLength(long value)
    {
        if (GetStream() != null)
            base.SetLength(value);
        // The entry size is updated whether or not a buffer is held. The value is cast to uint.
        GetEntry().SetSize((uint)value);
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Gets data length.
    /// </summary>
    public override long Length
    {
        get
        {
            // While a buffer is held, its length is reported. After it is dropped, the entry's
            // size is reported.
            if (GetStream() != null)
                return GetStream().Length;

            return GetEntry().GetSize();
        }
    }

    /// <summary>
    /// Gets or sets stream position.
    /// </summary>
    public override long Position
    {
        get
        {
            return this.position;
        }

        set
        {
            // Setting the position keeps the buffered stream and the own position in step.
            if (GetStream() != null)
                GetStream().Position = value;

            this.position = value;
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Flushes buffers if applicable.
    /// </summary>
    public override void Flush()
    {
        // Only a held buffer is flushed. Direct archive writes have nothing to flush here.
        if (GetStream() != null)
            base.Flush();
    }

    #endregion
}
