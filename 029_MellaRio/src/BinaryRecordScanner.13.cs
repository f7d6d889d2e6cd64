/*
 * Walks a byte stream of one-byte tokens, each followed by a payload whose size is fixed or comes
 * from a length field, and moves a cursor past each token in turn. ParseRecords collects the
 * 4-byte values that follow token 24 with subtype 29. UpdateRecords walks the same layout and adds
 * delta in place to matching fields in tokens 37/69/101 and 59/91/123. Both stop at end or at the
 * first token they do not recognise. The remaining helpers test flag bits and shift an index or an
 * inclusive span by an offset, clamping the results into a range.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Returns the collected Int32 values in the order they occur. The list is empty when no token
    /// 24 with subtype 29 is reached, or when start is already at or past end.
    /// </summary>
    internal static ArrayList ParseRecords(byte[] data, int start, int end)
    {
        int position;
        byte token, attrType;
        ushort length;

        ArrayList arrayList = new ArrayList();
        position = start;
        // A start of -1 means the buffer begins with an Int32 body length; the passed end is
        // ignored and scanning covers offsets 4 up to 4 + length. For example, a stored length of
        // 20 gives end = 24.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }
        // Each case moves position by the token's full size, including the token byte. The next
        // token is read at the new position, so one wrong size throws every later token out of
        // step.
        while (position < end)
        {
            token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                case 36:
                case 68:
                case 100:
                case 40:
                case 72:
                case 104:
                case 42:
                case 74:
                case 106:
                case 57:
                case 89:
                case 121:
                    {
                        position += 7;
                        break;
                    }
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
                    {
                        // Tokens 3 through 22 have no payload, so only the token byte is consumed.
                        position++;
                        break;
                    }
                case 23:
                    {
                        // Token 23 holds a UInt16 count at position + 1, followed by count
                        // two-byte units. A count of 5 skips 5 * 2 + 3 = 13 bytes: the token, two
                        // count bytes and ten data bytes.
                        length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 24:
                    {
                        // Only subtype 29 carries the 4-byte value at position + 2 that is
                        // collected. Subtype 25 takes 14 bytes, 29 takes 6, any other one byte.
                        if (data[position + 1] == 29)
                        {
                            arrayList.Add(BitConverter.ToInt32(data, position + 2));
                            position += 6;
                        }
                        else if (data[position + 1] == 25)
                        {
                            position += 14;
                        }
                        else
                        {
                            position++;
                        }
                        break;
                    }
                case 25:
                    {
                        attrType = data[position + 1];
                        switch (attrType)
                        {
                            case 4:
                                {
                                    // Subtype 4 carries a 2-byte length at position + 2 and is
                                    // skipped as length * 2 + 6 bytes. Every other subtype is a
                                    // fixed 4 bytes.
                                    length = BitConverter.ToUInt16(data, position + 2);
                                    // For example, a length of 3 advances 3 * 2 + 6 = 12 bytes.
                                    position += length * 2 + 6;
                                    break;
                                }
                            default:
                                {
                                    position += 4;
                                    break;
                                }
                        }
                        break;
                    }
                case 28:
                case 29:
                    {
                        position += 2;
                        break;
                    }
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    {
                        position += 3;
                        break;
                    }
                case 31:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    {
                        position += 9;
                        break;
                    }
                case 32:
                case 64:
                case 96:
                case 59:
                case 91:
                case 123:
                case 61:
                case 93:
                case 125:
                    {
                        // Tokens 59/91/123 are skipped here as 15 bytes, the same size
                        // UpdateRecords moves past after it rewrites them.
                        position += 15;
                        break;
                    }
                case 34:
                case 66:
                case 98:
                    {
                        position += 4;
                        break;
                    }
                case 35:
                case 67:
                case 99:
                    {
                        position += 5;
                        break;
                    }
                // Tokens 44, 76 and 108 take 7 bytes, the same size UpdateRecords skips them as.
                case 44:
                case 76:
                case 108:
                    {
                        position += 7;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    {
                        // These 13-byte tokens include 37/69/101, whose fields UpdateRecords may
                        // change.
                        position += 13;
                        break;
                    }
                default:
                    {
                        // An unrecognised token ends the scan. Values collected before it are
                        // still returned, and nothing after it is read.
                        return arrayList;
                    }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Returns nothing and changes data in place. Only two token families can change: 37/69/101
    /// when includeAreas is true, and 59/91/123 when their sheet check matches. In both,
    /// useShortField chooses the field. Either the Int32 at the nearer offset is compared with
    /// shortTarget, or the value read by BitHelper.amcp at the farther offset is compared with
    /// intTarget. On a match, delta is added and the result is written back at the same offset.
    /// </summary>
    internal static void UpdateRecords(SheetContext context, bool includeAreas, int shortTarget, int intTarget, bool useShortField,
            int delta, int position, int end, byte[] data)
    {
        int sheetIndex;
        int value;
        byte token, attrType;
        ushort length;
        // -1 works as in ParseRecords: position and end are recomputed from the leading Int32
        // length.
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
                // Besides the 7-byte tokens ParseRecords knows, 38/39/70/71/102/103 are also
                // treated as 7-byte tokens here.
                case 1:
                case 2:
                case 36:
                case 68:
                case 100:
                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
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
                    {
                        position += 7;
                        break;
                    }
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
                    {
                        position++;
                        break;
                    }
                case 23:
                    {
                        length = BitConverter.ToUInt16(data, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 24:
                    {
                        // Sized the same as token 24 in ParseRecords, but the subtype-29 value is
                        // only skipped, not read.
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
                    }
                case 25:
                    {
                        attrType = data[position + 1];
                        switch (attrType)
                        {
                            case 4:
                                {
                                    length = BitConverter.ToUInt16(data, position + 2);
                                    position += length * 2 + 6;
                                    break;
                                }
                            default:
                                {
                                    position += 4;
                                    break;
                                }
                        }
                        break;
                    }
                case 28:
                case 29:
                    {
                        position += 2;
                        break;
                    }
                case 30:
                case 33:
                case 65:
                case 97:
                case 41:
                case 73:
                case 105:
                    {
                        position += 3;
                        break;
                    }
                case 31:
                case 58:
                case 90:
                case 122:
                case 60:
                case 92:
                case 124:
                    {
                        position += 9;
                        break;
                    }
                case 32:
                case 64:
                case 96:
                case 61:
                case 93:
                case 125:
                    {
                        position += 15;
                        break;
                    }
                case 34:
                case 66:
                case 98:
                    {
                        position += 4;
                        break;
                    }
                case 35:
                case 67:
                case 99:
                    {
                        position += 5;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        // When includeAreas is false these tokens are still skipped as 13 bytes,
                        // so the walk stays aligned.
                        if (includeAreas)
                        {
                            if (useShortField)
                            {
                                // Example: with shortTarget 10 and delta 3, a stored 10 at
                                // position + 5 becomes 13, while a stored 11 is left unchanged.
                                value = BitConverter.ToInt32(data, position + 5);
                                if (value == shortTarget)
                                {
                                    value += delta;
                                    BitHelper.amcq(data, position + 5, value, 0, false, false);
                                }
                            }
                            else
                            {
                                // In this mode the compared value is at position + 11. It is read
                                // and written through the two amcp overloads rather than
                                // BitConverter.
                                value = BitHelper.amcp(data, position + 11);
                                if (value == intTarget)
                                {
                                    value += delta;
                                    BitHelper.amcp(data, position + 11, value, 0, false, false);
                                }
                            }
                        }
                        position += 13;
                        break;
                    }
                case 43:
                case 75:
                case 107:
                case 45:
                case 77:
                case 109:
                    {
                        position += 13;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        // The UInt16 at position + 1 is passed to context.jsn().rdz().kji and the
                        // result compared with context.juy(). Only on equality are the fields
                        // below touched.
                        sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                        {
                            if (useShortField)
                            {
                                // This is the same comparison as for 37/69/101, but two bytes
                                // further in: offsets 7 and 13 instead of 5 and 11.
                                value = BitConverter.ToInt32(data, position + 7);
                                if (value == shortTarget)
                                {
                                    value += delta;
                                    BitHelper.amcq(data, position + 7, value, 0, false, false);
                                }
                            }
                            else
                            {
                                value = BitHelper.amcp(data, position + 13);
                                if (value == intTarget)
                                {
                                    value += delta;
                                    BitHelper.amcp(data, position + 13, value, 0, false, false);
                                }
                            }
                        }
                        position += 15;
                        break;
                    }
                default:
                    {
                        // An unknown token ends the update without error, and every token after it
                        // is left unchanged.
                        return;
                    }
            }
        }
    }

    /// <summary>
    /// True when bit 7 (0x80) is set, so 0x81 gives true and 0x7F gives false. IsCursorBehindLimit
    /// uses it to decide whether each end moves.
    /// </summary>
    internal static bool IsHighBitSet(byte value)
    {
        if ((value & 128) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Tests bit 6 (0x40): 0x40 and 0xC0 give true, 0x80 gives false.
    /// </summary>
    internal static bool IsBit6Set(byte value)
    {
        if ((value & 64) == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Shifts index by offset only when it is at or after start. It returns true only when the
    /// shift takes index below start, and index keeps that shifted value. Otherwise a result above
    /// limit is clamped to limit and false is returned. Example: start 10, offset -5, index 12
    /// gives index 7 and true; index 8 stays unchanged and gives false.
    /// </summary>
    internal static bool IsInRangeStep(int start, int offset, ref int index, int limit)
    {
        if (index < start)
        {
            return false;
        }
        index = index + offset;
        if (index < start)
        {
            return true;
        }
        if (index > limit)
        {
            index = limit;
        }
        return false;
    }

    /// <summary>
    /// Shifts each end of an inclusive span by offset when that end is at or after start. first is
    /// clamped into start..limit and last into start - 1..limit, and the method reports whether the
    /// span became empty. Example: start 5, offset -4, first 6, last 7 gives first 5 (2 clamped)
    /// and last 4 (3 clamped to start - 1), so the result is true.
    /// </summary>
    internal static bool IsSpanBelowLimit(int start, int offset, ref int first, ref int last, int limit)
    {
        if (first >= start)
        {
            first = first + offset;
            if (first < start)
            {
                first = start;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }
        if (last >= start)
        {
            last = last + offset;
            if (last < start)
            {
                // Because first is clamped to start and last to start - 1, a span whose two ends
                // both fell below start yields last < first.
                last = start - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }
        return (last < first);
    }

    /// <summary>
    /// Uses the same shifting and clamping as IsSpanBelowLimit, but an end moves only when its flag
    /// byte has bit 7 set. An end whose flag lacks that bit stays fixed yet still counts in the
    /// final last &lt; first test. Example: firstFlags 0x00, lastFlags 0x80, first 3, last 8, start
    /// 5, offset -6. first stays 3, last becomes 2 and is clamped to 4, so the result is false.
    /// </summary>
    internal static bool IsCursorBehindLimit(int start, int offset, ref int first, byte firstFlags, ref int last, byte lastFlags, int limit)
    {
        if (BinaryRecordScanner.IsHighBitSet(firstFlags) && first >= start)
        {
            first = first + offset;
            if (first < start)
            {
                first = start;
            }
            else if (first > limit)
            {
                first = limit;
            }
        }
        if (BinaryRecordScanner.IsHighBitSet(lastFlags) && last >= start)
        {
            last = last + offset;
            if (last < start)
            {
                last = start - 1;
            }
            else if (last > limit)
            {
                last = limit;
            }
        }
        return (last < first);
    }
}
