/*
 * Walks a byte buffer as a series of one-byte tokens, each followed by an operand whose width is
 * fixed by the token value or read from a length field, to find which index values the buffer
 * refers to. ContainsReference stops at the first token whose stored index equals a given index.
 * MarkReferences sets a flag in a bool array for each index it passes. MarkReferencesInTable sets
 * existing SortedList entries to true. All three share the same token widths, start rule and
 * clamping, so a change to how one token is skipped must be made in all three or they will
 * disagree on where tokens begin.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns true as soon as a token in the 35/67/99 or 57/89/121 groups carries a stored index
    /// that, minus one, equals index. It returns false when the range ends, a bounds check fails or
    /// an unlisted token is met. offset and end give a byte range, with end exclusive.
    /// </summary>
    internal static bool ContainsReference(byte[] data, int offset, int end, int index)
    {
        // An offset of -1 asks for the whole buffer, whose first four bytes hold the length of the
        // token stream that follows them. For example, a header reading 10 scans offsets 4 through
        // 13, with end set to 14. A buffer shorter than four bytes has no header and yields false.
        if (offset == -1)
        {
            if (data.Length < 4)
            {
                return false;
            }
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        // Clamping end keeps data[offset] in range even when the header or the caller claims more
        // bytes than exist.
        if (end > data.Length)
        {
            end = data.Length;
        }

        // Each pass reads one token byte and advances offset by that token's full width, token
        // byte included, so offset lands on the next token byte. A width that overshoots end
        // simply ends the loop.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    offset += 7;
                    break;

                // Tokens 3 through 22 have no operand and take one byte.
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
                    offset++;
                    break;

                // The ushort after the token counts two-byte units, so the width is one token
                // byte, two length bytes and twice the count. A count of 5 advances 1 + 2 + 10 =
                // 13 bytes. The check guards only the length field itself.
                case 23:
                    {
                        if (offset + 3 > data.Length)
                        {
                            return false;
                        }
                        int length = BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                        break;
                    }

                case 25:
                    {
                        if (offset + 2 > data.Length)
                        {
                            return false;
                        }
                        // The byte after the token selects the layout. Value 4 carries a ushort
                        // count at offset + 2 and spans six fixed bytes plus two per counted unit.
                        // Any other value spans four bytes.
                        byte attrType = data[offset + 1];
                        if (attrType == 4)
                        {
                            if (offset + 4 > data.Length)
                            {
                                return false;
                            }
                            ushort size = BitConverter.ToUInt16(data, offset + 2);
                            // For example, a size of 6 advances 6 * 2 + 6 = 18 bytes.
                            offset += size * 2 + 6;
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

                // From here most widths apply to sets of token values 32 apart, such as 34, 66 and
                // 98, and every member of a set is skipped the same way.
                case 30:
                case 33:
                case 65:
                case 97:
                    offset += 3;
                    break;

                case 31:
                    offset += 9;
                    break;

                case 32:
                case 64:
                case 96:
                    offset += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;

                // These tokens hold a stored index in the ushort right after the token byte, and
                // subtracting one makes it zero-based. A stored 1 matches index 0, while a stored
                // 0 becomes -1 and matches no non-negative index. The token spans five bytes.
                case 35:
                case 67:
                case 99:
                    {
                        if (offset + 3 > data.Length)
                        {
                            return false;
                        }
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        if (nameIndex == index)
                        {
                            return true;
                        }
                        offset += 5;
                        break;
                    }

                case 36:
                case 68:
                case 100:
                    offset += 7;
                    break;

                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    offset += 13;
                    break;

                case 40:
                case 72:
                case 104:
                    offset += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;

                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    offset += 7;
                    break;

                // Here the stored index sits two bytes later, at offset + 3, so the bounds check
                // covers offset + 5 and the token spans seven bytes.
                case 57:
                case 89:
                case 121:
                    {
                        if (offset + 5 > data.Length)
                        {
                            return false;
                        }
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (nameIndex == index)
                        {
                            return true;
                        }
                        offset += 7;
                        break;
                    }

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    offset += 9;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    offset += 15;
                    break;

                // After an unlisted token value the remaining widths are unknown, so the scan
                // gives up and reports no match, even if a matching token lies further on.
                default:
                    return false;
            }
        }

        // Reached when offset passes end without a match.
        return false;
    }

    /// <summary>
    /// Runs the same walk as ContainsReference, but instead of stopping at a match it records every
    /// stored index it passes by setting used[index] to true. Flags already set are left as they
    /// are, so one array can gather marks across several calls. Early returns on a short buffer or
    /// a failed bounds check keep the marks made so far.
    /// </summary>
    internal static void MarkReferences(byte[] data, int offset, int end, bool[] used)
    {
        if (offset == -1)
        {
            if (data.Length < 4)
            {
                return;
            }
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        if (end > data.Length)
        {
            end = data.Length;
        }

        // Token widths in this loop must stay identical to those in ContainsReference.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    offset += 7;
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
                    offset++;
                    break;

                case 23:
                    {
                        if (offset + 3 > data.Length)
                        {
                            return;
                        }
                        int length = BitConverter.ToUInt16(data, offset + 1);
                        // A count of 5 advances 13 bytes, as in ContainsReference.
                        offset += length * 2 + 3;
                        break;
                    }

                case 25:
                    {
                        if (offset + 2 > data.Length)
                        {
                            return;
                        }
                        byte attrType = data[offset + 1];
                        if (attrType == 4)
                        {
                            if (offset + 4 > data.Length)
                            {
                                return;
                            }
                            ushort size = BitConverter.ToUInt16(data, offset + 2);
                            offset += size * 2 + 6;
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
                case 65:
                case 97:
                    offset += 3;
                    break;

                case 31:
                    offset += 9;
                    break;

                case 32:
                case 64:
                case 96:
                    offset += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;

                case 35:
                case 67:
                case 99:
                    {
                        if (offset + 3 > data.Length)
                        {
                            return;
                        }
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        // Indexes outside the array, including -1 from a stored 0, are ignored
                        // rather than raising an exception. An array of length 3 accepts only
                        // stored values 1 to 3.
                        if (nameIndex >= 0 && nameIndex < used.Length)
                        {
                            used[nameIndex] = true;
                        }
                        offset += 5;
                        break;
                    }

                case 36:
                case 68:
                case 100:
                    offset += 7;
                    break;

                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    offset += 13;
                    break;

                case 40:
                case 72:
                case 104:
                    offset += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;

                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    offset += 7;
                    break;

                case 57:
                case 89:
                case 121:
                    {
                        if (offset + 5 > data.Length)
                        {
                            return;
                        }
                        // Uses the same index rule as above, with the ushort read from offset + 3
                        // for this token group.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (nameIndex >= 0 && nameIndex < used.Length)
                        {
                            used[nameIndex] = true;
                        }
                        offset += 7;
                        break;
                    }

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    offset += 9;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    offset += 15;
                    break;

                // Stops at the first unknown token, and flags set earlier in the stream stay set.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Runs the same walk again, but tracks indexes held as keys in a SortedList, setting that
    /// key's value to boxed true for each index found. Only keys the caller placed in the table
    /// with a non-null value are touched.
    /// </summary>
    internal static void MarkReferencesInTable(byte[] data, int offset, int end, SortedList table)
    {
        if (offset == -1)
        {
            if (data.Length < 4)
            {
                return;
            }
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        if (end > data.Length)
        {
            end = data.Length;
        }

        // Token widths in this loop must stay identical to those in the two methods above.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1:
                case 2:
                    offset += 7;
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
                    offset++;
                    break;

                case 23:
                    {
                        if (offset + 3 > data.Length)
                        {
                            return;
                        }
                        int length = BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                        break;
                    }

                case 25:
                    {
                        if (offset + 2 > data.Length)
                        {
                            return;
                        }
                        byte attrType = data[offset + 1];
                        if (attrType == 4)
                        {
                            if (offset + 4 > data.Length)
                            {
                                return;
                            }
                            ushort size = BitConverter.ToUInt16(data, offset + 2);
                            offset += size * 2 + 6;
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
                case 65:
                case 97:
                    offset += 3;
                    break;

                case 31:
                    offset += 9;
                    break;

                case 32:
                case 64:
                case 96:
                    offset += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    offset += 4;
                    break;

                case 35:
                case 67:
                case 99:
                    {
                        if (offset + 3 > data.Length)
                        {
                            return;
                        }
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        // Reading a missing key from a SortedList returns null instead of
                        // throwing, while assigning through the indexer would add a new key. The
                        // null test therefore keeps the table from growing with indexes the caller
                        // did not list. Entries whose value is null are likewise left alone.
                        if (table[nameIndex] != null)
                        {
                            table[nameIndex] = true;
                        }
                        offset += 5;
                        break;
                    }

                case 36:
                case 68:
                case 100:
                    offset += 7;
                    break;

                case 37:
                case 43:
                case 45:
                case 69:
                case 75:
                case 77:
                case 101:
                case 107:
                case 109:
                    offset += 13;
                    break;

                case 40:
                case 72:
                case 104:
                    offset += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;

                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    offset += 7;
                    break;

                case 57:
                case 89:
                case 121:
                    {
                        if (offset + 5 > data.Length)
                        {
                            return;
                        }
                        // Applies the same rule as above, with the index taken from offset + 3.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (table[nameIndex] != null)
                        {
                            table[nameIndex] = true;
                        }
                        offset += 7;
                        break;
                    }

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    offset += 9;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    offset += 15;
                    break;

                // An unknown token ends the scan, and entries already set to true stay set.
                default:
                    return;
            }
        }
    }
}
