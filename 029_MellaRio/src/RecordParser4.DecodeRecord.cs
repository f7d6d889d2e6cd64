/*
 * Decodes binary spreadsheet records held in byte arrays into cell formatting, page header and
 * footer text, and key/value pairs. DecodeRecord is static: it walks a format record block by
 * block and returns the offset just past what it consumed. ReadString is the shared
 * length-prefixed string reader, and both DecodeRecord and ReadNameTable advance their offset
 * through it. The instance methods ReadPayload, ReadNameTable and LoadEntries share the reader
 * fields recordData, recordLength, recordType and headerBuffer, which ReadRecordPayload refills.
 * ReadPayload and LoadEntries also gather data from follow-on records.
 */
using System;
using System.IO;
using System.Text;

internal partial class RecordParser4
{
    /// <summary>
    /// Reads a 4-byte flag word and a 2-byte options word, then optional blocks in fixed order:
    /// name, font (118 bytes), alignment (8), border (8), pattern (4) and protection (2). A block
    /// is present when its high flag bit is set. Most attributes inside a block are applied only
    /// when their low mask bit is clear. The returned offset lets callers continue parsing after
    /// the record.
    /// </summary>
    internal static int DecodeRecord(byte[] data, int offset, CellFormat7 format)
    {
        WorkbookContext workbook = format.Workbook();
        uint flags = BitConverter.ToUInt32(data, offset);
        offset += 4;
        ushort options = BitConverter.ToUInt16(data, offset);
        // Bit 0 of the low options byte decides whether the name is stored inline as a string or
        // referenced by a one-byte index.
        bool hasInlineName = (data[offset] & 1) != 0;
        offset += 2;
        // With no flags set nothing else follows, so only the 6 header bytes are consumed.
        if (flags == 0U)
        {
            return offset;
        }

        if ((flags & 0x2000000U) != 0U)
        {
            if (hasInlineName)
            {
                // This count only decides whether a string follows; ReadString then reads the
                // string's own length prefix and advances past it.
                int nameLength = BitConverter.ToUInt16(data, offset);
                offset += 2;
                if (nameLength > 0)
                {
                    format.Name2(ReadString(data, ref offset));
                }
            }
            else
            {
                // The index is the second byte of a 2-byte field and is matched against each
                // DefinedNameRecord3 in NumberFormats. The search stops at the first match, whose
                // name is used only when non-empty. TagId is set whether or not a match is found.
                int nameIndex = data[offset + 1];
                for (int k = 0; k < workbook.NumberFormats().Count; k++)
                {
                    DefinedNameRecord3 definedName = (DefinedNameRecord3)workbook.NumberFormats()[k];
                    if (definedName.Index != nameIndex)
                    {
                        continue;
                    }
                    if (definedName.Name() != null && definedName.Name() != "")
                    {
                        format.Name2(definedName.Name());
                    }
                    break;
                }
                format.TagId(nameIndex);
                offset += 2;
            }
        }

        if ((flags & 0x4000000U) != 0U)
        {
            // The fields at +92, +96 and +100, and bits 1 and 7 of byte +88, are flags where zero
            // means the matching attribute is present.
            bool hasScript = BitConverter.ToInt32(data, offset + 92) == 0;
            bool hasUnderline = BitConverter.ToInt32(data, offset + 96) == 0;
            bool hasWeight = BitConverter.ToInt32(data, offset + 100) == 0;
            bool hasItalic = (data[offset + 88] & 2) == 0;
            bool hasStrikeout = (data[offset + 88] & 128) == 0;
            // -1 marks an unset size; otherwise integer division by 20 applies, so 240 becomes 12
            // and 250 also becomes 12.
            int fontValue = BitConverter.ToInt32(data, offset + 64);
            if (fontValue != -1)
            {
                format.Rules().SetSize((short)(fontValue / 20));
            }
            if (hasItalic)
            {
                format.Rules().SetItalic((data[offset + 68] & 2) != 0);
            }
            if (hasWeight)
            {
                format.Rules().SetWeight(BitConverter.ToUInt16(data, offset + 72));
            }
            if (hasStrikeout)
            {
                format.Rules().SetStrikeout((data[offset + 68] & 128) != 0);
            }
            if (hasScript)
            {
                // Only 1 and 2 are mapped; any other script value leaves the rules untouched.
                short script = BitConverter.ToInt16(data, offset + 74);
                if (script == 1)
                {
                    format.Rules().SetSuperscript(true);
                }
                else if (script == 2)
                {
                    format.Rules().SetSubscript(true);
                }
            }
            if (hasUnderline)
            {
                short underline = BitConverter.ToInt16(data, offset + 76);
                // Values other than 0, 1, 2, 33 and 34 leave the underline unchanged.
                switch (underline)
                {
                    case 0:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.None);
                        break;
                    case 1:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.Single);
                        break;
                    case 2:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.Double);
                        break;
                    case 33:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.SingleAccounting);
                        break;
                    case 34:
                        format.Rules().SetUnderline(MellaRio.FontUnderlineType.DoubleAccounting);
                        break;
                }
            }
            // The variable is reused for the palette color index at +80, where -1 again means
            // unset.
            fontValue = BitConverter.ToInt32(data, offset + 80);
            if (fontValue != -1)
            {
                format.Rules().SetColor(workbook.Palette().GetColor(fontValue));
            }
            // The font block is a fixed 118 bytes, whichever attributes were read.
            offset += 118;
        }

        if ((flags & 0x8000000U) != 0U)
        {
            // Each alignment attribute is applied only when its mask bit is clear. The first two
            // read bits 0-2 and bits 4-6 of byte 0 and pass them through ResolveSpecial with a
            // different second argument.
            if ((flags & 1U) == 0U)
            {
                format.VerticalAlignment(CodeConverter.ResolveSpecial(data[offset] & 7, false));
            }
            if ((flags & 2U) == 0U)
            {
                format.VerticalAlignment(CodeConverter.ResolveSpecial((data[offset] & 0x70) >> 4, true));
            }
            if ((flags & 4U) == 0U)
            {
                format.IsShrunk((data[offset] & 0x80) != 0);
            }
            if ((flags & 8U) == 0U)
            {
                format.Rotation(data[offset + 1]);
            }
            if ((flags & 0x20U) == 0U)
            {
                // Byte +4 replaces the 4-bit indent from byte +2 unless it is 255: byte +2 = 0x13
                // with byte +4 = 255 gives 3, while byte +4 = 5 gives 5.
                int indent = data[offset + 2] & 0xF;
                int level = data[offset + 4];
                format.Indent(level == 255 ? indent : level);
            }
            if ((flags & 0x40U) == 0U)
            {
                format.IsUnderlined((data[offset + 2] & 0x10) != 0);
            }
            // Unlike the other attributes, the lock mode is read when its flag bit is set. Bits
            // 6-7 of byte +2 choose the mode, and value 3 sets nothing.
            if ((flags & 0x80000000U) != 0U)
            {
                switch ((data[offset + 2] & 0xC0) >> 6)
                {
                    case 0:
                        format.SetLockMode(LockMode.Context);
                        break;
                    case 1:
                        format.SetLockMode(LockMode.LeftToRight);
                        break;
                    case 2:
                        format.SetLockMode(LockMode.RightToLeft);
                        break;
                }
            }
            offset += 8;
        }

        if ((flags & 0x10000000U) != 0U)
        {
            if ((options & 4) != 0)
            {
                format.Annotation2().IsApplied = true;
            }
            // lineStyles holds four 4-bit styles: left, right, top and bottom, from low to high.
            // The first color word packs the left color in bits 0-6, the right color in bits 7-13
            // and the two diagonal switches in bits 14 and 15. For example, 0x0208 gives left 8
            // and right 4.
            ushort lineStyles = BitConverter.ToUInt16(data, offset);
            uint colors = BitConverter.ToUInt16(data, offset + 2);
            int colorIndex;
            if ((flags & 0x400U) == 0U)
            {
                format.Annotation2().GetBorder(BorderEdge.Left).SetLineStyle((ImageLayer)(lineStyles & 0xF));
                colorIndex = (int)colors & 0x7F;
                format.Annotation2().GetBorder(BorderEdge.Left).Color = workbook.Palette().GetColor(colorIndex);
            }
            if ((flags & 0x800U) == 0U)
            {
                format.Annotation2().GetBorder(BorderEdge.Right).SetLineStyle((ImageLayer)((lineStyles & 0xF0) >> 4));
                colorIndex = ((int)colors & 0x3F80) >> 7;
                format.Annotation2().GetBorder(BorderEdge.Right).Color = workbook.Palette().GetColor(colorIndex);
            }
            bool diagonalDown = (colors & 0x4000U) != 0U;
            bool diagonalUp = (colors & 0x8000U) != 0U;
            // Reread as 32 bits from +4: top color in bits 0-6, bottom in bits 7-13, one diagonal
            // color in bits 14-20 and one diagonal style in bits 21-24. Both diagonals therefore
            // get the same style and color.
            colors = BitConverter.ToUInt32(data, offset + 4);
            if ((flags & 0x1000U) == 0U)
            {
                format.Annotation2().GetBorder(BorderEdge.Top).SetLineStyle((ImageLayer)((lineStyles & 0xF00) >> 8));
                colorIndex = (int)colors & 0x7F;
                format.Annotation2().GetBorder(BorderEdge.Top).Color = workbook.Palette().GetColor(colorIndex);
            }
            if ((flags & 0x2000U) == 0U)
            {
                format.Annotation2().GetBorder(BorderEdge.Bottom).SetLineStyle((ImageLayer)((lineStyles & 0xF000) >> 12));
                colorIndex = ((int)colors & 0x3F80) >> 7;
                format.Annotation2().GetBorder(BorderEdge.Bottom).Color = workbook.Palette().GetColor(colorIndex);
            }
            // A diagonal needs both a clear mask bit and its switch bit from the first color word.
            if ((flags & 0x4000U) == 0U && diagonalDown)
            {
                format.Annotation2().GetBorder(BorderEdge.DiagonalDown).SetLineStyle((ImageLayer)((colors & 0x1E00000U) >> 21));
                colorIndex = ((int)colors & 0x1FC000) >> 14;
                format.Annotation2().GetBorder(BorderEdge.DiagonalDown).Color = workbook.Palette().GetColor(colorIndex);
            }
            if ((flags & 0x8000U) == 0U && diagonalUp)
            {
                format.Annotation2().GetBorder(BorderEdge.DiagonalUp).SetLineStyle((ImageLayer)((colors & 0x1E00000U) >> 21));
                colorIndex = ((int)colors & 0x1FC000) >> 14;
                format.Annotation2().GetBorder(BorderEdge.DiagonalUp).Color = workbook.Palette().GetColor(colorIndex);
            }
            offset += 8;
        }

        if ((flags & 0x20000000U) != 0U)
        {
            if ((flags & 0x10000U) == 0U)
            {
                // The pattern kind is the upper six bits of byte +1.
                format.PatternKind((FillPattern3)(data[offset + 1] >> 2));
            }
            if ((flags & 0x20000U) == 0U)
            {
                int backIndex = data[offset + 2] & 0x7F;
                format.BackColor(workbook.Palette().GetColor(backIndex));
            }
            if ((flags & 0x40000U) == 0U)
            {
                // Bytes +2 and +3 form one 16-bit word: bits 0-6 hold the back color index read
                // above, and bits 7-13 hold the index passed to FontColor.
                int foreIndex = (BitConverter.ToUInt16(data, offset + 2) & 0x3F80) >> 7;
                format.FontColor(workbook.Palette().GetColor(foreIndex));
            }
            offset += 4;
        }

        if ((flags & 0x40000000U) != 0U)
        {
            if ((flags & 0x100U) == 0U)
            {
                // Bit 0 of the protection byte feeds IsItalic and bit 1 feeds IsLocked, each gated
                // by its own mask bit.
                format.IsItalic((data[offset] & 1) != 0);
            }
            if ((flags & 0x200U) == 0U)
            {
                format.IsLocked((data[offset] & 2) != 0);
            }
            offset += 2;
        }
        return offset;
    }

    /// <summary>
    /// Reads a 2-byte character count and a 1-byte encoding flag, then the characters: UTF-16 at
    /// two bytes each when the flag is nonzero, ASCII otherwise. The offset moves past the header
    /// and the text, so a count of 5 advances it by 13 in UTF-16 and by 8 in ASCII.
    /// </summary>
    private static string ReadString(byte[] data, ref int offset)
    {
        int length = BitConverter.ToUInt16(data, offset);
        string text;
        if (data[offset + 2] != 0)
        {
            text = Encoding.Unicode.GetString(data, offset + 3, length * 2);
            offset += 3 + length * 2;
        }
        else
        {
            text = Encoding.ASCII.GetString(data, offset + 3, length);
            offset += 3 + length;
        }
        return text;
    }

    /// <summary>
    /// Reads the current record's payload, then appends each following record of type 2165, minus
    /// its first 12 bytes. A 100-byte payload followed by a 40-byte continuation yields 128 bytes.
    /// </summary>
    private byte[] ReadPayload(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        byte[] payload = recordData;
        recordType = reader.ReadUInt16(headerBuffer);
        while (recordType == 2165)
        {
            ReadRecordPayload(reader);
            byte[] combined = new byte[payload.Length + recordLength - 12];
            Array.Copy(payload, 0, combined, 0, payload.Length);
            Array.Copy(recordData, 12, combined, payload.Length, recordLength - 12);
            payload = combined;
            recordType = reader.ReadUInt16(headerBuffer);
        }
        // The loop has already consumed the type of the next non-continuation record; stepping
        // back two bytes lets the next read see it again.
        reader.SkipBytes(-2);
        return payload;
    }

    /// <summary>
    /// Parsing starts at byte 12. When the record is longer than 28 bytes and the 16 bytes at 12
    /// equal marker (or 16 zero bytes when marker is null), those bytes are skipped.
    /// </summary>
    private void ReadNameTable(PageSetup2 pageSetup, BinaryRecordReader reader, byte[] marker)
    {
        ReadRecordPayload(reader);
        int offset = 12;
        if (offset + 16 < recordLength)
        {
            bool matches = true;
            for (int k = 0; k < 16; k++)
            {
                byte expected = marker != null ? marker[k] : (byte)0;
                if (recordData[offset + k] != expected)
                {
                    matches = false;
                    break;
                }
            }
            if (matches)
            {
                offset += 16;
            }
        }

        // Only the low byte of the 2-byte flags field is stored.
        pageSetup.HeaderFooterFlags = recordData[offset];
        offset += 2;
        // These lengths only decide whether each string is present. The strings carry their own
        // length prefixes and are read back to back, so the reading order must match the stored
        // order: even header, even footer, first footer, first header.
        int evenHeaderLength = BitConverter.ToUInt16(recordData, offset);
        int evenFooterLength = BitConverter.ToUInt16(recordData, offset + 2);
        int thirdLength = BitConverter.ToUInt16(recordData, offset + 4);
        int fourthLength = BitConverter.ToUInt16(recordData, offset + 6);
        offset += 8;

        if (evenHeaderLength != 0)
        {
            string text = ReadString(recordData, ref offset);
            // Each present text is split into a new three-entry array.
            pageSetup.evenPageHeaderSections = new string[3];
            PageSetup2.SplitSections(text, pageSetup.evenPageHeaderSections);
        }
        if (evenFooterLength != 0)
        {
            string text = ReadString(recordData, ref offset);
            pageSetup.evenPageFooterSections = new string[3];
            PageSetup2.SplitSections(text, pageSetup.evenPageFooterSections);
        }
        if (thirdLength != 0)
        {
            string text = ReadString(recordData, ref offset);
            pageSetup.firstPageFooterSections = new string[3];
            PageSetup2.SplitSections(text, pageSetup.firstPageFooterSections);
        }
        if (fourthLength != 0)
        {
            string text = ReadString(recordData, ref offset);
            pageSetup.firstPageHeaderSections = new string[3];
            PageSetup2.SplitSections(text, pageSetup.firstPageHeaderSections);
        }
    }

    private void LoadEntries(BinaryRecordReader reader)
    {
        // Reads an ASCII key and a UTF-16 value and adds the pair to the current sheet's Formulas.
        // The value's byte length is an Int32 at +2, the key length is a byte at +6, and the key
        // starts at +7.
        ReadRecordPayload(reader);
        int valueLength = BitConverter.ToInt32(recordData, 2);
        int keyLength = recordData[6];
        // A key running past the record or a negative value length adds nothing.
        if (keyLength + 7 > recordLength || valueLength < 0)
        {
            return;
        }

        string key = Encoding.ASCII.GetString(recordData, 7, keyLength);
        int position = 7 + keyLength;
        int available = recordLength - position;
        string value = "";
        // valueLength counts bytes, not characters, since it goes straight to the UTF-16 decoder.
        if (valueLength <= available)
        {
            value = Encoding.Unicode.GetString(recordData, position, valueLength);
        }
        else
        {
            MemoryStream buffer = new MemoryStream();
            buffer.Write(recordData, position, available);
            // From here on, position counts value bytes gathered, not an index into recordData.
            position = available;
            // Records of type 1084 or 60 supply the rest, each adding at most the bytes still
            // missing. With valueLength 300 and 100 bytes available, two 150-byte continuations
            // add 150 and then 50. Any other type or an empty count ends the loop, and whatever
            // was gathered is decoded.
            while (position < valueLength)
            {
                recordType = reader.ReadUInt16(headerBuffer);
                if (recordType != 1084 && recordType != 60)
                {
                    break;
                }
                ReadRecordPayload(reader);
                int count = Math.Min(recordLength, valueLength - position);
                if (count <= 0)
                {
                    break;
                }
                buffer.Write(recordData, 0, count);
                position += count;
            }
            // GetBuffer can be longer than the written data, so only Length bytes are decoded.
            value = Encoding.Unicode.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
        }
        CurrentSheet.Formulas().AddPair(key, value);
    }
}
