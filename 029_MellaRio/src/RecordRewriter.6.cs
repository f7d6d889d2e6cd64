/*
 * Two walkers step through a byte stream of formula tokens, reading each token's code and skipping
 * it by a fixed or encoded length. PatchInstructions rewrites column bytes in place, using shift,
 * sourceColumn and targetColumn; ReadString is read-only and returns the first string token it
 * meets. They share the same length table and the same convention: position -1 means the stream
 * opens with a two-byte length, so walking starts at offset 2. A token code either method does not
 * list stops that method's walk at once.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// Walks one formula token stream in place and moves column references at or past firstColumn
    /// by shift. Each token is skipped by its fixed or encoded length, so any length here that is
    /// wrong puts every later token out of step. When adjust is false only sheet-qualified tokens
    /// are touched.
    /// </summary>
    internal static void PatchInstructions(SheetContext context, bool adjust, int firstColumn, int shift, int sourceColumn, int targetColumn, int position, int end, byte[] data)
    {
        // A position of -1 means the caller's end is ignored and the bound comes from the two-byte
        // prefix: on a little-endian machine, prefix bytes 0x0A 0x00 give end = 2 + 10 = 12.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }
        int first;
        // first is written in every branch before it is read. last is only meaningful inside the
        // two-column cases.
        int last = 0;
        while (position < end)
        {
            // The first byte of each token selects its layout. Every branch must advance position
            // by that token's full size, even when nothing is patched.
            byte token = data[position];
            switch (token)
            {
                case 1:
                    // The column byte sits at offset 3 and is clamped rather than wrapped: 250
                    // shifted by 10 gives 255, not 4.
                    if (adjust)
                    {
                        first = data[position + 3];
                        if (first >= firstColumn)
                        {
                            first += shift;
                            if (first > 255)
                            {
                                first = 255;
                            }
                            data[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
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
                    // These codes carry no operand, so only the code byte is skipped.
                    position++;
                    break;
                case 23:
                    {
                        // The length byte counts characters. A nonzero flag at offset 2 means two
                        // bytes per character: length 5 skips 5*2+3 = 13 bytes with the flag set,
                        // and 5+3 = 8 with it clear.
                        byte length = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += length * 2 + 3;
                        }
                        else
                        {
                            position += length + 3;
                        }
                        break;
                    }
                case 24:
                    // The byte after the code picks the size: 25 gives 14 bytes, 29 gives 6, and
                    // anything else leaves only the code byte to skip.
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                    {
                        byte option = data[position + 1];
                        // With option 4, the two bytes at offset 4 hold a further length. For
                        // example, a stored 6 advances position by 10.
                        if (option == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, position + 4);
                            position += skip + 4;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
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
                    if (adjust)
                    {
                        first = data[position + 3];
                        // When AdvanceInRange returns true, the code is raised by 6 instead (36
                        // becomes 42, 68 becomes 74, 100 becomes 106). Those codes are also
                        // skipped by 5 bytes, so the stream length does not change and the column
                        // byte is left alone.
                        if (AdvanceInRange(firstColumn, shift, ref first, 255))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            data[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    if (adjust)
                    {
                        first = data[position + 5];
                        last = data[position + 7];
                        // A span of 0 to 255 covers every column and is left as it is. Only
                        // narrower spans are moved.
                        if (first != 0 || last != 255)
                        {
                            // On true, the code goes up by 6 (37 to 43), which keeps the same
                            // 9-byte size. Otherwise both moved bounds are written back.
                            if (AdvanceBounds(firstColumn, shift, ref first, ref last, 255))
                            {
                                data[position] = (byte)(data[position] + 6);
                            }
                            else
                            {
                                data[position + 5] = (byte)first;
                                data[position + 7] = (byte)last;
                            }
                        }
                    }
                    position += 9;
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
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    if (adjust)
                    {
                        // Bit 6 of the byte after the column marks a relative column. A relative
                        // column is stored as an offset from the cell, not as an absolute index.
                        bool relative = HasBit6(data[position + 4]);
                        first = data[position + 3];
                        if (relative)
                        {
                            // Offset bytes of 127 or more are negative. With byte 254 and
                            // sourceColumn 10, first = 254 - 256 + 10 = 8, the absolute column the
                            // shift is tested against.
                            if (first >= 127)
                            {
                                first = first - 255 - 1 + sourceColumn;
                            }
                            else
                            {
                                first += sourceColumn;
                            }
                        }
                        if (AdvanceInRange(firstColumn, shift, ref first, 255))
                        {
                            // On true, the code drops by 2 (44 to 42, 76 to 74), a code skipped by
                            // the same 5 bytes.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (relative)
                        {
                            // The absolute result is turned back into an offset from targetColumn.
                            // Column 8 with target 10 stores 256 - 10 + 8 = 254, and column 12
                            // stores 2. When first equals targetColumn, 256 is cast to byte and 0
                            // is stored.
                            if (first <= targetColumn)
                            {
                                data[position + 3] = (byte)(255 - targetColumn + first + 1);
                            }
                            else
                            {
                                data[position + 3] = (byte)(first - targetColumn);
                            }
                        }
                        else
                        {
                            data[position + 3] = (byte)first;
                        }
                    }
                    position += 5;
                    break;
                case 45:
                case 77:
                case 109:
                    if (adjust)
                    {
                        // Each bound has its own flag byte (offsets 6 and 8), so one bound can be
                        // relative while the other is absolute. Each is decoded and re-encoded
                        // independently.
                        bool firstRelative = HasBit6(data[position + 6]);
                        bool lastRelative = HasBit6(data[position + 8]);
                        // The same decode as the single-column case: a bound byte of 200 with
                        // sourceColumn 100 becomes 200 - 256 + 100 = 44.
                        first = data[position + 5];
                        if (firstRelative)
                        {
                            if (first >= 127)
                            {
                                first = first - 255 - 1 + sourceColumn;
                            }
                            else
                            {
                                first += sourceColumn;
                            }
                        }
                        last = data[position + 7];
                        if (lastRelative)
                        {
                            if (last >= 127)
                            {
                                last = last - 255 - 1 + sourceColumn;
                            }
                            else
                            {
                                last += sourceColumn;
                            }
                        }
                        // On true, the code drops by 2 (45 to 43), which keeps the 9-byte size.
                        // Otherwise each bound is re-encoded against targetColumn by its own flag.
                        if (AdvanceBounds(firstColumn, shift, ref first, ref last, 255))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                // A bound at or before targetColumn wraps into the upper byte
                                // range. Bound 3 with target 5 stores 256 - 5 + 3 = 254.
                                if (first <= targetColumn)
                                {
                                    data[position + 5] = (byte)(255 - targetColumn + first + 1);
                                }
                                else
                                {
                                    data[position + 5] = (byte)(first - targetColumn);
                                }
                            }
                            else
                            {
                                data[position + 5] = (byte)first;
                            }
                            if (lastRelative)
                            {
                                // The same encoding as the first bound: last 9 with target 5
                                // stores 4.
                                if (last <= targetColumn)
                                {
                                    data[position + 7] = (byte)(255 - targetColumn + last + 1);
                                }
                                else
                                {
                                    data[position + 7] = (byte)(last - targetColumn);
                                }
                            }
                            else
                            {
                                data[position + 7] = (byte)last;
                            }
                        }
                    }
                    position += 9;
                    break;
                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        // These tokens carry a two-byte sheet value at offset 1. The column at
                        // offset 5 is moved only when the chain on context matches context.juy();
                        // other sheets are skipped untouched. This branch runs whether or not
                        // adjust is set.
                        int sheet = BitConverter.ToUInt16(data, position + 1);
                        if (context.jsn().rdz().kji(sheet) == context.juy())
                        {
                            first = data[position + 5];
                            if (AdvanceInRange(firstColumn, shift, ref first, 255))
                            {
                                // On true, the code rises by 2 (58 to 60), another 7-byte code.
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                data[position + 5] = (byte)first;
                            }
                        }
                        position += 7;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        int sheet = BitConverter.ToUInt16(data, position + 1);
                        // The same sheet test as above, with the column span at offsets 7 and 9.
                        if (context.jsn().rdz().kji(sheet) == context.juy())
                        {
                            first = data[position + 7];
                            last = data[position + 9];
                            // A full 0 to 255 span is skipped, as in the unqualified span case.
                            if (first != 0 || last != 255)
                            {
                                if (AdvanceBounds(firstColumn, shift, ref first, ref last, 255))
                                {
                                    // On true, the code rises by 2 (59 to 61), another 11-byte
                                    // code.
                                    data[position] = (byte)(data[position] + 2);
                                }
                                else
                                {
                                    data[position + 7] = (byte)first;
                                    data[position + 9] = (byte)last;
                                }
                            }
                        }
                        position += 11;
                        break;
                    }
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    // An unlisted code ends patching. Tokens from here to end keep their old
                    // bytes.
                    return;
            }
        }
    }

    /// <summary>
    /// Returns the text of the first string token found before end, or null when none is reached.
    /// When position is not -1, the walk runs to the end of the array.
    /// </summary>
    internal static string ReadString(byte[] data, int position)
    {
        // This is the default bound. Only the -1 path replaces it with the prefixed length.
        int end = data.Length;
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                    position += 5;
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
                    {
                        // Only the first string token is read. A zero flag byte is passed as the
                        // compressed argument, and the character count goes from the length byte
                        // to StringCodec.ainq.
                        int length = data[position + 1];
                        bool compressed = data[position + 2] == 0;
                        // The decoded text goes back to the caller straight away, so later tokens
                        // are never examined.
                        return StringCodec.ainq(data, position + 3, compressed, length);
                    }
                case 25:
                    {
                        byte option = data[position + 1];
                        if (option == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, position + 4);
                            position += skip + 4;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                // Codes 35 and 36, with their 64- and 96-offset forms, share the 5-byte size here,
                // because nothing is patched.
                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    position += 9;
                    break;
                // Only 40, 72 and 104 of the 7-byte group are listed here. Other codes stop the
                // walk at the default branch.
                case 40:
                case 72:
                case 104:
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                // 42 and 44 share the 5-byte size, and 43 and 45 below share 9 bytes, matching the
                // sizes PatchInstructions skips.
                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;
                // The sheet-qualified single-column forms are skipped here without any sheet
                // check.
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                default:
                    // An unrecognized code ends the search, so a string token after it is never
                    // returned.
                    return null;
            }
        }
        // Reached when the walk hits end without finding a string token.
        return null;
    }
}
