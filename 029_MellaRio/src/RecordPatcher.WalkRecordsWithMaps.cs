/*
 * Three scanners walk the same byte-coded token stream, each stepping past one token at a time by
 * a fixed or data-derived width and answering a yes/no question about what the stream contains.
 * WalkRecordsWithMaps returns true at the first token whose embedded index is flagged in nameFlags
 * or present in sheetMap. WalkRecordsWithLayout returns true as soon as any code from the 57–61,
 * 89–93 or 121–125 groups appears. WalkRecordsWithCount returns true when an embedded index equals
 * one given value. All three share the start == -1 convention, where the stream's length comes
 * from its first two bytes, and all stop with false at the end of the range or at a code they have
 * no case for.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Returns true at the first token that hits either table, so later tokens are never examined.
    /// Codes 35, 67 and 99 carry a 16-bit value at offset 1 that is reduced by one before lookup in
    /// nameFlags, while the 57–61, 89–93 and 121–125 groups carry a 16-bit value at offset 1 looked
    /// up in sheetMap unchanged. Both tables are queried with boxed int keys, and a boxed int only
    /// equals another boxed int, so entries stored under other numeric types never match.
    /// </summary>
    internal static bool WalkRecordsWithMaps(byte[] data, int start, int end, WorkbookContext context, Hashtable sheetMap, Hashtable nameFlags)
    {
        int pos = start;
        // A start of -1 means the buffer is one stream prefixed by its own 16-bit length: with a
        // prefix of 12 the walk covers positions 2 through 13, and the end argument is ignored.
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        int sheetIndex = 0;
        // Each case moves pos past exactly one token. The loop stops once pos reaches or passes
        // end, so a final token that runs past end is still accepted.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // Token 1 occupies five bytes; WalkRecordsWithCount has no case for it and returns
                // false there instead.
                case 1:
                    pos += 5;
                    break;
                // Codes 3 to 22 are single-byte tokens with no payload.
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    pos++;
                    break;
                // The byte after the code is a character count and the next one a flag; a nonzero
                // flag means two bytes per character. A count of 5 gives 5 + 3 = 8 bytes with the
                // flag clear and 5 * 2 + 3 = 13 with it set. The count is at most 255, so the
                // ushort cast never truncates (513 at most).
                case 23:
                    {
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                // The byte after 24 selects the width: 25 takes 14 bytes and 29 takes 6. For any
                // other value only the code byte is consumed, so that following byte is read next
                // as a token of its own.
                case 24:
                    if (data[pos + 1] == 25)
                    {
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
                    {
                        byte options = data[pos + 1];
                        // With options 4 a 16-bit count is read at pos+2, and the token takes two
                        // bytes per counted entry plus 6 more. Every other options value is treated
                        // as a fixed 4 bytes.
                        if (options == 4)
                        {
                            // Example: a count of 3 advances 3 * 2 + 6 = 12 bytes.
                            ushort skip = BitConverter.ToUInt16(data, pos + 2);
                            pos += skip * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }
                // Codes 28 and 29 carry one byte after the code.
                case 28:
                case 29:
                    pos += 2;
                    break;
                // These seven codes each take three bytes; most groups below pair a base code with
                // its +32 and +64 variants at one shared width.
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // The stored value is one-based, so subtracting one maps it onto nameFlags
                        // keys: a stored 1 checks key 0, and a stored 0 checks key -1. An absent
                        // key or a false entry lets the walk continue past the five-byte token.
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        if (nameFlags[nameIndex] != null && (bool)nameFlags[nameIndex])
                        {
                            return true;
                        }
                        pos += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    pos += 5;
                    break;
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    pos += 9;
                    break;
                case 40:
                case 72:
                case 104:
                    pos += 7;
                    break;
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    // sheetIndex is overwritten by every such token, and only its current value is
                    // checked. Any non-null entry in sheetMap counts as a hit, whatever it holds;
                    // these tokens span seven bytes.
                    sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (sheetMap[sheetIndex] != null)
                    {
                        return true;
                    }
                    pos += 7;
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    // Same lookup as the seven-byte group above, but these tokens span eleven
                    // bytes.
                    sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (sheetMap[sheetIndex] != null)
                    {
                        return true;
                    }
                    pos += 11;
                    break;
                // An unknown code ends the walk with false because its width is not known. A
                // caller cannot tell this apart from a stream with no hits.
                default:
                    return false;
            }
        }
        // Reaching end without a hit means no embedded index was flagged or mapped.
        return false;
    }

    /// <summary>
    /// Uses the same token widths as WalkRecordsWithMaps, but consults no table. The result is true
    /// as soon as any code from the 57–61, 89–93 or 121–125 groups is reached, and false at the end
    /// of the range or at an unknown code.
    /// </summary>
    internal static bool WalkRecordsWithLayout(byte[] data, int start, int end, WorkbookContext context)
    {
        int pos = start;
        if (pos == -1)
        {
            pos = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                    pos += 5;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    pos++;
                    break;
                case 23:
                    {
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                case 24:
                    if (data[pos + 1] == 25)
                    {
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
                    {
                        byte options = data[pos + 1];
                        if (options == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, pos + 2);
                            pos += skip * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;
                case 31:
                    pos += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    pos += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 35:
                case 67:
                case 99:
                // Codes 35, 67 and 99 are skipped here like the other five-byte tokens, with no
                // lookup.
                case 36:
                case 68:
                case 100:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    pos += 5;
                    break;
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    pos += 9;
                    break;
                case 40:
                case 72:
                case 104:
                    pos += 7;
                    break;
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 59:
                case 91:
                case 123:
                case 60:
                case 92:
                case 124:
                case 61:
                case 93:
                case 125:
                    // The first of these codes ends the walk, so their widths are never needed
                    // here.
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares embedded values against a single nameIndex instead of a table. Codes 35, 67 and 99
    /// hold the one-based value at offset 1, and codes 57, 89 and 121 hold it at offset 3. Both are
    /// reduced by one before comparing, so nameIndex 0 matches a stored 1. Codes 1 and 24 have no
    /// case here, so a stream containing either ends with false even if a match follows.
    /// </summary>
    internal static bool WalkRecordsWithCount(byte[] data, int start, int end, int nameIndex)
    {
        // start doubles as the cursor; with -1 the length prefix at offset 0 sets end to that
        // length plus 2.
        if (start == -1)
        {
            start = 2;
            end = BitConverter.ToUInt16(data, 0) + start;
        }
        while (start < end)
        {
            byte token = data[start];
            switch (token)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    start++;
                    break;
                case 23:
                    {
                        byte length = data[start + 1];
                        if (data[start + 2] != 0)
                        {
                            start += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            start += (ushort)(length + 3);
                        }
                        break;
                    }
                case 25:
                    {
                        byte options = data[start + 1];
                        if (options == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, start + 2);
                            start += skip * 2 + 6;
                        }
                        else
                        {
                            start += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    start += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    start += 3;
                    break;
                case 31:
                    start += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    start += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    start += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // A stored value of 0 yields -1, which matches only a nameIndex of -1.
                        int index = BitConverter.ToUInt16(data, start + 1) - 1;
                        if (index == nameIndex)
                        {
                            return true;
                        }
                        start += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                    start += 5;
                    break;
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    start += 9;
                    break;
                case 40:
                case 72:
                case 104:
                    start += 7;
                    break;
                case 57:
                case 89:
                case 121:
                    {
                        // The value compared here sits at offset 3, after the 16-bit value at
                        // offset 1 that WalkRecordsWithMaps reads as sheetIndex.
                        int index = BitConverter.ToUInt16(data, start + 3) - 1;
                        if (index == nameIndex)
                        {
                            return true;
                        }
                        start += 7;
                        break;
                    }
                // The other codes of these groups are skipped at their seven- or eleven-byte
                // widths without any comparison.
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    start += 7;
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    start += 11;
                    break;
                // Without a known width the scan cannot continue, so it stops here with false.
                default:
                    return false;
            }
        }
        return false;
    }
}
