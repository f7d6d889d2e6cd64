/*
 * Walks a packed byte stream of one-byte token codes, stepping over each token by a size fixed by
 * its code or read from the bytes after it, and reports whether any token refers to something of
 * interest. Both overloads share one stepping table and one start rule: an offset of -1 means the
 * first four bytes hold the stream's length. The first overload checks sheet indexes against a
 * sheets table and name indexes against a names table. The second answers true on any sheet-index
 * token without a lookup. Both stop with false on a code with no entry or on passing the end.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Returns true as soon as a token's 16-bit sheet index has a non-null value in sheets, or a
    /// token's one-based name index maps to a boxed true in names. Otherwise it returns false.
    /// Lookups use a boxed int key, so the tables must be keyed by int to match. A names entry that
    /// is non-null but not a bool makes the cast throw.
    /// </summary>
    internal static bool ScanRecord(byte[] data, int offset, int end, Workbook2 workbook, Hashtable sheets, Hashtable names)
    {
        int position = offset;
        // An offset of -1 means the stream carries its own length. The first four bytes hold the
        // body length and the body starts at 4, so a prefix of 20 gives an end of 24, and any end
        // passed in is ignored.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        // Each case advances by the token's full size, so position lands on the next code. A size
        // that overshoots end just ends the loop, but a read past the array's end throws instead
        // of returning false.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Codes 1 and 2 take seven bytes in all, the code byte included.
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
                    // Codes 3 through 22 are lone code bytes with no payload.
                    position++;
                    break;
                case 23:
                    // A 16-bit count at position+1 gives two bytes per unit after a 3-byte head,
                    // so a count of 5 moves 13 bytes.
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 24:
                    // The byte after code 24 picks the size. A value of 25 carries a sheet index
                    // at position+2 and takes 14 bytes, and 29 takes 6. Any other value steps over
                    // one byte only, so the next byte is read as a code.
                    if (data[position + 1] == 25)
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 2);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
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
                        byte attribute = data[position + 1];
                        if (attribute == 4)
                        {
                            // Here the 16-bit count at position+2 gives count + 1 two-byte offsets
                            // after the 4 fixed header bytes. A count of 10 moves 26 bytes.
                            position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                        }
                        else
                        {
                            // Any other attribute byte gives a fixed four-byte token.
                            position += 4;
                        }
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
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                // Codes 32, 64 and 96 differ by 32 and share one size and one handling, as do the
                // later triples; 30 goes with the 33 triple.
                case 32:
                case 64:
                case 96:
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
                    {
                        // The stored value is one-based, so 1 looks up key 0, and a stored 0 looks
                        // up key -1. Only a boxed true stops the scan; a null or false entry skips
                        // the five-byte token.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        object flag = names[nameIndex];
                        if (flag != null && (bool)flag)
                        {
                            return true;
                        }
                        position += 5;
                    }
                    break;
                case 36:
                case 68:
                case 100:
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    position += 13;
                    break;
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
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;
                // Codes 57 to 61, with their +32 and +64 forms, each carry a sheet index at
                // position+1 and differ only in size: 7, 9, 15, 9 and 15 bytes. A non-null sheets
                // entry for the index ends the scan with true.
                case 57:
                case 89:
                case 121:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 7;
                    }
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 9;
                    }
                    break;
                case 59:
                case 91:
                case 123:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 15;
                    }
                    break;
                case 60:
                case 92:
                case 124:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 9;
                    }
                    break;
                case 61:
                case 93:
                case 125:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        position += 15;
                    }
                    break;
                default:
                    // An unlisted code, such as 0, 26 or 27, has no known size, so the scan cannot
                    // go on and reports false.
                    return false;
            }
        }

        // Reaching end without a hit gives false, as does an empty range where offset is not below
        // end.
        return false;
    }

    /// <summary>
    /// Uses the same stepping as the overload above, but answers whether the stream holds any
    /// sheet-index token at all. The 24/25 form and the name tokens are skipped without a lookup,
    /// so this overload can return false where the other returns true.
    /// </summary>
    internal static bool ScanRecord(byte[] data, int offset, int end, Workbook2 workbook)
    {
        int position = offset;
        // Same length-prefix rule: -1 reads the body length from bytes 0 to 3 and scans from 4.
        if (position == -1)
        {
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        while (position < end)
        {
            byte token = data[position];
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
                    position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
                    break;
                case 24:
                    // The sheet index in this form is not looked at; the token is only stepped
                    // over.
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
                        byte attribute = data[position + 1];
                        if (attribute == 4)
                        {
                            // Uses the same count-driven size as in the first overload.
                            position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                        }
                        else
                        {
                            position += 4;
                        }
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
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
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
                    // Name tokens are skipped whatever their index.
                    position += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    position += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    position += 13;
                    break;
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
                    position += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;
                // Any sheet-index code answers true on sight, before its size matters, so later
                // tokens are never checked.
                case 57:
                case 89:
                case 121:
                case 58:
                case 90:
                case 122:
                case 59:
                case 91:
                case 123:
                case 60:
                case 92:
                case 124:
                case 61:
                case 93:
                case 125:
                    return true;
                default:
                    // Unlisted codes end the scan with false, as in the first overload.
                    return false;
            }
        }

        return false;
    }
}
