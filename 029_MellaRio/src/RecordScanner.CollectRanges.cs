/*
 * Walks a packed token stream in a byte buffer, stepping past each token by a size fixed for its
 * code or read from a 16-bit count inside it. CollectRanges turns the tokens that carry row and
 * column bounds into CellRange6 objects, resolving cross-sheet tokens to a sheet through the
 * WorkbookContext. RemapNameIndices rewrites, in place, the 16-bit one-based name indices held by
 * two token groups, using a map from old to new zero-based index. Both methods keep parallel size
 * tables and stop at the first code they do not list. Passing offset -1 makes either method read
 * the stream length from a 32-bit prefix at the start of the buffer.
 */
using System;
using System.Collections;

internal partial class RecordScanner {
    /// <summary>
    /// Returns the ranges in stream order, or an empty list if none are found. Same-sheet
    /// references are given owner as their owner. A cross-sheet reference whose index resolves to
    /// -1 adds nothing, but it is still stepped over.
    /// </summary>
    internal static ArrayList CollectRanges(byte[] data, int offset, int end, WorkbookContext context, Allocator owner) {
        ArrayList ranges;
        int referenceIndex, sheetIndex, firstRow, lastRow, firstColumn, lastColumn, count;
        byte token, attribute;
        CellRange6 range;

        // Offset -1 means the whole buffer. The first four bytes hold the stream length, so tokens
        // start at 4 and end at length + 4; a prefix of 20 gives an end of 24.
        if (offset == -1) {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        ranges = new ArrayList();

        // Every case must advance offset. A count or prefix that points past the buffer makes the
        // indexer or BitConverter throw instead of ending the loop.
        while (offset < end) {
            token = data[offset];

            switch (token) {
                case 0x01:
                case 0x02:
                    offset += 7;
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
                    offset++;
                    break;
                case 0x17:
                    // The token is variable length: a 16-bit count after the code, then count
                    // two-byte units. A count of 5 advances 1 + 2 + 10 = 13 bytes.
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                case 0x19:
                    attribute = data[offset + 1];
                    // Attribute 4 has a variable size: 6 bytes plus twice the 16-bit count at
                    // offset + 2. Every other attribute takes 4 bytes.
                    if (attribute == 4) {
                        // A count of 3 advances 3 * 2 + 6 = 12 bytes.
                        count = BitConverter.ToUInt16(data, offset + 2);
                        offset += count * 2 + 6;
                    }
                    else {
                        offset += 4;
                    }
                    break;
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;
                case 0x1F:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 15;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    offset += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                    // Single-cell form: a 32-bit row at offset + 1 and a column decoded by
                    // ReferenceCodec.ReadUInt14 at offset + 5, giving a 1 by 1 range. The token is
                    // 7 bytes in all.
                    firstRow = BitConverter.ToInt32(data, offset + 1);
                    firstColumn = ReferenceCodec.ReadUInt14(data, offset + 5);
                    range = new CellRange6(firstRow, firstColumn, 1, 1, owner);
                    ranges.Add(range);
                    offset += 7;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                    firstRow = BitConverter.ToInt32(data, offset + 1);
                    lastRow = BitConverter.ToInt32(data, offset + 5);
                    firstColumn = ReferenceCodec.ReadUInt14(data, offset + 9);
                    lastColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
                    // Bounds are inclusive. Rows 2 to 5 and columns 1 to 1 give a range 4 rows
                    // high and 1 column wide.
                    range = new CellRange6(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, owner);
                    ranges.Add(range);
                    offset += 13;
                    break;
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x4A:
                case 0x6A:
                case 0x2C:
                case 0x4C:
                case 0x6C:
                case 0x39:
                case 0x59:
                case 0x79:
                    offset += 7;
                    break;
                case 0x2B:
                case 0x4B:
                case 0x6B:
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 13;
                    break;
                case 0x3A:
                case 0x5A:
                case 0x7A:
                    // The cross-sheet form puts a 16-bit reference index first, which shifts the
                    // row and column fields two bytes later than in the same-sheet form. The index
                    // is resolved to a sheet index through the context.
                    referenceIndex = BitConverter.ToUInt16(data, offset + 1);
                    sheetIndex = context.rgr().klz(context, referenceIndex);
                    if (sheetIndex != -1) {
                        firstRow = BitConverter.ToInt32(data, offset + 3);
                        firstColumn = ReferenceCodec.ReadUInt14(data, offset + 7);
                        // This range is owned by the object taken from the resolved sheet through
                        // rgm and jvi, not by owner.
                        range = new CellRange6(firstRow, firstColumn, 1, 1, context.rgm(sheetIndex).jvi());
                        ranges.Add(range);
                    }
                    offset += 9;
                    break;
                case 0x3B:
                case 0x5B:
                case 0x7B:
                    referenceIndex = BitConverter.ToUInt16(data, offset + 1);
                    sheetIndex = context.rgr().klz(context, referenceIndex);
                    if (sheetIndex != -1) {
                        firstRow = BitConverter.ToInt32(data, offset + 3);
                        lastRow = BitConverter.ToInt32(data, offset + 7);
                        firstColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
                        lastColumn = ReferenceCodec.ReadUInt14(data, offset + 13);
                        // Same inclusive arithmetic as the same-sheet area form, with the fields
                        // shifted by the reference index; 15 bytes in all.
                        range = new CellRange6(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, context.rgm(sheetIndex).jvi());
                        ranges.Add(range);
                    }
                    offset += 15;
                    break;
                // The length of an unlisted code cannot be known, so the scan ends here and
                // returns the ranges gathered so far.
                default:
                    return ranges;
            }
        }

        return ranges;
    }

    /// <summary>
    /// Changes reach the caller only through the mutated buffer. A null or empty map skips the scan
    /// and leaves data untouched.
    /// </summary>
    internal static void RemapNameIndices(byte[] data, int offset, int end, Hashtable nameMap, WorkbookContext context) {
        if (nameMap == null)
            return;
        if (nameMap.Count == 0)
            return;

        int nameIndex, newIndex, referenceIndex, count;
        byte token, attribute;

        if (offset == -1) {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }

        // Token sizes here must stay in step with CollectRanges. If a size changes in one method
        // but not the other, the two walks land on different offsets.
        while (offset < end) {
            token = data[offset];

            switch (token) {
                case 0x01:
                case 0x02:
                    offset += 7;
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
                    offset++;
                    break;
                case 0x17:
                    count = BitConverter.ToUInt16(data, offset + 1);
                    offset += count * 2 + 3;
                    break;
                case 0x19:
                    attribute = data[offset + 1];
                    if (attribute == 4) {
                        count = BitConverter.ToUInt16(data, offset + 2);
                        offset += count * 2 + 6;
                    }
                    else {
                        offset += 4;
                    }
                    break;
                case 0x1C:
                case 0x1D:
                    offset += 2;
                    break;
                case 0x1E:
                case 0x21:
                case 0x41:
                case 0x61:
                case 0x29:
                case 0x49:
                case 0x69:
                    offset += 3;
                    break;
                case 0x1F:
                case 0x3A:
                case 0x5A:
                case 0x7A:
                case 0x3C:
                case 0x5C:
                case 0x7C:
                    offset += 9;
                    break;
                case 0x20:
                case 0x40:
                case 0x60:
                case 0x3B:
                case 0x5B:
                case 0x7B:
                case 0x3D:
                case 0x5D:
                case 0x7D:
                    offset += 15;
                    break;
                case 0x22:
                case 0x42:
                case 0x62:
                    offset += 4;
                    break;
                case 0x23:
                case 0x43:
                case 0x63:
                    // The stored index is one-based and is made zero-based for the lookup, then
                    // written back one-based. A stored 3 gives key 2; if the map yields 5, the
                    // value 6 is written over the two bytes at offset + 1.
                    nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                    // Hashtable yields null for a missing key, so names absent from the map keep
                    // their index.
                    if (nameMap[nameIndex] != null) {
                        newIndex = (int)nameMap[nameIndex];
                        // An unchanged or negative target leaves the bytes as they are.
                        if (newIndex != nameIndex && newIndex >= 0)
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 1, 2);
                    }
                    offset += 5;
                    break;
                case 0x24:
                case 0x44:
                case 0x64:
                case 0x26:
                case 0x46:
                case 0x66:
                case 0x27:
                case 0x47:
                case 0x67:
                case 0x28:
                case 0x48:
                case 0x68:
                case 0x2A:
                case 0x4A:
                case 0x6A:
                case 0x2C:
                case 0x4C:
                case 0x6C:
                    offset += 7;
                    break;
                case 0x25:
                case 0x45:
                case 0x65:
                case 0x2B:
                case 0x4B:
                case 0x6B:
                case 0x2D:
                case 0x4D:
                case 0x6D:
                    offset += 13;
                    break;
                case 0x39:
                case 0x59:
                case 0x79:
                    // In this form the name index sits after a 16-bit reference index, at offset +
                    // 3. It is remapped only when rgr().kmb maps that reference to the same value
                    // as rgu(); otherwise the index is kept.
                    nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                    referenceIndex = BitConverter.ToUInt16(data, offset + 1);
                    if (nameMap[nameIndex] != null && context.rgr().kmb(referenceIndex) == context.rgu()) {
                        newIndex = (int)nameMap[nameIndex];
                        if (newIndex != nameIndex && newIndex >= 0)
                            Array.Copy(BitConverter.GetBytes((ushort)(newIndex + 1)), 0, data, offset + 3, 2);
                    }
                    offset += 7;
                    break;
                // As in CollectRanges, an unlisted code stops the scan, and every token after it
                // is left unchanged.
                default:
                    return;
            }
        }
    }
}
