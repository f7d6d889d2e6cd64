/*
 * Walks a byte buffer of one-byte token codes, stepping over each token by a size fixed by its
 * code or read from its bytes. Some tokens carry 16-bit values, which are compared with threshold
 * and moved by delta, and the buffer is rewritten in place. Values whose flag byte has its top bit
 * set are stored relative: they are read as a signed offset plus readBase and written back minus
 * writeBase. When AdvanceInRange, AdvancePair or AdvanceBounds returns true, the token's code byte
 * is changed and its values are left as they are. Most rewrites need shiftRefs, but the groups at
 * 58 and 59 are checked without it, and an unknown code ends the walk.
 */
using System;

internal partial class RecordRewriter
{
    /// <summary>
    /// readBase and writeBase matter only for relative values in the 44 and 45 groups; threshold
    /// and delta feed every rewrite, and data is changed in place without its reference being
    /// reassigned.
    /// </summary>
    internal static void DecodeBlock(SheetContext context, bool shiftRefs, int threshold, int delta, int readBase, int writeBase, int pos, int end, ref byte[] data)
    {
        int value, sheetIndex, second;
        byte count, attrType, token;
        bool firstRelative, secondRelative, relative;
        ushort skip;

        // A pos of -1 means the buffer starts with its own 16-bit length, so tokens run from
        // offset 2 up to 2 plus that length; a length of 20 gives pos 2 and end 22.
        if (pos == -1)
        {
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
        }

        // Every case must move pos past the whole token, because a wrong size would misread every
        // token after it.
        while (pos < end)
        {
            token = data[pos];
            switch (token)
            {
                // The value at pos+1 moves only when it is at least threshold, and it is capped at
                // 65535: 65534 plus 5 is stored as 65535, while 10 plus 3 with threshold 5 becomes
                // 13.
                case 1:
                    if (shiftRefs)
                    {
                        value = BitConverter.ToUInt16(data, pos + 1);
                        if (value >= threshold)
                        {
                            value += delta;
                            if (value > 65535)
                            {
                                value = 65535;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 1, 2);
                        }
                    }
                    pos += 5;
                    break;

                // Codes 3 through 22 have no operands and take one byte each.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    pos++;
                    break;

                // The size depends on the byte at pos+2: count 4 with a nonzero flag skips 4*2+3 =
                // 11 bytes, and with a zero flag it skips 4+3 = 7.
                case 23:
                    count = data[pos + 1];
                    if (data[pos + 2] != 0)
                    {
                        pos += (ushort)(count * 2 + 3);
                    }
                    else
                    {
                        pos += (ushort)(count + 3);
                    }
                    break;

                // The sub-code at pos+1 picks the size, and any sub-code other than 25 or 29
                // advances by one byte.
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
                    attrType = data[pos + 1];
                    // Type 4 carries a 16-bit count, and count + 1 two-byte offsets after its
                    // 4-byte header are jumped over as well; e.g. skip 6 moves pos by 18.
                    if (attrType == 4)
                    {
                        skip = BitConverter.ToUInt16(data, pos + 2);
                        pos += skip * 2 + 6;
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
                case 65:
                case 97:
                    pos += 3;
                    break;

                case 31:
                    pos += 9;
                    break;

                // Codes 32 apart, such as 32, 64 and 96, share one layout and size, so each group
                // is handled together.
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
                    pos += 5;
                    break;

                case 36:
                case 68:
                case 100:
                    // The value moves only when the byte at pos+4 has its top bit set, and because
                    // & does not short-circuit, HasTopBit runs even when shiftRefs is false.
                    if (shiftRefs & HasTopBit(data[pos + 4]))
                    {
                        value = BitConverter.ToUInt16(data, pos + 1);
                        if (AdvanceInRange(threshold, delta, ref value, 65535))
                        {
                            // Adding 6 turns 36 into 42, which belongs to a group with the same
                            // 5-byte size, so the walk stays aligned; the same holds for 68 to 74
                            // and 100 to 106.
                            data[pos] = (byte)(data[pos] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 1, 2);
                        }
                    }
                    pos += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    if (shiftRefs)
                    {
                        value = BitConverter.ToUInt16(data, pos + 1);
                        second = BitConverter.ToUInt16(data, pos + 3);
                        // The top-bit bytes at pos+6 and pos+8 go to the helper with the two
                        // values; on true, 37 becomes 43, which has the same 9-byte size.
                        if (AdvancePair(threshold, delta, ref value, data[pos + 6], ref second, data[pos + 8], 65535))
                        {
                            data[pos] = (byte)(data[pos] + 6);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 1, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, pos + 3, 2);
                        }
                    }
                    pos += 9;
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
                    pos += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    pos += 3;
                    break;

                case 42:
                case 74:
                case 106:
                    pos += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    pos += 9;
                    break;

                case 44:
                case 76:
                case 108:
                    if (shiftRefs)
                    {
                        // In relative form a stored -2 with readBase 10 is taken as 8, so the
                        // threshold test sees the same kind of number as it does for absolute
                        // values.
                        relative = HasTopBit(data[pos + 4]);
                        if (relative)
                        {
                            value = BitConverter.ToInt16(data, pos + 1) + readBase;
                        }
                        else
                        {
                            value = BitConverter.ToUInt16(data, pos + 1);
                        }
                        if (AdvanceInRange(threshold, delta, ref value, 65535))
                        {
                            // Subtracting 2 turns 44 into 42, whose size is also 5 bytes, and the
                            // operand bytes stay as they were.
                            data[pos] = (byte)(data[pos] - 2);
                        }
                        else if (relative)
                        {
                            // The result is stored again as an offset from writeBase, so a result
                            // of 11 with writeBase 12 is written as -1.
                            Array.Copy(BitConverter.GetBytes((short)(value - writeBase)), 0, data, pos + 1, 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 1, 2);
                        }
                    }
                    pos += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    if (shiftRefs)
                    {
                        // Each of the two values has its own flag byte, so one can be relative
                        // while the other is absolute.
                        firstRelative = HasTopBit(data[pos + 6]);
                        secondRelative = HasTopBit(data[pos + 8]);
                        if (firstRelative)
                        {
                            value = BitConverter.ToInt16(data, pos + 1) + readBase;
                        }
                        else
                        {
                            value = BitConverter.ToUInt16(data, pos + 1);
                        }
                        if (secondRelative)
                        {
                            second = BitConverter.ToInt16(data, pos + 3) + readBase;
                        }
                        else
                        {
                            second = BitConverter.ToUInt16(data, pos + 3);
                        }
                        // AdvanceBounds gets both values together, and on true, 45 becomes 43,
                        // which keeps the 9-byte size.
                        if (AdvanceBounds(threshold, delta, ref value, ref second, 65535))
                        {
                            data[pos] = (byte)(data[pos] - 2);
                        }
                        else
                        {
                            if (firstRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(value - writeBase)), 0, data, pos + 1, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 1, 2);
                            }
                            if (secondRelative)
                            {
                                Array.Copy(BitConverter.GetBytes((short)(second - writeBase)), 0, data, pos + 3, 2);
                            }
                            else
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, pos + 3, 2);
                            }
                        }
                    }
                    pos += 9;
                    break;

                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;

                case 58:
                case 90:
                case 122:
                    // This group is checked even when shiftRefs is false. The value at pos+3 is
                    // rewritten only when context.jsn().rdz().kji on the index at pos+1 equals
                    // context.juy() and the byte at pos+6 has its top bit set.
                    sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    if (context.jsn().rdz().kji(sheetIndex) == context.juy() && HasTopBit(data[pos + 6]))
                    {
                        value = BitConverter.ToUInt16(data, pos + 3);
                        if (AdvanceInRange(threshold, delta, ref value, 65535))
                        {
                            // Adding 2 turns 58 into 60, which is also a 7-byte token.
                            data[pos] = (byte)(data[pos] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 3, 2);
                        }
                    }
                    pos += 7;
                    break;

                case 59:
                case 91:
                case 123:
                    sheetIndex = BitConverter.ToUInt16(data, pos + 1);
                    // This group has neither a shiftRefs test nor a top-bit test of its own, so
                    // only the context comparison decides whether the two values at pos+3 and
                    // pos+5 are passed to AdvancePair.
                    if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                    {
                        value = BitConverter.ToUInt16(data, pos + 3);
                        second = BitConverter.ToUInt16(data, pos + 5);
                        if (AdvancePair(threshold, delta, ref value, data[pos + 8], ref second, data[pos + 10], 65535))
                        {
                            // Adding 2 turns 59 into 61, which is also 11 bytes, so the walk stays
                            // aligned.
                            data[pos] = (byte)(data[pos] + 2);
                        }
                        else
                        {
                            Array.Copy(BitConverter.GetBytes((ushort)value), 0, data, pos + 3, 2);
                            Array.Copy(BitConverter.GetBytes((ushort)second), 0, data, pos + 5, 2);
                        }
                    }
                    pos += 11;
                    break;

                case 60:
                case 92:
                case 124:
                    pos += 7;
                    break;

                case 61:
                case 93:
                case 125:
                    pos += 11;
                    break;

                // Any code not listed stops the walk at once, and the bytes after it are neither
                // read nor changed.
                default:
                    return;
            }
        }
    }
}
