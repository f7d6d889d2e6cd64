/*
 * Expands a token stream over a byte range: each two-byte sequence 24 then 25 marks a 14-byte
 * entry, which is rewritten as a 15-byte reference token holding a sheet index, row bounds and a
 * column taken from a CellFormula. CountEntries first walks the same token grammar to count these
 * entries. RewriteSegment can then size its output exactly one byte larger per entry. Both methods
 * use the same per-kind length table, which must stay in step, or the count and the shifted tail
 * stop lining up. A start of -1 means the range is preceded by its own 4-byte length at offset 0.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime;

internal partial class RecordParser2
{
    /// <summary>
    /// Counts the 24-25 entries in the range by stepping over each token by its fixed or encoded
    /// length, and returns the count so far at any kind it does not handle, including 26 and 27.
    /// </summary>
    internal static int CountEntries(byte[] data, int start, int end)
    {
        int count = 0;
        int pos = start;
        // With start -1, tokens begin after a 4-byte length at offset 0, so a length of 20 puts
        // the tokens at offsets 4 through 23.
        if (pos == -1)
        {
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }
        while (pos < end)
        {
            byte token = data[pos];
            // Bytes 64 to 125 fold onto kinds 32 to 63 by keeping the low five bits and setting
            // bit 5, so 68 becomes 36 and 125 becomes 61, while other bytes are their own kind.
            int kind = token >= 64 && token <= 125 ? (token & 0x1F) | 0x20 : token;
            switch (kind)
            {
                case 1:
                    pos += 7;
                    break;
                case 23:
                    // A 16-bit character count at pos+1 gives the length: two bytes per character
                    // plus a 3-byte head, so 5 characters take 13 bytes.
                    int charCount = BitConverter.ToUInt16(data, pos + 1);
                    pos += (ushort)(charCount * 2 + 3);
                    break;
                case 24:
                    // Only a 24 followed by 25 is counted, and it spans 14 bytes.
                    if (data[pos + 1] == 25)
                    {
                        count++;
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        ushort choiceCount = BitConverter.ToUInt16(data, pos + 2);
                        // A choose-style token stores its choice count less one, and its length is
                        // twice that count plus 6.
                        pos += choiceCount * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 41:
                    pos += 3;
                    break;
                case 34:
                    pos += 4;
                    break;
                case 35:
                    pos += 5;
                    break;
                case 36:
                case 40:
                case 42:
                case 44:
                case 57:
                    pos += 7;
                    break;
                case 31:
                case 58:
                case 60:
                    pos += 9;
                    break;
                case 37:
                case 43:
                case 45:
                    pos += 13;
                    break;
                case 32:
                case 59:
                case 61:
                    pos += 15;
                    break;
                default:
                    // Kinds 3 to 22 are single bytes.
                    if (kind >= 3 && kind <= 22)
                    {
                        pos++;
                        break;
                    }
                    return count;
            }
        }
        return count;
    }

    internal static byte[] RewriteSegment(byte[] data, int start, int end, WorkbookContext context)
    {
        // Each entry grows from 14 to 15 bytes, so the count equals the number of bytes the output
        // grows by, and with no entries the input array itself is returned.
        int extra = CountEntries(data, start, end);
        if (extra == 0)
        {
            return data;
        }
        int pos = start;
        byte[] result = new byte[data.Length + extra];
        int outPos = 0;
        // The length prefix is rewritten with the grown length, and bytes past the range move up
        // by extra, so with length 20 and one entry the prefix becomes 21 and the tail at 24 lands
        // at 25.
        if (pos == -1)
        {
            pos = 4;
            int length = BitConverter.ToInt32(data, 0);
            end = pos + length;
            outPos = 4;
            int newLength = length + extra;
            Array.Copy(BitConverter.GetBytes(newLength), 0, result, 0, 4);
            if (end <= data.Length)
            {
                Array.Copy(data, end, result, newLength + outPos, data.Length - end);
            }
        }
        else
        {
            outPos = start;
            // Bytes before start are copied unchanged, and the tail past end is shifted by extra.
            Array.Copy(data, 0, result, 0, start);
            if (end <= data.Length)
            {
                Array.Copy(data, end, result, end + extra, data.Length - end);
            }
        }
        // The sheet index is cut to 16 bits and fills bytes 1 and 2 of every rewritten entry,
        // while byte 0 of the header is replaced per entry.
        int sheetIndex = context.ardr().ffa().wut(context.ardr().ffe(), context.argb());
        byte[] header = new byte[3];
        header[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, header, 1, 2);
        while (pos < end)
        {
            byte token = data[pos];
            int kind = token >= 64 && token <= 125 ? (token & 0x1F) | 0x20 : token;
            int copyLength;
            switch (kind)
            {
                case 1:
                case 36:
                case 40:
                case 42:
                case 44:
                case 57:
                    copyLength = 7;
                    break;
                case 23:
                    int charCount = BitConverter.ToUInt16(data, pos + 1);
                    copyLength = charCount * 2 + 3;
                    break;
                case 24:
                    if (data[pos + 1] == 25)
                    {
                        // The entry holds a 32-bit formula id at pos+6 and a 16-bit column offset
                        // at pos+10, and its byte at pos+5 carries the flags that pick the lead
                        // byte.
                        int formulaId = BitConverter.ToInt32(data, pos + 6);
                        int offset = BitConverter.ToUInt16(data, pos + 10);
                        CellFormula formula = context.areu().zuw(formulaId);
                        if (formula == null || offset >= formula.aond().Count)
                        {
                            // When the formula is missing or the offset is past its list, only
                            // lead byte 61 is written, and the other 14 bytes stay zero from the
                            // fresh array.
                            result[outPos] = 61;
                        }
                        else
                        {
                            Array.Copy(header, 0, result, outPos, 3);
                            // Flag bit 8 takes precedence over bit 4, and with neither bit set the
                            // lead byte is 59.
                            if ((data[pos + 5] & 8) != 0)
                            {
                                result[outPos] = 123;
                            }
                            else if ((data[pos + 5] & 4) != 0)
                            {
                                result[outPos] = 91;
                            }
                            else
                            {
                                result[outPos] = 59;
                            }
                            // The column is the formula's base plus the offset and fills both
                            // column fields, while the row bounds shrink by one at the top when
                            // aoni is positive and by one at the bottom when aonu is true.
                            int column = formula.aomy() + offset;
                            int firstRow = formula.aomx();
                            if (formula.aoni() > 0)
                            {
                                firstRow++;
                            }
                            int lastRow = formula.aona();
                            if (formula.aonu())
                            {
                                lastRow--;
                            }
                            // The output token is laid out as lead byte, sheet at 1-2, first and
                            // last row at 3 and 7, then the column twice at 11 and 13.
                            CellRefCodec.WriteRowReference(result, outPos + 3, firstRow, 0, true, false);
                            CellRefCodec.WriteRowReference(result, outPos + 7, lastRow, 0, true, false);
                            CellRefCodec.WriteRelativeColumn(result, outPos + 11, column, 0, true, false);
                            CellRefCodec.WriteRelativeColumn(result, outPos + 13, column, 0, true, false);
                        }
                        // Output advances 15 while input advances 14, which uses the one extra
                        // byte per entry reserved by CountEntries.
                        outPos += 15;
                        pos += 14;
                        continue;
                    }
                    // A 24 not followed by 25 is copied as 6 bytes after 29 and as one byte
                    // otherwise, matching the counting walk.
                    copyLength = data[pos + 1] == 29 ? 6 : 1;
                    break;
                case 25:
                    if (data[pos + 1] == 4)
                    {
                        ushort choiceCount = BitConverter.ToUInt16(data, pos + 2);
                        copyLength = choiceCount * 2 + 6;
                    }
                    else
                    {
                        copyLength = 4;
                    }
                    break;
                case 26:
                case 27:
                    // Kinds 26 and 27 end the walk after their one byte is copied, and the tail
                    // past end is already in place.
                    result[outPos++] = data[pos++];
                    return result;
                case 28:
                case 29:
                    copyLength = 2;
                    break;
                case 30:
                case 33:
                case 41:
                    copyLength = 3;
                    break;
                case 34:
                    copyLength = 4;
                    break;
                case 35:
                    copyLength = 5;
                    break;
                case 31:
                case 58:
                case 60:
                    copyLength = 9;
                    break;
                case 37:
                case 43:
                case 45:
                    copyLength = 13;
                    break;
                case 32:
                case 59:
                case 61:
                    copyLength = 15;
                    break;
                default:
                    if (kind >= 3 && kind <= 22)
                    {
                        copyLength = 1;
                        break;
                    }
                    // An unknown kind ends the walk at the same point where CountEntries stopped
                    // counting.
                    return result;
            }
            Array.Copy(data, pos, result, outPos, copyLength);
            outPos += copyLength;
            pos += copyLength;
        }
        return result;
    }
}
