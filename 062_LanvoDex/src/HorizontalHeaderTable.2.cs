/*
 * Parses and re-emits a fixed-size font header table: a 32-bit version, fourteen signed and two
 * unsigned 16-bit values, all big-endian, for 36 bytes in all. The constructor reads the fields
 * and Write emits them in the same sequence. That sequence is the only mapping between bytes and
 * fields, so both methods must change together.
 */
using System;

internal class HorizontalHeaderTable : FontTableBase
{
    internal ushort Flags;
    internal short Ascender;
    internal short Descender;
    internal short LineGap;
    internal short XMin;
    internal short YMin;
    internal short XMax;
    internal short YMax;
    internal short Width;
    internal short Height;
    internal ushort GlyphCount;
    internal uint Version; // 1.0
    internal short Left;
    internal short Top;
    internal short Right;
    internal short Bottom;
    internal short Spare;

    internal HorizontalHeaderTable(BigEndianReader2 A_0)
    {
        this.Version = A_0.ReadUInt32();
        // Only 0x00010000, version 1.0 in 16.16 fixed point, is accepted. Any other version throws
        // before the remaining fields are read.
        if (this.Version != 0x10000) //version 1.0
        {
            string message = LanvoDex.Actions.PdfNamedAction.DecryptString("", 15);
            throw new NotSupportedException(message);
        }
        // Fields are read in table position order, not in the order they are declared.
        this.Ascender = A_0.ReadInt16();
        this.YMin = A_0.ReadInt16();
        this.XMax = A_0.ReadInt16();
        this.Flags = A_0.ReadUInt16();
        this.Width = A_0.ReadInt16();
        this.Height = A_0.ReadInt16();
        this.Left = A_0.ReadInt16();
        this.LineGap = A_0.ReadInt16();
        this.XMin = A_0.ReadInt16();
        this.Descender = A_0.ReadInt16();
        this.Top = A_0.ReadInt16();
        this.Right = A_0.ReadInt16();
        this.Bottom = A_0.ReadInt16();
        this.Spare = A_0.ReadInt16();
        this.YMax = A_0.ReadInt16();
        this.GlyphCount = A_0.ReadUInt16();
    }

    internal override void Write(BigEndianWriter A_0)
    {
        // This mirrors the constructor field for field, so a parsed table is written back in its
        // original layout.
        A_0.WriteUInt32(this.Version);
        A_0.WriteInt16(this.Ascender);
        A_0.WriteInt16(this.YMin);
        A_0.WriteInt16(this.XMax);
        A_0.WriteInt16(this.Flags);
        A_0.WriteInt16(this.Width);
        A_0.WriteInt16(this.Height);
        A_0.WriteInt16(this.Left);
        A_0.WriteInt16(this.LineGap);
        A_0.WriteInt16(this.XMin);
        A_0.WriteInt16(this.Descender);
        A_0.WriteInt16(this.Top);
        A_0.WriteInt16(this.Right);
        A_0.WriteInt16(this.Bottom);
        A_0.WriteInt16(this.Spare);
        A_0.WriteInt16(this.YMax);
        A_0.WriteInt16(this.GlyphCount);
    }
}
