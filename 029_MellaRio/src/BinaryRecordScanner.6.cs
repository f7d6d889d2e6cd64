/*
 * Three scanners walk the same variable-length token encoding in a byte array, moving a cursor by
 * a size that the token's first byte selects, sometimes with a count read from the token, until
 * the cursor reaches end. Only tokens 35/67/99 and 57/89/121 carry a one-based 16-bit name
 * reference, and that is all they look at. HasReference stops at the first match for one index,
 * MarkReferences sets flags in a bool array through MarkUsed, and CollectReferences sets values to
 * true for keys already in a SortedList. An unknown token byte ends each scan early.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Checks whether the token stream refers to the given name index.
    /// </summary>
    internal static bool HasReference(byte[] data, int position, int end, int index)
    {
        // A position of -1 means scanning a whole record: a 32-bit length is read from offset 0
        // and the tokens follow it, so a stored length of 20 scans offsets 4 up to 24.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        // Clamping keeps the loop from indexing past the array when the declared length is too
        // large; a token that jumps past end simply ends the loop.
        if (end > data.Length)
            end = data.Length;

        while (position < end)
        {
            // The size added for each token counts the token byte itself, so a 7-byte token moves
            // position from p to p + 7.
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                // These tokens are a single byte with no payload.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    // This check only makes sure the two count bytes at offsets 1 and 2 exist; the
                    // entries they count are not checked before skipping.
                    if (position + 3 > data.Length)
                        return false;
                    // A count at offset 1 is followed by that many two-byte entries, so a count of
                    // 3 skips 3 * 2 + 3 = 9 bytes.
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    if (position + 2 > data.Length)
                        return false;
                    // When the sub-type byte is 4 the token carries a 16-bit count and count + 1
                    // two-byte offsets, so a count of 10 skips 10 * 2 + 6 = 26 bytes; any other
                    // sub-type is a fixed 4 bytes.
                    if (data[position + 1] == 4)
                    {
                        // The count for sub-type 4 sits at offsets 2 and 3, so both bytes must be
                        // in the array before reading it.
                        if (position + 4 > data.Length)
                            return false;
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                        position += 4;
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    // The name reference is at offsets 1 and 2 of a 5-byte token, and this check
                    // makes sure both bytes exist.
                    if (position + 3 > data.Length)
                        return false;
                    // References are stored one-based, so a stored 1 matches index 0; a stored 0
                    // becomes -1 and never matches a non-negative index.
                    if (BitConverter.ToUInt16(data, position + 1) - 1 == index)
                        return true;
                    position += 5;
                    break;
                case 36: case 40: case 42: case 44:
                case 68: case 72: case 74: case 76:
                case 100: case 104: case 106: case 108:
                    position += 7;
                    break;
                case 57: case 89: case 121:
                    // This token keeps its name reference at offsets 3 and 4 of a 7-byte token.
                    if (position + 5 > data.Length)
                        return false;
                    if (BitConverter.ToUInt16(data, position + 3) - 1 == index)
                        return true;
                    position += 7;
                    break;
                case 31: case 58: case 60: case 90: case 92: case 122: case 124:
                    position += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    position += 13;
                    break;
                case 32: case 59: case 61: case 64: case 91: case 93:
                case 96: case 123: case 125:
                    position += 15;
                    break;
                default:
                    // An unrecognized byte gives no way to know the token's size, so scanning
                    // stops and any reference after it is reported as absent.
                    return false;
            }
        }

        // The whole range was scanned without finding a matching reference.
        return false;
    }

    /// <summary>
    /// Flags every name index the token stream refers to.
    /// </summary>
    internal static void MarkReferences(byte[] data, int position, int end, bool[] used)
    {
        // Flags set by earlier calls stay as they are, so one array can collect references from
        // several token streams.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        if (end > data.Length)
            end = data.Length;

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    if (position + 3 > data.Length)
                        return;
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    if (position + 2 > data.Length)
                        return;
                    if (data[position + 1] == 4)
                    {
                        if (position + 4 > data.Length)
                            return;
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                        position += 4;
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    if (position + 3 > data.Length)
                        return;
                    // The stored one-based value becomes a zero-based index; a stored 0 gives -1,
                    // which MarkUsed ignores.
                    MarkUsed(used, BitConverter.ToUInt16(data, position + 1) - 1);
                    position += 5;
                    break;
                case 36: case 40: case 42: case 44:
                case 68: case 72: case 74: case 76:
                case 100: case 104: case 106: case 108:
                    position += 7;
                    break;
                case 57: case 89: case 121:
                    if (position + 5 > data.Length)
                        return;
                    MarkUsed(used, BitConverter.ToUInt16(data, position + 3) - 1);
                    position += 7;
                    break;
                case 31: case 58: case 60: case 90: case 92: case 122: case 124:
                    position += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    position += 13;
                    break;
                case 32: case 59: case 61: case 64: case 91: case 93:
                case 96: case 123: case 125:
                    position += 15;
                    break;
                default:
                    // An unknown token stops the scan, but flags already set for earlier tokens
                    // stay set.
                    return;
            }
        }
    }

    /// <summary>
    /// Indexes outside the array are dropped without error; with a five-element array, a stored 9
    /// gives index 8 and nothing is marked.
    /// </summary>
    private static void MarkUsed(bool[] used, int nameIndex)
    {
        if (nameIndex >= 0 && nameIndex < used.Length)
            used[nameIndex] = true;
    }

    /// <summary>
    /// Marks the name indexes already present in the list that the token stream refers to.
    /// </summary>
    internal static void CollectReferences(byte[] data, int position, int end, SortedList names)
    {
        // The same -1 rule as the other scanners applies: the 32-bit length at offset 0 sets the
        // end of the range.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        if (end > data.Length)
            end = data.Length;

        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    if (position + 3 > data.Length)
                        return;
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 25:
                    if (position + 2 > data.Length)
                        return;
                    if (data[position + 1] == 4)
                    {
                        if (position + 4 > data.Length)
                            return;
                        position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                    }
                    else
                        position += 4;
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                // The braces give nameIndex its own scope so the next reference case can declare
                // it again.
                case 35: case 67: case 99:
                    {
                        if (position + 3 > data.Length)
                            return;
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        // The SortedList indexer returns null for a missing key, so only keys
                        // already in the list become true; new names are never added, and the
                        // list's count stays the same.
                        if (names[nameIndex] != null)
                            names[nameIndex] = true;
                        position += 5;
                    }
                    break;
                case 36: case 40: case 42: case 44:
                case 68: case 72: case 74: case 76:
                case 100: case 104: case 106: case 108:
                    position += 7;
                    break;
                case 57: case 89: case 121:
                    {
                        if (position + 5 > data.Length)
                            return;
                        // Here the reference is at offsets 3 and 4, and it is converted to
                        // zero-based the same way.
                        int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                        if (names[nameIndex] != null)
                            names[nameIndex] = true;
                        position += 7;
                    }
                    break;
                case 31: case 58: case 60: case 90: case 92: case 122: case 124:
                    position += 9;
                    break;
                case 37: case 43: case 45: case 69: case 75: case 77:
                case 101: case 107: case 109:
                    position += 13;
                    break;
                case 32: case 59: case 61: case 64: case 91: case 93:
                case 96: case 123: case 125:
                    position += 15;
                    break;
                default:
                    // An unknown token ends collection, and entries already set to true stay set.
                    return;
            }
        }
    }
}
