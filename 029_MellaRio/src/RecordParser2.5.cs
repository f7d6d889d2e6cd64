/*
 * Walks an array of one-byte token codes, either length-prefixed or bounded by the caller, and
 * skips each token by a size fixed by its code. Along the way it rewrites, in place, the 2-byte
 * sheet and name fields that some tokens carry. RelocateBlock only remaps sheet fields through
 * sheetMap and falls back to one sheet index. TryRelocateRange also remaps name fields through
 * nameMap. When source and target resolve to different Workbook2 objects, it creates missing names
 * in the target, resolves unmapped sheets through OffsetResolver.awdq, and reports false when a
 * token cannot be carried over. The two size tables differ only in that codes 60, 92 and 124 are
 * skipped in RelocateBlock but remapped in TryRelocateRange.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
    /// <summary>
    /// Rewrites sheet fields in tokens from position up to end, in place. A field found in sheetMap
    /// gets its mapped value. An unmapped field becomes sheetIndex unless keepUnmapped is set, in
    /// which case it is left as is. Hashtable returns null for a missing key, and mapped values
    /// must be boxed ints for the cast to succeed.
    /// </summary>
    internal static void RelocateBlock(Hashtable sheetMap, bool keepUnmapped, int sheetIndex, int position, int end, byte[] tokens)
    {
        // A position of -1 means the array starts with a 4-byte length, read in the machine's byte
        // order. Tokens then run from offset 4 to 4 + length, so a length of 20 walks offsets 4
        // through 23.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(tokens, 0);
        }
        while (position < end)
        {
            // The first byte of each token is its code. Every case below advances position by the
            // token's full size, so the next pass lands on the next code.
            byte token = tokens[position];
            int sheet;
            switch (token)
            {
                case 1:
                case 2:
                    // Codes 1 and 2 take 7 bytes: the code plus 6 more.
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    // Codes 3 through 22 are the code byte alone.
                    position++;
                    break;
                case 23:
                {
                    // A 2-byte count at offset 1 gives the number of 2-byte units that follow, so
                    // a count of 5 skips 3 + 10 = 13 bytes.
                    int length = BitConverter.ToUInt16(tokens, position + 1);
                    position += length * 2 + 3;
                    break;
                }
                case 25:
                {
                    byte attribute = tokens[position + 1];
                    if (attribute == 4)
                    {
                        int length = BitConverter.ToUInt16(tokens, position + 2);
                        // With attribute 4, a 2-byte count at offset 2 is followed by count + 1
                        // two-byte entries. A count of 3 skips 3*2+6 = 12 bytes. Any other attribute
                        // is a fixed 4 bytes.
                        position += length * 2 + 6;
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
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 31:
                case 60: case 92: case 124:
                    position += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 57: case 89: case 121:
                    // The sheet field is the 2 bytes right after the code. The write back casts to
                    // ushort, so a mapped value above 65535 keeps only its low 16 bits.
                    sheet = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, tokens, position + 1, 2);
                    }
                    position += 7;
                    break;
                case 58: case 90: case 122:
                    // Same remapping as the case above, for tokens 9 bytes long.
                    sheet = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, tokens, position + 1, 2);
                    }
                    position += 9;
                    break;
                case 59: case 61: case 91: case 93: case 123: case 125:
                    // Same remapping again, for tokens 15 bytes long.
                    sheet = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, tokens, position + 1, 2);
                    }
                    position += 15;
                    break;
                default:
                    // An unknown code ends the walk without telling the caller, and any tokens
                    // after it keep their original sheet fields.
                    return;
            }
        }
    }

    /// <summary>
    /// Works like RelocateBlock, but between two workbook contexts, and returns whether every token
    /// could be relocated. Mappings already in sheetMap and nameMap are applied either way.
    /// Creating names and resolving through OffsetResolver happen only across different books.
    /// Returning false does not undo rewrites, added names or nameMap entries made earlier in the
    /// walk.
    /// </summary>
    internal static bool TryRelocateRange(
        Hashtable sheetMap,
        Hashtable nameMap,
        WorkbookContext source,
        WorkbookContext target,
        Hashtable addedSheets,
        int defaultSheet,
        int position,
        int end,
        byte[] tokens)
    {
        Workbook2 sourceBook = source.ardr();
        Workbook2 targetBook = target.ardr();
        // Compared by reference: two contexts that return the same Workbook2 count as one book,
        // and their unmapped fields are left as they are.
        bool crossBook = !ReferenceEquals(sourceBook, targetBook);
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(tokens, 0);
        }
        while (position < end)
        {
            byte token = tokens[position];
            int sheet;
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
                {
                    int length = BitConverter.ToUInt16(tokens, position + 1);
                    position += length * 2 + 3;
                    break;
                }
                case 25:
                {
                    byte attribute = tokens[position + 1];
                    if (attribute == 4)
                    {
                        int length = BitConverter.ToUInt16(tokens, position + 2);
                        position += length * 2 + 6;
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
                case 30: case 33: case 65: case 97:
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // The stored field is one-based, while nameMap keys and name lookups are
                    // zero-based. A field of 3 gives nameIndex 2, and if nameMap maps 2 to 7 the
                    // field becomes 8. With no mapping and the same book, the original value is
                    // written back unchanged.
                    int nameIndex = BitConverter.ToUInt16(tokens, position + 1) - 1;
                    int newName = nameIndex + 1;
                    if (nameMap[nameIndex] != null)
                    {
                        newName = (int)nameMap[nameIndex] + 1;
                    }
                    else if (crossBook)
                    {
                        CellFormulaSource name = sourceBook.fef().zuk(nameIndex);
                        // A source name whose tbl() is not -1 is not copied, and the whole
                        // relocation fails.
                        if (name.tbl() != -1)
                        {
                            return false;
                        }
                        int scope = target.argb();
                        // If zui finds nothing in the target for the name's taz(), the new name
                        // gets scope -1 instead of the target's argb() value.
                        if (targetBook.fef().zui(name.taz(), -1, false) == -1)
                        {
                            scope = -1;
                        }
                        int added = targetBook.fef().zuk(scope, name.tbd());
                        CellFormulaSource copy = targetBook.fef().zuk(added);
                        copy.taq(name);
                        // Recording the new index lets later tokens that refer to the same source
                        // name reuse it instead of adding another copy.
                        nameMap.Add(nameIndex, added);
                        newName = added + 1;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)newName), 0, tokens, position + 1, 2);
                    position += 5;
                    break;
                }
                case 36: case 68: case 100:
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 72: case 104:
                case 42: case 74: case 106:
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 31:
                    // Here only code 31 is a plain 9-byte skip, since codes 60, 92 and 124 are
                    // handled with the remapped cases below.
                    position += 9;
                    break;
                case 37: case 69: case 101:
                case 43: case 75: case 107:
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 57: case 89: case 121:
                    sheet = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    else if (crossBook)
                    {
                        int referencedBook = sourceBook.ffa().wuw(sheet);
                        // For these 7-byte tokens, an unmapped sheet whose wuw result equals the
                        // source book's ffe() value makes the relocation fail.
                        if (sourceBook.ffe() == referencedBook)
                        {
                            return false;
                        }
                        sheet = OffsetResolver.awdq(sheet, sourceBook, targetBook, sheetMap, addedSheets);
                        // These tokens fail when awdq returns -1, unlike the 9- and 15-byte cases
                        // below, which fall back to defaultSheet.
                        if (sheet == -1)
                        {
                            return false;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    position += 7;
                    break;
                case 58: case 90: case 122:
                // Unlike in RelocateBlock, codes 60, 92 and 124 carry a sheet field that is
                // remapped here.
                case 60: case 92: case 124:
                    sheet = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    else if (crossBook)
                    {
                        sheet = OffsetResolver.awdq(sheet, sourceBook, targetBook, sheetMap, addedSheets);
                        if (sheet == -1)
                        {
                            // The field still gets rewritten, so a sheet that cannot be resolved
                            // points at defaultSheet instead of keeping its source value.
                            sheet = defaultSheet;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    position += 9;
                    break;
                case 59: case 91: case 123:
                case 61: case 93: case 125:
                    sheet = BitConverter.ToUInt16(tokens, position + 1);
                    if (sheetMap[sheet] != null)
                    {
                        sheet = (int)sheetMap[sheet];
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    else if (crossBook)
                    {
                        sheet = OffsetResolver.awdq(sheet, sourceBook, targetBook, sheetMap, addedSheets);
                        if (sheet == -1)
                        {
                            sheet = defaultSheet;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, tokens, position + 1, 2);
                    }
                    position += 15;
                    break;
                default:
                    // An unknown code fails the relocation, whereas RelocateBlock just stops.
                    return false;
            }
        }
        // Reached only when the walk passes end with every token handled.
        return true;
    }
}
