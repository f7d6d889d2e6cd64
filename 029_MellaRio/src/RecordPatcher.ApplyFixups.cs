/*
 * Walks a buffer of variable-length tokens, where each token's first byte decides how many bytes
 * it spans, and rewrites 16-bit fields inside some tokens in place. Fields are compared with
 * startIndex and moved by delta, either directly or through TryAdvanceWithin and
 * AdvanceRangeBounds. When those helpers return true, the token byte itself is switched to another
 * code of the same length and the field is left as it was. Fields flagged as relative are decoded
 * against readBase and stored back against writeBase. The walk stops at end, at a token cut short
 * by end, or at the first code it does not list.
 */
using System;

internal partial class RecordPatcher
{
    /// <summary>
    /// A position of -1 means data carries its own 16-bit length in its first two bytes; otherwise
    /// position and end give the span to walk. data is changed in place. sheet is read only by the
    /// 58/59 token groups.
    /// </summary>
    internal static void ApplyFixups(Worksheet2 sheet, bool adjust, int startIndex, int delta, int readBase, int writeBase, int position, int end, byte[] data)
    {
        // Scratch values shared by all cases; each case sets the ones it uses before reading them.
        int first;
        int last;
        int sheetIndex;
        byte length;
        ushort skip;
        bool relative;
        bool firstRelative;
        bool lastRelative;
        byte token;
        byte option;

        // With a length prefix the tokens start at offset 2, so a prefix of 5 gives end 7. A
        // buffer shorter than 2 bytes has no prefix to read, so nothing is walked.
        if (position == -1)
        {
            position = 2;
            if (data.Length < 2)
            {
                return;
            }
            end = position + BitConverter.ToUInt16(data, 0);
        }

        // Clamping keeps a prefix or caller end larger than the buffer from driving reads past
        // data.
        if (end > data.Length)
        {
            end = data.Length;
        }

        // Each case must move position by exactly the token's length, or every later token would
        // be read from the wrong byte.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                    // A token that would run past end stops the whole walk instead of reading a
                    // partial field.
                    if (position + 5 > end)
                    {
                        return;
                    }
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        // Only values at or past startIndex move. With startIndex 10 and delta 3,
                        // 12 becomes 15 and 9 stays. 65534 would give 65537, which is held at
                        // 65535 so it still fits in two bytes.
                        if (first >= startIndex)
                        {
                            first += delta;
                            if (first > 65535)
                            {
                                first = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                // One-byte tokens with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    position++;
                    break;

                case 23:
                    if (position + 3 > end)
                    {
                        return;
                    }
                    length = data[position + 1];
                    // A nonzero byte after the count means two bytes per counted unit. A count of
                    // 4 then spans 4*2+3 = 11 bytes, or 4+3 = 7 bytes when the byte is zero.
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;

                case 24:
                    if (position + 2 > end)
                    {
                        return;
                    }
                    // The byte after the code chooses the span: 25 spans 14 bytes, 29 spans 6. Any
                    // other value moves only one byte, so that next byte is read as a code of its
                    // own.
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
                    if (position + 4 > end)
                    {
                        return;
                    }
                    option = data[position + 1];
                    // Option 4 carries its own 16-bit skip at offset 4. A skip of 6 advances 10
                    // bytes. The separate check ensures that skip field lies inside end.
                    if (option == 4)
                    {
                        if (position + 6 > end)
                        {
                            return;
                        }
                        skip = BitConverter.ToUInt16(data, position + 4);
                        position += skip + 4;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;

                // The fixed-size groups below only move past their bytes and change nothing. They
                // do no bounds check, because the loop condition ends the walk once position
                // reaches end.
                case 28: case 29:
                    position += 2;
                    break;

                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;

                case 34: case 66: case 98:
                    position += 4;
                    break;

                case 35: case 42: case 67: case 74: case 99: case 106:
                    position += 5;
                    break;

                case 38: case 39: case 40: case 57: case 60: case 70: case 71: case 72: case 89: case 92:
                case 102: case 103: case 104: case 121: case 124:
                    position += 7;
                    break;

                case 32: case 64: case 96:
                    position += 8;
                    break;

                case 31: case 43: case 75: case 107:
                    position += 9;
                    break;

                case 61: case 93: case 125:
                    position += 11;
                    break;

                case 36: case 68: case 100:
                    if (position + 5 > end)
                    {
                        return;
                    }
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        // On true the code goes from 36/68/100 to 42/74/106. Those codes also span
                        // 5 bytes in this walker, so the stream layout is unchanged and later
                        // walks skip them.
                        if (TryAdvanceWithin(startIndex, delta, ref first, 65535))
                        {
                            data[position] = (byte)(data[position] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 37: case 69: case 101:
                    if (position + 9 > end)
                    {
                        return;
                    }
                    if (adjust)
                    {
                        first = BitConverter.ToUInt16(data, position + 1);
                        last = BitConverter.ToUInt16(data, position + 3);
                        // A span from 0 to 65535 is left as it is. Otherwise both bounds go to the
                        // helper together, and a true result turns the code into 43/75/107, which
                        // also spans 9 bytes.
                        if (first != 0 || last != 65535)
                        {
                            if (AdvanceRangeBounds(startIndex, delta, ref first, ref last, 65535))
                            {
                                data[position] = (byte)(data[position] + 6);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, position + 3, 2);
                            }
                        }
                    }
                    position += 9;
                    break;

                case 44: case 76: case 108:
                    if (position + 5 > end)
                    {
                        return;
                    }
                    if (adjust)
                    {
                        // The flag bit is in the byte at offset 4. A relative field is a signed
                        // offset from readBase: with readBase 100, a stored -3 gives 97.
                        relative = IsBit7Set(data[position + 4]);
                        if (relative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + readBase;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }
                        if (TryAdvanceWithin(startIndex, delta, ref first, 65535))
                        {
                            // Subtracting 2 gives 42/74/106, the same 5-byte length, so the stream
                            // stays aligned.
                            data[position] = (byte)(data[position] - 2);
                        }
                        else if (relative)
                        {
                            // The moved value is stored again as a signed offset from writeBase.
                            // With writeBase 120, a value of 99 is stored as -21.
                            Array.Copy(BitConverter.GetBytes((short)(first - writeBase)), 0, data, position + 1, 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                        }
                    }
                    position += 5;
                    break;

                case 45: case 77: case 109:
                    if (position + 9 > end)
                    {
                        return;
                    }
                    if (adjust)
                    {
                        // Each bound has its own flag byte, at offsets 6 and 8. So one bound can
                        // be relative while the other is absolute, and each is decoded and stored
                        // by its own flag.
                        firstRelative = IsBit7Set(data[position + 6]);
                        lastRelative = IsBit7Set(data[position + 8]);
                        if (firstRelative)
                        {
                            first = BitConverter.ToInt16(data, position + 1) + readBase;
                        }
                        else
                        {
                            first = BitConverter.ToUInt16(data, position + 1);
                        }
                        if (lastRelative)
                        {
                            last = BitConverter.ToInt16(data, position + 3) + readBase;
                        }
                        else
                        {
                            last = BitConverter.ToUInt16(data, position + 3);
                        }
                        if (AdvanceRangeBounds(startIndex, delta, ref first, ref last, 65535))
                        {
                            data[position] = (byte)(data[position] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(first - writeBase)), 0, data, position + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 1, 2);
                            }
                            if (lastRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(last - writeBase)), 0, data, position + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, position + 3, 2);
                            }
                        }
                    }
                    position += 9;
                    break;

                case 58: case 90: case 122:
                    if (position + 7 > end)
                    {
                        return;
                    }
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    // The 16-bit value at offset 1 goes through sheet's records and is compared
                    // with sheet.RowCount(). Only a match is changed. Unlike the other changing
                    // cases, this group does not check adjust.
                    if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        if (TryAdvanceWithin(startIndex, delta, ref first, 65535))
                        {
                            // Adding 2 gives 60/92/124, which span 7 bytes in this walker like the
                            // original codes.
                            data[position] = (byte)(data[position] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
                        }
                    }
                    position += 7;
                    break;

                case 59: case 91: case 123:
                    if (position + 11 > end)
                    {
                        return;
                    }
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                    {
                        first = BitConverter.ToUInt16(data, position + 3);
                        last = BitConverter.ToUInt16(data, position + 5);
                        // As in the two-field case above, the 0-to-65535 span is left as it is. A
                        // true result gives 61/93/125, which span 11 bytes.
                        if (first != 0 || last != 65535)
                        {
                            if (AdvanceRangeBounds(startIndex, delta, ref first, ref last, 65535))
                            {
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)first), 0, data, position + 3, 2);
                                Array.Copy(BitConverter.GetBytes((ushort)last), 0, data, position + 5, 2);
                            }
                        }
                    }
                    position += 11;
                    break;

                // Any unlisted code ends the walk, because its length is unknown and no later
                // token could be found. Bytes after it stay unchanged.
                default:
                    return;
            }
        }
    }
}
