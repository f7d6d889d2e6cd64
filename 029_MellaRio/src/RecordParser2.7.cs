/*
 * Two walkers step through the same token stream in a byte array, advancing by a fixed or
 * length-prefixed size for each token code. RelocateJumps shifts the row fields of row-bearing
 * tokens in place. When a helper check tells it not to write the row, it swaps the token code for
 * another code of the same size. ReadUnicodeString uses the same size table to find and decode the
 * first string token. Both stop at the first code they do not recognise, so their size tables must
 * stay in step.
 */
using System;
using System.Text;

internal partial class RecordParser2
{
    /// <summary>
    /// Takes the stream bounds from position and end, or from a length prefix when position is -1.
    /// row is the first row affected, count the shift, and every rewritten row is clamped to
    /// 1048575. Plain row tokens change only when adjust is true. Sheet-qualified tokens (58 and 59
    /// families) are checked whether or not adjust is set.
    /// </summary>
    internal static void RelocateJumps(WorkbookContext context, bool adjust, int row, int count, int reservedA, int reservedB, int position, int end, ref byte[] data)
    {
        int rowIndex = 0;
        int lastRowIndex = 0;
        int sheetIndex;
        int stringLength;
        bool firstRelative;
        bool lastRelative;
        byte token;
        byte option;
        ushort attributeLength;

        // The -1 form reads the stream length from the first four bytes, and tokens start at
        // offset 4. For example, a prefix of 20 gives end 24, so bytes 4 through 23 are walked.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }

        while (position < end)
        {
            // Each case must advance position by exactly that token's size; one wrong size
            // misaligns every later token.
            token = data[position];
            switch (token)
            {
                // Tokens 1 and 2 are shifted directly when at or past row, with no helper check
                // and no code conversion.
                case 1:
                case 2:
                    if (adjust)
                    {
                        // The row is a 32-bit value just after the token byte. Example with row 10
                        // and count 3: stored 12 becomes 15, stored 1048574 becomes 1048577 and is
                        // clamped to 1048575, and stored 5 is left alone.
                        rowIndex = BitConverter.ToInt32(data, position + 1);
                        if (rowIndex >= row)
                        {
                            rowIndex += count;
                            if (rowIndex > 1048575)
                            {
                                rowIndex = 1048575;
                            }
                            CellRefCodec.WriteRowReference(data, position + 1, rowIndex, 0, false, false);
                        }
                    }
                    // The token is 7 bytes whether or not it was rewritten.
                    position += 7;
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
                    position++;
                    break;

                case 23:
                    // The ushort at +1 counts UTF-16 characters after a 3-byte header, so a
                    // 5-character string skips 13 bytes.
                    stringLength = BitConverter.ToUInt16(data, position + 1);
                    position += stringLength * 2 + 3;
                    break;

                case 24:
                    // The size depends on the next byte. This rule is duplicated in
                    // ReadUnicodeString, and both copies must change together.
                    option = data[position + 1];
                    if (option == 25)
                    {
                        position += 14;
                    }
                    else if (option == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;

                case 25:
                    option = data[position + 1];
                    if (option == 4)
                    {
                        attributeLength = BitConverter.ToUInt16(data, position + 4);
                        // The option 4 form carries a ushort length at offset 4 and four header
                        // bytes. This must match the skip in ReadUnicodeString, which reads its
                        // length at offset 4 and uses a 4-byte header.
                        position += attributeLength + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                case 28:
                case 29:
                    position += 2;
                    break;

                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                case 31:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;

                case 32:
                case 64:
                case 96:
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;

                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;

                case 36:
                case 68:
                case 100:
                    // The row is rewritten only when bit 7 of the byte at +6 is set. The
                    // non-short-circuit & reads data[position + 6] even when adjust is false.
                    if (adjust & IsBit7Set(data[position + 6]))
                    {
                        rowIndex = BitConverter.ToInt32(data, position + 1);
                        if (!TryAdvanceCursor(row, count, ref rowIndex, 1048575))
                        {
                            CellRefCodec.WriteRowReference(data, position + 1, rowIndex, 0, false, false);
                        }
                        else
                        {
                            // When TryAdvanceCursor returns true the row is not written. Instead
                            // the code is raised by 6 (36 to 42, 68 to 74, 100 to 106). Both
                            // walkers treat the new codes as 7-byte skip-only tokens, so alignment
                            // holds and a later pass leaves them alone.
                            data[position] = (byte)(data[position] + 6);
                        }
                    }
                    position += 7;
                    break;

                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        // The two rows sit at +1 and +5, and the bytes at +10 and +12 go to
                        // IsCursorBeyond. Both rows are written back only when it returns false.
                        rowIndex = BitConverter.ToInt32(data, position + 1);
                        lastRowIndex = BitConverter.ToInt32(data, position + 5);
                        if (!IsCursorBeyond(row, count, ref rowIndex, data[position + 10], ref lastRowIndex, data[position + 12], 1048575))
                        {
                            CellRefCodec.WriteRowReference(data, position + 1, rowIndex, 0, false, false);
                            CellRefCodec.WriteRowReference(data, position + 5, lastRowIndex, 0, false, false);
                        }
                        else
                        {
                            // Adding 6 turns 37, 69 and 101 into 43, 75 and 107. Those codes are
                            // also 13 bytes long and are only skipped.
                            data[position] = (byte)(data[position] + 6);
                        }
                    }
                    position += 13;
                    break;

                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;

                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;

                case 44:
                case 76:
                case 108:
                    if (adjust)
                    {
                        firstRelative = IsBit7Set(data[position + 6]);
                        // The stored row is resolved against row using the byte at +6. It is
                        // written back with row as the fourth argument and the negation of that
                        // byte's bit 7 as the fifth.
                        rowIndex = CellRefCodec.ResolveRelativeRow(data, position + 1, row, data[position + 6]);
                        if (!TryAdvanceCursor(row, count, ref rowIndex, 1048575))
                        {
                            CellRefCodec.WriteRowReference(data, position + 1, rowIndex, row, !firstRelative, true);
                        }
                        else
                        {
                            // Subtracting 2 turns 44, 76 and 108 into 42, 74 and 106. Those codes
                            // keep the 7-byte size and are skip-only.
                            data[position] = (byte)(data[position] - 2);
                        }
                    }
                    position += 7;
                    break;

                case 45:
                case 77:
                case 109:
                    if (adjust)
                    {
                        firstRelative = IsBit7Set(data[position + 10]);
                        lastRelative = IsBit7Set(data[position + 12]);
                        rowIndex = CellRefCodec.ResolveRelativeRow(data, position + 1, row, data[position + 10]);
                        lastRowIndex = CellRefCodec.ResolveRelativeRow(data, position + 5, row, data[position + 12]);
                        // Both resolved rows go to HasNoOverlap. When it returns false, each row
                        // is rewritten using its own bit-7 flag.
                        if (!HasNoOverlap(row, count, ref rowIndex, ref lastRowIndex, 1048575))
                        {
                            CellRefCodec.WriteRowReference(data, position + 1, rowIndex, row, !firstRelative, true);
                            CellRefCodec.WriteRowReference(data, position + 5, lastRowIndex, row, !lastRelative, true);
                        }
                        else
                        {
                            // Subtracting 2 turns 45, 77 and 109 into 43, 75 and 107. Those codes
                            // keep the 13-byte size.
                            data[position] = (byte)(data[position] - 2);
                        }
                    }
                    position += 13;
                    break;

                case 58:
                case 90:
                case 122:
                    // A ushort sheet index at +1 moves the row field to +3. The row is processed
                    // only when the context lookup for sheetIndex equals context.argb() and bit 7
                    // of the byte at +8 is set; adjust is not consulted.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.ardr().ffa().wuv(sheetIndex) == context.argb() && IsBit7Set(data[position + 8]))
                    {
                        rowIndex = BitConverter.ToInt32(data, position + 3);
                        if (!TryAdvanceCursor(row, count, ref rowIndex, 1048575))
                        {
                            CellRefCodec.WriteRowReference(data, position + 3, rowIndex, 0, false, false);
                        }
                        else
                        {
                            // Adding 2 turns 58, 90 and 122 into 60, 92 and 124. Those codes are
                            // also 9 bytes long and are skip-only.
                            data[position] = (byte)(data[position] + 2);
                        }
                    }
                    position += 9;
                    break;

                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // In this range form the rows are at +3 and +7 and the flag bytes at +12 and
                    // +14. Only the sheet match is required; there is no bit-7 gate.
                    if (context.ardr().ffa().wuv(sheetIndex) == context.argb())
                    {
                        rowIndex = BitConverter.ToInt32(data, position + 3);
                        lastRowIndex = BitConverter.ToInt32(data, position + 7);
                        if (!IsCursorBeyond(row, count, ref rowIndex, data[position + 12], ref lastRowIndex, data[position + 14], 1048575))
                        {
                            CellRefCodec.WriteRowReference(data, position + 3, rowIndex, 0, false, false);
                            CellRefCodec.WriteRowReference(data, position + 7, lastRowIndex, 0, false, false);
                        }
                        else
                        {
                            // Adding 2 turns 59, 91 and 123 into 61, 93 and 125. Those codes are
                            // also 15 bytes long.
                            data[position] = (byte)(data[position] + 2);
                        }
                    }
                    position += 15;
                    break;

                default:
                    // An unknown code ends the walk silently, and any tokens after it are left
                    // untouched.
                    return;
            }
        }
    }

    /// <summary>
    /// Walks the same stream and returns the text of the first token 23, decoded as UTF-16
    /// little-endian. It returns null when an unknown code comes first or the end is reached. When
    /// the caller supplies a position, end is the array length rather than a stored length.
    /// </summary>
    internal static string ReadUnicodeString(byte[] data, int position)
    {
        int end = data.Length;
        int stringLength;
        byte token;
        byte option;
        ushort attributeLength;

        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }

        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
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
                    position++;
                    break;

                case 23:
                    stringLength = BitConverter.ToUInt16(data, position + 1);
                    // The byte count is twice the character count; for example, a length of 3
                    // reads 6 bytes starting at +3.
                    return Encoding.Unicode.GetString(data, position + 3, 2 * stringLength);

                // Token 24 appears in both walkers. Its size depends on the following byte:
                // option 25 skips 14, option 29 skips 6, and any other option skips just the token
                // byte.
                case 24:
                    option = data[position + 1];
                    if (option == 25)
                    {
                        position += 14;
                    }
                    else if (option == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;

                case 25:
                    option = data[position + 1];
                    if (option == 4)
                    {
                        attributeLength = BitConverter.ToUInt16(data, position + 4);
                        position += attributeLength + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                case 28:
                case 29:
                    position += 2;
                    break;

                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                // The 58 and 59 families are only sized here, with no sheet check. Their sizes of
                // 9 and 15 match RelocateJumps.
                case 31:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;

                case 32:
                case 64:
                case 96:
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;

                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;

                case 36:
                case 68:
                case 100:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 44:
                case 76:
                case 108:
                case 57:
                case 89:
                case 121:
                    position += 7;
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
                    position += 13;
                    break;

                default:
                    // An unknown code has no known size, so no later token can be reached.
                    return null;
            }
        }
        return null;
    }
}
