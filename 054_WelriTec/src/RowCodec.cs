/*
 * Converts a cell format to and from a binary layout: a 16-bit flag word, a 16-bit width, then
 * four borders in a fixed order. Read unpacks the flag bits into attributes on the CellFormat, and
 * Write packs the format's properties back into the same bits. The borders are handed to
 * BorderCodec in the same key order on both sides. WriteLength emits a separate record whose
 * length is given in twips.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Formatting;

class RowCodec
{
    internal const int TwipsPerPoint = 20;

    /// <summary>
    /// Attribute keys under which Read stores each cell property in the CellFormat and WriteBorder
    /// looks up the borders.
    /// </summary>
    private const int WidthTypeKey = 3014;
    private const int WidthKey = 3012;
    private const int VerticalMergeKey = 3030;
    private const int HorizontalMergeKey = 3040;
    private const int TextDirectionKey = 3050;
    private const int VerticalAlignmentKey = 3060;
    private const int FitTextKey = 3190;
    private const int TextWrapKey = 3180;
    private const int FirstBorderKey = 3110;
    private const int SecondBorderKey = 3120;
    private const int ThirdBorderKey = 3130;
    private const int FourthBorderKey = 3140;

    internal static void Read(BinaryReader reader, CellFormat format)
    {
        // Flag layout: bit 0 is horizontal start, bit 1 horizontal continue, bits 2–4 text
        // direction, bit 5 vertically merged, bit 6 vertical start, bits 7–8 vertical alignment,
        // bits 9–11 width kind, bit 12 fit text, and bit 13 set means no wrap. Sign extension from
        // ReadInt16 does not matter because every mask stays within the low 14 bits.
        int flags = reader.ReadInt16();
        bool horizontalStart = ((flags & 0x0001) != 0);
        bool horizontalContinue = ((flags & 0x0002) != 0);

        CellMerge horizontalMerge;
        // Start wins if both bits are set. Write never sets both, because HorizontalMerge holds a
        // single value.
        if (horizontalStart)
        {
            horizontalMerge = CellMerge.Start;
        }
        else if (horizontalContinue)
        {
            horizontalMerge = CellMerge.Continue;
        }
        else
        {
            horizontalMerge = CellMerge.None;
        }
        format.SetAttr(HorizontalMergeKey, horizontalMerge);
        format.SetAttr(TextDirectionKey, DirectionConverter.Convert((flags & 28) >> 2));

        bool verticalMerged = ((flags & 32) != 0);
        bool verticalStart = ((flags & 64) != 0);

        CellMerge verticalMerge;
        // Write sets both 32 and 64 for a vertical start, so 96 reads back as Start. Bit 32 alone
        // gives Continue.
        if (verticalStart)
        {
            verticalMerge = CellMerge.Start;
        }
        else if (verticalMerged)
        {
            verticalMerge = CellMerge.Continue;
        }
        else
        {
            verticalMerge = CellMerge.None;
        }
        format.SetAttr(VerticalMergeKey, verticalMerge);
        format.SetAttr(VerticalAlignmentKey, (VerticalAlignment)((flags & 384) >> 7));

        // For example, flags 0x0600 gives kind 3.
        int widthKind = (flags & 0x0e00) >> 9;
        int width = reader.ReadInt16();

        // Kinds 0 and 4–7 match no case and leave both width attributes unset. A stored 1440 reads
        // as 72 under kind 3 and as 28.8 under kind 2.
        switch (widthKind)
        {
            case 1:
                format.SetAttr(WidthTypeKey, (ImageKind)widthKind);
                format.SetAttr(WidthKey, 0.0f);
                break;
            case 2:
                format.SetAttr(WidthTypeKey, (ImageKind)widthKind);
                format.SetAttr(WidthKey, width / 50.0f);
                break;
            case 3:
                format.SetAttr(WidthTypeKey, (ImageKind)widthKind);
                format.SetAttr(WidthKey, width / 20.0f);
                break;
        }

        format.SetAttr(FitTextKey, ((flags & 4096) != 0));
        // The bit is inverted: when it is clear, wrapping is on.
        format.SetAttr(TextWrapKey, ((flags & 8192) == 0));
        // These four reads must keep the same key order as the WriteBorder calls in Write, or the
        // borders land on the wrong sides.
        ReadBorder(reader, format, FirstBorderKey);
        ReadBorder(reader, format, SecondBorderKey);
        ReadBorder(reader, format, ThirdBorderKey);
        ReadBorder(reader, format, FourthBorderKey);
    }

    internal static void Write(CellFormat format, BinaryWriter writer)
    {
        int flags = 0;
        flags |= format.HorizontalMerge == CellMerge.Start ? 1 : 0;
        flags |= format.HorizontalMerge == CellMerge.Continue ? 2 : 0;
        flags |= DirectionConverter.Convert(format.TextDirection) << 2;
        flags |= format.VerticalMerge != CellMerge.None ? 32 : 0;
        flags |= format.VerticalMerge == CellMerge.Start ? 64 : 0;
        flags |= (int)format.VerticalAlignment << 7;
        // Uses the same 3-bit kind that Read switches on at bits 9–11.
        flags |= (int)format.WidthUnit << 9;
        flags |= format.FitText ? 4096 : 0;
        flags |= format.TextWrap ? 0 : 8192;

        writer.Write((short)flags);
        // Width goes out as fiftieths for kind 2 and as twips for every other unit, so 72 becomes
        // 1440; larger values overflow the short.
        writer.Write((short)(format.CellWidth * ((int)format.WidthUnit == 2 ? 50f : 20f)));
        WriteBorder(format, FirstBorderKey, writer);
        WriteBorder(format, SecondBorderKey, writer);
        WriteBorder(format, ThirdBorderKey, writer);
        WriteBorder(format, FourthBorderKey, writer);
    }

    private static void ReadBorder(BinaryReader reader, CellFormat format, int key)
    {
        BorderCodec.Process(reader, format.GetOrCreateAttr(key) as Border);
    }

    private static void WriteBorder(CellFormat format, int key, BinaryWriter writer)
    {
        Border border = (Border)format.GetAttr(key);
        // A missing or default border is written as a zero uint and a cleared one as all ones.
        // Both take four bytes in place of the BorderCodec output.
        if (border == null || border.IsDefault)
        {
            writer.Write(0u);
            return;
        }
        if (border.BorderType == BorderStyle.Cleared)
        {
            writer.Write(uint.MaxValue);
            return;
        }
        BorderCodec.Process(border, writer, false);
    }

    internal static void WriteLength(RecordWriter writer, StatusCode code, FormattingFlags kind, object value)
    {
        WriteLength(writer, code, 0, 1, kind, value);
    }

    internal static void WriteLength(RecordWriter writer, StatusCode code, int first, int second, FormattingFlags kind, object value)
    {
        if (value == null)
        {
            return;
        }
        // A value whose text is not a number makes float.Parse throw.
        float length = float.Parse(value.ToString());
        // The negated comparison also rejects NaN, so negative and NaN lengths write nothing.
        if (!(length >= 0f))
        {
            return;
        }
        writer.hws(code);
        writer.Write((byte)6);
        writer.Write((byte)first);
        writer.Write((byte)second);
        writer.Write((byte)(int)kind);
        writer.Write((byte)3);
        // Points become twips here, so 12.5 becomes 250.
        int twips = (int)Math.Round((double)(length * 20f));
        writer.Write((short)twips);
    }
}
