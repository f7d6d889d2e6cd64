/*
 * Walks a stream of one-byte tokens, each followed by a payload of fixed or self-described size,
 * and adds every cell or range reference it decodes to the shared references list. Nested bodies
 * are scanned by recursive calls that pass start -1, so each such buffer must carry its own 4-byte
 * length prefix. These nested bodies are reached through a cell's shape data, a workbook record or
 * an external link entry. The workbook context turns link indexes into book and sheet indexes and
 * sheet names, and the allocator supplies cells for token 1. Token codes 32 or 64 apart are
 * decoded the same way.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// With start -1 the end argument is ignored and recomputed from the buffer's prefix; otherwise
    /// the bytes from start up to end are scanned. baseRow and baseColumn feed only the
    /// relative-reference tokens, while isExternal, bookName and sheetName are stamped onto every
    /// key added here.
    /// </summary>
    internal static bool ParseBody(byte[] data, int start, int end, int baseRow, int baseColumn, WorkbookContext workbook, Allocator allocator, RecordList6 references, bool isExternal, string bookName, string sheetName)
    {
        int pos = start;
        // The -1 sentinel means the buffer begins with a 4-byte little-endian body length. For
        // example, a prefix of 10 in a 20-byte array gives end = 14, and tokens are read from
        // offset 4.
        if (pos == -1)
        {
            pos = 4;
            // A buffer of 4 bytes or fewer holds no token after the prefix, so it is rejected
            // before the length is read.
            if (data.Length <= 4)
            {
                return false;
            }
            int length = BitConverter.ToInt32(data, 0);
            // Comparing against data.Length - pos keeps end within the array without computing
            // length + pos first, so a huge prefix cannot overflow.
            if (length < 0 || length > data.Length - pos)
            {
                return false;
            }
            end = length + pos;
        }
        // Each case moves pos past the token byte plus its payload. For example, token 36 moves by
        // 1 + 4 (row) + 2 (column) = 7.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                case 1:
                {
                    int row = BitConverter.ToInt32(data, pos + 1);
                    int column = ReferenceCodec.ReadUInt14(data, pos + 5);
                    Cell cell = allocator.GetCellOrCreate(row, column);
                    // When the allocator yields no cell, the 7-byte token is skipped and the scan
                    // continues in this buffer.
                    if (cell == null)
                    {
                        pos += 7;
                        break;
                    }
                    ShapeRecord shape = cell.Handle();
                    // The cell's shape data replaces the current buffer and the method returns the
                    // nested result, so tokens after this one in the current buffer are never
                    // scanned.
                    data = shape.Data;
                    return ParseBody(data, -1, -1, baseRow, baseColumn, workbook, allocator, references, isExternal, bookName, sheetName);
                }
                // These 7-byte tokens are skipped without recording a reference.
                case 2:
                case 40:
                case 42:
                case 72:
                case 74:
                case 104:
                case 106:
                    pos += 7;
                    break;
                // Tokens 3 to 22 have no payload.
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
                    pos++;
                    break;
                case 23:
                {
                    // The payload is a 2-byte count followed by that many 2-byte units. For
                    // example, a count of 5 advances pos by 5 * 2 + 3 = 13.
                    int count = BitConverter.ToUInt16(data, pos + 1);
                    pos += count * 2 + 3;
                    break;
                }
                case 24:
                    // The width depends on the byte after the token: 25 gives 14 bytes, 29 gives
                    // 6, and any other value treats the token as a single byte.
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                {
                    byte attribute = data[pos + 1];
                    // Attribute 4 carries a 2-byte length of 2-byte units plus a fixed 6 bytes, so
                    // a length of 3 advances pos by 12. Every other attribute takes 4 bytes.
                    if (attribute == 4)
                    {
                        int length = BitConverter.ToUInt16(data, pos + 2);
                        pos += length * 2 + 6;
                    }
                    else
                    {
                        pos += 4;
                    }
                    break;
                }
                case 28:
                case 29:
                    pos += 2;
                    break;
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    pos += 3;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    pos += 9;
                    break;
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    pos += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    pos += 4;
                    break;
                case 43:
                case 75:
                case 107:
                    pos += 13;
                    break;
                case 35:
                case 67:
                case 99:
                {
                    // Names are only expanded inside non-external bodies. The stored index is
                    // one-based, hence the - 1.
                    if (!isExternal)
                    {
                        int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        CellRecord nameRecord = workbook.rft().ouq(nameIndex);
                        byte[] formula = nameRecord.Data();
                        // A record with no formula is skipped. The nested call's result is
                        // ignored, and scanning resumes after this 5-byte token.
                        if (formula != null)
                        {
                            ParseBody(formula, -1, -1, baseRow, baseColumn, workbook, allocator, references, isExternal, bookName, sheetName);
                        }
                    }
                    pos += 5;
                    break;
                }
                case 36:
                case 68:
                case 100:
                {
                    // This is an absolute single cell: a 4-byte row, then a 14-bit column read
                    // from the next two bytes.
                    int row = BitConverter.ToInt32(data, pos + 1);
                    int column = ReferenceCodec.ReadUInt14(data, pos + 5);
                    references.AddUnique(new ReferenceKey(isExternal, bookName, sheetName, row, column));
                    pos += 7;
                    break;
                }
                case 37:
                case 69:
                case 101:
                {
                    // This is an absolute area laid out as both rows and then both columns: 1 + 4
                    // + 4 + 2 + 2 = 13 bytes.
                    int firstRow = BitConverter.ToInt32(data, pos + 1);
                    int lastRow = BitConverter.ToInt32(data, pos + 5);
                    int firstColumn = ReferenceCodec.ReadUInt14(data, pos + 9);
                    int lastColumn = ReferenceCodec.ReadUInt14(data, pos + 11);
                    references.AddUnique(new ReferenceKey(isExternal, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn));
                    pos += 13;
                    break;
                }
                case 44:
                case 76:
                case 108:
                {
                    // The row and column are decoded against baseRow and baseColumn using the flag
                    // byte at pos + 6, which both calls share.
                    int row = ReferenceCodec.DecodeRow20(data, pos + 1, baseRow, data[pos + 6]);
                    int column = ReferenceCodec.amey(data, pos + 5, baseColumn, data[pos + 6]);
                    references.AddUnique(new ReferenceKey(isExternal, bookName, sheetName, row, column));
                    pos += 7;
                    break;
                }
                case 45:
                case 77:
                case 109:
                {
                    // The first corner uses the flag byte at pos + 10 and the last corner uses the
                    // one at pos + 12.
                    int firstRow = ReferenceCodec.DecodeRow20(data, pos + 1, baseRow, data[pos + 10]);
                    int lastRow = ReferenceCodec.DecodeRow20(data, pos + 5, baseRow, data[pos + 12]);
                    int firstColumn = ReferenceCodec.amey(data, pos + 9, baseColumn, data[pos + 10]);
                    int lastColumn = ReferenceCodec.amey(data, pos + 11, baseColumn, data[pos + 12]);
                    references.AddUnique(new ReferenceKey(isExternal, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn));
                    pos += 13;
                    break;
                }
                case 57:
                case 89:
                case 121:
                {
                    // An external name is resolved through the link's entry list. Its body is
                    // scanned with isExternal true and the link's display address as the book
                    // name, which also stops further name expansion inside it.
                    if (!isExternal)
                    {
                        int linkIndex = BitConverter.ToUInt16(data, pos + 1);
                        int bookIndex = workbook.rgr().kmb(linkIndex);
                        int sheetIndex = workbook.rgr().kma(linkIndex);
                        int nameIndex = BitConverter.ToUInt16(data, pos + 3) - 1;
                        Hyperlink3 link = workbook.rgg().ahio(bookIndex);
                        CellRecord3 entry = (CellRecord3)link.Entries()[nameIndex];
                        ParseBody(entry.Data(), -1, -1, baseRow, baseColumn, workbook, allocator, references, true, link.GetDisplayAddress(), sheetName);
                    }
                    pos += 7;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    // The link index maps to a book index and a sheet index, followed by a 4-byte
                    // row and a 14-bit column, for 9 bytes in total.
                    int linkIndex = BitConverter.ToUInt16(data, pos + 1);
                    int bookIndex = workbook.rgr().kmb(linkIndex);
                    int sheetIndex = workbook.rgr().kma(linkIndex);
                    int row = BitConverter.ToInt32(data, pos + 3);
                    int column = ReferenceCodec.ReadUInt14(data, pos + 7);
                    // A reference counts as local only when the body itself is not external and
                    // the book index matches the workbook's own. Otherwise the sheet name comes
                    // from the external link.
                    if (!isExternal && bookIndex == workbook.rgu())
                    {
                        // An out-of-range sheet index adds nothing, but pos still advances so the
                        // scan stays aligned.
                        if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                        {
                            string localSheet = workbook.rgm(sheetIndex).jvp();
                            references.AddUnique(new ReferenceKey(false, bookName, localSheet, row, column));
                        }
                    }
                    else
                    {
                        Hyperlink3 link = workbook.rgg().ahio(bookIndex);
                        string[] sheets = link.SubAddresses();
                        // When SubAddresses returns null or the index falls outside it, the
                        // reference is dropped.
                        if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                        {
                            string externalSheet = sheets[sheetIndex];
                            references.AddUnique(new ReferenceKey(true, link.GetDisplayAddress(), externalSheet, row, column));
                        }
                    }
                    pos += 9;
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    int linkIndex = BitConverter.ToUInt16(data, pos + 1);
                    int bookIndex = workbook.rgr().kmb(linkIndex);
                    int sheetIndex = workbook.rgr().kma(linkIndex);
                    // This is the area form of the preceding case, 1 + 2 + 4 + 4 + 2 + 2 = 15
                    // bytes, with the same local and external resolution.
                    int firstRow = BitConverter.ToInt32(data, pos + 3);
                    int lastRow = BitConverter.ToInt32(data, pos + 7);
                    int firstColumn = ReferenceCodec.ReadUInt14(data, pos + 11);
                    int lastColumn = ReferenceCodec.ReadUInt14(data, pos + 13);
                    if (!isExternal && bookIndex == workbook.rgu())
                    {
                        if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                        {
                            string localSheet = workbook.rgm(sheetIndex).jvp();
                            references.AddUnique(new ReferenceKey(false, bookName, localSheet, firstRow, firstColumn, lastRow, lastColumn));
                        }
                    }
                    else
                    {
                        Hyperlink3 link = workbook.rgg().ahio(bookIndex);
                        string[] sheets = workbook.rgg().ahio(bookIndex).SubAddresses();
                        if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                        {
                            string externalSheet = sheets[sheetIndex];
                            references.AddUnique(new ReferenceKey(true, link.GetDisplayAddress(), externalSheet, firstRow, firstColumn, lastRow, lastColumn));
                        }
                    }
                    pos += 15;
                    break;
                }
                default:
                    // An unknown token stops the scan immediately, since its width cannot be
                    // known. References already added stay in the list.
                    return false;
            }
        }
        return false;
    }
}
