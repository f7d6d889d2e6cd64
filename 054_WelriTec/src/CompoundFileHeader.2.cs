/*
 * Holds the fixed fields of a compound-file header and moves them to and from a binary stream. The
 * reading constructor and WriteTo handle the fields in the same order and byte widths, 76 bytes in
 * all. HeaderSize therefore marks where the 109 four-byte DIFAT entries begin, and 76 + 109 × 4 =
 * 512. The parameterless constructor supplies defaults for a new file.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using WelriTec;

internal class CompoundFileHeader
{
    internal const int DifatInHeaderCount = 109;

    internal const int HeaderSize = 76;

    private const int MaxMajorVersion = 3;

    private const long Signature = -2226271756974174256L;

    private const int ClsidSize = 16;

    internal int DifatSectorCount;

    internal int FatSectorCount;

    internal int FirstDirectorySector;

    internal int MiniFatSectorCount;

    internal ushort MajorVersion;

    internal uint MiniStreamCutoffSize;

    internal ushort MiniSectorShift;

    internal ushort MinorVersion;

    internal uint FirstDifatSector;

    internal uint TransactionSignature;

    internal uint FirstMiniFatSector;

    internal ushort SectorShift;

    /// <summary>
    /// Shift 9 gives 512-byte sectors and shift 6 gives 64-byte mini sectors.
    /// </summary>
    internal CompoundFileHeader()
    {
        MinorVersion = 33;
        MajorVersion = 3;
        SectorShift = 9;
        MiniSectorShift = 6;
        MiniStreamCutoffSize = 4096u;
    }

    /// <summary>
    /// The reader must be at the header's first byte. A wrong signature throws
    /// InvalidOperationException and a major version above 3 throws NotSupportedException. The
    /// class identifier, byte-order mark and reserved fields are read and discarded.
    /// </summary>
    internal CompoundFileHeader(BinaryReader reader)
    {
        long signature = reader.ReadInt64();
        if (signature != -2226271756974174256L)
        {
            throw new InvalidOperationException(BookmarkStart.b("", 4));
        }
        reader.ReadBytes(16);
        MinorVersion = reader.ReadUInt16();
        MajorVersion = reader.ReadUInt16();
        if (MajorVersion > 3)
        {
            throw new NotSupportedException(BookmarkStart.b("", 4));
        }
        reader.ReadUInt16();
        SectorShift = reader.ReadUInt16();
        MiniSectorShift = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        FatSectorCount = reader.ReadInt32();
        FirstDirectorySector = reader.ReadInt32();
        TransactionSignature = reader.ReadUInt32();
        reader.ReadUInt32();
        MiniStreamCutoffSize = reader.ReadUInt32();
        FirstMiniFatSector = reader.ReadUInt32();
        MiniFatSectorCount = reader.ReadInt32();
        FirstDifatSector = reader.ReadUInt32();
        DifatSectorCount = reader.ReadInt32();
    }

    [SpecialName]
    internal int MiniFatByteSize()
    {
        // Uses a fixed 512 bytes per sector rather than SectorShift.
        return MiniFatSectorCount * 512;
    }

    internal void WriteTo(BinaryWriter writer)
    {
        writer.Write(-2226271756974174256L);
        writer.Write(new byte[16]);
        writer.Write(MinorVersion);
        writer.Write(MajorVersion);
        // The byte-order mark, which the reader skips rather than checks.
        writer.Write((ushort)65534);
        writer.Write(SectorShift);
        writer.Write(MiniSectorShift);
        // Zero-filled reserved fields, two bytes then four, matching the two values the reader
        // discards.
        writer.Write((short)0);
        writer.Write(0);
        writer.Write(FatSectorCount);
        writer.Write(FirstDirectorySector);
        writer.Write(TransactionSignature);
        writer.Write(0);
        writer.Write(MiniStreamCutoffSize);
        writer.Write(FirstMiniFatSector);
        writer.Write(MiniFatSectorCount);
        writer.Write(FirstDifatSector);
        writer.Write(DifatSectorCount);
    }

    internal bool IsSmallStream(long size)
    {
        return size >= MiniStreamCutoffSize;
    }
}
