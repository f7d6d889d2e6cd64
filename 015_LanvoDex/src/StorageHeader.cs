/*
 * Holds the fixed header fields of a compound storage file and converts them to and from a binary
 * stream. The reading constructor checks the 8-byte signature and the major version. It then skips
 * the class id and the reserved slots and fills the fields in the same order that Write emits
 * them. The parameterless constructor sets the defaults for a new file. Write puts zeros in the
 * class id and reserved slots and a fixed 65534 marker in the slot that the reader skips.
 */
using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Header of a compound storage file.
/// </summary>
internal class StorageHeader
{
    internal const int ReservedCodeA = 109;
    internal const int ReservedCodeB = 76;
    private const int MaxMajorVersion = 3;
    private const long HeaderSignature = -2226271756974174256L;
    private const int ClsidSize = 16;

    internal int DifatStartSector;
    internal int DirectoryStartSector;
    internal int TransactionSignature;
    internal int FatSectorCount;
    internal ushort MajorVersion;
    internal uint MiniStreamCutoff;
    internal ushort MiniSectorShift;
    internal ushort MinorVersion;
    internal uint DifatSectorCount;
    internal uint MiniFatStartSector;
    internal uint MiniFatSectorCount;
    internal ushort SectorShift;

    internal StorageHeader()
    {
        MinorVersion = 33;
        MajorVersion = MaxMajorVersion;
        // A shift gives the size as a power of two: 9 means 512-byte sectors, and 6 means 64-byte
        // mini sectors.
        SectorShift = 9;
        MiniSectorShift = 6;
        MiniStreamCutoff = 4096u;
    }

    internal StorageHeader(BinaryReader reader)
    {
        int key = 15;
        long signature = reader.ReadInt64();
        if (signature != HeaderSignature)
        {
            // The check runs before any other read, so a rejected stream has advanced only 8
            // bytes.
            throw new InvalidOperationException(PdfNamedAction.b("", key));
        }
        // The class id is discarded, and Write puts 16 zero bytes in its place.
        reader.ReadBytes(ClsidSize);
        MinorVersion = reader.ReadUInt16();
        MajorVersion = reader.ReadUInt16();
        if (MajorVersion > MaxMajorVersion)
        {
            // Versions above 3 are rejected after 28 bytes have been read, which is 8 for the
            // signature, 16 for the class id and 4 for the two versions.
            throw new NotSupportedException(PdfNamedAction.b("", key));
        }
        reader.ReadUInt16();
        SectorShift = reader.ReadUInt16();
        MiniSectorShift = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        DirectoryStartSector = reader.ReadInt32();
        TransactionSignature = reader.ReadInt32();
        MiniFatStartSector = reader.ReadUInt32();
        reader.ReadUInt32();
        MiniStreamCutoff = reader.ReadUInt32();
        MiniFatSectorCount = reader.ReadUInt32();
        FatSectorCount = reader.ReadInt32();
        DifatSectorCount = reader.ReadUInt32();
        DifatStartSector = reader.ReadInt32();
    }

    /// <summary>
    /// Gets the size of the allocation table in bytes.
    /// </summary>
    internal int FatSize
    {
        // This uses a fixed 512 bytes per sector, the size the default SectorShift of 9 gives. For
        // example, 3 FAT sectors give 1536 bytes.
        get { return FatSectorCount * 512; }
    }

    /// <summary>
    /// Writes the header.
    /// </summary>
    internal void Write(BinaryWriter writer)
    {
        writer.Write(HeaderSignature);
        writer.Write(new byte[ClsidSize]);
        writer.Write(MinorVersion);
        writer.Write(MajorVersion);
        // This is the byte-order mark 0xFFFE, written in the slot that the reading constructor
        // skips without checking.
        writer.Write((ushort)65534);
        writer.Write(SectorShift);
        writer.Write(MiniSectorShift);
        writer.Write((short)0);
        writer.Write(0);
        writer.Write(DirectoryStartSector);
        writer.Write(TransactionSignature);
        writer.Write(MiniFatStartSector);
        writer.Write(0);
        writer.Write(MiniStreamCutoff);
        writer.Write(MiniFatSectorCount);
        writer.Write(FatSectorCount);
        writer.Write(DifatSectorCount);
        writer.Write(DifatStartSector);
    }

    /// <summary>
    /// Determines whether a stream of the given length is stored outside the mini stream.
    /// </summary>
    internal bool IsLargeStream(long length)
    {
        // With the default cutoff of 4096, a 4095-byte stream is small and belongs in the mini
        // stream, while a 4096-byte stream is large.
        return length >= MiniStreamCutoff;
    }
}
