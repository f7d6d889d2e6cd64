/*
 * Holds the four 32-bit color values of an Escher split menu colors record and moves them to and
 * from a stream. The overload taking offset, breaks and records writes foreground, background,
 * shadow and highlight in that order and sets the length to 16 bytes. The single-argument
 * WriteContent reads the values back in the same order, so the two overloads must keep matching
 * sequences.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordsAttribute(MsoRecords.msofbtSplitMenuColors)]
[CLSCompliant(false)]
internal class SplitMenuColorsRecord : EscherRecord
{
    private int foregroundColor;
    private int backgroundColor;
    private int shadowColor;
    private int highlightColor;

    public int ForegroundColor
    {
        get
        {
            return foregroundColor;
        }
        set
        {
            foregroundColor = value;
        }
    }

    public int BackgroundColor
    {
        get
        {
            return backgroundColor;
        }
        set
        {
            backgroundColor = value;
        }
    }

    public int ShadowColor
    {
        get
        {
            return shadowColor;
        }
        set
        {
            shadowColor = value;
        }
    }

    public int HighlightColor
    {
        get
        {
            return highlightColor;
        }
        set
        {
            highlightColor = value;
        }
    }

    public SplitMenuColorsRecord(EscherRecord parent) : base(parent)
    {
    }

    public SplitMenuColorsRecord(EscherRecord parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
    {
        EscherRecord.WriteInt32(stream, foregroundColor);
        EscherRecord.WriteInt32(stream, backgroundColor);
        EscherRecord.WriteInt32(stream, shadowColor);
        EscherRecord.WriteInt32(stream, highlightColor);
        // Four 4-byte values make the 16-byte content length.
        m_iLength = 16;
    }

    public override void WriteContent(Stream stream)
    {
        // This overload reads the fields from the stream, and its order must match the writing
        // overload exactly.
        foregroundColor = EscherRecord.ReadInt32(stream);
        backgroundColor = EscherRecord.ReadInt32(stream);
        shadowColor = EscherRecord.ReadInt32(stream);
        highlightColor = EscherRecord.ReadInt32(stream);
    }
}
