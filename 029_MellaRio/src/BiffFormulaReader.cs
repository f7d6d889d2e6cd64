/// <summary>
/// Reads the token stream of a binary formula, stepping through tokens in data from offset toward
/// end, while array values and their strings stored after the token stream are read separately
/// through cursor. Initialize sets both positions. TryParseNext skips one token by its fixed or
/// encoded size, and the Read and Get methods decode the token at offset into a reference, error,
/// string or table and advance past it. Array data is consumed sequentially through cursor, so
/// array tokens must be handled in stream order for cursor to stay aligned with them. Tokens not
/// listed here go to RecordReader2.
/// </summary>
internal class BiffFormulaReader : RecordReader2
{
    /// <summary>
    /// With a negative endIndex the stream is length-prefixed: a 4-byte count at startIndex gives
    /// its size, and cursor starts 4 bytes past end. For example, startIndex 10 with a count of 20
    /// gives offset 14, end 34 and cursor 38. Otherwise the given bounds are used, and the extra
    /// data starts right at end.
    /// </summary>
    public override void Initialize(byte[] buffer, int startIndex, int endIndex)
        {
            data = buffer;
            if (endIndex < 0)
            {
                offset = startIndex + 4;
                end = offset + System.BitConverter.ToInt32(data, startIndex);
                cursor = end + 4;
            }
            else
            {
                offset = startIndex;
                end = endIndex;
                cursor = end;
            }
        }
    /// <summary>
    /// Skips the token at offset without decoding it. Each case group's size must match what
    /// ReadReference, ReadErrorPtg and GetFormula advance for the same tokens, so that either path
    /// leaves offset on the next token.
    /// </summary>
    public override bool TryParseNext()
        {
            byte token = data[offset];
            switch (token)
            {
                // These are 7-byte tokens: one token byte, a 4-byte row and a 2-byte column word,
                // as ReadReference and ReadErrorPtg read them.
                case 1:
                case 2:
                case 36:
                case 42:
                case 44:
                case 68:
                case 74:
                case 76:
                case 100:
                case 106:
                case 108:
                {
                    offset += 7;
                    return true;
                }
                // These are 13-byte tokens: the token byte, two 4-byte rows and two 2-byte column
                // words.
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                {
                    offset += 13;
                    return true;
                }
                // These are 9-byte tokens: the token byte, a 2-byte index, a 4-byte row and a
                // 2-byte column word.
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                {
                    offset += 9;
                    return true;
                }
                // These are 15-byte tokens: the token byte, a 2-byte index, two 4-byte rows and
                // two 2-byte column words.
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                {
                    offset += 15;
                    return true;
                }
                // The values of array tokens live at cursor, so SkipArray first moves cursor past
                // them, and then offset steps over the token itself.
                case 32:
                case 64:
                case 96:
                {
                    SkipArray();
                    offset += 15;
                    return true;
                }
                // An inline string holds a 2-byte character count followed by UTF-16 text at two
                // bytes per character. A count of 5 advances offset by 3 + 10 = 13.
                case 23:
                {
                    offset += 3 + 2 * System.BitConverter.ToUInt16(data, offset + 1);
                    return true;
                }
                default:
                {
                    return base.TryParseNext();
                }
            }
        }
    /// <summary>
    /// Decodes the reference token at offset into a new AreaRange and advances offset by that
    /// token's size. For any other token it returns null and leaves offset unchanged. Each column
    /// word keeps two flag bits in its high byte. That is why the flag byte is read at the column
    /// word's second byte, and why the column is masked with 16383 to keep its low 14 bits.
    /// </summary>
    public override AreaRange ReadReference(ParseContext context)
        {
            switch (data[offset])
            {
                case 1:
                case 2:
                case 36:
                case 68:
                case 100:
                {
                    var cell = new AreaRange();
                    cell.abdd(System.BitConverter.ToInt32(data, offset + 1));
                    cell.abdf(System.BitConverter.ToUInt16(data, offset + 5) & 16383);
                    // Byte 6 is the high byte of the column word at offset 5. Whether bits 128 and
                    // 64 are clear is passed on, and the row and column are stored without
                    // adjustment.
                    byte flags = data[offset + 6];
                    cell.abdd((flags & 128) == 0);
                    cell.abdh((flags & 64) == 0);
                    cell.abdd();
                    offset += 7;
                    return cell;
                }
                case 37:
                case 69:
                case 101:
                {
                    var area = new AreaRange();
                    area.abdd(System.BitConverter.ToInt32(data, offset + 1));
                    area.abda(System.BitConverter.ToInt32(data, offset + 5));
                    area.abdf(System.BitConverter.ToUInt16(data, offset + 9) & 16383);
                    area.abdh(System.BitConverter.ToUInt16(data, offset + 11) & 16383);
                    // Flag bytes 10 and 12 are the high bytes of the first and last column words.
                    byte flags = data[offset + 10];
                    area.abdd((flags & 128) == 0);
                    area.abdh((flags & 64) == 0);
                    flags = data[offset + 12];
                    area.abdf((flags & 128) == 0);
                    area.abdc((flags & 64) == 0);
                    area.abdo();
                    area.abda(true);
                    offset += 13;
                    return area;
                }
                case 58:
                case 90:
                case 122:
                {
                    var cell = new AreaRange();
                    // The 2-byte value at offset 1 indexes the collection returned by
                    // context.fmd().rdz(), and the entry found is passed to abda before the row
                    // and column are read.
                    cell.abda(context.fmd().rdz()[System.BitConverter.ToUInt16(data, offset + 1)]);
                    cell.abdd(System.BitConverter.ToInt32(data, offset + 3));
                    cell.abdf(System.BitConverter.ToUInt16(data, offset + 7) & 16383);
                    byte flags = data[offset + 8];
                    cell.abdd((flags & 128) == 0);
                    cell.abdh((flags & 64) == 0);
                    cell.abdd();
                    offset += 9;
                    return cell;
                }
                case 59:
                case 91:
                case 123:
                {
                    var area = new AreaRange();
                    area.abda(context.fmd().rdz()[System.BitConverter.ToUInt16(data, offset + 1)]);
                    // When context.fln is 0, the stored rows and columns are kept as they are and
                    // the flags are only passed on. Otherwise a set flag bit marks the value as an
                    // offset from context.CurrentRow or context.CurrentColumn.
                    if (context.fln == 0)
                    {
                        area.abdd(System.BitConverter.ToInt32(data, offset + 3));
                        area.abda(System.BitConverter.ToInt32(data, offset + 7));
                        area.abdf(System.BitConverter.ToUInt16(data, offset + 11) & 16383);
                        area.abdh(System.BitConverter.ToUInt16(data, offset + 13) & 16383);
                        byte flags = data[offset + 12];
                        area.abdd((flags & 128) == 0);
                        area.abdh((flags & 64) == 0);
                        flags = data[offset + 14];
                        area.abdf((flags & 128) == 0);
                        area.abdc((flags & 64) == 0);
                    }
                    else
                    {
                        byte flags = data[offset + 12];
                        if ((flags & 128) == 0)
                        {
                            area.abdd(System.BitConverter.ToInt32(data, offset + 3));
                            area.abdd(true);
                        }
                        else
                        {
                            // Rows in this branch wrap at 65536. A stored 65535 read at CurrentRow
                            // 10 gives (65535 + 10) % 65536 = 9, one row above.
                            area.abdd((System.BitConverter.ToInt32(data, offset + 3) + context.CurrentRow) % 65536);
                            area.abdd(false);
                        }
                        if ((flags & 64) == 0)
                        {
                            area.abdf(System.BitConverter.ToUInt16(data, offset + 11) & 16383);
                            area.abdh(true);
                        }
                        else
                        {
                            // Columns in this branch wrap at 256 after the 14-bit mask. A stored
                            // 255 with CurrentColumn 4 gives (255 + 4) % 256 = 3.
                            area.abdf(((System.BitConverter.ToUInt16(data, offset + 11) & 16383) + context.CurrentColumn) % 256);
                            area.abdh(false);
                        }
                        flags = data[offset + 14];
                        if ((flags & 128) == 0)
                        {
                            area.abda(System.BitConverter.ToInt32(data, offset + 7));
                            area.abdf(true);
                        }
                        else
                        {
                            area.abda((System.BitConverter.ToInt32(data, offset + 7) + context.CurrentRow) % 65536);
                            area.abdf(false);
                        }
                        if ((flags & 64) == 0)
                        {
                            area.abdh(System.BitConverter.ToUInt16(data, offset + 13) & 16383);
                            area.abdc(true);
                        }
                        else
                        {
                            area.abdh(((System.BitConverter.ToUInt16(data, offset + 13) & 16383) + context.CurrentColumn) % 256);
                            area.abdc(false);
                        }
                    }
                    area.abdo();
                    area.abda(true);
                    offset += 15;
                    return area;
                }
                case 44:
                case 76:
                case 108:
                {
                    // These tokens always resolve their flag bits. A clear bit keeps the stored
                    // value, and a set bit adds the current row or column and wraps the result.
                    var cell = new AreaRange();
                    byte flags = data[offset + 6];
                    if ((flags & 128) == 0)
                    {
                        cell.abdd(System.BitConverter.ToInt32(data, offset + 1));
                        cell.abdd(true);
                    }
                    else
                    {
                        // Rows here wrap at 1048576. A stored 1048575 with CurrentRow 5 yields 4.
                        cell.abdd((System.BitConverter.ToInt32(data, offset + 1) + context.CurrentRow) % 1048576);
                        cell.abdd(false);
                    }
                    if ((flags & 64) == 0)
                    {
                        cell.abdf(System.BitConverter.ToUInt16(data, offset + 5) & 16383);
                        cell.abdh(true);
                    }
                    else
                    {
                        // Columns here wrap at 16384 after the mask. A stored 16383 with
                        // CurrentColumn 3 yields 2.
                        cell.abdf(((System.BitConverter.ToUInt16(data, offset + 5) & 16383) + context.CurrentColumn) % 16384);
                        cell.abdh(false);
                    }
                    cell.abdd();
                    offset += 7;
                    return cell;
                }
                case 45:
                case 77:
                case 109:
                {
                    var area = new AreaRange();
                    // This uses the same scheme as the cell case, with flag bytes 10 and 12
                    // governing the first and last corners.
                    byte flags = data[offset + 10];
                    if ((flags & 128) == 0)
                    {
                        area.abdd(System.BitConverter.ToInt32(data, offset + 1));
                        area.abdd(true);
                    }
                    else
                    {
                        area.abdd((System.BitConverter.ToInt32(data, offset + 1) + context.CurrentRow) % 1048576);
                        area.abdd(false);
                    }
                    if ((flags & 64) == 0)
                    {
                        area.abdf(System.BitConverter.ToUInt16(data, offset + 9) & 16383);
                        area.abdh(true);
                    }
                    else
                    {
                        area.abdf(((System.BitConverter.ToUInt16(data, offset + 9) & 16383) + context.CurrentColumn) % 16384);
                        area.abdh(false);
                    }
                    flags = data[offset + 12];
                    if ((flags & 128) == 0)
                    {
                        area.abda(System.BitConverter.ToInt32(data, offset + 5));
                        area.abdf(true);
                    }
                    else
                    {
                        area.abda((System.BitConverter.ToInt32(data, offset + 5) + context.CurrentRow) % 1048576);
                        area.abdf(false);
                    }
                    if ((flags & 64) == 0)
                    {
                        area.abdh(System.BitConverter.ToUInt16(data, offset + 11) & 16383);
                        area.abdc(true);
                    }
                    else
                    {
                        area.abdh(((System.BitConverter.ToUInt16(data, offset + 11) & 16383) + context.CurrentColumn) % 16384);
                        area.abdc(false);
                    }
                    area.abdo();
                    area.abda(true);
                    offset += 13;
                    return area;
                }
                default: 
                {
                    return null;
                }
            }
        }
    /// <summary>
    /// Returns a string for the token at offset. For array tokens it reads the next string value at
    /// cursor, and for the inline string token it reads the text at offset. For other tokens, or
    /// when the byte at cursor is not the string tag 1, it returns null without moving either
    /// position. Any failure while reading, such as a count that runs past the buffer, is rethrown
    /// as a RecordException with ErrorCode.InvalidData.
    /// </summary>
    public override string GetFormula()
        {
            const int messageId = 12;
            byte token = data[offset];
            if (token == 32 || token == 64 || token == 96)
            {
                if (data[cursor] != 1)
                {
                    return null;
                }
                try
                {
                    // The 2-byte count is in characters. Doubling it gives the byte length of the
                    // UTF-16 little-endian text, which starts after the tag byte and the count.
                    int length = System.BitConverter.ToUInt16(data, cursor + 1) * 2;
                    string text = System.Text.Encoding.Unicode.GetString(data, cursor + 3, length);
                    // Only cursor advances here. offset stays on the array token.
                    cursor += length + 3;
                    return text;
                }
                catch
                {
                    throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
                }
            }
            if (token == 23)
            {
                try
                {
                    int length = System.BitConverter.ToUInt16(data, offset + 1) * 2;
                    string text = System.Text.Encoding.Unicode.GetString(data, offset + 3, length);
                    offset += length + 3;
                    return text;
                }
                catch
                {
                    throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
                }
            }
            return null;
        }
    /// <summary>
    /// Turns the error-reference tokens into an ErrorPtg with ErrorValue2.Ref, advancing offset by
    /// the same 7, 13, 9 or 15 bytes that TryParseNext uses. The 9- and 15-byte tokens also pass
    /// the rdz() entry picked by the 2-byte index at offset 1. Any other token returns null and
    /// leaves offset alone.
    /// </summary>
    public override ErrorPtg ReadErrorPtg(ParseContext context)
        {
            switch (data[offset])
            {
                case 42: 
                case 74: 
                case 106: 
                {
                    ErrorPtg error = new ErrorPtg(ErrorValue2.Ref);
                    offset += 7;
                    return error;
                }
                case 43: 
                case 75: 
                case 107: 
                {
                    ErrorPtg error = new ErrorPtg(ErrorValue2.Ref);
                    offset += 13;
                    return error;
                }
                case 60: 
                case 92: 
                case 124: 
                {
                    ErrorPtg error = new ErrorPtg(ErrorValue2.Ref, context.fmd().rdz()[System.BitConverter.ToUInt16(data, offset + 1)]);
                    offset += 9;
                    return error;
                }
                case 61: 
                case 93: 
                case 125: 
                {
                    ErrorPtg error = new ErrorPtg(ErrorValue2.Ref, context.fmd().rdz()[System.BitConverter.ToUInt16(data, offset + 1)]);
                    offset += 15;
                    return error;
                }
            }
            return null;
        }
    /// <summary>
    /// Reads the array values at cursor as rows of Expression. The layout is a 4-byte column count,
    /// a 4-byte row count, and then one tagged entry per cell in row-major order. Tag 0 is an
    /// 8-byte double, 1 a counted UTF-16 string, 2 a one-byte boolean where any nonzero byte is
    /// true, and 4 an error code byte followed by three more bytes. Afterwards offset moves 15
    /// bytes past the array token.
    /// </summary>
    public override Expression[][] GetTables()
        {
            const int messageId = 1;
            int columns = System.BitConverter.ToInt32(data, cursor);
            cursor += 4;
            int rows = System.BitConverter.ToInt32(data, cursor);
            cursor += 4;
            int remaining = data.Length - cursor;
            // Every entry takes at least one byte, so the cell count cannot exceed the bytes
            // remaining, and the long product avoids int overflow. For example, 3 columns by 2
            // rows with 5 bytes left throws, since 6 > 5.
            if (columns < 0 || rows < 0 || columns > remaining || rows > remaining || (long)columns * rows > remaining)
            {
                throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
            }
            Expression[][] values = new Expression[rows][];
            for (int row = 0; row < rows; row++)
            {
                values[row] = new Expression[columns];
                for (int column = 0; column < columns; column++)
                {
                    switch (data[cursor])
                    {
                        case 0: 
                        {
                            values[row][column] = new DoubleConstant(System.BitConverter.ToDouble(data, cursor + 1));
                            cursor += 9;
                            break;
                        }
                        case 1: 
                        {
                            try
                            {
                                var length = System.BitConverter.ToUInt16(data, cursor + 1) * 2;
                                values[row][column] = new StringValue(System.Text.Encoding.Unicode.GetString(data, cursor + 3, length));
                                cursor += length + 3;
                                // Here continue has the same effect as break and moves on to the
                                // next column.
                                continue;
                            }
                            catch
                            {
                                throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
                            }
                        }
                        case 2: 
                        {
                            values[row][column] = new BoolValue(!(data[cursor + 1] == 0));
                            cursor += 2;
                            break;
                        }
                        case 4: 
                        {
                            // ErrorConverter.vyh converts the code byte, and cursor then skips the
                            // tag, the code and three further bytes.
                            values[row][column] = new ErrorPtg(ErrorConverter.vyh(data[cursor + 1]));
                            cursor += 5;
                            break;
                        }
                        default: 
                        {
                            // An unknown tag is traced together with its value, and the cell stays
                            // null without cursor advancing.
                            DiagnosticHelper.Trace(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId), data[cursor]));
                            break;
                        }
                    }
                }
            }
            offset += 15;
            return values;
        }
    /// <summary>
    /// Advances cursor past one array's data without building values, using the same header check
    /// and entry sizes as GetTables. The two must stay in step so that cursor lands on the data
    /// that follows. Its loops visit column by column, but each entry is sized on its own, so the
    /// total bytes skipped are the same as a row-major walk.
    /// </summary>
    private void SkipArray()
        {
            const int messageId = 13;
            int columns = System.BitConverter.ToInt32(data, cursor);
            cursor += 4;
            int rows = System.BitConverter.ToInt32(data, cursor);
            cursor += 4;
            int remaining = data.Length - cursor;
            if (columns < 0 || rows < 0 || columns > remaining || rows > remaining || (long)columns * rows > remaining)
            {
                throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId));
            }
            for (int column = 0; column < columns; column++)
            {
                for (int row = 0; row < rows; row++)
                {
                    switch (data[cursor])
                    {
                        case 0: 
                        {
                            cursor += 9;
                            break;
                        }
                        case 1: 
                        {
                            // A string entry spans the tag byte, the 2-byte count and count * 2
                            // bytes of text.
                            cursor += System.BitConverter.ToUInt16(data, cursor + 1) * 2 + 3;
                            break;
                        }
                        case 2: 
                        {
                            cursor += 2;
                            break;
                        }
                        case 4: 
                        {
                            cursor += 5;
                            break;
                        }
                        default: 
                        {
                            DiagnosticHelper.Trace(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageId), data[cursor]));
                            break;
                        }
                    }
                }
            }
        }
}
