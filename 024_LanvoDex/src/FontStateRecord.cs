/*
 * Reads and writes a fixed-layout binary record, one field after another. Read checks the version
 * and the magic number against fixed constants and throws NotSupportedException on any mismatch.
 * Write emits the fields in the same order Read consumes them. IsVisible and GetFontStyle are
 * derived views over the IndexToLocFormat and MacStyle fields.
 */
using System;
using System.Drawing;

internal partial class FontStateRecord : StyleRecordBase
{
    /// <summary>
    /// Maps IndexToLocFormat to a bool: only 0 reads as true, so any nonzero stored value reads as
    /// false.
    /// </summary>
    internal bool IsVisible
    {
        get
        {
            return IndexToLocFormat == 0;
        }
        set
        {
            // Setting true stores 0 and setting false stores 1, so a round trip through the setter
            // normalizes other values.
            IndexToLocFormat = (short)(value ? 0 : 1);
        }
    }

    /// <summary>
    /// Each of the low three MacStyle bits adds one style flag. For example, MacStyle 5 (bits 1 and
    /// 4) gives Bold | Underline. Higher bits are ignored.
    /// </summary>
    internal FontStyle GetFontStyle
    {
        get
        {
            FontStyle style = FontStyle.Regular;
            style |= (MacStyle & 1) != 0 ? FontStyle.Bold : FontStyle.Regular;
            style |= (MacStyle & 2) != 0 ? FontStyle.Italic : FontStyle.Regular;
            style |= (MacStyle & 4) != 0 ? FontStyle.Underline : FontStyle.Regular;
            return style;
        }
    }

    /// <summary>
    /// Fields must be read in exactly this order, because the reader consumes the stream
    /// sequentially.
    /// </summary>
    internal static FontStateRecord Read(RecordReader reader)
    {
        FontStateRecord record = new FontStateRecord();
        record.Version = reader.ReadUInt32();
        // Validation happens right after each checked field is read, so the rest of the stream is
        // not consumed once a check fails.
        if (record.Version != 65536u)
        {
            throw new NotSupportedException();
        }
        record.FontRevision = reader.ReadUInt32();
        record.CheckSumAdjustment = reader.ReadUInt32();
        record.MagicNumber = reader.ReadUInt32();
        if (record.MagicNumber != 1594834165u)
        {
            throw new NotSupportedException();
        }
        record.Flags = reader.ReadUInt16();
        record.UnitsPerEm = reader.ReadUInt16();
        record.Created = reader.ReadDate();
        record.Modified = reader.ReadDate();
        record.XMin = reader.ReadInt16();
        record.YMin = reader.ReadInt16();
        record.XMax = reader.ReadInt16();
        record.YMax = reader.ReadInt16();
        record.MacStyle = reader.ReadUInt16();
        record.LowestRecPpem = reader.ReadUInt16();
        record.FontDirectionHint = reader.ReadInt16();
        record.IndexToLocFormat = reader.ReadInt16();
        record.GlyphDataFormat = reader.ReadInt16();
        return record;
    }

    /// <summary>
    /// The write order mirrors Read, so a record written here can be read back field for field.
    /// </summary>
    internal override void Write(RecordWriter writer)
    {
        writer.WriteUInt32(Version);
        writer.WriteUInt32(FontRevision);
        writer.WriteUInt32(CheckSumAdjustment);
        writer.WriteUInt32(MagicNumber);
        writer.WriteUInt16(Flags);
        writer.WriteUInt16(UnitsPerEm);
        writer.WriteUInt32(Created);
        writer.WriteUInt32(Modified);
        writer.WriteInt16(XMin);
        writer.WriteInt16(YMin);
        writer.WriteInt16(XMax);
        writer.WriteInt16(YMax);
        writer.WriteUInt16(MacStyle);
        writer.WriteUInt16(LowestRecPpem);
        writer.WriteInt16(FontDirectionHint);
        writer.WriteInt16(IndexToLocFormat);
        writer.WriteInt16(GlyphDataFormat);
    }

    public FontStateRecord()
    {
    }
}
