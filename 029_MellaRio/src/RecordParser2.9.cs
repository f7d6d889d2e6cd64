/*
 * Walks a formula's token bytes from start up to end, moving past each token by its encoded size
 * and adding each cell or range reference it finds to the shared references list through
 * AddIfAbsent. Defined names, external names and array formulas are followed by recursing into
 * their own length-prefixed token arrays. References from every level therefore land in the same
 * list. While inside an external name, references are tagged with that link's target, and further
 * names are not expanded. An unknown token id stops the walk.
 */
using System;

internal partial class RecordParser2
{
    /// <summary>
    /// Pass start as -1 to parse a stand-alone token array whose first four bytes hold its length;
    /// end is then recomputed and the passed value ignored. baseRow and baseColumn anchor relative
    /// references, and isExternal, linkTarget and sheetName are stamped onto each Condition2 built
    /// from plain cell and area tokens. Every exit returns false, including the array-formula
    /// branch, which returns the nested call's result, so callers get their output from the
    /// references list.
    /// </summary>
    internal static bool ParseRecords(byte[] tokens, int start, int end, int baseRow, int baseColumn, Workbook2 workbook, Worksheet2 worksheet, UniqueItemList references, bool isExternal, string linkTarget, string sheetName)
    {
        int position = start;
        if (position == -1)
        {
            position = 4;
            // An array of four bytes or fewer has no room for tokens after the length prefix.
            if (tokens.Length <= 4)
            {
                return false;
            }
            // Token data starts after the four-byte prefix, so end is the stored length plus 4; a
            // stored length of 10 gives end 14.
            end = BitConverter.ToInt32(tokens, 0) + position;
        }
        // Each case must advance position by exactly its token's size; a wrong step would make
        // later operand bytes be read as token ids.
        while (position < end)
        {
            switch (tokens[position])
            {
                case 1:
                    {
                        // Token 1 carries a 4-byte row at +1 and a column at +5, seven bytes in
                        // all.
                        int row = BitConverter.ToInt32(tokens, position + 1);
                        int column = CellRefCodec.ReadColumnIndex(tokens, position + 5);
                        EvaluationContext2 cell = worksheet.GetCellContext(row, column);
                        // When a cell context exists at that row and column, the rest of this
                        // stream is abandoned and the parse continues in that cell's array formula
                        // tokens, returning directly from there.
                        if (cell != null)
                        {
                            ArrayFormula arrayFormula = cell.GetArrayFormula();
                            tokens = arrayFormula.GetTokens();
                            return ParseRecords(tokens, -1, -1, baseRow, baseColumn, workbook, worksheet, references, isExternal, linkTarget, sheetName);
                        }
                        position += 7;
                        break;
                    }
                // Ids 3 to 22 have no operand, so only the id byte is consumed.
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
                    {
                        // The operand is a 16-bit count followed by two bytes per counted unit, so
                        // the size is 1 + 2 + 2 × count; a count of 5 gives 13 bytes.
                        int length = BitConverter.ToUInt16(tokens, position + 1);
                        position += length * 2 + 3;
                        break;
                    }
                case 24:
                    {
                        byte subType = tokens[position + 1];
                        // For any subtype other than 25 or 29, only the id byte is consumed, and
                        // the subtype byte is then read as the next token id.
                        if (subType == 25)
                        {
                            position += 14;
                        }
                        else if (subType == 29)
                        {
                            position += 6;
                        }
                        else
                        {
                            position++;
                        }
                        break;
                    }
                case 25:
                    {
                        byte attribute = tokens[position + 1];
                        // Attribute 4 holds a 16-bit count at +2 followed by two-byte entries, so
                        // a count of 3 skips 3 × 2 + 6 = 12 bytes; every other attribute takes
                        // four bytes.
                        if (attribute == 4)
                        {
                            ushort length = BitConverter.ToUInt16(tokens, position + 2);
                            position += length * 2 + 6;
                        }
                        else
                        {
                            position += 4;
                        }
                        break;
                    }
                // Ids that differ by 32 share a layout, so each group below lists the variants of
                // one operand shape with its fixed size.
                case 28:
                case 29:
                    position += 2;
                    break;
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
                case 2:
                case 40:
                case 42:
                case 72:
                case 74:
                case 104:
                case 106:
                    position += 7;
                    break;
                case 31:
                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    position += 15;
                    break;
                case 35:
                case 67:
                case 99:
                    {
                        // Names are expanded only outside external-name parsing. The index is
                        // stored 1-based, so a stored 1 selects the first defined name. A name
                        // without tokens is skipped, the nested call's return value is ignored,
                        // and the five-byte step applies in every case.
                        if (!isExternal)
                        {
                            int nameIndex = BitConverter.ToUInt16(tokens, position + 1) - 1;
                            CellFormulaSource definedName = workbook.GetNames().GetItem(nameIndex);
                            byte[] nameTokens = definedName.GetTokens();
                            if (nameTokens != null)
                            {
                                ParseRecords(nameTokens, -1, -1, baseRow, baseColumn, workbook, worksheet, references, isExternal, linkTarget, sheetName);
                            }
                        }
                        position += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                    {
                        int row = BitConverter.ToInt32(tokens, position + 1);
                        int column = CellRefCodec.ReadColumnIndex(tokens, position + 5);
                        // Absolute cell references are recorded as they stand, with no adjustment
                        // for baseRow or baseColumn.
                        references.AddIfAbsent(new Condition2(isExternal, linkTarget, sheetName, row, column));
                        position += 7;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        // Area layout: first and last row at +1 and +5, first and last column at
                        // +9 and +11, thirteen bytes in all.
                        int row = BitConverter.ToInt32(tokens, position + 1);
                        int lastRow = BitConverter.ToInt32(tokens, position + 5);
                        int column = CellRefCodec.ReadColumnIndex(tokens, position + 9);
                        int lastColumn = CellRefCodec.ReadColumnIndex(tokens, position + 11);
                        references.AddIfAbsent(new Condition2(isExternal, linkTarget, sheetName, row, column, lastRow, lastColumn));
                        position += 13;
                        break;
                    }
                case 44:
                case 76:
                case 108:
                    {
                        // Relative cell: the byte at +6 goes to both resolvers together with
                        // baseRow and baseColumn, so the same token yields different cells for
                        // different anchors.
                        int row = CellRefCodec.ResolveRelativeRow(tokens, position + 1, baseRow, tokens[position + 6]);
                        int column = CellRefCodec.ResolveRelativeColumn(tokens, position + 5, baseColumn, tokens[position + 6]);
                        references.AddIfAbsent(new Condition2(isExternal, linkTarget, sheetName, row, column));
                        position += 7;
                        break;
                    }
                case 45:
                case 77:
                case 109:
                    {
                        // The first corner resolves with the flag byte at +10 and the last corner
                        // with the byte at +12.
                        int row = CellRefCodec.ResolveRelativeRow(tokens, position + 1, baseRow, tokens[position + 10]);
                        int lastRow = CellRefCodec.ResolveRelativeRow(tokens, position + 5, baseRow, tokens[position + 12]);
                        int column = CellRefCodec.ResolveRelativeColumn(tokens, position + 9, baseColumn, tokens[position + 10]);
                        int lastColumn = CellRefCodec.ResolveRelativeColumn(tokens, position + 11, baseColumn, tokens[position + 12]);
                        references.AddIfAbsent(new Condition2(isExternal, linkTarget, sheetName, row, column, lastRow, lastColumn));
                        position += 13;
                        break;
                    }
                case 57:
                case 89:
                case 121:
                    {
                        if (!isExternal)
                        {
                            // The 16-bit value at +1 is mapped to a link index through the
                            // reference table, and the 1-based index at +3 picks the external
                            // name. Its tokens are parsed with isExternal set and the link's
                            // encoded target, so names nested inside it are not followed.
                            int refIndex = BitConverter.ToUInt16(tokens, position + 1);
                            int linkIndex = workbook.GetReferenceTable().GetLinkIndex(refIndex);
                            int nameIndex = BitConverter.ToUInt16(tokens, position + 3) - 1;
                            ExternalLink link = workbook.GetExternalLinks().GetLink(linkIndex);
                            FormulaRecord externalName = (FormulaRecord)link.ExternalNames[nameIndex];
                            ParseRecords(externalName.Tokens, -1, -1, baseRow, baseColumn, workbook, worksheet, references, true, link.GetEncodedTarget(), sheetName);
                        }
                        position += 7;
                        break;
                    }
                case 58:
                case 90:
                case 122:
                    {
                        int refIndex = BitConverter.ToUInt16(tokens, position + 1);
                        int linkIndex = workbook.GetReferenceTable().GetLinkIndex(refIndex);
                        int sheetIndex = workbook.GetReferenceTable().GetSheetIndex(refIndex);
                        int row = BitConverter.ToInt32(tokens, position + 3);
                        int column = CellRefCodec.ReadColumnIndex(tokens, position + 7);
                        // Only outside an external name does a reference to this workbook's own
                        // link become a local reference named by its sheet. Inside an external
                        // name, even the local link index takes the external branch.
                        if (!isExternal && linkIndex == workbook.GetLocalLinkIndex())
                        {
                            // A sheet index outside the workbook's sheet range adds nothing.
                            if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                            {
                                string localSheetName = workbook.GetSheet(sheetIndex).GetName();
                                references.AddIfAbsent(new Condition2(false, linkTarget, localSheetName, row, column));
                            }
                        }
                        else
                        {
                            // The reference is tagged with the link's encoded target and the sheet
                            // name at that index in the link's list; a null list or an
                            // out-of-range index adds nothing.
                            ExternalLink link = workbook.GetExternalLinks().GetLink(linkIndex);
                            string[] sheetNames = link.SheetNames;
                            if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                            {
                                references.AddIfAbsent(new Condition2(true, link.GetEncodedTarget(), sheetNames[sheetIndex], row, column));
                            }
                        }
                        position += 9;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        int refIndex = BitConverter.ToUInt16(tokens, position + 1);
                        int linkIndex = workbook.GetReferenceTable().GetLinkIndex(refIndex);
                        int sheetIndex = workbook.GetReferenceTable().GetSheetIndex(refIndex);
                        int row = BitConverter.ToInt32(tokens, position + 3);
                        int lastRow = BitConverter.ToInt32(tokens, position + 7);
                        int column = CellRefCodec.ReadColumnIndex(tokens, position + 11);
                        int lastColumn = CellRefCodec.ReadColumnIndex(tokens, position + 13);
                        // Resolved like the 3D cell case, with the row pair at +3 and +7 and the
                        // column pair at +11 and +13, fifteen bytes in all.
                        if (!isExternal && linkIndex == workbook.GetLocalLinkIndex())
                        {
                            if (sheetIndex >= 0 && sheetIndex < workbook.Count)
                            {
                                string localSheetName = workbook.GetSheet(sheetIndex).GetName();
                                references.AddIfAbsent(new Condition2(false, linkTarget, localSheetName, row, column, lastRow, lastColumn));
                            }
                        }
                        else
                        {
                            ExternalLink link = workbook.GetExternalLinks().GetLink(linkIndex);
                            string[] sheetNames = workbook.GetExternalLinks().GetLink(linkIndex).SheetNames;
                            if (sheetNames != null && sheetIndex >= 0 && sheetIndex < sheetNames.Length)
                            {
                                references.AddIfAbsent(new Condition2(true, link.GetEncodedTarget(), sheetNames[sheetIndex], row, column, lastRow, lastColumn));
                            }
                        }
                        position += 15;
                        break;
                    }
                default:
                    // An unrecognised id ends the walk at once, so any references after it are not
                    // collected.
                    return false;
            }
        }
        // Reaching end after the last token also returns false.
        return false;
    }
}
