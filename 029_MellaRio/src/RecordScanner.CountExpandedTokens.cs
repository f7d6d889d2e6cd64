internal partial class RecordScanner {
    /// <summary>
    /// Counts the tokens between start and end that ScanRecord will grow from 14 to 15 bytes, so
    /// each counted token adds one byte to the output. It walks the stream by stepping over each
    /// token's fixed or length-encoded size, and counts only token 24 with sub-type 25. Passing -1
    /// as start means the range is taken from a 4-byte length prefix at offset 0. An unknown token
    /// stops the walk and returns the count so far.
    /// </summary>
    internal static int CountExpandedTokens(byte[] data, int start, int end) {
        int count = 0;
        int pos = start;
        // With start -1, the tokens begin right after the 4-byte prefix, and end is recomputed
        // from it. For example, a prefix of 30 gives the range 4 to 34, and the end argument
        // passed in is ignored.
        if (pos == -1) {
            pos = 4;
            end = pos + System.BitConverter.ToInt32(data, 0);
        } // if
        // The step sizes here must match the copy sizes in ScanRecord's switch, or the two walks
        // would drift apart and the byte count would no longer match the output buffer.
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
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
            case 22: {
                pos++;
                break;
            }
            case 23: {
                // Token 23 carries a 16-bit count at pos+1, followed by that many two-byte units.
                // A count of 5 gives 5*2+3 = 13 bytes.
                int length = System.BitConverter.ToUInt16(data, pos + 1);
                pos += (ushort) (length * 2 + 3);
                break;
            }
            case 24: {
                byte subType = data[pos + 1];
                // Only sub-type 25 is counted. It occupies 14 bytes here and is rewritten as a
                // 15-byte token, hence the one extra byte. Sub-type 29 spans 6 bytes, and any
                // other sub-type advances by a single byte.
                if (subType == 25) {
                    count++;
                    pos += 14;
                } // if
                else if (subType == 29) {
                    pos += 6;
                } // else if
                else {
                    pos++;
                } // else
                break;
            }
            case 25: {
                // When the second byte is 4, a 16-bit count follows, then count + 1 two-byte
                // entries. Any other value is a fixed 4-byte token.
                if (data[pos + 1] == 4) {
                    ushort length = System.BitConverter.ToUInt16(data, pos + 2);
                    pos += length * 2 + 6;
                } // if
                else {
                    pos += 4;
                } // else
                break;
            }
            case 28:
            case 29: {
                pos += 2;
                break;
            }
            case 30:
            case 33:
            case 41:
            case 65:
            case 73:
            case 97:
            case 105: {
                pos += 3;
                break;
            }
            case 34:
            case 66:
            case 98: {
                pos += 4;
                break;
            }
            case 35:
            case 67:
            case 99: {
                pos += 5;
                break;
            }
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
            case 121: {
                pos += 7;
                break;
            }
            case 31:
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124: {
                pos += 9;
                break;
            }
            case 37:
            case 43:
            case 45:
            case 69:
            case 75:
            case 77:
            case 101:
            case 107:
            case 109: {
                pos += 13;
                break;
            }
            case 32:
            case 59:
            case 61:
            case 64:
            case 91:
            case 93:
            case 96:
            case 123:
            case 125: {
                pos += 15;
                break;
            }
            // Any byte not listed, including 26 and 27, which ScanRecord treats as a terminator,
            // ends the count early.
            default: {
                return count;
            } // default
            } // switch
        } // while
        return count;
    }

    /// <summary>
    /// Returns a copy of data in which every token 24/25 that CountExpandedTokens counted has been
    /// replaced by a 15-byte token. All other tokens and the bytes outside start..end are copied
    /// unchanged. When nothing needs expanding, the same array instance is returned rather than a
    /// copy, so callers may receive their own input back.
    /// </summary>
    internal static byte[] ScanRecord(byte[] data, int start, int end, Worksheet2 sheet) {
        int expansion = CountExpandedTokens(data, start, end);
        if (expansion == 0) {
            return data;
        } // if

        int pos = start;
        // The output is exactly one byte longer per expanded token. The fresh array is
        // zero-filled, so any byte not written below stays 0.
        byte[] output = new byte[data.Length + expansion];
        int outPos = 0;
        // In the length-prefixed form, the prefix is rewritten with the grown length. The bytes
        // after the token range move to newLength + 4, which equals end + expansion. For example,
        // length 30 with one expansion writes 31 and puts the tail at 35 instead of 34.
        if (pos == -1) {
            pos = 4;
            int length = System.BitConverter.ToInt32(data, 0);
            end = pos + length;
            outPos = 4;
            int newLength = length + expansion;
            System.Array.Copy(System.BitConverter.GetBytes(newLength), 0, output, 0, 4);
            if (end <= data.Length) {
                System.Array.Copy(data, end, output, newLength + outPos, data.Length - end);
            } // if
        } // if
        else {
            // In the offset form, everything before start is copied as is, and the tail after end
            // is shifted right by the expansion so that it lines up after the rewritten tokens.
            outPos = start;
            System.Array.Copy(data, 0, output, 0, start);
            if (end <= data.Length) {
                System.Array.Copy(data, end, output, end + expansion, data.Length - end);
            } // if
        } // else

        // This 16-bit index is placed in bytes 1 and 2 of every replacement token. It is computed
        // once per call, so all replacements in the record share it.
        int index = sheet.Records().rgr().kly(sheet.Records().rgu(), sheet.RowCount());
        // The template's first byte, 91, is overwritten per token below. Only its two index bytes
        // survive into the output.
        byte[] header = new byte[3];
        header[0] = 91;
        System.Array.Copy(System.BitConverter.GetBytes((ushort) index), 0, header, 1, 2);

        // pos walks the input and outPos walks the output. The two stay apart by the number of
        // tokens expanded so far, and the step sizes mirror those in CountExpandedTokens.
        while (pos < end) {
            byte token = data[pos];
            switch (token) {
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
            case 22: {
                output[outPos++] = data[pos++];
                break;
            }
            case 23: {
                int count = System.BitConverter.ToUInt16(data, pos + 1);
                System.Array.Copy(data, pos, output, outPos, count * 2 + 3);
                outPos += count * 2 + 3;
                pos += count * 2 + 3;
                break;
            }
            case 24: {
                byte subType = data[pos + 1];
                if (subType == 25) {
                    // The source token holds a flag byte at offset 5, a 32-bit region id at offset
                    // 6, and a 16-bit column within that region at offset 10.
                    int regionId = System.BitConverter.ToInt32(data, pos + 6);
                    int column = System.BitConverter.ToUInt16(data, pos + 10);
                    SheetRegion region = sheet.jwh().FindById(regionId);
                    // The token is only filled in when the region exists and the column falls
                    // inside its cell list. Otherwise it becomes a 15-byte token of type 61 whose
                    // remaining 14 bytes stay zero.
                    if (region != null && column < region.Cells().Count) {
                        System.Array.Copy(header, 0, output, outPos, 3);
                        byte flags = data[pos + 5];
                        // Flag bit 8 takes priority over bit 4. For example, flags 0x0C produce
                        // 123, 0x04 produces 91, and 0x00 produces 59.
                        if ((flags & 8) != 0) {
                            output[outPos] = 123;
                        } // if
                        else if ((flags & 4) != 0) {
                            output[outPos] = 91;
                        } // else if
                        else {
                            output[outPos] = 59;
                        } // else
                        // The column is made absolute by adding it to the region's first column,
                        // so column 3 in a region starting at column 2 gives 5.
                        int columnIndex = region.FirstColumn() + column;
                        int firstRow = region.FirstRow();
                        // A positive Scale skips the region's first row, and a folded region drops
                        // its last row. For example, rows 5 to 20 become 6 to 19 when both apply.
                        if (region.Scale() > 0) {
                            firstRow++;
                        } // if
                        int lastRow = region.LastRow();
                        if (region.IsFolded()) {
                            lastRow--;
                        } // if
                        // The written layout is first row at +3, last row at +7, then the same
                        // column at +11 and +13, which together fill bytes 3 to 14 of the 15-byte
                        // token.
                        ReferenceCodec.WriteInt32Offset(output, outPos + 3, firstRow, 0, true, false);
                        ReferenceCodec.WriteInt32Offset(output, outPos + 7, lastRow, 0, true, false);
                        ReferenceCodec.WriteShortOffsetAlt(output, outPos + 11, columnIndex, 0, true, false);
                        ReferenceCodec.WriteShortOffsetAlt(output, outPos + 13, columnIndex, 0, true, false);
                    } // if
                    else {
                        output[outPos] = 61;
                    } // else
                    // The output advances one byte further than the input, which uses up one unit
                    // of the expansion counted earlier.
                    outPos += 15;
                    pos += 14;
                } // if
                else if (subType == 29) {
                    System.Array.Copy(data, pos, output, outPos, 6);
                    outPos += 6;
                    pos += 6;
                } // else if
                else {
                    output[outPos++] = data[pos++];
                } // else
                break;
            }
            case 25: {
                if (data[pos + 1] == 4) {
                    ushort count = System.BitConverter.ToUInt16(data, pos + 2);
                    System.Array.Copy(data, pos, output, outPos, count * 2 + 6);
                    outPos += count * 2 + 6;
                    pos += count * 2 + 6;
                } // if
                else {
                    System.Array.Copy(data, pos, output, outPos, 4);
                    outPos += 4;
                    pos += 4;
                } // else
                break;
            }
            // Tokens 26 and 27 are copied and end the scan at once. The output is returned as it
            // stands at that point.
            case 26:
            case 27: {
                output[outPos++] = data[pos++];
                return output;
            }
            case 28:
            case 29: {
                System.Array.Copy(data, pos, output, outPos, 2);
                outPos += 2;
                pos += 2;
                break;
            }
            case 30:
            case 33:
            case 41:
            case 65:
            case 73:
            case 97:
            case 105: {
                System.Array.Copy(data, pos, output, outPos, 3);
                outPos += 3;
                pos += 3;
                break;
            }
            case 34:
            case 66:
            case 98: {
                System.Array.Copy(data, pos, output, outPos, 4);
                outPos += 4;
                pos += 4;
                break;
            }
            case 35:
            case 67:
            case 99: {
                System.Array.Copy(data, pos, output, outPos, 5);
                outPos += 5;
                pos += 5;
                break;
            }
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
            case 121: {
                System.Array.Copy(data, pos, output, outPos, 7);
                outPos += 7;
                pos += 7;
                break;
            }
            case 31:
            case 58:
            case 60:
            case 90:
            case 92:
            case 122:
            case 124: {
                System.Array.Copy(data, pos, output, outPos, 9);
                outPos += 9;
                pos += 9;
                break;
            }
            case 37:
            case 43:
            case 45:
            case 69:
            case 75:
            case 77:
            case 101:
            case 107:
            case 109: {
                System.Array.Copy(data, pos, output, outPos, 13);
                outPos += 13;
                pos += 13;
                break;
            }
            case 32:
            case 59:
            case 61:
            case 64:
            case 91:
            case 93:
            case 96:
            case 123:
            case 125: {
                System.Array.Copy(data, pos, output, outPos, 15);
                outPos += 15;
                pos += 15;
                break;
            }
            // An unrecognised token stops the rewrite and returns the output as built so far.
            default: {
                return output;
            } // default
            } // switch
        } // while

        return output;
    }
}
