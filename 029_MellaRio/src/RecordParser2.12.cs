/*
 * Scans a length-prefixed byte stream of variable-length tokens for two groups of token codes that
 * carry a 16-bit, one-based index, using three methods that share the same length table. Each
 * token's first byte fixes how far to jump to the next token, so every method must read every
 * token of the span to stay in step. HasMatchingEntry stops at the first index equal to a given
 * value, MarkReferences flags every index in a bool array, and CollectReferences sets to true only
 * the indices already present as keys in a SortedList. If one copy of the length table changes,
 * the other two must change with it, or the methods will disagree about where tokens start.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    /// <summary>
    /// Returns true as soon as a token in [offset, end) holds the zero-based index; walks token by
    /// token until end or an unknown code.
    /// </summary>
    internal static bool HasMatchingEntry(byte[] data, int offset, int end, int index)
    {
        // An offset of -1 means "the whole stream": a 32-bit length sits in bytes 0 to 3 and the
        // tokens follow, so a stored length of 20 gives offset 4 and end 24.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        while (offset < end)
        {
            // A token can run past end, because end is only checked before each token is read.
            byte token = data[offset];
            switch (token)
            {
                case 1: case 2:
                case 36: case 68: case 100:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    // Each of these codes takes seven bytes counting the code byte itself.
                    offset += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // These codes have no payload, so the next token starts at the following byte.
                    offset++;
                    break;
                case 23:
                    // A 16-bit count follows the code, then count two-byte items; a count of 3
                    // skips 3 * 2 + 3 = 9 bytes.
                    offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    break;
                case 25:
                    // Only a subtype byte of 4 carries a 16-bit count at offset + 2; a count of
                    // 10 skips 10 * 2 + 6 = 26 bytes, and any other subtype is a fixed four bytes.
                    if (data[offset + 1] == 4)
                    {
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 31:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    offset += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 15;
                    break;
                case 35: case 67: case 99:
                    // The stored index is one-based, so a stored 1 matches index 0; the token is
                    // five bytes long when it does not match.
                    if (BitConverter.ToUInt16(data, offset + 1) - 1 == index)
                    {
                        return true;
                    }
                    offset += 5;
                    break;
                case 57: case 89: case 121:
                    // In this token the one-based index sits two bytes further in, at offset + 3,
                    // and the token is seven bytes long.
                    if (BitConverter.ToUInt16(data, offset + 3) - 1 == index)
                    {
                        return true;
                    }
                    offset += 7;
                    break;
                default:
                    // An unknown code has no known length, so the walk cannot go on and reports no
                    // match.
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets used[i] for each zero-based index i found in [offset, end); flags set earlier are kept,
    /// so repeated calls build up a union.
    /// </summary>
    internal static void MarkReferences(byte[] data, int offset, int end, bool[] used)
    {
        // Same whole-stream convention as in HasMatchingEntry: a length prefix in bytes 0 to 3,
        // with the tokens starting at byte 4.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1: case 2:
                case 36: case 68: case 100:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    break;
                case 25:
                    if (data[offset + 1] == 4)
                    {
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 31:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    offset += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 15;
                    break;
                case 35: case 67: case 99:
                    {
                        // used must be longer than the largest stored index minus one; a stored 0
                        // gives -1 and the array access throws.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        used[nameIndex] = true;
                        offset += 5;
                    }
                    break;
                case 57: case 89: case 121:
                    {
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        used[nameIndex] = true;
                        offset += 7;
                    }
                    break;
                default:
                    // An unknown code ends the walk silently, so flags for any later tokens are
                    // never set.
                    return;
            }
        }
    }

    /// <summary>
    /// Marks as true those indices that are already keys in references; keys are compared as boxed
    /// ints.
    /// </summary>
    internal static void CollectReferences(byte[] data, int offset, int end, SortedList references)
    {
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                case 1: case 2:
                case 36: case 68: case 100:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    offset += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    offset++;
                    break;
                case 23:
                    offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
                    break;
                case 25:
                    if (data[offset + 1] == 4)
                    {
                        offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                    }
                    else
                    {
                        offset += 4;
                    }
                    break;
                case 28: case 29:
                    offset += 2;
                    break;
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    offset += 3;
                    break;
                case 34: case 66: case 98:
                    offset += 4;
                    break;
                case 31:
                case 58: case 60: case 90: case 92: case 122: case 124:
                    offset += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    offset += 13;
                    break;
                case 32: case 64: case 96:
                case 59: case 61: case 91: case 93: case 123: case 125:
                    offset += 15;
                    break;
                case 35: case 67: case 99:
                    {
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        // SortedList's indexer returns null for a missing key, so indices the
                        // caller did not register are skipped rather than added.
                        if (references[(object)nameIndex] != null)
                        {
                            // Overwrites whatever value the caller stored for this key, so a key
                            // whose value was false becomes true.
                            references[(object)nameIndex] = true;
                        }
                        offset += 5;
                    }
                    break;
                case 57: case 89: case 121:
                    {
                        // Same layout as the code 57 group in HasMatchingEntry: the index is read
                        // at offset + 3.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        if (references[(object)nameIndex] != null)
                        {
                            references[(object)nameIndex] = true;
                        }
                        offset += 7;
                    }
                    break;
                default:
                    // As in the other two methods, an unknown code stops the scan and leaves the
                    // list as it stands.
                    return;
            }
        }
    }
}
