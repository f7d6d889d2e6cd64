/*
 * Walks a formula token stream, using each token's leading tag byte to decide how many bytes to
 * step over, in two passes that share one layout of token sizes. RelocateCommands rewrites, in
 * place, the row and column fields of cell and area reference tokens. References inside the source
 * range move to the destination, and references that lie only inside the destination are retagged.
 * ValidateCommands only reads the stream and reports whether a tag from the 0x2C or 0x2D families
 * appears before an unhandled tag or the end. Both take either an explicit byte window or -1,
 * which reads the window from a length prefix; row fields are read as 4-byte integers and column
 * fields through CellRefCodec.
 */
using System;

internal partial class RecordParser2
{
    // Moves the references of a formula token stream that point into the source range to the destination.
    // References that fall inside the destination but not inside the source are turned into error references.
    internal static void RelocateCommands(CellRange5 range, int nRowDiff, int nColDiff, WorkbookContext book, bool bLocalRefs, byte[] pData, int nOffset, int nEndOffset)
    {
        // An offset of -1 means the buffer starts with a 4-byte token length, so tokens begin at 4
        // and end at length + 4; a length of 20 gives the window 4 to 23, with nEndOffset 24.
        if (nOffset == -1)
        {
            nOffset = 4;
            nEndOffset = BitConverter.ToInt32(pData, 0) + nOffset;
        }

        // nRowDiff and nColDiff act as the destination's first row and column, so the destination
        // spans the same number of rows and columns as the source; with nRowDiff 10, afra 2 and
        // lastColumn 5, nDestLastRow is 10 + 5 - 2 = 13.
        int nDestLastRow = nRowDiff + range.lastColumn - range.afra;
        int nDestLastCol = nColDiff + range.afrd - range.afrc;

        // Each case must advance nOffset by the exact size of its token, or every following tag is
        // read from the middle of a token.
        while (nOffset < nEndOffset)
        {
            switch (pData[nOffset])
            {
                case 0x01:
                case 0x02:
                    nOffset += 7;
                    break;

                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    nOffset++;
                    break;

                case 0x17:
                {
                    // The length is a 2-byte character count at two bytes per character after a
                    // 3-byte header, so a 5-character string moves the offset by 13.
                    int nCharCount = BitConverter.ToUInt16(pData, nOffset + 1);
                    nOffset += nCharCount * 2 + 3;
                    break;
                }

                case 0x18:
                    // The byte after 0x18 picks the size: 14 bytes when it is 0x19, 6 when it is
                    // 0x1D, and only the tag byte otherwise.
                    if (pData[nOffset + 1] == 0x19)
                    {
                        nOffset += 14;
                    }
                    else if (pData[nOffset + 1] == 0x1D)
                    {
                        nOffset += 6;
                    }
                    else
                    {
                        nOffset++;
                    }
                    break;

                case 0x19:
                {
                    // Only attribute type 4 carries a variable-length payload; with usSkip 6 the
                    // token takes 18 bytes, and every other type takes a fixed 4.
                    byte bAttrType = pData[nOffset + 1];
                    if (bAttrType == 4)
                    {
                        ushort usSkip = BitConverter.ToUInt16(pData, nOffset + 2);
                        nOffset += usSkip * 2 + 6;
                    }
                    else
                    {
                        nOffset += 4;
                    }
                    break;
                }

                case 0x1C:
                case 0x1D:
                    nOffset += 2;
                    break;

                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                    nOffset += 3;
                    break;

                case 0x1F:
                    nOffset += 9;
                    break;

                case 0x20: case 0x40: case 0x60:
                    nOffset += 15;
                    break;

                case 0x22: case 0x42: case 0x62:
                    nOffset += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                    nOffset += 5;
                    break;

                case 0x24: case 0x44: case 0x64:
                {
                    // With bLocalRefs false, single-cell tokens of this family are skipped
                    // unchanged, though the sheet-qualified tokens further down are still checked.
                    if (bLocalRefs)
                    {
                        int nRow = BitConverter.ToInt32(pData, nOffset + 1);
                        int nCol = CellRefCodec.ReadColumnIndex(pData, nOffset + 5);
                        // afra and lastColumn bound the source rows and afrc and afrd bound its
                        // columns, both inclusive; the source test wins, so a cell lying in both
                        // ranges is moved, not retagged.
                        if (nRow >= range.afra && nRow <= range.lastColumn
                            && nCol >= range.afrc && nCol <= range.afrd)
                        {
                            // A cell keeps its position relative to the source corner: with afra 2
                            // and nRowDiff 10, row 3 becomes 10 + 3 - 2 = 11.
                            nRow = nRowDiff + nRow - range.afra;
                            nCol = nColDiff + nCol - range.afrc;
                            CellRefCodec.WriteRowReference(pData, nOffset + 1, nRow, 0, false, false);
                            CellRefCodec.WriteColumnReference(pData, nOffset + 5, nCol, 0, false, false);
                        }
                        else if (nRow >= nRowDiff && nRow <= nDestLastRow
                            && nCol >= nColDiff && nCol <= nDestLastCol)
                        {
                            // Adding 6 turns 0x24 into 0x2A, a tag the walk also steps over by 7
                            // bytes, so the token keeps its length and the rest of the stream
                            // stays aligned.
                            pData[nOffset] = (byte)(pData[nOffset] + 6);
                        }
                    }
                    // The token is one tag byte, a 4-byte row and column data reaching to offset
                    // 7.
                    nOffset += 7;
                    break;
                }

                case 0x25: case 0x45: case 0x65:
                {
                    if (bLocalRefs)
                    {
                        // An area token stores the first row at +1, the last row at +5, and the
                        // first and last columns at +9 and +11, for 13 bytes in total.
                        int nFirstRow = BitConverter.ToInt32(pData, nOffset + 1);
                        int nFirstCol = CellRefCodec.ReadColumnIndex(pData, nOffset + 9);
                        int nLastRow = BitConverter.ToInt32(pData, nOffset + 5);
                        int nLastCol = CellRefCodec.ReadColumnIndex(pData, nOffset + 11);
                        // The whole area must lie inside the source: the first row and column are
                        // tested against the lower bounds and the last row and column against the
                        // upper bounds. An area that only overlaps the source is neither moved nor
                        // retagged.
                        if (nFirstRow >= range.afra && nLastRow <= range.lastColumn
                            && nFirstCol >= range.afrc && nLastCol <= range.afrd)
                        {
                            nFirstRow = nRowDiff + nFirstRow - range.afra;
                            nFirstCol = nColDiff + nFirstCol - range.afrc;
                            CellRefCodec.WriteRowReference(pData, nOffset + 1, nFirstRow, 0, false, false);
                            CellRefCodec.WriteColumnReference(pData, nOffset + 9, nFirstCol, 0, false, false);
                            // Both corners shift by the same amount, so the moved area keeps its
                            // size.
                            nLastRow = nRowDiff + nLastRow - range.afra;
                            nLastCol = nColDiff + nLastCol - range.afrc;
                            CellRefCodec.WriteRowReference(pData, nOffset + 5, nLastRow, 0, false, false);
                            CellRefCodec.WriteColumnReference(pData, nOffset + 11, nLastCol, 0, false, false);
                        }
                        else if (nFirstRow >= nRowDiff && nLastRow <= nDestLastRow
                            && nFirstCol >= nColDiff && nLastCol <= nDestLastCol)
                        {
                            // Adding 6 turns 0x25 into 0x2B, which is also 13 bytes long, so the
                            // token size is unchanged.
                            pData[nOffset] = (byte)(pData[nOffset] + 6);
                        }
                    }
                    nOffset += 13;
                    break;
                }

                case 0x26: case 0x46: case 0x66:
                case 0x27: case 0x47: case 0x67:
                case 0x28: case 0x48: case 0x68:
                case 0x2A: case 0x4A: case 0x6A:
                case 0x2C: case 0x4C: case 0x6C:
                case 0x39: case 0x59: case 0x79:
                    nOffset += 7;
                    break;

                case 0x29: case 0x49: case 0x69:
                    nOffset += 3;
                    break;

                case 0x2B: case 0x4B: case 0x6B:
                case 0x2D: case 0x4D: case 0x6D:
                    nOffset += 13;
                    break;

                case 0x3A: case 0x5A: case 0x7A:
                {
                    // These tokens carry a 2-byte sheet index at +1 before the row at +3 and the
                    // column at +7. They are handled only when the sheet looked up through book
                    // equals book.argb(), regardless of bLocalRefs.
                    int nSheet = BitConverter.ToUInt16(pData, nOffset + 1);
                    if (book.ardr().ffa().wuv(nSheet) == book.argb())
                    {
                        int nRow = BitConverter.ToInt32(pData, nOffset + 3);
                        int nCol = CellRefCodec.ReadColumnIndex(pData, nOffset + 7);
                        if (nRow >= range.afra && nRow <= range.lastColumn
                            && nCol >= range.afrc && nCol <= range.afrd)
                        {
                            nRow = nRowDiff + nRow - range.afra;
                            nCol = nColDiff + nCol - range.afrc;
                            CellRefCodec.WriteRowReference(pData, nOffset + 3, nRow, 0, false, false);
                            CellRefCodec.WriteColumnReference(pData, nOffset + 7, nCol, 0, false, false);
                        }
                        else if (nRow >= nRowDiff && nRow <= nDestLastRow
                            && nCol >= nColDiff && nCol <= nDestLastCol)
                        {
                            // Here the retag adds only 2, turning 0x3A into 0x3C, which the walk
                            // also steps over by 9 bytes, so alignment holds.
                            pData[nOffset] = (byte)(pData[nOffset] + 2);
                        }
                    }
                    nOffset += 9;
                    break;
                }

                case 0x3B: case 0x5B: case 0x7B:
                {
                    int nSheet = BitConverter.ToUInt16(pData, nOffset + 1);
                    // The area form adds the same 2-byte sheet index, with rows at +3 and +7 and
                    // columns at +11 and +13, for 15 bytes; the same whole-area rules apply as for
                    // the 0x25 family.
                    if (book.ardr().ffa().wuv(nSheet) == book.argb())
                    {
                        int nFirstRow = BitConverter.ToInt32(pData, nOffset + 3);
                        int nFirstCol = CellRefCodec.ReadColumnIndex(pData, nOffset + 11);
                        int nLastRow = BitConverter.ToInt32(pData, nOffset + 7);
                        int nLastCol = CellRefCodec.ReadColumnIndex(pData, nOffset + 13);
                        if (nFirstRow >= range.afra && nLastRow <= range.lastColumn
                            && nFirstCol >= range.afrc && nLastCol <= range.afrd)
                        {
                            nFirstRow = nRowDiff + nFirstRow - range.afra;
                            nFirstCol = nColDiff + nFirstCol - range.afrc;
                            CellRefCodec.WriteRowReference(pData, nOffset + 3, nFirstRow, 0, false, false);
                            CellRefCodec.WriteColumnReference(pData, nOffset + 11, nFirstCol, 0, false, false);
                            nLastRow = nRowDiff + nLastRow - range.afra;
                            nLastCol = nColDiff + nLastCol - range.afrc;
                            CellRefCodec.WriteRowReference(pData, nOffset + 7, nLastRow, 0, false, false);
                            CellRefCodec.WriteColumnReference(pData, nOffset + 13, nLastCol, 0, false, false);
                        }
                        else if (nFirstRow >= nRowDiff && nLastRow <= nDestLastRow
                            && nFirstCol >= nColDiff && nLastCol <= nDestLastCol)
                        {
                            // Adding 2 turns 0x3B into 0x3D, which is also 15 bytes long.
                            pData[nOffset] = (byte)(pData[nOffset] + 2);
                        }
                    }
                    nOffset += 15;
                    break;
                }

                case 0x3C: case 0x5C: case 0x7C:
                    nOffset += 9;
                    break;

                case 0x3D: case 0x5D: case 0x7D:
                    nOffset += 15;
                    break;

                // An unlisted tag ends the walk at once, since its size is unknown; the tokens
                // after it are left untouched.
                default:
                    return;
            }
        }
    }

    // Returns true when the formula token stream holds a relative (shared formula) reference.
    internal static bool ValidateCommands(byte[] pData, int nOffset, int nEndOffset)
    {
        // The same -1 convention as RelocateCommands: a 4-byte length prefix, with tokens starting
        // at offset 4.
        if (nOffset == -1)
        {
            nOffset = 4;
            nEndOffset = BitConverter.ToInt32(pData, 0) + nOffset;
        }

        // The size table matches RelocateCommands for every tag this switch handles, so both walks
        // land on the same token boundaries.
        while (nOffset < nEndOffset)
        {
            switch (pData[nOffset])
            {
                case 0x01:
                case 0x02:
                    nOffset += 7;
                    break;

                case 0x03: case 0x04: case 0x05: case 0x06: case 0x07:
                case 0x08: case 0x09: case 0x0A: case 0x0B: case 0x0C:
                case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11:
                case 0x12: case 0x13: case 0x14: case 0x15: case 0x16:
                    nOffset++;
                    break;

                case 0x17:
                {
                    int nCharCount = BitConverter.ToUInt16(pData, nOffset + 1);
                    nOffset += nCharCount * 2 + 3;
                    break;
                }

                case 0x19:
                {
                    byte bAttrType = pData[nOffset + 1];
                    if (bAttrType == 4)
                    {
                        ushort usSkip = BitConverter.ToUInt16(pData, nOffset + 2);
                        nOffset += usSkip * 2 + 6;
                    }
                    else
                    {
                        nOffset += 4;
                    }
                    break;
                }

                case 0x1C:
                case 0x1D:
                    nOffset += 2;
                    break;

                case 0x1E:
                case 0x21: case 0x41: case 0x61:
                case 0x29: case 0x49: case 0x69:
                    nOffset += 3;
                    break;

                case 0x1F:
                    nOffset += 9;
                    break;

                case 0x20: case 0x40: case 0x60:
                    nOffset += 15;
                    break;

                case 0x22: case 0x42: case 0x62:
                    nOffset += 4;
                    break;

                case 0x23: case 0x43: case 0x63:
                    nOffset += 5;
                    break;

                case 0x24: case 0x44: case 0x64:
                case 0x28: case 0x48: case 0x68:
                case 0x2A: case 0x4A: case 0x6A:
                case 0x39: case 0x59: case 0x79:
                    nOffset += 7;
                    break;

                case 0x25: case 0x45: case 0x65:
                case 0x2B: case 0x4B: case 0x6B:
                    nOffset += 13;
                    break;

                // The first token of these two families ends the walk with true, without reading
                // the rest of the stream.
                case 0x2C: case 0x4C: case 0x6C:
                case 0x2D: case 0x4D: case 0x6D:
                    return true;

                case 0x3A: case 0x5A: case 0x7A:
                case 0x3C: case 0x5C: case 0x7C:
                    nOffset += 9;
                    break;

                case 0x3B: case 0x5B: case 0x7B:
                case 0x3D: case 0x5D: case 0x7D:
                    nOffset += 15;
                    break;

                // An unlisted tag stops the scan with false, even if a matching token appears
                // later in the buffer.
                default:
                    return false;
            }
        }

        // Reaching nEndOffset without meeting a 0x2C or 0x2D family tag gives false; an empty
        // window, where nOffset already equals nEndOffset, also lands here.
        return false;
    }
}
