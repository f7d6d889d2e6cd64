/*
 * Both methods walk a byte sequence one token at a time, reading the token byte at the cursor and
 * moving it forward by that token's fixed or length-prefixed size until it reaches the end bound.
 * IsWellFormedBlob returns true as soon as a sheet-indexed token names a key present in the sheets
 * table, or a name token's entry in the names table is true. IsWellFormedBlobSimple uses the same
 * size table with no lookups and returns true on the first sheet-indexed token of any kind. Both
 * return false on an unlisted token byte or on running out of bytes, and neither writes to its
 * inputs.
 */
using System.Collections;
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// Looks each 16-bit index up in the tables as a boxed int, so entries stored under keys of
    /// another numeric type, such as ushort, never match and read as null.
    /// </summary>
    internal static bool IsWellFormedBlob(byte[] data, int offset, int end, Workbook2 workbook, Hashtable sheets, Hashtable names)
    {
        // The cursor always sits on a token byte, and each size below counts that token byte as
        // well as its operands.
        int i = offset;

        // An offset of -1 means the data carries its own length: a 32-bit count at data[0]
        // followed by that many token bytes.
        if (i == -1)
        {
            i = 4;
            // For example, a stored count of 20 gives end = 24, so bytes 4 through 23 are scanned.
            end = BitConverter.ToInt32(data, 0) + i;
        }

        // The loop checks only i < end, so a last token that runs past end still counts, but
        // reading beyond the array throws instead of returning false.
        while (i < end)
        {
            byte rt = data[i];
            switch (rt)
            {
                // Both token bytes take seven bytes in all: the token byte and six operand bytes.
                case 0x01:
                case 0x02:
                    i += 7;
                    break;

                // Every byte in this range is a single-byte token with no operands.
                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    i++;
                    break;

                case 0x17:
                    {
                        ushort ausCount = BitConverter.ToUInt16(data, i + 1);
                        // The 16-bit count gives the number of 2-byte entries after the 3-byte
                        // header; a count of 5 moves i by 13.
                        i += (ausCount * 2 + 3);
                        break;
                    }

                // The next byte picks the size here, so this case reads data[i + 1] even when the
                // token is the last byte before end.
                case 0x18:
                    if (data[i + 1] == 0x19)
                    {
                        // In this branch the sheet index sits after the two subtype bytes, at i +
                        // 2 rather than i + 1.
                        int sheetIndex = BitConverter.ToUInt16(data, i + 2);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        // Reached only when the sheet is absent, skipping the 14-byte token to go
                        // on scanning.
                        i += 14;
                    }
                    else if (data[i + 1] == 0x1D)
                    {
                        i += 6;
                    }
                    else
                    {
                        i++;
                    }

                    break;

                case 0x19:
                    {
                        byte bIndex1 = data[i + 1];

                        // Every subtype here takes 4 bytes except 0x04, whose 16-bit value at i +
                        // 2 adds a variable tail; a value of 6 moves i by 18.
                        switch (bIndex1)
                        {
                            case 0x40:
                                i += 4;
                                break;
                            case 0x01:
                            case 0x02:
                                i += 4;
                                break;
                            case 0x04:
                                ushort fhe = BitConverter.ToUInt16(data, i + 2);
                                i += fhe * 2 + 6;
                                break;
                            case 0x08:
                                i = i + 4;
                                break;
                            case 0x10:
                                i += 4;
                                break;
                            case 0x20:
                                i += 4;
                                break;
                            default:
                                i += 4;
                                break;
                        }

                        break;
                    }

                // Each of these takes the token byte plus one operand byte.
                case 0x1C:
                case 0x1D:
                    i += 2;
                    break;

                case 0x1E:
                    i += 3;
                    break;

                case 0x1F:
                    i += 9;
                    break;

                // Each case from here on lists three byte values that differ only in bits 0x20 and
                // 0x40 and share one size.
                case 0x20:
                case 0x40:
                case 0x60:
                    i += 15;
                    break;

                case 0x21:
                case 0x41:
                case 0x61:
                    i += 3;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    i += 4;
                    break;

                case 0x23:
                case 0x43:
                case 0x63:
                    {
                        // The stored index is 1-based, so a stored value of 1 checks names[0]; a
                        // stored 0 checks key -1.
                        int nameIndex = BitConverter.ToUInt16(data, i + 1) - 1;
                        // An entry that is present but not a bool makes the cast throw
                        // InvalidCastException, and an entry of false lets the scan go on.
                        if (names[nameIndex] != null && (bool)names[nameIndex])
                        {
                            return true;
                        }
                        i += 5;
                        break;
                    }

                case 0x24:
                case 0x44:
                case 0x64:
                    i += 7;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    i += 13;
                    break;

                case 0x28:
                case 0x48:
                case 0x68:
                    i += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    i += 3;
                    break;

                case 0x2A:
                case 0x4A:
                case 0x6A:
                    i += 7;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    i += 13;
                    break;

                case 0x2C:
                case 0x4C:
                case 0x6C:
                    i += 7;
                    break;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    i += 13;
                    break;

                case 0x39:
                case 0x59:
                case 0x79:
                    {
                        // Here and in the four cases after it the sheet index is read at i + 1,
                        // and a hit stops the scan with true before the cursor moves.
                        int sheetIndex = BitConverter.ToUInt16(data, i + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        i += 7;
                        break;
                    }

                // The 0x3A and 0x3C groups take nine bytes, and 0x3B and 0x3D take fifteen, so
                // only the size changes between these cases.
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, i + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        i += 9;
                        break;
                    }

                case 0x3B:
                case 0x5B:
                case 0x7B:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, i + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        i += 15;
                        break;
                    }

                case 0x3C:
                case 0x5C:
                case 0x7C:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, i + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        i += 9;
                        break;
                    }

                case 0x3D:
                case 0x5D:
                case 0x7D:
                    {
                        int sheetIndex = BitConverter.ToUInt16(data, i + 1);
                        if (sheets[sheetIndex] != null)
                        {
                            return true;
                        }
                        i += 15;
                        break;
                    }

                // Any byte with no case, such as 0x1A or 0x26, stops the scan with false, so an
                // unknown token never counts as a match.
                default:
                    return false;
            }
        }

        // Reached when the bound is met without a match, which includes an empty range where
        // offset already equals end.
        return false;
    }

    /// <summary>
    /// Takes the same input and uses the same sizes as IsWellFormedBlob but needs no tables, so
    /// every sheet-indexed token is a match whatever index it holds.
    /// </summary>
    internal static bool IsWellFormedBlobSimple(byte[] data, int offset, int end, Workbook2 workbook)
    {
        byte bIndex = 0;
        int i = offset;

        // Same self-describing form as above: a 32-bit count at data[0] and tokens starting at
        // byte 4.
        if (i == -1)
        {
            i = 4;
            end = BitConverter.ToInt32(data, 0) + i;
        }

        while (i < end)
        {
            byte rt = data[i];
            switch (rt)
            {
                case 0x01:
                case 0x02:
                    i += 7;
                    break;

                case 0x03:
                case 0x04:
                case 0x05:
                case 0x06:
                case 0x07:
                case 0x08:
                case 0x09:
                case 0x0A:
                case 0x0B:
                case 0x0C:
                case 0x0D:
                case 0x0E:
                case 0x0F:
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                case 0x15:
                case 0x16:
                    i++;
                    break;

                case 0x17:
                    {
                        ushort ausCount = BitConverter.ToUInt16(data, i + 1);
                        i += (ausCount * 2 + 3);
                        break;
                    }

                // Unlike IsWellFormedBlob, the 14-byte form here is always skipped and never
                // counts as a match.
                case 0x18:
                    if (data[i + 1] == 0x19)
                    {
                        i += 14;
                    }
                    else if (data[i + 1] == 0x1D)
                    {
                        i += 6;
                    }
                    else
                    {
                        i++;
                    }

                    break;

                case 0x19:
                    bIndex = data[i + 1];

                    switch (bIndex)
                    {
                        case 0x40:
                            i += 4;
                            break;
                        case 0x01:
                        case 0x02:
                            i += 4;
                            break;
                        case 0x04:
                            ushort fhe = BitConverter.ToUInt16(data, i + 2);
                            i += fhe * 2 + 6;
                            break;
                        case 0x08:
                            i = i + 4;
                            break;
                        case 0x10:
                            i += 4;
                            break;
                        case 0x20:
                            i += 4;
                            break;
                        default:
                            i += 4;
                            break;
                    }

                    break;

                case 0x1C:
                case 0x1D:
                    i += 2;
                    break;

                case 0x1E:
                    i += 3;
                    break;

                case 0x1F:
                    i += 9;
                    break;

                case 0x20:
                case 0x40:
                case 0x60:
                    i += 15;
                    break;

                case 0x21:
                case 0x41:
                case 0x61:
                    i += 3;
                    break;

                case 0x22:
                case 0x42:
                case 0x62:
                    i += 4;
                    break;

                // Name tokens are skipped by size alone, so they never produce true in this
                // method.
                case 0x23:
                case 0x43:
                case 0x63:
                    i += 5;
                    break;

                case 0x24:
                case 0x44:
                case 0x64:
                    i += 7;
                    break;

                case 0x25:
                case 0x45:
                case 0x65:
                    i += 13;
                    break;

                case 0x28:
                case 0x48:
                case 0x68:
                    i += 7;
                    break;

                case 0x29:
                case 0x49:
                case 0x69:
                    i += 3;
                    break;

                case 0x2A:
                case 0x4A:
                case 0x6A:
                    i += 7;
                    break;

                case 0x2B:
                case 0x4B:
                case 0x6B:
                    i += 13;
                    break;

                case 0x2C:
                case 0x4C:
                case 0x6C:
                    i += 7;
                    break;

                case 0x2D:
                case 0x4D:
                case 0x6D:
                    i += 13;
                    break;

                // Every sheet-indexed group returns true at once, so a sheet token after an
                // unknown byte is never reached, and the answer depends on which comes first.
                case 0x39:
                case 0x59:
                case 0x79:
                case 0x3A:
                case 0x5A:
                case 0x7A:
                case 0x3B:
                case 0x5B:
                case 0x7B:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    return true;

                // As in IsWellFormedBlob, an unlisted byte ends the scan with false.
                default:
                    return false;
            }
        }

        // False here means the range held no sheet-indexed token at all.
        return false;
    }
}
