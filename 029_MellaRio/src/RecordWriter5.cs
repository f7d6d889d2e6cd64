/*
 * Builds the bytes of a differential cell format record from a CellFormat7. The constructor tags
 * the record and, given a non-null format, calls CalculateSize. CalculateSize adds up a 6-byte
 * header plus one block for each section the format specifies, sets the size, allocates data and
 * calls WriteData. WriteData fills the blocks in the same order, moving a running offset forward
 * by each block's length, and adds bits to the shared flags and options fields. Flags and options
 * go into the header only after every block is written, so bits added during writing are included.
 */
using System;

/// <summary>
/// Writes a differential cell format record.
/// </summary>
internal class RecordWriter5 : PacketBase
{
    /// <summary>
    /// Source format. CalculateSize and WriteData both check its IsSpecified answers to decide
    /// which blocks exist.
    /// </summary>
    private CellFormat7 format;
    /// <summary>
    /// Header bitmask that goes into bytes 0-3 at the end. CalculateSize sets one high bit per
    /// block present, and WriteData adds bits for attributes left unspecified.
    /// </summary>
    private uint flags;
    /// <summary>
    /// Header option word that goes into bytes 4-5. The value 1 is added for a named number format,
    /// and 4 when the borders report HasNewBorders.
    /// </summary>
    private ushort options = 32774;

    /// <summary>
    /// initialize the record from a cell format
    /// </summary>
    /// <param name="format">Cell format</param>
    internal RecordWriter5(CellFormat7 format)
    {
        Tag(244);
        this.format = format;
        // A null format leaves the record with no size set and no data buffer.
        if (format != null)
        {
            CalculateSize();
        }
    }

    /// <summary>
    /// Calculates the record size, allocates the data and fills it.
    /// </summary>
    private void CalculateSize()
    {
        // Starts with the 6-byte header: 4 bytes of flags and 2 of options. Example: an unnamed
        // number format plus a font gives 6 + 2 + 118 = 126 bytes.
        int size = 6;

        if (format.IsSpecified(RecordKind4.NumberFormat))
        {
            string name = format.Name();
            if (name != null && name.Length > 0)
            {
                options |= 1;
                // A named format takes 4 bytes plus the encoded name. WriteData skips 2 bytes
                // before the string and puts a length at bytes 6-7.
                size += 4 + SpreadsheetUtilities.GetUnicodeStringSize(name);
            }
            else
            {
                // Without a name the block is two bytes: a zero, then the outline level.
                size += 2;
            }
            flags |= 33554432u;
        }

        if (format.IsSpecified(RecordKind4.Font))
        {
            flags |= 67108864u;
            // The font block is a fixed 118 bytes, and every font field offset in WriteData falls
            // inside it.
            size += 118;
        }

        if (format.IsSpecified(RecordKind4.Alignment))
        {
            flags |= 134217728u;
            size += 8;
        }

        if (format.IsSpecified(RecordKind4.Border))
        {
            flags |= 268435456u;
            size += 8;
        }

        if (format.IsSpecified(RecordKind4.Pattern))
        {
            flags |= 536870912u;
            size += 4;
        }

        if (format.IsSpecified(RecordKind4.Locked))
        {
            flags |= 1073741824u;
            size += 2;
        }

        // Each block size added here must equal the amount WriteData moves the offset for that
        // block, or later blocks land in the wrong place or past the buffer.
        Size((short)size);
        data = new byte[Size()];
        WriteData();
    }

    /// <summary>
    /// Writes the record contents.
    /// </summary>
    private void WriteData()
    {
        // Blocks start right after the 6-byte header, which is filled last.
        int offset = 6;

        // Number format
        if (format.IsSpecified(RecordKind4.NumberFormat))
        {
            string name = format.Name();
            if (name != null && name.Length > 0)
            {
                offset += 2;
                int written = StringCodec.WriteNullableString(data, ref offset, name);
                // The length field at bytes 6-7 holds the written string byte count plus 2. It is
                // patched in after writing because the count is only known then.
                Array.Copy(BitConverter.GetBytes((short)(written + 2)), 0, data, 6, 2);
            }
            else
            {
                data[offset++] = 0;
                data[offset++] = (byte)format.OutlineLevel();
            }
        }

        // Font
        if (format.IsSpecified(RecordKind4.Font))
        {
            for (int i = 0; i < 64; i++)
                data[offset + i] = 0;

            // The font name goes at offset+1, and its returned length goes in the block's first
            // byte.
            if (format.IsSpecified(RecordKind4.FontName))
            {
                int length = StringCodec.WritePrefixedString(data, offset + 1, format.Rules().FontName());
                data[offset] = (byte)length;
            }

            // Font size is stored as 4 bytes, multiplied by 20, so a size of 11 becomes 220. The
            // value -1 marks the size as unspecified.
            if (format.IsSpecified(RecordKind4.FontSize))
                Array.Copy(BitConverter.GetBytes(format.Rules().Size() * 20), 0, data, offset + 64, 4);
            else
                Array.Copy(BitConverter.GetBytes(-1), 0, data, offset + 64, 4);

            // An unspecified font attribute sets a marker in the block's later bytes (88, 92, 96
            // or 100) instead of a value in the earlier field.
            if (format.IsSpecified(RecordKind4.FontItalic))
            {
                if (format.Rules().IsItalic())
                    data[offset + 68] |= 2;
            }
            else
                data[offset + 88] |= 2;

            if (format.IsSpecified(RecordKind4.FontWeight))
                Array.Copy(BitConverter.GetBytes((ushort)format.Rules().Weight), 0, data, offset + 72, 2);
            else
                Array.Copy(BitConverter.GetBytes(1), 0, data, offset + 100, 4);

            if (format.IsSpecified(RecordKind4.FontStrikeout))
            {
                if (format.Rules().IsStrikeout())
                    data[offset + 68] |= 128;
            }
            else
                data[offset + 88] |= 128;

            if (format.IsSpecified(RecordKind4.FontScript))
            {
                short script = 1;
                if (format.Rules().IsSubscript())
                    script = 2;
                Array.Copy(BitConverter.GetBytes(script), 0, data, offset + 74, 2);
            }
            else
                Array.Copy(BitConverter.GetBytes(1), 0, data, offset + 92, 4);

            if (format.IsSpecified(RecordKind4.FontUnderline))
            {
                byte underline = 0;
                // Single maps to 1, Double to 2, and the accounting kinds to 33 and 34. Any other
                // kind leaves 0.
                switch (format.Rules().UnderlineKind())
                {
                    case MellaRio.FontUnderlineType.Single:
                        underline = 1;
                        break;
                    case MellaRio.FontUnderlineType.Double:
                        underline = 2;
                        break;
                    case MellaRio.FontUnderlineType.SingleAccounting:
                        underline = 33;
                        break;
                    case MellaRio.FontUnderlineType.DoubleAccounting:
                        underline = 34;
                        break;
                }
                data[offset + 76] = underline;
            }
            else
                Array.Copy(BitConverter.GetBytes(1), 0, data, offset + 96, 4);

            // The color stays -1 unless a font color is specified. In that case it is
            // ResolveColor's result, called with 32767 as the second argument.
            int color = -1;
            if (format.IsSpecified(RecordKind4.FontColor))
                color = format.ResolveColor(format.Rules().formatData, 32767);

            Array.Copy(BitConverter.GetBytes(color), 0, data, offset + 80, 4);
            // The last two bytes of the font block hold the value 1 whatever the format says.
            Array.Copy(BitConverter.GetBytes((short)1), 0, data, offset + 116, 2);
            offset += 118;
        }

        // Alignment
        if (format.IsSpecified(RecordKind4.Alignment))
        {
            // Each alignment attribute writes a value into the 8-byte block when specified.
            // Otherwise a low flags bit records that it is absent.
            if (format.IsSpecified(RecordKind4.HorizontalAlignment))
                data[offset] |= (byte)CodeConverter.SpecialToInt(format.VerticalAlignment(), false);
            else
                flags |= 1u;

            if (format.IsSpecified(RecordKind4.VerticalAlignment))
                data[offset] |= (byte)(CodeConverter.SpecialToInt(format.Alignment(), true) << 4);
            else
                flags |= 2u;

            if (format.IsSpecified(RecordKind4.WrapText))
            {
                if (format.IsShrunk())
                    data[offset] |= 8;
            }
            else
                flags |= 4u;

            if (format.IsSpecified(RecordKind4.Rotation))
                data[offset + 1] = (byte)format.Rotation();
            else
                flags |= 8u;

            // The values 16 and 128 are set in flags whenever an alignment block is written,
            // whatever the format says.
            flags |= 16u;

            if (format.IsSpecified(RecordKind4.Indent))
            {
                // Indents above 15 do not fit the 4 low bits of byte 2, so they go whole into byte
                // 4. Example: 20 gives byte 4 = 20, while 3 gives byte 2 |= 3 and byte 4 = 255.
                if (format.Indent() > 15)
                {
                    data[offset + 4] = (byte)format.Indent();
                }
                else
                {
                    data[offset + 2] |= (byte)format.Indent();
                    data[offset + 4] = 255;
                }
            }
            else
                flags |= 32u;

            if (format.IsSpecified(RecordKind4.ShrinkToFit))
            {
                if (format.IsUnderlined())
                    data[offset + 2] |= 16;
            }
            else
                flags |= 64u;

            flags |= 128u;

            if (format.IsSpecified(RecordKind4.ReadingOrder))
            {
                // Left-to-right maps to 1, right-to-left to 2 and any other value to 0; the result
                // goes into bits 6-7 of byte 2.
                byte order = 0;
                switch (format.ReadingOrder())
                {
                    case LockMode.LeftToRight:
                        order = 1;
                        break;
                    case LockMode.RightToLeft:
                        order = 2;
                        break;
                }
                data[offset + 2] |= (byte)(order << 6);
            }
            else
                flags |= 2147483648u;

            offset += 8;
        }

        // Borders
        if (format.IsSpecified(RecordKind4.Border))
        {
            // The option bit is added here, before options is written at the end.
            if (format.Annotation2().HasNewBorders)
                options |= 4;

            // lineStyles packs four 4-bit styles: left, right, top, bottom. colors holds the left
            // and right 7-bit color indexes plus bits 14 and 15 for the two diagonals. extra holds
            // the top, bottom and diagonal colors in 7-bit steps, with the diagonal style from bit
            // 21.
            ushort lineStyles = 0;
            ushort colors = 0;
            uint extra = 0u;
            int color;

            if (format.IsSpecified(RecordKind4.LeftBorder))
            {
                lineStyles |= (ushort)(int)format.Annotation2().GetBorder(BorderEdge.Left).LineStyle();
                color = format.ResolveColor(format.Annotation2().GetBorder(BorderEdge.Left).line, 64);
                colors |= (ushort)color;
            }
            else
                flags |= 1024u;

            if (format.IsSpecified(RecordKind4.RightBorder))
            {
                lineStyles |= (ushort)((int)format.Annotation2().GetBorder(BorderEdge.Right).LineStyle() << 4);
                color = format.ResolveColor(format.Annotation2().GetBorder(BorderEdge.Right).line, 64);
                colors |= (ushort)(color << 7);
            }
            else
                flags |= 2048u;

            if (format.IsSpecified(RecordKind4.TopBorder))
            {
                lineStyles |= (ushort)((int)format.Annotation2().GetBorder(BorderEdge.Top).LineStyle() << 8);
                color = format.ResolveColor(format.Annotation2().GetBorder(BorderEdge.Top).line, 64);
                extra |= (uint)color;
            }
            else
                flags |= 4096u;

            if (format.IsSpecified(RecordKind4.BottomBorder))
            {
                lineStyles |= (ushort)((int)format.Annotation2().GetBorder(BorderEdge.Bottom).LineStyle() << 12);
                color = format.ResolveColor(format.Annotation2().GetBorder(BorderEdge.Bottom).line, 64);
                extra |= (uint)(color << 7);
            }
            else
                flags |= 8192u;

            if (format.IsSpecified(RecordKind4.DiagonalDownBorder))
            {
                colors |= 16384;
                extra |= (uint)(int)format.Annotation2().GetBorder(BorderEdge.DiagonalDown).LineStyle() << 21;
                color = format.ResolveColor(format.Annotation2().GetBorder(BorderEdge.DiagonalDown).line, 64);
                extra |= (uint)(color << 14);
            }
            else
                flags |= 16384u;

            if (format.IsSpecified(RecordKind4.DiagonalUpBorder))
            {
                colors |= 32768;
                extra |= (uint)(int)format.Annotation2().GetBorder(BorderEdge.DiagonalUp).LineStyle() << 21;
                color = format.ResolveColor(format.Annotation2().GetBorder(BorderEdge.DiagonalUp).line, 64);
                extra |= (uint)(color << 14);
            }
            else
                flags |= 32768u;

            // The border block is 2 bytes of styles, 2 of colors and 4 of extra, 8 bytes in all.
            Array.Copy(BitConverter.GetBytes(lineStyles), 0, data, offset, 2);
            Array.Copy(BitConverter.GetBytes(colors), 0, data, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes(extra), 0, data, offset + 4, 4);
            offset += 8;
        }

        // Fill pattern
        if (format.IsSpecified(RecordKind4.Pattern))
        {
            int pattern = 0;
            int patternColors = 0;

            // The pattern style takes bits 10 and up of the first 16-bit word. The foreground
            // color takes the low 7 bits of the second word and the background color the next 7.
            if (format.IsSpecified(RecordKind4.PatternStyle))
                pattern |= (int)format.PatternKind() << 10;
            else
                flags |= 65536u;

            Array.Copy(BitConverter.GetBytes((short)pattern), 0, data, offset, 2);

            if (format.IsSpecified(RecordKind4.PatternForeColor))
                patternColors |= format.ResolveColor(format.FillProps, 64);
            else
                flags |= 131072u;

            if (format.IsSpecified(RecordKind4.PatternBackColor))
                patternColors |= format.ResolveColor(format.BackFillProps, 65) << 7;
            else
                flags |= 262144u;

            Array.Copy(BitConverter.GetBytes((short)patternColors), 0, data, offset + 2, 2);
            offset += 4;
        }

        // Protection
        if (format.HasPattern())
        {
            if (format.IsSpecified(RecordKind4.Locked))
            {
                if (format.IsItalic())
                    data[offset] |= 1;
            }
            else
                flags |= 256u;

            if (format.IsSpecified(RecordKind4.Hidden))
            {
                if (format.IsLocked())
                    data[offset] |= 2;
            }
            else
                flags |= 512u;

            offset += 2;
        }

        // Flags and options are written last because the block writers above keep adding bits to
        // both.
        Array.Copy(BitConverter.GetBytes(flags), 0, data, 0, 4);
        Array.Copy(BitConverter.GetBytes(options), 0, data, 4, 2);
    }
}
