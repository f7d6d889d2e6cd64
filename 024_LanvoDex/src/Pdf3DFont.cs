/*
 * Holds the fields of a fixed-layout binary font header record. Read fills them in one sequential
 * pass from an IDataReader, and Write emits them in the same order, so a record read and written
 * back keeps its layout. IsDefault and TextStyle turn two stored fields into a flag and a
 * FontStyle.
 */
using System;
using System.Drawing;

internal class Pdf3DFont : RecordBase3
{
    internal bool IsDefault()
    {
        // Only a stored value of 0 counts as default; the setter stores 0 for true and 1 for
        // false.
        return indexToLocFormat == 0;
    }

    internal void IsDefault(bool value)
    {
        indexToLocFormat = (short)(value ? 0 : 1);
    }

    internal FontStyle TextStyle()
    {
        FontStyle style;

        style = FontStyle.Regular;
        // Bits 0, 1 and 2 of macStyle map to Bold, Italic and Underline, and other bits are
        // ignored; for example, macStyle 5 gives Bold | Underline.
        style |= (macStyle & 1) == 1 ? FontStyle.Bold : 0;
        style |= (macStyle & 2) == 2 ? FontStyle.Italic : 0;
        style |= (macStyle & 4) == 4 ? FontStyle.Underline : 0;

        return style;
    }

    internal static Pdf3DFont Read(IDataReader reader)
    {
        Pdf3DFont font;

        font = new Pdf3DFont();

        // A full read consumes 54 bytes: four 32-bit values, two 16-bit, two 64-bit, then nine
        // 16-bit fields.
        font.version = reader.ReadUInt32();

        // Reading stops at the first failed check, so the stream is left partway into the record
        // and no object is returned.
        if (font.version != 0x00010000)
        {
            throw new NotSupportedException("Version of Program3D unknown");
        }

        font.fontRevision = reader.ReadUInt32();
        font.checksumAdjustment = reader.ReadUInt32();
        // Signature
        font.magicNumber = reader.ReadUInt32();

        if (font.magicNumber != 0x5F0F3CF5)
        {
            throw new NotSupportedException("Signature of Program3D unknown"); ;
        }

        font.flags = reader.ReadUInt16();
        font.unitsPerEm = reader.ReadUInt16();

        font.created = reader.ReadInt64();
        font.modified = reader.ReadInt64();

        font.xMin = reader.ReadInt16();
        font.yMin = reader.ReadInt16();
        font.xMax = reader.ReadInt16();
        font.yMax = reader.ReadInt16();

        font.macStyle = reader.ReadUInt16();
        font.lowestRecPpem = reader.ReadUInt16();

        font.fontDirectionHint = reader.ReadInt16();
        font.indexToLocFormat = reader.ReadInt16();
        font.glyphDataFormat = reader.ReadInt16();

        return font;
    }

    internal override void Write(IDataWriter writer)
    {
        writer.Write(version);
        writer.Write(fontRevision);
        writer.Write(checksumAdjustment);
        writer.Write(magicNumber);
        writer.Write(flags);
        writer.Write(unitsPerEm);
        writer.Write(created);
        writer.Write(modified);
        writer.WriteInt16(xMin);
        writer.WriteInt16(yMin);
        writer.WriteInt16(xMax);
        writer.WriteInt16(yMax);
        writer.Write(macStyle);
        writer.Write(lowestRecPpem);
        writer.WriteInt16(fontDirectionHint);
        writer.WriteInt16(indexToLocFormat);
        writer.WriteInt16(glyphDataFormat);
    }
}
