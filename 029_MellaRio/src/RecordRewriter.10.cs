internal partial class RecordRewriter
{
/// <summary>
/// Walks a buffer of tokens, each led by a one-byte code that fixes how many bytes the token spans,
/// and rewrites stored row numbers in place through rowRecords, which maps a zero-based row key to
/// a replacement row. A null or empty map returns at once and leaves the buffer untouched.
/// </summary>
internal static void RewriteOffsets(byte[] bytes, int index, int count, System.Collections.Hashtable rowRecords, Workbook2 formulaRecords)
{
    byte formulaLength;
    int row, col, origRow;
    if (rowRecords == null || rowRecords.Count == 0)
        return;
    // An index of -1 means the buffer opens with a two-byte length, so parsing starts at byte 2
    // and count becomes that length plus 2; a stored length of 10 makes the loop cover bytes 2
    // through 11. Otherwise count is the exclusive end offset.
    if (index == -1)
    {
        index = 2;
        count = System.BitConverter.ToUInt16(bytes, 0) + index;
    }

    while (index < count)
    {
        // Every case advances index by its token's size, and only a few also rewrite bytes. One
        // wrong size would misalign every later token, because the next code is read from wherever
        // index lands.
        switch (bytes[index])
        {
            case 1:
            case 2:
                index += 5;
                break;
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
            case 19: case 20: case 21: case 22:
                index++;
                break;
            case 23:
                // Byte index+1 holds a character count, and a nonzero byte at index+2 means two
                // bytes per character. A count of 5 therefore skips 13 bytes in the wide form and
                // 8 in the narrow form, three header bytes included.
                formulaLength = bytes[index + 1];
                if (bytes[index + 2] != 0)
                    index += (ushort)(formulaLength * 2 + 3);
                else
                    index += (ushort)(formulaLength + 3);
                break;
            case 25:
                // Only flag value 4 carries a count word, and count + 1 two-byte offsets are
                // skipped together with the four header bytes.
                if (bytes[index + 1] == 4)
                    index += System.BitConverter.ToUInt16(bytes, index + 2) * 2 + 6;
                else
                    index += 4;
                break;
            case 28:
            case 29:
                index += 2;
                break;
            case 30:
            case 33:
            case 65:
            case 97:
                index += 3;
                break;
            case 31:
                index += 9;
                break;
            case 32:
            case 64:
            case 96:
                index += 8;
                break;
            case 34:
            case 66:
            case 98:
                index += 4;
                break;
            case 35:
            case 67:
            case 99:
                // The row at index+1 is stored one-based, so it is made zero-based for the lookup
                // and written back one-based. If stored 4 gives key 3 and the map returns 7, the
                // bytes become 8. A negative mapping, or one equal to the key, leaves the bytes as
                // they are.
                row = System.BitConverter.ToUInt16(bytes, index + 1) - 1;
                if (rowRecords[row] != null)
                {
                    origRow = (int)rowRecords[row];
                    if (origRow != row && origRow >= 0)
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(origRow + 1)), 0, bytes, index + 1, 2);
                }

                index += 5;
                break;
            case 36:
            case 68:
            case 100:
                index += 5;
                break;
            case 37: case 43: case 45:
            case 69: case 75: case 77:
            case 101: case 107: case 109:
                index += 9;
                break;
            case 38:
            case 39:
            case 40:
            case 70:
            case 71:
            case 72:
            case 102:
            case 103:
            case 104:
                index += 7;
                break;
            case 41:
            case 73:
            case 105:
                index += 3;
                break;
            case 42: case 44:
            case 74: case 76:
            case 106: case 108:
                index += 5;
                break;
            case 57:
            case 89:
            case 121:
                // The row sits at index+3 and the column at index+1. The row is rewritten only
                // when formulaRecords.rdz().kjj(col) equals formulaRecords.red(), with the same
                // one-based conversion as above.
                row = System.BitConverter.ToUInt16(bytes, index + 3) - 1;
                col = System.BitConverter.ToUInt16(bytes, index + 1);
                if (rowRecords[row] != null && formulaRecords.rdz().kjj(col) == formulaRecords.red())
                {
                    origRow = (int)rowRecords[row];
                    if (origRow != row && origRow >= 0)
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(origRow + 1)), 0, bytes, index + 3, 2);
                }

                index += 7;
                break;
            case 58: case 60:
            case 90: case 92:
            case 122: case 124:
                index += 7;
                break;
            case 59: case 61:
            case 91: case 93:
            case 123: case 125:
                index += 11;
                break;
            // An unknown code ends the walk, and any remaining bytes are left unchanged.
            default:
                return;
        }
    }
}

/// <summary>
/// Uses the same token walk as the overload above but with two maps. Row fields in the row-bearing
/// tokens are looked up in columnRecords, while codes 58 to 61, 90 to 93 and 122 to 125 have a
/// two-byte index remapped through rowRecords. There is no early return here, so each table must be
/// non-null whenever a token that reads it occurs.
/// </summary>
internal static void RewriteOffsets(byte[] bytes, int index, int count, System.Collections.Hashtable rowRecords, System.Collections.Hashtable columnRecords)
{
    byte formulaLength;
    int row, origRow, sheetIndex;
    // The length-prefixed start works as in the other overload: index 2, and count equal to the
    // stored length plus 2.
    if (index == -1)
    {
        index = 2;
        count = System.BitConverter.ToUInt16(bytes, 0) + index;
    }

    while (index < count)
    {
        switch (bytes[index])
        {
            case 1:
            case 2:
                index += 5;
                break;
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
            case 19: case 20: case 21: case 22:
                index++;
                break;
            case 23:
                formulaLength = bytes[index + 1];
                if (bytes[index + 2] != 0)
                    index += (ushort)(formulaLength * 2 + 3);
                else
                    index += (ushort)(formulaLength + 3);
                break;
            case 25:
                if (bytes[index + 1] == 4)
                    index += System.BitConverter.ToUInt16(bytes, index + 2) * 2 + 6;
                else
                    index += 4;
                break;
            case 28:
            case 29:
                index += 2;
                break;
            case 30:
            case 33:
            case 65:
            case 97:
                index += 3;
                break;
            case 31:
                index += 9;
                break;
            case 32:
            case 64:
            case 96:
                index += 8;
                break;
            case 34:
            case 66:
            case 98:
                index += 4;
                break;
            case 35:
            case 67:
            case 99:
                // This uses the same one-based conversion as the row case in the first overload,
                // but the mapping comes from columnRecords.
                row = System.BitConverter.ToUInt16(bytes, index + 1) - 1;
                if (columnRecords[row] != null)
                {
                    origRow = (int)columnRecords[row];
                    if (origRow != row && origRow >= 0)
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(origRow + 1)), 0, bytes, index + 1, 2);
                }

                index += 5;
                break;
            case 36:
            case 68:
            case 100:
                index += 5;
                break;
            case 37: case 43: case 45:
            case 69: case 75: case 77:
            case 101: case 107: case 109:
                index += 9;
                break;
            case 38:
            case 39:
            case 40:
            case 70:
            case 71:
            case 72:
            case 102:
            case 103:
            case 104:
                index += 7;
                break;
            case 41:
            case 73:
            case 105:
                index += 3;
                break;
            case 42: case 44:
            case 74: case 76:
            case 106: case 108:
                index += 5;
                break;
            case 57:
            case 89:
            case 121:
                // Unlike the first overload, no column test is made, so any row with an entry in
                // columnRecords is remapped.
                row = System.BitConverter.ToUInt16(bytes, index + 3) - 1;
                if (columnRecords[row] != null)
                {
                    origRow = (int)columnRecords[row];
                    if (origRow != row && origRow >= 0)
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(origRow + 1)), 0, bytes, index + 3, 2);
                }

                index += 7;
                break;
            case 58: case 60:
            case 90: case 92:
            case 122: case 124:
                // The index at index+1 is used as a key as it stands, with no one-based
                // adjustment. A mapped value replaces it and a missing entry writes 0, so 3 mapped
                // to 5 becomes 5 and an unmapped 9 becomes 0. The bytes are written even when the
                // value is unchanged.
                sheetIndex = System.BitConverter.ToUInt16(bytes, index + 1);
                if (rowRecords[sheetIndex] != null)
                    sheetIndex = (int)rowRecords[sheetIndex];
                else
                    sheetIndex = 0;
                System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetIndex), 0, bytes, index + 1, 2);
                index += 7;
                break;
            case 59: case 61:
            case 91: case 93:
            case 123: case 125:
                // The remapping is the same as in the seven-byte case just above, but this token
                // spans 11 bytes.
                sheetIndex = System.BitConverter.ToUInt16(bytes, index + 1);
                if (rowRecords[sheetIndex] != null)
                    sheetIndex = (int)rowRecords[sheetIndex];
                else
                    sheetIndex = 0;
                System.Array.Copy(System.BitConverter.GetBytes((ushort)sheetIndex), 0, bytes, index + 1, 2);
                index += 11;
                break;
            // An unknown code stops parsing here as well, leaving the rest of the buffer as it
            // was.
            default:
                return;
        }
    }
}
}
