/*
 * Reads a big-endian table that starts with a 32-bit version and is followed by sixteen 16-bit
 * fields, 36 bytes in all, and writes it back in exactly the same order. The constructor only
 * accepts version 0x00010000 and throws NotSupportedException for anything else.
 */
using System;

internal class HeadTable : ContentSerializer
{
    internal ushort UnitsPerEm;
    internal short XMin;
    internal short YMin;
    internal short XMax;
    internal short YMax;
    internal short MacStyle;
    internal short LowestRecPpem;
    internal short CaretSlope;
    internal short Ascender;
    internal short Descender;
    internal ushort NumberOfHMetrics;
    internal uint Version;
    internal short LineGap;
    internal short Reserved1;
    internal short Reserved2;
    internal short Reserved3;
    internal short XMaxExtent;
    internal HeadTable(BigEndianReader3 reader)
    {
        this.Version = reader.ReadBigEndianUInt32();
        // The version is checked before any other field is read, so for an unsupported version the
        // rest of the data is left unread.
        if (this.Version != 65536u)
        {
            throw new NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("歘簚器窜擞獠沢段糦", 14));
        }
        // The fields are read in stream order, not in the order they are declared. The writer must
        // follow this same sequence, or the fields will come back swapped.
        this.XMin = reader.ReadBigEndianInt16();
        this.MacStyle = reader.ReadBigEndianInt16();
        this.LowestRecPpem = reader.ReadBigEndianInt16();
        this.UnitsPerEm = reader.ReadBigEndianUInt16();
        this.Ascender = reader.ReadBigEndianInt16();
        this.Descender = reader.ReadBigEndianInt16();
        this.LineGap = reader.ReadBigEndianInt16();
        this.XMax = reader.ReadBigEndianInt16();
        this.YMax = reader.ReadBigEndianInt16();
        this.YMin = reader.ReadBigEndianInt16();
        this.Reserved1 = reader.ReadBigEndianInt16();
        this.Reserved2 = reader.ReadBigEndianInt16();
        this.Reserved3 = reader.ReadBigEndianInt16();
        this.XMaxExtent = reader.ReadBigEndianInt16();
        this.CaretSlope = reader.ReadBigEndianInt16();
        this.NumberOfHMetrics = reader.ReadBigEndianUInt16();
    }
    /// <summary>
    /// Writes the fields in the same order the constructor reads them, so a parse-then-write round
    /// trip keeps the 36-byte layout.
    /// </summary>
    internal override void __nef2d127de37b942baad06145(BigEndianWriter2 writer)
    {
        writer.WriteBigEndianUInt32(this.Version);
        writer.WriteBigEndianInt16(this.XMin);
        writer.WriteBigEndianInt16(this.MacStyle);
        writer.WriteBigEndianInt16(this.LowestRecPpem);
        writer.WriteBigEndianInt16(this.UnitsPerEm);
        writer.WriteBigEndianInt16(this.Ascender);
        writer.WriteBigEndianInt16(this.Descender);
        writer.WriteBigEndianInt16(this.LineGap);
        writer.WriteBigEndianInt16(this.XMax);
        writer.WriteBigEndianInt16(this.YMax);
        writer.WriteBigEndianInt16(this.YMin);
        writer.WriteBigEndianInt16(this.Reserved1);
        writer.WriteBigEndianInt16(this.Reserved2);
        writer.WriteBigEndianInt16(this.Reserved3);
        writer.WriteBigEndianInt16(this.XMaxExtent);
        writer.WriteBigEndianInt16(this.CaretSlope);
        writer.WriteBigEndianInt16(this.NumberOfHMetrics);
    }
}
