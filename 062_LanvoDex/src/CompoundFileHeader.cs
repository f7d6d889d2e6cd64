/*
 * Reads and writes a fixed-layout binary header through BinaryReader and BinaryWriter, with the
 * same field order in both directions, so a header written by Write can be read back. The reading
 * constructor rejects a stream whose first eight bytes differ from Signature or whose major
 * version is above 3. The parameterless constructor fills in defaults for a header built from
 * scratch. Fields the reader discards are written back as zeros or fixed values, so their original
 * contents are not kept.
 */
using System;
using System.IO;

internal class CompoundFileHeader
{
    internal const int PrimaryKind = 109;
    internal const int SecondaryKind = 76;
    private const int MaxMajorVersion = 3;
    private const long Signature = -2226271756974174256L;
    private const int ClsidLength = 16;
    internal int TrailerOffset;
    internal int FirstDirectorySector;
    internal int LastDirectorySector;
    internal int SectorCount;
    internal ushort MajorVersion;
    internal uint CutoffSize;
    internal ushort SectorShift;
    internal ushort ByteOrder;
    internal uint DifatSectorCount;
    internal uint FatStart;
    internal uint MiniFatStart;
    internal ushort MiniSectorShift;

    internal CompoundFileHeader()
    {
        this.ByteOrder = (ushort)33;
        this.MajorVersion = (ushort)3;
        this.MiniSectorShift = (ushort)9;
        this.SectorShift = (ushort)6;
        this.CutoffSize = 4096U;
    }

    internal CompoundFileHeader(BinaryReader reader)
    {
        // The signature is checked before anything else is read, so a wrong stream fails after
        // only eight bytes are consumed.
        long num = reader.ReadInt64();
        if (num != Signature) {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
        reader.ReadBytes(ClsidLength);
        this.ByteOrder = reader.ReadUInt16();
        this.MajorVersion = reader.ReadUInt16();
        // This check runs after 28 bytes have been consumed, so the reader is left in the middle
        // of the header when it throws.
        if (this.MajorVersion > 3) {
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
        reader.ReadUInt16();
        this.MiniSectorShift = reader.ReadUInt16();
        this.SectorShift = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        this.FirstDirectorySector = reader.ReadInt32();
        this.LastDirectorySector = reader.ReadInt32();
        this.FatStart = reader.ReadUInt32();
        reader.ReadUInt32();
        this.CutoffSize = reader.ReadUInt32();
        this.MiniFatStart = reader.ReadUInt32();
        this.SectorCount = reader.ReadInt32();
        this.DifatSectorCount = reader.ReadUInt32();
        this.TrailerOffset = reader.ReadInt32();
    }

    internal int ByteLength
    {
        get {
            // Sector count times 512; for example, 3 sectors give 1536. The multiplication is in
            // int, so a count above 4194303 overflows.
            return this.SectorCount * 512;
        }
    }

    internal void Write(BinaryWriter writer)
    {
        // Each write matches the read at the same position in the reading constructor, and
        // reordering either side breaks reading back.
        writer.Write(Signature);
        writer.Write(new byte[ClsidLength]);
        writer.Write(this.ByteOrder);
        writer.Write(this.MajorVersion);
        writer.Write((ushort)65534);
        writer.Write(this.MiniSectorShift);
        writer.Write(this.SectorShift);
        writer.Write((short)0);
        writer.Write(0);
        writer.Write(this.FirstDirectorySector);
        writer.Write(this.LastDirectorySector);
        writer.Write(this.FatStart);
        writer.Write(0);
        writer.Write(this.CutoffSize);
        writer.Write(this.MiniFatStart);
        writer.Write(this.SectorCount);
        writer.Write(this.DifatSectorCount);
        writer.Write(this.TrailerOffset);
    }

    internal bool IsAboveCutoff(long size)
    {
        // The comparison includes the cutoff itself: with the default 4096, a size of 4096 counts
        // as above the cutoff and 4095 does not.
        return size >= (long)this.CutoffSize;
    }
}
