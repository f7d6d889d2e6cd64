/*
 * Re-encodes a stream of byte tokens into a narrower layout, optionally followed by a block of
 * grid values. EncodeRecords splits the input and runs EncodeArrayData on the trailing block. It
 * then runs EncodeTokens on the token run and patches the skip distances that EncodeTokens
 * recorded in a shared list of jumps. Each jump is an int[4] holding the source start, the source
 * target, the output position of its 2-byte distance, and the bytes removed inside the span so
 * far; AdjustJumps grows that last value as wide reference tokens are narrowed. ChooseAreaForm and
 * CanWriteArea decide how an area reference is written, and StripSubHeader separately drops bytes
 * 2 and 3 from a record's data.
 */
using System;
using System.Collections;


internal class StreamEncoder
{
    /// <summary>
    /// Results of ChooseAreaForm: AreaFull copies both 2-byte column fields, AreaWholeRows keeps
    /// only the top two bits of the last column's second byte, and AreaInvalid makes the encoder
    /// write the token plus a fixed increment followed by bytes skipped with Advance.
    /// </summary>
    private const int AreaFull = 0;
    private const int AreaWholeRows = 1;
    private const int AreaInvalid = 2;

    /// <summary>
    /// Removes bytes 2 and 3 from the record's data and stores the shorter array back through
    /// SetData; data that is null or under four bytes is left as is. Exactly four bytes become a
    /// new zeroed two-byte array rather than a copy of the first two bytes. Example: ten bytes
    /// indexed 0..9 become eight bytes holding indexes 0, 1, 4, 5, 6, 7, 8, 9.
    /// </summary>
    internal static void StripSubHeader(CellRecord3 record)
    {
        byte[] data = record.Data();
        if (data == null || data.Length < 4)
        {
            return;
        }
        if (data.Length == 4)
        {
            record.SetData(new byte[2]);
            return;
        }
        byte[] stripped = new byte[data.Length - 2];
        Array.Copy(data, 0, stripped, 0, 2);
        Array.Copy(data, 4, stripped, 2, data.Length - 4);
        record.SetData(stripped);
    }

    /// <summary>
    /// With offset -1 the input starts with a 4-byte token length and may carry a 4-byte length and
    /// a grid block after the tokens; the result is then a 2-byte token length, the tokens, and the
    /// encoded grid block. Any other offset means the tokens run from there to the end of data, and
    /// the result is the bare token bytes.
    /// </summary>
    public static byte[] EncodeRecords(byte[] data, int offset)
    {
        int formulaLength = data.Length;
        int formulaEnd = formulaLength;
        int extraStart = formulaEnd;
        bool hasLengthPrefix = false;
        ByteWriter writer;
        int extraLength = 0;
        // Layout for -1 is [int32 n][n token bytes][int32 m][m grid bytes]. Example: 14 bytes with
        // n = 10 give formulaEnd 14, equal to data.Length, so no grid block is read.
        if (offset == -1)
        {
            offset = 4;
            formulaLength = BitConverter.ToInt32(data, 0);
            // A negative length, or one that runs past the buffer, is rejected before any token is
            // read.
            if (formulaLength < 0 || formulaLength > data.Length - offset)
            {
                throw new ArgumentOutOfRangeException("data");
            }
            formulaEnd = offset + formulaLength;
            if (formulaEnd < data.Length)
            {
                extraLength = BitConverter.ToInt32(data, formulaEnd);
                extraStart = formulaEnd + 4;
                if (extraStart <= data.Length && (extraLength < 0 || extraLength > data.Length - extraStart))
                {
                    throw new ArgumentOutOfRangeException("data");
                }
            }
            hasLengthPrefix = true;
            // Capacity is only a starting size; the writer's length is what gets copied out.
            writer = new ByteWriter(formulaLength + 4);
        }
        else
        {
            writer = new ByteWriter(data.Length);
        }
        // Without the prefix, extraStart stays at data.Length, so in that mode this always clears
        // the grid block.
        if (extraStart >= data.Length)
        {
            extraLength = 0;
        }
        ByteWriter extraWriter = null;
        if (extraLength != 0)
        {
            // The grid block is encoded before the tokens but appended only after them.
            extraWriter = new ByteWriter(extraLength);
            EncodeArrayData(data, extraStart, extraLength, extraWriter);
        }
        // Jumps still open after EncodeTokens are patched with the source distance less the bytes
        // removed inside it; for example, a skip of 20 with 2 bytes removed becomes 18.
        ArrayList jumps = new ArrayList();
        EncodeTokens(data, offset, formulaEnd, writer, jumps);
        for (int index = 0; index < jumps.Count; index++)
        {
            int[] jump = (int[])jumps[index];
            writer.WriteBytesAt(jump[2], BitConverter.GetBytes(jump[1] - jump[0] - jump[3]), 0, 2);
        }
        int length = writer.Length();
        // Output longer than a 16-bit length can hold is replaced by a fixed four-byte result, so
        // the ushort cast below cannot truncate.
        if (length > 65535)
        {
            return new byte[] { 2, 0, 28, 42 };
        }
        if (!hasLengthPrefix)
        {
            byte[] plain = new byte[length];
            writer.CopyTo(plain, 0);
            return plain;
        }
        int extraWritten = extraLength != 0 ? extraWriter.Length() : 0;
        // Two extra bytes hold the token length; the grid bytes follow the tokens directly with no
        // length of their own.
        byte[] result = new byte[length + extraWritten + 2];
        Array.Copy(BitConverter.GetBytes((ushort)writer.Length()), 0, result, 0, 2);
        writer.CopyTo(result, 2);
        if (extraLength != 0)
        {
            extraWriter.CopyTo(result, writer.Length() + 2);
        }
        return result;
    }

    /// <summary>
    /// Reports whether an area fits the narrow bounds, meaning rows up to 65535 and columns up to
    /// 255. ChooseAreaForm calls it only after ruling out both full-span cases, so for those calls
    /// the result comes from the final bounds check alone; for example, rows 3..70000 return false.
    /// </summary>
    private static bool CanWriteArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        if (firstRow == 0 && lastRow == 1048575)
        {
            if (firstColumn > 255)
            {
                return true;
            }
            return lastColumn > 255;
        }
        if (firstColumn == 0 && lastColumn == 16383)
        {
            if (firstRow > 65535)
            {
                return true;
            }
            return lastRow > 65535;
        }
        if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255)
        {
            return false;
        }
        return lastColumn <= 255;
    }

    /// <summary>
    /// Rows 0..1048575 mark a full column span, and columns 0..16383 mark a full row span; both
    /// together give AreaWholeRows. A full column span gives AreaFull if both columns are at most
    /// 255, so columns 2..3 over all rows are written with each row's low two bytes. A full row
    /// span gives AreaWholeRows if both rows are at most 65535, and anything else falls to
    /// CanWriteArea.
    /// </summary>
    private static int ChooseAreaForm(int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        bool wholeColumns = firstRow == 0 && lastRow == 1048575;
        bool wholeRows = firstColumn == 0 && lastColumn == 16383;
        if (wholeColumns)
        {
            if (wholeRows)
            {
                return AreaWholeRows;
            }
            return (firstColumn > 255 || lastColumn > 255) ? AreaInvalid : AreaFull;
        }
        if (wholeRows)
        {
            return (firstRow > 65535 || lastRow > 65535) ? AreaInvalid : AreaWholeRows;
        }
        return CanWriteArea(firstRow, firstColumn, lastRow, lastColumn) ? AreaFull : AreaInvalid;
    }

    /// <summary>
    /// Must run before a token that drops shrink bytes at source position. A jump whose span starts
    /// after the position is left alone, and a jump whose span holds the position adds shrink to
    /// jump[3]. A jump whose target is at or before the position is finished: it is patched if
    /// anything was removed, then dropped.
    /// </summary>
    private static void AdjustJumps(ArrayList jumps, int position, int shrink, ByteWriter writer)
    {
        for (int index = 0; index < jumps.Count; index++)
        {
            int[] jump = (int[])jumps[index];
            if (position < jump[0])
            {
                continue;
            }
            // Example: for jump [104, 124, p, 0], a token at 110 that drops 2 bytes makes it [104,
            // 124, p, 2]; a later call at 124 writes 18 at p.
            if (position < jump[1])
            {
                jump[3] += shrink;
                continue;
            }
            // With nothing removed, the distance copied from the source is already right, so no
            // patch is needed.
            if (jump[3] != 0)
            {
                writer.WriteBytesAt(jump[2], BitConverter.GetBytes(jump[1] - jump[0] - jump[3]), 0, 2);
            }
            // The index steps back so the element that moves into this slot is still visited.
            jumps.RemoveAt(index--);
        }
    }

    /// <summary>
    /// Walks tokens from offset to end, copying most of them unchanged and narrowing reference
    /// tokens. It returns the source offset reached, which can pass end if the last token crosses
    /// it. The token byte decides how many source bytes are read and how many output bytes are
    /// written; unlisted values are copied one byte at a time. Nested regions recurse with the same
    /// writer and jump list.
    /// </summary>
    private static int EncodeTokens(byte[] data, int offset, int end, ByteWriter writer, ArrayList jumps)
    {
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    {
                        // The source form is the token, a 4-byte row and a 2-byte column, seven
                        // bytes in all; the output is five bytes either way. A row above 65535 or
                        // a column above 255 gives the byte 42 plus four bytes skipped by Advance;
                        // otherwise the token and the row's low two bytes are kept along with the
                        // column.
                        int row = BitConverter.ToInt32(data, offset + 1);
                        int column = ReferenceCodec.ReadUInt14(data, offset + 5);
                        if (row > 65535 || column > 255)
                        {
                            writer.WriteByte(42);
                            writer.Advance(4);
                        }
                        else
                        {
                            writer.WriteBytes(data, offset, 3);
                            writer.WriteBytes(data, offset + 5, 2);
                        }
                        offset += 7;
                        break;
                    }
                case 23:
                    {
                        // A character count is followed by two bytes per character. The output
                        // keeps only the count's low byte and inserts a byte 1 after it, so the
                        // size is unchanged: a count of 3 reads and writes nine bytes.
                        int charCount = BitConverter.ToUInt16(data, offset + 1);
                        writer.WriteByte(data[offset]);
                        writer.WriteByte(data[offset + 1]);
                        writer.WriteByte(1);
                        writer.WriteBytes(data, offset + 3, charCount * 2);
                        offset += (ushort)(charCount * 2 + 3);
                        break;
                    }
                case 24:
                    // The second byte selects a fixed 14-byte or 6-byte copy; for any other value
                    // only the token is copied, and the next byte is read as a token of its own.
                    if (data[offset + 1] == 25)
                    {
                        writer.WriteBytes(data, offset, 14);
                        offset += 14;
                    }
                    else if (data[offset + 1] == 29)
                    {
                        writer.WriteBytes(data, offset, 6);
                        offset += 6;
                    }
                    else
                    {
                        writer.WriteByte(data[offset]);
                        offset++;
                    }
                    break;
                case 25:
                    {
                        int size = 4;
                        byte attribute = data[offset + 1];
                        // Attributes 2 and 8 carry a 2-byte skip counted from just past this
                        // 4-byte token. A jump is recorded with jump[2] pointing at that skip in
                        // the output, so it can be reduced if tokens inside the span shrink.
                        if (attribute == 2 || attribute == 8)
                        {
                            writer.WriteBytes(data, offset, size);
                            int skip = BitConverter.ToUInt16(data, offset + 2);
                            offset += 4;
                            int[] jump = new int[4];
                            jump[0] = offset;
                            jump[1] = offset + skip;
                            jump[2] = writer.Length() - 2;
                            jumps.Add(jump);
                        }
                        else if (attribute == 4)
                        {
                            // For attribute 4, the 2-byte value at offset+4 plus 4 gives the
                            // number of bytes copied, and count entries from offset+6 on are each
                            // a skip counted from just past the entry. Their output positions are
                            // counted back from the end of the copied block: with count 2 and a
                            // 10-byte copy starting at output length L, entries 0 and 1 are
                            // patched at L+6 and L+8.
                            size = BitConverter.ToUInt16(data, offset + 4) + 4;
                            writer.WriteBytes(data, offset, size);
                            int count = BitConverter.ToUInt16(data, offset + 2);
                            for (int index = 0; index < count; index++)
                            {
                                int position = offset + 6 + index * 2;
                                int[] jump = new int[4];
                                jump[0] = position + 2;
                                int skip = BitConverter.ToUInt16(data, position);
                                jump[1] = position + 2 + skip;
                                jump[2] = writer.Length() - (count - index) * 2;
                                jumps.Add(jump);
                            }
                            offset += size;
                        }
                        else
                        {
                            // Other attributes are a plain four-byte copy.
                            writer.WriteBytes(data, offset, size);
                            offset += size;
                        }
                        break;
                    }
                case 28:
                case 29:
                    writer.WriteBytes(data, offset, 2);
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    writer.WriteBytes(data, offset, 3);
                    offset += 3;
                    break;
                case 31:
                    writer.WriteBytes(data, offset, 9);
                    offset += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    // Fifteen source bytes become their first eight, so seven bytes are removed,
                    // and open jumps are adjusted first.
                    AdjustJumps(jumps, offset, 7, writer);
                    writer.WriteBytes(data, offset, 8);
                    offset += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    writer.WriteBytes(data, offset, 4);
                    offset += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    writer.WriteBytes(data, offset, 5);
                    offset += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    {
                        // Same layout and fit rule as tokens 1 and 2, but a reference that does
                        // not fit becomes the token plus 6, which is the form tokens 42, 74 and
                        // 106 handle; two bytes are removed either way.
                        AdjustJumps(jumps, offset, 2, writer);
                        int row = BitConverter.ToInt32(data, offset + 1);
                        int column = ReferenceCodec.ReadUInt14(data, offset + 5);
                        if (row > 65535 || column > 255)
                        {
                            writer.WriteByte((byte)(data[offset] + 6));
                            writer.Advance(4);
                        }
                        else
                        {
                            writer.WriteBytes(data, offset, 3);
                            writer.WriteBytes(data, offset + 5, 2);
                        }
                        offset += 7;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        // The source holds the token, first and last 4-byte rows, and first and
                        // last 2-byte columns, 13 bytes in all; every form writes nine bytes, so
                        // four are removed.
                        AdjustJumps(jumps, offset, 4, writer);
                        int firstRow = BitConverter.ToInt32(data, offset + 1);
                        int lastRow = BitConverter.ToInt32(data, offset + 5);
                        int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 9);
                        int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
                        int form = ChooseAreaForm(firstRow, lastRow, firstColumn, lastColumn);
                        if (form == AreaInvalid)
                        {
                            // The token plus 6 gives 43, 75 or 107, followed by eight bytes
                            // skipped by Advance.
                            writer.WriteByte((byte)(data[offset] + 6));
                            writer.Advance(8);
                        }
                        else if (form == AreaWholeRows)
                        {
                            // Rows keep their low two bytes, and the first column is copied whole;
                            // the last column keeps its low byte and only the top two bits of its
                            // second byte.
                            writer.WriteBytes(data, offset, 3);
                            writer.WriteBytes(data, offset + 5, 2);
                            writer.WriteBytes(data, offset + 9, 3);
                            writer.WriteByte((byte)(data[offset + 12] & 0xC0));
                        }
                        else
                        {
                            writer.WriteBytes(data, offset, 3);
                            writer.WriteBytes(data, offset + 5, 2);
                            writer.WriteBytes(data, offset + 9, 4);
                        }
                        offset += 13;
                        break;
                    }
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    {
                        // The token and four bytes are copied, and a 2-byte nested size follows.
                        // The size slot is reserved, the region is encoded recursively, and the
                        // slot is then rewritten with the output length, which can be smaller than
                        // the source size because nested references shrink.
                        writer.WriteBytes(data, offset, 5);
                        int size = BitConverter.ToUInt16(data, offset + 5);
                        int lengthPosition = writer.Length();
                        writer.Advance(2);
                        offset += 7;
                        offset = EncodeTokens(data, offset, offset + size, writer, jumps);
                        writer.WriteBytesAt(lengthPosition, BitConverter.GetBytes((ushort)(writer.Length() - lengthPosition - 2)), 0, 2);
                        break;
                    }
                case 41:
                case 73:
                case 105:
                    {
                        writer.WriteByte(data[offset]);
                        // Same nested-region handling, with the size directly after the token.
                        int size = BitConverter.ToUInt16(data, offset + 1);
                        int lengthPosition = writer.Length();
                        writer.Advance(2);
                        offset += 3;
                        offset = EncodeTokens(data, offset, offset + size, writer, jumps);
                        writer.WriteBytesAt(lengthPosition, BitConverter.GetBytes((ushort)(writer.Length() - lengthPosition - 2)), 0, 2);
                        break;
                    }
                case 42:
                case 74:
                case 106:
                    // Seven source bytes become five: the token with two bytes, then the two bytes
                    // at offset+5.
                    AdjustJumps(jumps, offset, 2, writer);
                    writer.WriteBytes(data, offset, 3);
                    writer.WriteBytes(data, offset + 5, 2);
                    offset += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    // Thirteen bytes become nine by keeping the low two bytes of each 4-byte row
                    // and both 2-byte column fields.
                    AdjustJumps(jumps, offset, 4, writer);
                    writer.WriteBytes(data, offset, 3);
                    writer.WriteBytes(data, offset + 5, 2);
                    writer.WriteBytes(data, offset + 9, 4);
                    offset += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    // Bytes at offset+3 and offset+4 are dropped, and the column's second byte
                    // keeps only its top two bits.
                    AdjustJumps(jumps, offset, 2, writer);
                    writer.WriteBytes(data, offset, 3);
                    writer.WriteByte(data[offset + 5]);
                    writer.WriteByte((byte)(data[offset + 6] & 0xC0));
                    offset += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    // Rows drop their upper two bytes, and each column's second byte keeps only
                    // its top two bits.
                    AdjustJumps(jumps, offset, 4, writer);
                    writer.WriteBytes(data, offset, 3);
                    writer.WriteBytes(data, offset + 5, 2);
                    writer.WriteByte(data[offset + 9]);
                    writer.WriteByte((byte)(data[offset + 10] & 0xC0));
                    writer.WriteByte(data[offset + 11]);
                    writer.WriteByte((byte)(data[offset + 12] & 0xC0));
                    offset += 13;
                    break;
                case 57:
                case 89:
                case 121:
                    writer.WriteBytes(data, offset, 7);
                    offset += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        AdjustJumps(jumps, offset, 2, writer);
                        // These forms carry two extra bytes after the token, so the row starts at
                        // offset+3 and the column at offset+7. A reference that does not fit
                        // becomes the token plus 2, which tokens 60, 92 and 124 handle; the two
                        // extra bytes are kept, then four bytes are skipped by Advance.
                        int row = BitConverter.ToInt32(data, offset + 3);
                        int column = ReferenceCodec.ReadUInt14(data, offset + 7);
                        if (row > 65535 || column > 255)
                        {
                            writer.WriteByte((byte)(data[offset] + 2));
                            writer.WriteBytes(data, offset + 1, 2);
                            writer.Advance(4);
                        }
                        else
                        {
                            writer.WriteBytes(data, offset, 5);
                            writer.WriteBytes(data, offset + 7, 2);
                        }
                        offset += 9;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        // Same as tokens 37, 69 and 101, shifted by the two bytes after the token;
                        // the form that does not fit is the token plus 2, which tokens 61, 93 and
                        // 125 handle.
                        AdjustJumps(jumps, offset, 4, writer);
                        int firstRow = BitConverter.ToInt32(data, offset + 3);
                        int lastRow = BitConverter.ToInt32(data, offset + 7);
                        int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
                        int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 13);
                        int form = ChooseAreaForm(firstRow, lastRow, firstColumn, lastColumn);
                        if (form == AreaInvalid)
                        {
                            writer.WriteByte((byte)(data[offset] + 2));
                            writer.WriteBytes(data, offset + 1, 2);
                            writer.Advance(8);
                        }
                        else if (form == AreaWholeRows)
                        {
                            writer.WriteBytes(data, offset, 5);
                            writer.WriteBytes(data, offset + 7, 2);
                            writer.WriteBytes(data, offset + 11, 3);
                            writer.WriteByte((byte)(data[offset + 14] & 0xC0));
                        }
                        else
                        {
                            writer.WriteBytes(data, offset, 5);
                            writer.WriteBytes(data, offset + 7, 2);
                            writer.WriteBytes(data, offset + 11, 4);
                        }
                        offset += 15;
                        break;
                    }
                case 60:
                case 92:
                case 124:
                    // Nine bytes become seven by dropping the upper two bytes of the row.
                    AdjustJumps(jumps, offset, 2, writer);
                    writer.WriteBytes(data, offset, 5);
                    writer.WriteBytes(data, offset + 7, 2);
                    offset += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    // Fifteen bytes become eleven by dropping the upper two bytes of each row.
                    AdjustJumps(jumps, offset, 4, writer);
                    writer.WriteBytes(data, offset, 5);
                    writer.WriteBytes(data, offset + 7, 2);
                    writer.WriteBytes(data, offset + 11, 4);
                    offset += 15;
                    break;
                default:
                    writer.WriteByte(data[offset++]);
                    break;
            }
        }
        return offset;
    }

    /// <summary>
    /// Encodes grids of typed values from offset for length bytes. Each grid starts with 4-byte
    /// column and row counts, written as one byte for columns minus one and two bytes for rows
    /// minus one, so 2 columns and 1 row become 1, then 0, 0. Values follow row by row, each led by
    /// a type byte that is mapped to a different output type byte; an unknown type throws.
    /// </summary>
    private static void EncodeArrayData(byte[] data, int offset, int length, ByteWriter writer)
    {
        int end = offset + length;
        while (offset < end)
        {
            int columns = BitConverter.ToInt32(data, offset);
            int rows = BitConverter.ToInt32(data, offset + 4);
            offset += 8;
            writer.WriteByte((byte)(columns - 1));
            writer.WriteBytes(BitConverter.GetBytes((ushort)(rows - 1)), 0, 2);
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    // Type 0 copies eight bytes under type byte 1. Type 1 holds a character count
                    // and two bytes per character; a non-empty value gains a byte 1 after the
                    // count, and an empty one writes only the type and two bytes skipped by
                    // Advance. Types 2 and 4 keep one byte and pad to nine output bytes, while
                    // their source sizes are 2 and 5.
                    switch (data[offset])
                    {
                        case 0:
                            writer.WriteByte(1);
                            writer.WriteBytes(data, offset + 1, 8);
                            offset += 9;
                            break;
                        case 1:
                            {
                                int charCount = BitConverter.ToUInt16(data, offset + 1);
                                writer.WriteByte(2);
                                if (charCount != 0)
                                {
                                    writer.WriteBytes(data, offset + 1, 2);
                                    writer.WriteByte(1);
                                    writer.WriteBytes(data, offset + 3, charCount * 2);
                                }
                                else
                                {
                                    writer.Advance(2);
                                }
                                offset += 3 + charCount * 2;
                                break;
                            }
                        case 2:
                            writer.WriteByte(4);
                            writer.WriteByte(data[offset + 1]);
                            writer.Advance(7);
                            offset += 2;
                            break;
                        case 4:
                            writer.WriteByte(16);
                            writer.WriteByte(data[offset + 1]);
                            writer.Advance(7);
                            offset += 5;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("data");
                    }
                }
            }
        }
    }
}
