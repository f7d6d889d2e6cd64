/*
 * Reads and writes a fixed 76-byte file header with BinaryReader and BinaryWriter, using the same
 * field order in both directions. Reading checks an 8-byte signature and the format version, then
 * sets the shared BlockSizing active size from that version, which FileSize later depends on.
 * Reserved and unused slots are skipped on read and written as zeros, apart from one fixed 0xFFFE
 * word. The parameterless constructor supplies defaults for a new header without touching
 * BlockSizing.
 */
using System;
using System.IO;

internal class PstHeader
{
    internal const int DefaultCryptMethod = 109;
    internal const int DefaultReservedCount = 76;
    private const int DefaultFormatVersion = 3;
    private const ulong Signature = 16220472316735377360UL;
    private const int ClassIdLength = 16;

    internal ushort ClientVersion;
    internal ushort FormatVersion;
    internal ushort SmallBlockShift;
    internal ushort LargeBlockShift;
    internal int NextBlockPointer;
    internal int NextPageOffset;
    internal uint RootBTreeOffset;
    internal uint FileSizeLimit;
    internal uint AmapBlockOffset;
    internal int BlockCount;
    internal uint FreeSpace;
    internal int ReservedCount;

    /// <summary>
    /// Fields not set here, such as BlockCount and RootBTreeOffset, start at zero.
    /// </summary>
    internal PstHeader()
    {
        this.ClientVersion = 0x21;
        this.FormatVersion = DefaultFormatVersion;
        this.SmallBlockShift = 9;
        this.LargeBlockShift = 6;
        this.FileSizeLimit = 4096;
    }

    internal PstHeader(BinaryReader reader)
    {
        var firstElement = reader.ReadUInt64();

        // Any stream whose first eight bytes differ from Signature is rejected before anything
        // else is read.
        if (firstElement != Signature)
        {
            throw new InvalidOperationException("Invalid structured storage file.");
        }

        // The class id bytes are consumed and dropped, and WriteHeader emits sixteen zero bytes in
        // their place.
        reader.ReadBytes(ClassIdLength);
        this.ClientVersion = reader.ReadUInt16();
        this.FormatVersion = reader.ReadUInt16();

        // Only versions 3 and 4 are accepted, and the choice changes BlockSizing for every header,
        // not just this one.
        if (this.FormatVersion == 4)
        {
            BlockSizing.SetActiveSize(BlockSizing.Size.Version4);
        }
        else if (this.FormatVersion == DefaultFormatVersion)
        {
            BlockSizing.SetActiveSize(BlockSizing.Size.Version3);
        }
        else
        {
            throw new NotSupportedException("This structured storage version is not supported.");
        }

        // Skips the word that WriteHeader fills with 0xFFFE; its value is not checked.
        reader.ReadUInt16();
        this.SmallBlockShift = reader.ReadUInt16();
        this.LargeBlockShift = reader.ReadUInt16();
        // These two skipped reads, of 2 and then 4 bytes, mirror the two reserved writes in
        // WriteHeader.
        reader.ReadUInt16();
        reader.ReadUInt32();
        this.NextBlockPointer = reader.ReadInt32();
        this.NextPageOffset = reader.ReadInt32();
        this.RootBTreeOffset = reader.ReadUInt32();
        reader.ReadUInt32();
        this.FileSizeLimit = reader.ReadUInt32();
        this.AmapBlockOffset = reader.ReadUInt32();
        this.BlockCount = reader.ReadInt32();
        this.FreeSpace = reader.ReadUInt32();
        this.ReservedCount = reader.ReadInt32();
    }

    /// <summary>
    /// Writes all 76 bytes in the order the reading constructor expects, so changing either side
    /// alone stops headers from round-tripping.
    /// </summary>
    internal void WriteHeader(BinaryWriter writer)
    {
        writer.Write(Signature);
        writer.Write(new byte[ClassIdLength]);
        writer.Write(this.ClientVersion);
        writer.Write(this.FormatVersion);
        writer.Write((ushort)0xFFFE); // BOM, assumption of written structure always being little-endian.
        writer.Write(this.SmallBlockShift);
        writer.Write(this.LargeBlockShift);
        writer.Write((short)0); // Reserved
        writer.Write(0); // Reserved
        writer.Write(this.NextBlockPointer);
        writer.Write(this.NextPageOffset);
        writer.Write(this.RootBTreeOffset);
        writer.Write(0); // Not used
        writer.Write(this.FileSizeLimit);
        writer.Write(this.AmapBlockOffset);
        writer.Write(this.BlockCount);
        writer.Write(this.FreeSpace);
        writer.Write(this.ReservedCount);
    }

    internal bool IsBeyondFileSizeLimit(long size)
    {
        // The limit itself counts as beyond it: with the default of 4096, a size of 4096 returns
        // true and 4095 returns false.
        return size >= this.FileSizeLimit;
    }
    
    internal int FileSize
    {
        get
        {
            // Uses whatever active size was last set by any header read; for example, 10 blocks at
            // an active size of 512 give 5120.
            return this.BlockCount * BlockSizing.GetActiveSize();
        }
    }
}
