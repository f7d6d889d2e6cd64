/*
 * Three methods walk a byte stream made of one-byte tokens, each followed by a payload whose size
 * depends on the token and sometimes on bytes inside it. ValidateEntries and ValidateSection share
 * one step table and one convention: an offset of -1 means the stream begins with a 16-bit length
 * at byte 0. ValidateEntries looks for a flagged row value that lands inside bounds after adding
 * rowOffset, and ValidateSection looks for any token of kind 44, 45, 76, 77, 108 or 109.
 * CollectInt32Values walks a slightly different table and gathers 32-bit values from tokens of
 * kind 24 with subtype 29. All three stop at the first byte they do not recognise.
 */
using System;
using System.Collections;

internal partial class RecordPatcher {
    /// <summary>
    /// Returns true as soon as a token of kind 44, 76 or 108 carries a row that falls inside
    /// bounds.FirstX..bounds.LastX after rowOffset is added. It returns false when the range runs
    /// out or an unknown token is met, so nothing after an unknown byte is examined. Payload reads
    /// are not checked against end or the array length, so the caller must pass positions that lie
    /// inside data; a read past the array throws.
    /// </summary>
    internal static bool ValidateEntries(byte[] data, int offset, int end, int rowOffset, int columnOffset, RangeBounds bounds) {
        if (offset == -1)
        {
            // With -1 the block is length-prefixed. A length word of 10 in bytes 0-1 gives an end
            // of 12, so bytes 2 through 11 are scanned. BitConverter reads the word in the
            // platform's byte order.
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        // A step that lands on or past end stops the loop without error, even when the last
        // token's payload crosses end.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                case 35:
                case 36:
                case 42:
                case 67:
                case 68:
                case 74:
                case 99:
                case 100:
                case 106:
                    // Each of these tokens is followed by a 4-byte payload.
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // Tokens 3 through 22 have no payload.
                    offset++;
                    break;
                case 23:
                {
                    // Byte +1 is a character count and byte +2 is a flag; a nonzero flag makes
                    // each character two bytes wide. A count of 5 steps 13 bytes with the flag set
                    // and 8 without it. The count is at most 255, so the ushort cast never
                    // truncates.
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 25:
                {
                    byte attrType = data[offset + 1];
                    if (attrType == 4)
                    {
                        // For attribute type 4 the word at +4 is the first jump offset, which equals
                        // the jump table's size, and the step is that value+4. CollectInt32Values
                        // reads the count at +2 and steps count*2+6, the same total.
                        ushort count = BitConverter.ToUInt16(data, offset + 4);
                        offset += count + 4;
                    }
                    else
                    {
                        // Every other attribute type takes a fixed 4 bytes.
                        offset += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    offset += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    offset += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 31:
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    offset += 9;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    offset += 11;
                    break;
                case 44:
                case 76:
                case 108:
                {
                    // Only entries whose byte at +4 has bit 128 set take part in the row check.
                    // All others are stepped over as plain 5-byte tokens.
                    if ((data[offset + 4] & 128) != 0)
                    {
                        int row = BitConverter.ToUInt16(data, offset + 1);
                        // A row of 0 never matches, and a shifted row of 65535 or more is rejected
                        // before the bounds are compared. For example, row 10 with rowOffset 5
                        // gives 15, which matches bounds 12..20 but not 16..20.
                        if (row != 0 && row + rowOffset < 65535)
                        {
                            int shiftedRow = row + rowOffset;
                            if (shiftedRow >= bounds.FirstX && shiftedRow <= bounds.LastX)
                            {
                                return true;
                            }
                        }
                    }
                    // A row that misses the bounds does not end the search; later tokens are still
                    // checked.
                    offset += 5;
                    break;
                }
                default:
                    // For an unrecognised byte the step size is unknown, so the scan gives up and
                    // returns false.
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Reports whether the range holds any token of kind 44, 45, 76, 77, 108 or 109 before an
    /// unrecognised byte, without reading that token's payload. It uses the same -1 length-prefix
    /// convention and the same step table as ValidateEntries, except that these six kinds end the
    /// scan instead of being stepped over.
    /// </summary>
    internal static bool ValidateSection(byte[] data, int offset, int end) {
        if (offset == -1)
        {
            offset = 2;
            end = BitConverter.ToUInt16(data, 0) + offset;
        }
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                case 35:
                case 36:
                case 42:
                case 67:
                case 68:
                case 74:
                case 99:
                case 100:
                case 106:
                    offset += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                {
                    byte length = data[offset + 1];
                    if (data[offset + 2] != 0)
                    {
                        offset += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        offset += (ushort)(length + 3);
                    }
                    break;
                }
                case 25:
                {
                    byte attrType = data[offset + 1];
                    if (attrType == 4)
                    {
                        // This is the same attribute-type-4 step as in ValidateEntries.
                        ushort count = BitConverter.ToUInt16(data, offset + 4);
                        offset += count + 4;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    offset += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    offset += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    offset += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    offset += 8;
                    break;
                case 31:
                case 37:
                case 43:
                case 69:
                case 75:
                case 101:
                case 107:
                    offset += 9;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    offset += 11;
                    break;
                case 44:
                case 45:
                case 76:
                case 77:
                case 108:
                case 109:
                    // The first such token decides the result, wherever it sits in the range.
                    return true;
                default:
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks data from offset up to end and returns, in stream order, every 32-bit value carried by
    /// a token of kind 24 with subtype 29. There is no -1 convention here, so offset and end must
    /// be real positions. An unrecognised byte returns the values found so far instead of an empty
    /// list. Token 2 has no case here, so it ends the scan like any other unlisted byte.
    /// </summary>
    internal static ArrayList CollectInt32Values(byte[] data, int offset, int end) {
        ArrayList result = new ArrayList();
        int position = offset;
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 35:
                case 36:
                case 42:
                // Kinds 44, 76 and 108 are stepped over here as plain 5-byte tokens, with no check
                // of their payload.
                case 44:
                case 67:
                case 68:
                case 74:
                case 76:
                case 99:
                case 100:
                case 106:
                case 108:
                    position += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                {
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                }
                // Token 24 is 14 bytes with subtype 25, 6 with 29 and 1 with any other.
                case 24:
                    if (data[position + 1] == 25)
                    {
                        position += 14;
                    }
                    else if (data[position + 1] == 29)
                    {
                        // The value is the 4 bytes after the subtype byte, read as a signed Int32
                        // in platform byte order, so a subtype-29 token is 6 bytes long.
                        result.Add(BitConverter.ToInt32(data, position + 2));
                        position += 6;
                    }
                    else
                    {
                        position++;
                    }
                    break;
                case 25:
                {
                    byte attrType = data[position + 1];
                    if (attrType == 4)
                    {
                        // This layout reads the count at +2 and skips count*2+6 bytes. With a count
                        // of 3 the step is 12.
                        ushort count = BitConverter.ToUInt16(data, position + 2);
                        position += count * 2 + 6;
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
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 40:
                case 57:
                case 58:
                case 60:
                case 72:
                case 89:
                case 90:
                case 92:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                // Kinds 45, 77 and 109 are ordinary 9-byte tokens here, as in ValidateEntries,
                // whereas ValidateSection stops on them.
                case 31:
                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    position += 9;
                    break;
                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    position += 11;
                    break;
                default:
                    // The list gathered so far is returned with the same shape as a full scan, so
                    // the result does not show where the walk stopped.
                    return result;
            }
        }
        return result;
    }
}
