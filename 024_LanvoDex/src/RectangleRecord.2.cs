/*
 * Reads and writes a fixed 18-byte block of nine 16-bit words. The version, length, flags and the
 * three coordinates left, top and width are kept. The three words at positions three, five and six
 * are thrown away on read. On write they are replaced by the constants 1, 15 and 0, so their
 * original values do not survive a round trip.
 */
using System;
using System.IO;

internal partial class RectangleRecord : RecordBase2
{
    internal ushort Version
    {
        get { return this.version; }
        set { this.version = value; }
    }

    /// <summary>
    /// Length has no setter. In this code only ReadRectangle assigns it, and WriteRectangle writes
    /// it back unchanged.
    /// </summary>
    internal ushort Length
    {
        get { return this.length; }
    }

    internal ushort Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    internal short Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal short Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    internal short Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    protected override void ReadRectangle(BinaryReader reader)
    {
        this.Version = reader.ReadUInt16();
        // The field is assigned directly because the Length property is read-only.
        this.length = reader.ReadUInt16();
        reader.ReadUInt16();
        this.Flags = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        this.Left = reader.ReadInt16();
        this.Top = reader.ReadInt16();
        this.Width = reader.ReadInt16();
    }

    protected override void WriteRectangle(BinaryWriter writer)
    {
        writer.Write(this.Version);
        writer.Write(this.Length);
        // A short and a ushort both take two bytes, so this fills the slot skipped by the first
        // discarded read.
        writer.Write((short)1);
        writer.Write(this.Flags);
        // These two constants take the place of the two words discarded after Flags on read.
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(this.Left);
        writer.Write(this.Top);
        writer.Write(this.Width);
    }
}
