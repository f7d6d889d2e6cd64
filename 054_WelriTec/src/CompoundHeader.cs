/*
 * Reads, holds and writes the fixed header of a compound file through a BinaryReader or
 * BinaryWriter. The reading constructor checks the 8-byte signature and the major version, reads
 * and discards the fields it does not keep, and loads the sector shifts, counts and start
 * positions in file order. WriteTo emits the same fields in the same order and fills the discarded
 * slots with zeros or constants.
 */
using System;

internal class CompoundHeader
{
    internal const int LegacyLimit = 109;
    internal const int MaxNameLength = 76;
    private const int MaxMajorVersion = 3;
    /// <summary>
    /// The first 8 bytes, read as one Int64, are checked against this value; any other value throws
    /// InvalidOperationException.
    /// </summary>
    private const long Signature = -2226271756974174256L;
    private const int ClassIdSize = 16;
    internal int rootStart;
    internal int fatSectorCount;
    internal int directoryStart;
    internal int numberOfSectors;
    internal ushort majorVersion;
    internal uint miniStreamCutoff;
    internal ushort sectorShift;
    internal ushort minorVersion;
    internal uint miniFatStart;
    internal uint fatStart;
    internal uint difatStart;
    internal ushort miniSectorShift;

    internal CompoundHeader()
    {
        // These defaults apply to a header built in memory rather than read; a miniStreamCutoff of
        // 4096 drives IsAboveCutoff.
        minorVersion = 33;
        majorVersion = 3;
        miniSectorShift = 9;
        sectorShift = 6;
        miniStreamCutoff = 4096u;
    }

    internal CompoundHeader(System.IO.BinaryReader A_0)
    {
        long num = A_0.ReadInt64();
        if (num != Signature)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 8));
        }
        A_0.ReadBytes(ClassIdSize);
        minorVersion = A_0.ReadUInt16();
        majorVersion = A_0.ReadUInt16();
        // A major version above 3 throws NotSupportedException; lower values, including 0, are
        // accepted.
        if (majorVersion > MaxMajorVersion)
        {
            throw new System.NotSupportedException(WelriTec.BookmarkStart.b("", 8));
        }
        // Discarded fields are read only to move the reader on to the next kept field.
        A_0.ReadUInt16();
        miniSectorShift = A_0.ReadUInt16();
        sectorShift = A_0.ReadUInt16();
        A_0.ReadUInt16();
        A_0.ReadUInt32();
        fatSectorCount = A_0.ReadInt32();
        directoryStart = A_0.ReadInt32();
        fatStart = A_0.ReadUInt32();
        A_0.ReadUInt32();
        miniStreamCutoff = A_0.ReadUInt32();
        difatStart = A_0.ReadUInt32();
        numberOfSectors = A_0.ReadInt32();
        miniFatStart = A_0.ReadUInt32();
        rootStart = A_0.ReadInt32();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ByteLength()
    {
        // The result is the sector count times a fixed 512 whatever sectorShift holds, so 3
        // sectors give 1536.
        return numberOfSectors * 512;
    }

    internal void WriteTo(System.IO.BinaryWriter A_0)
    {
        A_0.Write(Signature);
        A_0.Write(new byte[ClassIdSize]);
        A_0.Write(minorVersion);
        A_0.Write(majorVersion);
        // The literal types set the field widths: ushort and short write 2 bytes and a bare 0
        // writes a 4-byte int, matching the ReadUInt16 and ReadUInt32 calls the constructor
        // discards.
        A_0.Write((ushort)65534);
        A_0.Write(miniSectorShift);
        A_0.Write(sectorShift);
        A_0.Write((short)0);
        A_0.Write(0);
        A_0.Write(fatSectorCount);
        A_0.Write(directoryStart);
        A_0.Write(fatStart);
        A_0.Write(0);
        A_0.Write(miniStreamCutoff);
        A_0.Write(difatStart);
        A_0.Write(numberOfSectors);
        A_0.Write(miniFatStart);
        A_0.Write(rootStart);
    }

    internal bool IsAboveCutoff(long A_0)
    {
        // The comparison is inclusive: with the default cutoff of 4096, a length of 4096 returns
        // true and 4095 returns false.
        return A_0 >= miniStreamCutoff;
    }
}
