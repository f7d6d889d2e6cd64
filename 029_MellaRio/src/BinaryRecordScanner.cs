/*
 * Encodes single numbers, dates and strings as byte arrays made of a four-byte length header, a
 * token byte and the token's payload, and reads such values back. It also walks a stream of tokens
 * whose sizes are fixed by the token byte. CountEntries counts the 14-byte table-reference tokens
 * in that stream, and RebuildRecord copies the stream while widening each of them into a 15-byte
 * area-reference token. RebuildRecord sizes its output from CountEntries, so both walks must
 * assign the same size to every token. Deserialize and IsValueAt apply the same length checks, one
 * returning the value and the other only whether it can be read.
 */
using System;

internal partial class BinaryRecordScanner {
    /// <summary>
    ///  Converts an object to a byte array.
    /// </summary>
    /// <param name="value"> Value to convert. </param>
    /// <returns> Converted byte array, or null if the type is not supported. </returns>
    internal static byte[] Serialize(object value) {
        byte[] result = null;
        // The type code is read from value.GetType(), so value must not be null. Byte, Single,
        // Int64, UInt64, UInt32, Char, SByte, Decimal, Boolean, UInt16, Object and Empty leave
        // result null.
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode) {
            case TypeCode.Byte:
            case TypeCode.Single:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.UInt32:
            case TypeCode.Empty:
            case TypeCode.Object:
            case TypeCode.Char:
            case TypeCode.SByte:
                break;
            case TypeCode.Double:
                // Numeric layout in 17 bytes: the header at 0-3 holds 9 (the token plus 8 payload
                // bytes), the token 0x1f is at 4, the double is at 5-12, and bytes 13-16 stay
                // zero.
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1f;
                Array.Copy(BitConverter.GetBytes((double)value),
                    0,
                    result,
                    5,
                    8);
                break;
            case TypeCode.Int32:
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1f;
                // An Int32 is stored as a double, so reading it back gives a double: 5 is written
                // as 5.0 and Deserialize returns 5.0, not 5.
                Array.Copy(BitConverter.GetBytes((double)(int)value),
                    0,
                    result,
                    5,
                    8);
                break;
            case TypeCode.String:
                string s = (string)value;
                // String layout: the header holds 3 + 2n, the token 0x17 is at 4, the UInt16
                // character count is at 5-6, and the UTF-16 text starts at 7, followed by four
                // zero bytes. For "ab" this gives 15 bytes with a header of 7, a count of 2 and
                // the text at 7-10.
                result = new byte[7 + s.Length * 2 + 4];
                Array.Copy(BitConverter.GetBytes(3 + s.Length * 2), 0, result, 0, 4);
                result[4] = 0x17;
                Array.Copy(BitConverter.GetBytes((UInt16)s.Length), 0, result, 5, 2);
                Array.Copy(System.Text.Encoding.Unicode.GetBytes(s), 0, result, 7, s.Length * 2);
                break;
            case TypeCode.Decimal:
                break;
            case TypeCode.DateTime:
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1f;
                // A DateTime is turned into the double that DateConverter.asia returns with false
                // and is then stored like any other number.
                Array.Copy(BitConverter.GetBytes(DateConverter.asia((DateTime)value, false)),
                    0,
                    result,
                    5,
                    8);
                break;
            case TypeCode.Boolean:
                break;
            case TypeCode.Int16:
                result = new byte[17];
                result[0] = 9;
                result[4] = 0x1f;
                // An Int16 is widened to double in the same way as Int32.
                Array.Copy(BitConverter.GetBytes((double)(Int16)value),
                    0,
                    result,
                    5,
                    8);
                break;
            case TypeCode.UInt16:
                break;
        }
        return result;
    }

    /// <summary>
    /// Retrieves .net object from the byte array.
    /// </summary>
    /// <param name="data"> byte array. </param>
    /// <param name="index"> Index, or -1 to read the length header first. </param>
    /// <returns> .net object ,if null cannot convert. </returns>
    internal static object Deserialize(byte[] data,
        int index) {
        // With an explicit index, the whole array length serves as the value length, so the size
        // checks below pass only when the array is exactly as long as the value.
        int length = data.Length;
        if (index == -1) {
            // With -1, the length is the header value and reading starts just after the header.
            // Any bytes beyond header plus length, such as the four trailing zeros from Serialize,
            // are ignored.
            length = BitConverter.ToInt32(data,
                0);
            index = 4;
        }
        // A zero length means no value, and the token byte is never read.
        if (length == 0) {
            return null;
        }
        byte token = data[index];
        // Token 23 is a string, valid only when 3 + 2 × count equals the length. For "ab" from
        // Serialize this is 3 + 4 = 7, which matches the header.
        if (token == 23) {
            int charCount = BitConverter.ToUInt16(data,
                index + 1);
            if (charCount * 2 + 3 != length) {
                return null;
            }
            return System.Text.Encoding.Unicode.GetString(data,
                index + 3,
                2 * charCount);
        }
        switch (token) {
            // Token 0x1e is three bytes long: the token and an unsigned 16-bit value, which is
            // returned as an int.
            case 0x1e:
                if (length != 3) {
                    return null;
                }
                return (int)BitConverter.ToUInt16(data,
                    index + 1);
            // Token 0x1f is nine bytes long: the token and a double. This is the form Serialize
            // writes for every numeric and date type it supports.
            case 0x1f:
                if (length != 9) {
                    return null;
                }
                return BitConverter.ToDouble(data,
                    index + 1);
        }
        // Any other token, or a size mismatch above, yields null rather than an exception.
        return null;
    }

    /// <summary>
    /// Determines whether a supported value is stored at the position.
    /// </summary>
    /// <param name="data"> Byte array. </param>
    /// <param name="index"> Index, or -1 to read the length header first. </param>
    /// <param name="excludeString"> Whether a string value counts as unsupported. </param>
    /// <returns> true if support. </returns>
    internal static bool IsValueAt(byte[] data,
        int index,
        bool excludeString) {
        // Uses the same length and token rules as Deserialize, so the two must be kept in step for
        // this method to predict when Deserialize succeeds.
        int length = data.Length;
        if (index == -1) {
            length = BitConverter.ToInt32(data,
                0);
            index = 4;
        }
        // As in Deserialize, a zero length holds no value, so the token byte is not read.
        if (length == 0) {
            return false;
        }
        byte token = data[index];
        if (token == 23) {
            // With excludeString set, a well-formed string still reports false, so only the
            // numeric tokens count.
            if (excludeString) {
                return false;
            }
            int charCount = BitConverter.ToUInt16(data,
                index + 1);
            return charCount * 2 + 3 == length;
        }
        switch (token) {
            case 0x1e:
                return length == 3;
            case 0x1f:
                return length == 9;
        }
        // Unknown tokens are never supported.
        return false;
    }

    #region extern sheet

    /// <summary>
    /// Counts the table references in the token stream.
    /// </summary>
    /// <param name="data"> Byte array </param>
    /// <param name="start"> Start index, or -1 to read the length header first. </param>
    /// <param name="end"> End index. </param>
    /// <returns> Number of table references. </returns>
    internal static int CountEntries(byte[] data,
        int start,
        int end) {
        // Steps through the tokens by their fixed sizes from start up to end and stops early,
        // returning the count so far, at a token it does not recognise.
        int count = 0;
        int position = start;
        if (position == -1) {
            // With -1, the stream runs from just after the header for as many bytes as the header
            // gives.
            position = 4;
            end = position + BitConverter.ToInt32(data,
                0);
        }
        while (position < end) {
            byte token = data[position];
            switch (token) {
                case 23:
                    int charCount = BitConverter.ToUInt16(data,
                        position + 1);
                    // A string token skips its header and text, for example 7 bytes for a
                    // two-character string.
                    position += (ushort)(charCount * 2 + 3);
                    break;
                case 24:
                    // Only the pair 24 followed by 25 is counted. It covers 14 bytes, while 24
                    // followed by 29 covers 6 and any other 24 covers 1.
                    if (data[position + 1] == 25) {
                        count++;
                        position += 14;
                    } else if (data[position + 1] == 29) {
                        position += 6;
                    } else {
                        position++;
                    }
                    break;
                case 25:
                    if (data[position + 1] == 4) {
                        // Subtype 4 carries a 16-bit count at offset 2 and occupies twice that
                        // count plus 6 bytes; every other subtype is 4 bytes.
                        position += BitConverter.ToUInt16(data,
                            position + 2) * 2 + 6;
                    } else {
                        position += 4;
                    }
                    break;
                case 28:
                case 29:
                    position += 2;
                    break;
                // The fixed sizes from here on must match the copy sizes in RebuildRecord, or the
                // extra bytes reserved there will not match the references actually widened.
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
                case 35:
                case 67:
                case 99:
                    position += 5;
                    break;
                case 1:
                case 36:
                case 40:
                case 42:
                case 44:
                case 57:
                case 68:
                case 72:
                case 74:
                case 76:
                case 89:
                case 100:
                case 104:
                case 106:
                case 108:
                case 121:
                    position += 7;
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    position += 9;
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
                    position += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    position += 15;
                    break;
                default:
                    // Tokens 3 to 22 are one byte each. Any other value, including 26 and 27, ends
                    // the walk.
                    if (token >= 3 && token <= 22) {
                        position++;
                        break;
                    }
                    return count;
            }
        }
        return count;
    }

    /// <summary>
    /// Rewrites the table references in the token stream as sheet area references.
    /// </summary>
    /// <param name="data"> Byte array. </param>
    /// <param name="start"> Start index, or -1 to read the length header first. </param>
    /// <param name="end"> End index. </param>
    /// <param name="context"> Sheet the tokens belong to. </param>
    /// <returns> Rewritten byte array, or the input if it holds no table reference. </returns>
    internal static byte[] RebuildRecord(byte[] data,
        int start,
        int end,
        SheetContext context) {
        // Each counted reference grows by one byte, so count is exactly how many bytes the output
        // gains.
        int count = CountEntries(data,
            start,
            end);
        if (count == 0) {
            // Without references the input array itself is returned, not a copy.
            return data;
        }
        int position = start;
        // For example, an input of 40 bytes with two references yields a 42-byte output.
        byte[] result = new byte[data.Length + count];
        int offset = 0;
        int newLength = 0;
        // The header is rewritten to bodyLength + count, and the bytes after the body move up by
        // count. For example, a body of 20 bytes with one reference gives a header of 21, and the
        // tail starting at 24 lands at 25.
        if (position == -1) {
            position = 4;
            int bodyLength = BitConverter.ToInt32(data,
                0);
            end = position + bodyLength;
            offset = 4;
            newLength = bodyLength + count;
            Array.Copy(BitConverter.GetBytes(newLength),
                0,
                result,
                0,
                4);
            if (end <= data.Length) {
                Array.Copy(data,
                    end,
                    result,
                    newLength + offset,
                    data.Length - end);
            }
        } else {
            // Without a header, the bytes before start are copied unchanged and writing continues
            // at start.
            offset = start;
            Array.Copy(data,
                0,
                result,
                0,
                start);
            // A tail exists only when end lies within the array; otherwise nothing after the body
            // is copied.
            if (end <= data.Length) {
                Array.Copy(data,
                    end,
                    result,
                    end + count,
                    data.Length - end);
            }
        }
        // Every widened reference is given the sheet index that kjg returns for this context,
        // stored as an unsigned 16-bit value.
        int sheetIndex = context.jsn().rdz().kjg(context.jsn().red(),
            context.juy());
        byte[] sheetReference = new byte[3];
        // Template for the first three bytes of a widened token: a token byte followed by the
        // sheet index.
        sheetReference[0] = 91;
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex),
            0,
            sheetReference,
            1,
            2);
        while (position < end) {
            // Copies token by token with the same sizes as CountEntries, so offset runs ahead of
            // position by the number of references widened so far.
            byte token = data[position];
            switch (token) {
                case 23:
                    int charCount = BitConverter.ToUInt16(data,
                        position + 1);
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        charCount * 2 + 3);
                    offset += charCount * 2 + 3;
                    position += charCount * 2 + 3;
                    break;
                case 24:
                    if (data[position + 1] == 25) {
                        // Inside the 14-byte reference, byte 5 holds flags, the table id is a
                        // 32-bit value at 6 and the column index is a 16-bit value at 10.
                        int tableId = BitConverter.ToInt32(data,
                            position + 6);
                        int columnIndex = BitConverter.ToUInt16(data,
                            position + 10);
                        CellContext table = context.jtp().rmn(tableId);
                        // The reference is resolved only when the table exists and the column
                        // index is below the count returned by ouf().
                        if (table != null && columnIndex < table.ouf().Count) {
                            Array.Copy(sheetReference,
                                0,
                                result,
                                offset,
                                3);
                            // Flag bit 8 selects token 123, otherwise flag bit 4 selects 91, and
                            // otherwise 59 is used. This overwrites the template's first byte but
                            // keeps its sheet index.
                            if ((data[position + 5] & 8) != 0) {
                                result[offset] = 123;
                            } else if ((data[position + 5] & 4) != 0) {
                                result[offset] = 91;
                            } else {
                                result[offset] = 59;
                            }
                            // The column is offset by oua(). The row range starts one row lower
                            // when ouk() is positive and ends one row higher when oux() is true.
                            int column = table.oua() + columnIndex;
                            int firstRow = table.otz();
                            if (table.ouk() > 0) {
                                firstRow++;
                            }
                            int lastRow = table.ouc();
                            if (table.oux()) {
                                lastRow--;
                            }
                            // The widened token holds the token byte, two bytes of sheet index,
                            // the first row at 3, the last row at 7, and the same column at both
                            // 11 and 13.
                            BitHelper.amcq(result, offset + 3, firstRow, 0, true, false);
                            BitHelper.amcq(result, offset + 7, lastRow, 0, true, false);
                            BitHelper.amco(result, offset + 11, column, 0, true, false);
                            BitHelper.amco(result, offset + 13, column, 0, true, false);
                        } else {
                            // An unresolved reference becomes token 61, and its other 14 bytes
                            // keep the zeros of the new array.
                            result[offset] = 61;
                        }
                        // Both branches consume 14 input bytes and write 15, which is the single
                        // byte per reference reserved above.
                        offset += 15;
                        position += 14;
                    } else if (data[position + 1] == 29) {
                        // A 24 followed by 29 is copied unchanged as 6 bytes.
                        Array.Copy(data,
                            position,
                            result,
                            offset,
                            6);
                        offset += 6;
                        position += 6;
                    } else {
                        result[offset++] = data[position++];
                    }
                    break;
                case 25:
                    // Subtype 4 of token 25 is copied with the same variable size that
                    // CountEntries skips.
                    if (data[position + 1] == 4) {
                        int choiceLength = BitConverter.ToUInt16(data,
                            position + 2);
                        Array.Copy(data,
                            position,
                            result,
                            offset,
                            choiceLength * 2 + 6);
                        offset += choiceLength * 2 + 6;
                        position += choiceLength * 2 + 6;
                    } else {
                        Array.Copy(data,
                            position,
                            result,
                            offset,
                            4);
                        offset += 4;
                        position += 4;
                    }
                    break;
                case 26:
                case 27:
                    // Tokens 26 and 27 copy their own byte and end the rewrite. CountEntries also
                    // stops at them, so no reference after them was counted.
                    result[offset++] = data[position++];
                    return result;
                case 28:
                case 29:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        2);
                    offset += 2;
                    position += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        3);
                    offset += 3;
                    position += 3;
                    break;
                case 34:
                case 66:
                case 98:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        4);
                    offset += 4;
                    position += 4;
                    break;
                case 35:
                case 67:
                case 99:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        5);
                    offset += 5;
                    position += 5;
                    break;
                case 1:
                case 36:
                case 40:
                case 42:
                case 44:
                case 57:
                case 68:
                case 72:
                case 74:
                case 76:
                case 89:
                case 100:
                case 104:
                case 106:
                case 108:
                case 121:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        7);
                    offset += 7;
                    position += 7;
                    break;
                case 31:
                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        9);
                    offset += 9;
                    position += 9;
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
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        13);
                    offset += 13;
                    position += 13;
                    break;
                case 32:
                case 59:
                case 61:
                case 64:
                case 91:
                case 93:
                case 96:
                case 123:
                case 125:
                    Array.Copy(data,
                        position,
                        result,
                        offset,
                        15);
                    offset += 15;
                    position += 15;
                    break;
                default:
                    if (token >= 3 && token <= 22) {
                        result[offset++] = data[position++];
                        break;
                    }
                    // An unrecognised token ends the rewrite at the same point where CountEntries
                    // stopped counting.
                    return result;
            }
        }
        return result;
    }
    #endregion
}
