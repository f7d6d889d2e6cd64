/*
 * Holds the fields of a compound file header and converts them to and from bytes. The reading
 * constructor consumes fields in exactly the order Write emits them, skipping the class-id block
 * and unused slots, so the two must change together. The parameterless constructor gives defaults
 * for a new file: shift 9 means 512-byte sectors, shift 6 means 64-byte mini sectors, and streams
 * under 4096 bytes count as small.
 */
using System;
using System.IO;

using WelriTec;

internal class CompoundFileHeader
{
    /// <summary>
    /// Number of FAT sector slots stored directly in the header (109), matching the 109 used when
    /// reading and writing the chain.
    /// </summary>
    internal const int DifatHeaderSlots = 0x6D;

    /// <summary>
    /// 76 bytes: 8 signature, 16 class id, six 2-byte fields and eleven 4-byte fields, in the order
    /// Write emits them; the header slots start at this offset.
    /// </summary>
    internal const int HeaderSize = 0x4C;

    private const int MaxMajorVersion = 3;

    private const long Signature = -2226271756974174256L;

    private const int ClassIdSize = 16;

    internal int DifatSectorCount;

    internal int FatSectorCount;

    internal int FirstDirectorySector;

    internal int MiniFatSectorCount;

    internal ushort MajorVersion;

    internal uint MiniStreamCutoff;

    internal ushort MiniSectorShift;

    internal ushort MinorVersion;

    internal uint FirstDifatSector;

    internal uint TransactionSignature;

    internal uint FirstMiniFatSector;

    internal ushort SectorShift;

    internal CompoundFileHeader()
    {
        this.MinorVersion = 0x21;
        this.MajorVersion = 3;
        this.SectorShift = 9;
        this.MiniSectorShift = 6;
        this.MiniStreamCutoff = 4096;
    }

    internal CompoundFileHeader(BinaryReader reader)
    {
        long signature = reader.ReadInt64();
        // A mismatch throws before any other field is read, so no partly filled header is
        // returned.
        if (signature != -2226271756974174256)
        {
            throw new InvalidOperationException(BookmarkStart.b("", 7));
        }
        // The class-id block is skipped; Write always emits zeros there.
        reader.ReadBytes(16);
        this.MinorVersion = reader.ReadUInt16();
        this.MajorVersion = reader.ReadUInt16();
        if (this.MajorVersion > 3)
        {
            throw new NotSupportedException(BookmarkStart.b("", 7));
        }
        // The field that Write fills with 65534 is read and discarded, not checked.
        reader.ReadUInt16();
        this.SectorShift = reader.ReadUInt16();
        this.MiniSectorShift = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        this.FatSectorCount = reader.ReadInt32();
        this.FirstDirectorySector = reader.ReadInt32();
        this.TransactionSignature = reader.ReadUInt32();
        reader.ReadUInt32();
        this.MiniStreamCutoff = reader.ReadUInt32();
        this.FirstMiniFatSector = reader.ReadUInt32();
        this.MiniFatSectorCount = reader.ReadInt32();
        this.FirstDifatSector = reader.ReadUInt32();
        this.DifatSectorCount = reader.ReadInt32();
    }

    internal int MiniFatByteSize()
    {
        // Uses a fixed 512 bytes per sector regardless of SectorShift, e.g. 3 sectors give 1536.
        return this.MiniFatSectorCount * 512;
    }

    /// <summary>
    /// Emits 76 bytes, the same fields and widths the reading constructor expects, with the unused
    /// slots written as zero.
    /// </summary>
    internal void Write(BinaryWriter writer)
    {
        writer.Write(-2226271756974174256L);
        writer.Write(new byte[16]);
        writer.Write(this.MinorVersion);
        writer.Write(this.MajorVersion);
        writer.Write((ushort)65534);
        writer.Write(this.SectorShift);
        writer.Write(this.MiniSectorShift);
        writer.Write((short)0);
        writer.Write(0);
        writer.Write(this.FatSectorCount);
        writer.Write(this.FirstDirectorySector);
        writer.Write(this.TransactionSignature);
        writer.Write(0);
        writer.Write(this.MiniStreamCutoff);
        writer.Write(this.FirstMiniFatSector);
        writer.Write(this.MiniFatSectorCount);
        writer.Write(this.FirstDifatSector);
        writer.Write(this.DifatSectorCount);
    }

    internal bool IsLargeStreamSize(long size)
    {
        // The cutoff itself counts as large: with the default 4096, a 4096-byte stream is large
        // and a 4095-byte one is not.
        return size >= this.MiniStreamCutoff;
    }
}
