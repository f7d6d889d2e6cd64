/*
 * Walks a byte stream of variable-length tokens and shifts the column fields of selected
 * cell-reference tokens in place, and computes how a rectangular area is cut or moved when a range
 * is taken out of it. ParseEntries reads each token's lead byte, skips the token by its size and,
 * for reference tokens whose row falls in the range, adds the shift to columns at or after
 * range.FirstY. IntersectRange and SubtractRange do not touch the buffer. They return new area
 * bounds plus flags, one with the shift on X and the other on Y. No state is shared between the
 * methods.
 */
using System;

internal partial class RecordScanner
{
    /// <summary>
    /// The largest value a 14-bit field can hold; shifted columns are capped here so they still fit
    /// the slot that ReadUInt14 reads.
    /// </summary>
    private const int MaxColumn = 16383;

    /// <summary>
    /// Edits data in place and returns nothing. Each case advances offset by its token's size.
    /// shiftReferences gates only the plain reference and area tokens; the sheet-qualified ones are
    /// gated by a sheet comparison instead.
    /// </summary>
    internal static void ParseEntries(RangeBounds range, int shift, Worksheet2 sheet, bool shiftReferences, byte[] data, int offset, int end, int reserved1, int reserved2, int reserved3, int reserved4)
    {
        int row, lastRow, column, sheetIndex, length;
        byte kind;
        // An offset of -1 means data starts with a 4-byte length prefix, e.g. a prefix of 20 gives
        // offset 4 and end 24; otherwise the caller's offset and end are used as given.
        if (offset == -1)
        {
            offset = 4;
            end = BitConverter.ToInt32(data, 0) + offset;
        }
        // end is exclusive; after each case offset points at the next token's lead byte.
        while (offset < end)
        {
            switch (data[offset])
            {
                // These tokens hold a 4-byte row at +1 and a 14-bit column at +5, 7 bytes in all.
                // The shifted column is capped at MaxColumn, as in the area cases.
                case 1:
                case 36:
                case 68:
                case 100:
                    {
                        if (shiftReferences)
                        {
                            row = BitConverter.ToInt32(data, offset + 1);
                            column = ReferenceCodec.ReadUInt14(data, offset + 5);
                            // Example: FirstX 2, LastX 9, FirstY 4, shift 3; row 5, column 6
                            // becomes 9, while column 3 is left alone.
                            if (row >= range.FirstX && row <= range.LastX && column >= range.FirstY)
                            {
                                column += shift;
                                // Example: column 16380 with shift 10 gives 16390, which is
                                // written as 16383.
                                if (column > MaxColumn)
                                {
                                    column = MaxColumn;
                                }
                                ReferenceCodec.WriteShortOffset(data, offset + 5, column, 0, false, false);
                            }
                        }
                        offset += 7;
                        break;
                    }
                // These tokens share the 7-byte size of the reference tokens above but are skipped
                // without edits.
                case 2:
                case 38:
                case 39:
                case 40:
                case 42:
                case 44:
                case 57:
                case 70:
                case 71:
                case 72:
                case 74:
                case 76:
                case 89:
                case 102:
                case 103:
                case 104:
                case 106:
                case 108:
                case 121:
                    {
                        offset += 7;
                        break;
                    }
                // Tokens made of the lead byte alone.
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
                    {
                        offset++;
                        break;
                    }
                case 23:
                    {
                        // length counts two-byte units: the lead byte, 2 count bytes and length *
                        // 2 payload bytes, so a count of 5 advances 13.
                        length = BitConverter.ToUInt16(data, offset + 1);
                        offset += length * 2 + 3;
                        break;
                    }
                case 24:
                    {
                        // The byte after the lead byte picks the size: 25 gives 14 bytes, 29 gives
                        // 6, and any other value only the lead byte.
                        if (data[offset + 1] == 25)
                        {
                            offset += 14;
                        }
                        else if (data[offset + 1] == 29)
                        {
                            offset += 6;
                        }
                        else
                        {
                            offset++;
                        }
                        break;
                    }
                // Only a kind of 4 carries a variable payload: its 2-byte count at +2 gives count + 1
                // two-byte entries after 4 fixed bytes. Every other kind is a fixed 4 bytes.
                case 25:
                    {
                        kind = data[offset + 1];
                        if (kind == 4)
                        {
                            // Example: a count of 2 advances 2 * 2 + 6 = 10 bytes.
                            offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
                        }
                        else
                        {
                            offset += 4;
                        }
                        break;
                    }
                // Fixed-size tokens in this and the following groups are skipped by size alone,
                // from 2 to 15 bytes.
                case 28:
                case 29:
                    {
                        offset += 2;
                        break;
                    }
                case 30:
                case 33:
                case 41:
                case 65:
                case 73:
                case 97:
                case 105:
                    {
                        offset += 3;
                        break;
                    }
                case 34:
                case 66:
                case 98:
                    {
                        offset += 4;
                        break;
                    }
                case 35:
                case 67:
                case 99:
                    {
                        offset += 5;
                        break;
                    }
                case 31:
                case 60:
                case 92:
                case 124:
                    {
                        offset += 9;
                        break;
                    }
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    {
                        offset += 13;
                        break;
                    }
                case 32:
                case 61:
                case 64:
                case 93:
                case 96:
                case 125:
                    {
                        offset += 15;
                        break;
                    }
                case 37:
                case 69:
                case 101:
                    {
                        // Area token: only the row at +1 is tested against the range. The columns
                        // at +9 and +11 are each tested and shifted on their own. For example,
                        // columns 2..8 with FirstY 5 and shift 3 become 2..11.
                        if (shiftReferences)
                        {
                            row = BitConverter.ToInt32(data, offset + 1);
                            if (range.FirstX <= row && range.LastX >= row)
                            {
                                column = ReferenceCodec.ReadUInt14(data, offset + 9);
                                if (column >= range.FirstY)
                                {
                                    column += shift;
                                    if (column > MaxColumn)
                                    {
                                        column = MaxColumn;
                                    }
                                    ReferenceCodec.WriteShortOffset(data, offset + 9, column, 0, false, false);
                                }
                                column = ReferenceCodec.ReadUInt14(data, offset + 11);
                                if (column >= range.FirstY)
                                {
                                    column += shift;
                                    if (column > MaxColumn)
                                    {
                                        column = MaxColumn;
                                    }
                                    ReferenceCodec.WriteShortOffset(data, offset + 11, column, 0, false, false);
                                }
                            }
                        }
                        offset += 13;
                        break;
                    }
                case 58:
                case 90:
                case 122:
                    {
                        // Sheet-qualified reference: a 2-byte sheet index at +1, the row at +3 and
                        // the column at +7. It is edited whatever shiftReferences says, but only
                        // when sheet.Records().rgr().kma(sheetIndex) equals sheet.RowCount().
                        sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            row = BitConverter.ToInt32(data, offset + 3);
                            column = ReferenceCodec.ReadUInt14(data, offset + 7);
                            if (row >= range.FirstX && row <= range.LastX && column >= range.FirstY)
                            {
                                column += shift;
                                if (column > MaxColumn)
                                {
                                    column = MaxColumn;
                                }
                                ReferenceCodec.WriteShortOffset(data, offset + 7, column, 0, false, false);
                            }
                        }
                        offset += 9;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        sheetIndex = BitConverter.ToUInt16(data, offset + 1);
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            row = BitConverter.ToInt32(data, offset + 3);
                            lastRow = BitConverter.ToInt32(data, offset + 7);
                            // Unlike the unqualified area, both rows are read and the whole row
                            // span must lie in the range. With FirstX 2 and LastX 9, rows 3..12
                            // leave the columns untouched.
                            if (range.FirstX <= row && range.LastX >= lastRow)
                            {
                                column = ReferenceCodec.ReadUInt14(data, offset + 11);
                                if (column >= range.FirstY)
                                {
                                    column += shift;
                                    if (column > MaxColumn)
                                    {
                                        column = MaxColumn;
                                    }
                                    ReferenceCodec.WriteShortOffset(data, offset + 11, column, 0, false, false);
                                }
                                column = ReferenceCodec.ReadUInt14(data, offset + 13);
                                if (column >= range.FirstY)
                                {
                                    column += shift;
                                    if (column > MaxColumn)
                                    {
                                        column = MaxColumn;
                                    }
                                    ReferenceCodec.WriteShortOffset(data, offset + 13, column, 0, false, false);
                                }
                            }
                        }
                        offset += 15;
                        break;
                    }
                // Any lead byte not listed ends the walk at once, and all later tokens are left
                // unchanged.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Computes the area firstX..lastX by firstY..lastY after range is taken out, pulling later X
    /// positions back by shift. removed is set when range covers the whole area. changed is set
    /// when the result holds new bounds. When both are false the area is unaffected and the result
    /// is default (all zeros), so callers must read the flags before the bounds.
    /// </summary>
    internal static RangeBounds IntersectRange(RangeBounds range, int shift, int firstX, int firstY, int lastX, int lastY, out bool changed, out bool removed)
    {
        RangeBounds result = default(RangeBounds);
        changed = false;
        removed = false;
        // Range starts after the area on Y, so they cannot overlap.
        if (range.FirstY > lastY)
        {
            return result;
        }
        if (range.FirstY <= firstY)
        {
            if (range.LastY < firstY)
            {
                return result;
            }
            // Range spans the area's whole Y extent, so the area is cut or moved on X.
            if (range.LastY >= lastY)
            {
                // Range lies wholly before the area on X, so the whole area moves back: X 10..15
                // with shift 3 becomes 7..12.
                if (range.LastX < firstX)
                {
                    changed = true;
                    result.FirstX = firstX - shift;
                    result.LastX = lastX - shift;
                    result.FirstY = firstY;
                    result.LastY = lastY;
                    return result;
                }
                if (range.LastX >= lastX)
                {
                    if (range.FirstX <= firstX)
                    {
                        removed = true;
                        return result;
                    }
                    if (range.FirstX > lastX)
                    {
                        return result;
                    }
                    // Range starts inside the area on X and runs past it: the part before it is
                    // kept unshifted, e.g. X 5..20 with range.FirstX 12 becomes 5..11.
                    changed = true;
                    result.FirstX = firstX;
                    result.LastX = range.FirstX - 1;
                    result.FirstY = firstY;
                    result.LastY = lastY;
                    return result;
                }
                // Range ends inside the area on X. For X 5..20 and a range of X 8..10 with shift
                // 3, the result is 5..17. For a range of X 2..10 with shift 9, it is 11 - 9 = 2 up
                // to 11.
                changed = true;
                if (range.FirstX > firstX)
                {
                    result.FirstX = firstX;
                }
                else
                {
                    result.FirstX = range.LastX + 1 - shift;
                }
                result.LastX = lastX - shift;
                result.FirstY = firstY;
                result.LastY = lastY;
                return result;
            }
            // Range ends inside the area on Y. Only when it covers all of the X extent does the
            // area lose its leading Y part, with no shift: Y 4..10 with range.LastY 6 becomes
            // 7..10.
            if (range.FirstX > firstX)
            {
                return result;
            }
            if (range.LastX < lastX)
            {
                return result;
            }
            changed = true;
            result.FirstX = firstX;
            result.LastX = lastX;
            result.FirstY = range.LastY + 1;
            result.LastY = lastY;
            return result;
        }
        // The deletion starts inside the area on Y: the area keeps the Y part before range.FirstY,
        // provided range covers all of its X extent and reaches past lastY.
        if (range.FirstX > firstX)
        {
            return result;
        }
        if (range.LastX < lastX)
        {
            return result;
        }
        if (range.LastY < lastY)
        {
            return result;
        }
        // Example: Y 4..10 with range.FirstY 7 becomes 4..6.
        changed = true;
        result.FirstX = firstX;
        result.LastX = lastX;
        result.FirstY = firstY;
        result.LastY = range.FirstY - 1;
        return result;
    }

    /// <summary>
    /// The same decision tree as IntersectRange with the roles of X and Y swapped: the shift
    /// applies to Y positions, and X is only cut, never shifted. The flags and the default result
    /// on no change work the same way.
    /// </summary>
    internal static RangeBounds SubtractRange(RangeBounds range, int shift, int firstX, int firstY, int lastX, int lastY, out bool changed, out bool removed)
    {
        RangeBounds result = default(RangeBounds);
        changed = false;
        removed = false;
        // Range starts after the area on X, so they cannot overlap.
        if (range.FirstX > lastX)
        {
            return result;
        }
        if (range.FirstX <= firstX)
        {
            if (range.LastX < firstX)
            {
                return result;
            }
            // Range spans the area's whole X extent, so the area is cut or moved on Y.
            if (range.LastX >= lastX)
            {
                // Range lies wholly before the area on Y, so the area moves back: Y 10..15 with
                // shift 2 becomes 8..13.
                if (range.LastY < firstY)
                {
                    changed = true;
                    result.FirstX = firstX;
                    result.LastX = lastX;
                    result.FirstY = firstY - shift;
                    result.LastY = lastY - shift;
                    return result;
                }
                if (range.LastY >= lastY)
                {
                    if (range.FirstY <= firstY)
                    {
                        removed = true;
                        return result;
                    }
                    if (range.FirstY > lastY)
                    {
                        return result;
                    }
                    // Range starts inside the area on Y: keep the part before it, e.g. Y 5..20
                    // with range.FirstY 12 becomes 5..11.
                    changed = true;
                    result.FirstX = firstX;
                    result.LastX = lastX;
                    result.FirstY = firstY;
                    result.LastY = range.FirstY - 1;
                    return result;
                }
                // Range ends inside the area on Y. For Y 5..20 and a range of Y 8..10 with shift
                // 3, the result is 5..17.
                changed = true;
                result.FirstX = firstX;
                result.LastX = lastX;
                if (range.FirstY > firstY)
                {
                    result.FirstY = firstY;
                }
                else
                {
                    result.FirstY = range.LastY + 1 - shift;
                }
                result.LastY = lastY - shift;
                return result;
            }
            // Range ends inside the area on X. It must cover all of the Y extent, and the area
            // keeps X from range.LastX + 1 unshifted.
            if (range.FirstY > firstY)
            {
                return result;
            }
            if (range.LastY < lastY)
            {
                return result;
            }
            changed = true;
            result.FirstX = range.LastX + 1;
            result.LastX = lastX;
            result.FirstY = firstY;
            result.LastY = lastY;
            return result;
        }
        // Range starts inside the area on X. It must reach past lastX and cover all of Y, and the
        // area keeps X up to range.FirstX - 1.
        if (range.LastX < lastX)
        {
            return result;
        }
        if (range.FirstY > firstY)
        {
            return result;
        }
        if (range.LastY < lastY)
        {
            return result;
        }
        changed = true;
        result.FirstX = firstX;
        result.LastX = range.FirstX - 1;
        result.FirstY = firstY;
        result.LastY = lastY;
        return result;
    }
}
