/*
 * Walks a byte-encoded formula token stream, either skipping each token or decoding references,
 * strings, #REF errors and array constants into objects. Two cursors are kept: m_index moves
 * through the token bytes, and m_arrayIndex moves through a separate block of array constants
 * stored after the tokens. Deserialize must run first to set both cursors and the end offset. Each
 * read method decodes the token under m_index and advances past it. Array tokens also consume data
 * at m_arrayIndex, so array tokens must be visited in stream order, through either SkipArray or
 * ReadArrayConstants, for later array data to line up.
 */
using System;
using System.Text;

internal class FormulaTokenReader : FormulaReaderBase
{
    /// <summary>
    /// When ID is negative, the four bytes at index hold the token-stream length, and tokens start
    /// just after them. Otherwise ID is taken directly as the end offset. m_arrayIndex always
    /// begins at or after m_end, because array constants follow the tokens.
    /// </summary>
    public override void Deserialize(byte[] bytes, int index, int ID)
    {
        this.m_data = bytes;
        if (ID < 0)
        {
            this.m_index = index + 4;
            this.m_end = this.m_index + BitConverter.ToInt32(this.m_data, index);
            // Four bytes past the token end are skipped before array data begins. Example: index
            // 10 with a stored length of 20 gives m_index 14, m_end 34 and m_arrayIndex 38.
            this.m_arrayIndex = this.m_end + 4;
        }
        else
        {
            this.m_index = index;
            this.m_end = ID;
            this.m_arrayIndex = this.m_end;
        }
    }

    /// <summary>
    /// Advances m_index past the current token by that token's fixed or encoded size and returns
    /// true. Ids not listed here are passed to the base class.
    /// </summary>
    public override bool MoveToNextToken()
    {
        byte currentPtg = this.m_data[this.m_index];
        switch (currentPtg)
        {
            case 1: // PtgExp
            case 2: // PtgTbl
                this.m_index += 7;
                return true;

            case 23: // PtgStr
                // A string token is a 1-byte id, a 2-byte character count and two bytes per UTF-16
                // character. A count of 5 moves the cursor 3 + 10 = 13 bytes.
                this.m_index += 3 + 2 * BitConverter.ToUInt16(this.m_data, this.m_index + 1);
                return true;

            case 32: // PtgArray
            case 64: // PtgArray
            case 96: // PtgArray
                // The array's values live in the constant block, not in the token, so m_arrayIndex
                // has to be moved past them here. Otherwise the next array token would read this
                // array's data.
                this.SkipArray();
                this.m_index += 15;
                return true;

            case 36: // PtgRef
            case 42: // PtgRefErr
            case 44: // PtgRefN
            case 68: // PtgRef
            case 74: // PtgRefErr
            case 76: // PtgRefN
            case 100: // PtgRef
            case 106: // PtgRefErr
            case 108: // PtgRefN
                this.m_index += 7;
                return true;

            case 37: // PtgArea
            case 43: // PtgAreaErr
            case 45: // PtgAreaN
            case 69: // PtgArea
            case 75: // PtgAreaErr
            case 77: // PtgAreaN
            case 101: // PtgArea
            case 107: // PtgAreaErr
            case 109: // PtgAreaN
                this.m_index += 13;
                return true;

            case 58: // PtgRef3d
            case 60: // PtgRefErr3d
            case 90: // PtgRef3d
            case 92: // PtgRefErr3d
            case 122: // PtgRef3d
            case 124: // PtgRefErr3d
                this.m_index += 9;
                return true;

            case 59: // PtgArea3d
            case 61: // PtgAreaErr3d
            case 91: // PtgArea3d
            case 93: // PtgAreaErr3d
            case 123: // PtgArea3d
            case 125: // PtgAreaErr3d
                this.m_index += 15;
                return true;

            default:
                return base.MoveToNextToken();
        }
    }

    /// <summary>
    /// Builds a CellReference from the reference token at m_index and moves past it. Relative (N)
    /// forms add the parser's current row and column. Returns null, without moving, for any other
    /// id.
    /// </summary>
    public override CellReference ReadReference(ParseContext rgceParser)
    {
        byte ptgId = this.m_data[this.m_index];
        switch (ptgId)
        {
            case 1: // PtgExp
            case 2: // PtgTbl
            case 36: // PtgRef
            case 68: // PtgRef
            case 100: // PtgRef
                {
                    CellReference refToCalc = new CellReference();
                    refToCalc.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 1));
                    // The column is the UInt16 at +5. Its top two bits are flags, so the mask
                    // 0x3fff keeps only the 14-bit column.
                    refToCalc.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 5) & 0x3fff);

                    // Byte +6 is the high byte of the little-endian column word, so 0x80 and 0x40
                    // are bits 15 and 14 of that word. A set bit marks the row or column as
                    // relative, and a clear bit means absolute.
                    byte tmpbytes = this.m_data[this.m_index + 6];
                    refToCalc.SetFirstRowAbsolute((tmpbytes & 0x80) == 0);
                    refToCalc.SetFirstColumnAbsolute((tmpbytes & 0x40) == 0);

                    refToCalc.MakeSingleCell();
                    this.m_index += 7;
                    return refToCalc;
                }

            case 37: // PtgArea
            case 69: // PtgArea
            case 101: // PtgArea
                {
                    // Area layout: id, first row (Int32 at +1), last row (+5), first column
                    // (UInt16 at +9) and last column (+11). Each column's flags sit in the high
                    // byte of its word, at +10 and +12.
                    CellReference areaRef = new CellReference();
                    areaRef.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 1));
                    areaRef.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_index + 5));
                    areaRef.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 9) & 0x3fff);
                    areaRef.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 11) & 0x3fff);

                    byte options = this.m_data[this.m_index + 10];
                    areaRef.SetFirstRowAbsolute((options & 0x80) == 0);
                    areaRef.SetFirstColumnAbsolute((options & 0x40) == 0);

                    options = this.m_data[this.m_index + 12];
                    areaRef.SetLastRowAbsolute((options & 0x80) == 0);
                    areaRef.SetLastColumnAbsolute((options & 0x40) == 0);

                    // Normalize runs only after all four bounds and their absolute flags are set,
                    // and just before the reference is marked as an area.
                    areaRef.Normalize();
                    areaRef.SetIsArea(true);
                    this.m_index += 13;
                    return areaRef;
                }

            case 44: // PtgRefN
            case 76: // PtgRefN
            case 108: // PtgRefN
                {
                    CellReference refN = new CellReference();
                    // For the N forms, a clear flag bit means the stored value is used as is. A
                    // set bit means the stored value is an offset from the parser's current cell.
                    byte options = this.m_data[this.m_index + 6];

                    if ((options & 0x80) == 0)
                    {
                        refN.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 1));
                        refN.SetFirstRowAbsolute(true);
                    }
                    else
                    {
                        // Relative row is the stored offset plus CurrentRow, wrapped modulo
                        // 0x100000. Example: offset 3 at CurrentRow 10 gives row 13.
                        refN.SetFirstRow((BitConverter.ToInt32(this.m_data, this.m_index + 1) + rgceParser.CurrentRow) % 0x100000);
                        refN.SetFirstRowAbsolute(false);
                    }

                    if ((options & 0x40) == 0)
                    {
                        refN.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 5) & 0x3fff);
                        refN.SetFirstColumnAbsolute(true);
                    }
                    else
                    {
                        // The relative column wraps modulo 0x4000. Example: stored 0x3FFF plus
                        // CurrentColumn 2 gives 0x4001, which wraps to column 1.
                        refN.SetFirstColumn(((BitConverter.ToUInt16(this.m_data, this.m_index + 5) & 0x3fff) + rgceParser.CurrentColumn) % 0x4000);
                        refN.SetFirstColumnAbsolute(false);
                    }

                    refN.MakeSingleCell();
                    this.m_index += 7;
                    return refN;
                }

            case 45: // PtgAreaN
            case 77: // PtgAreaN
            case 109: // PtgAreaN
                {
                    CellReference areaN = new CellReference();
                    byte options = this.m_data[this.m_index + 10];

                    if ((options & 0x80) == 0)
                    {
                        areaN.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 1));
                        areaN.SetFirstRowAbsolute(true);
                    }
                    else
                    {
                        areaN.SetFirstRow((BitConverter.ToInt32(this.m_data, this.m_index + 1) + rgceParser.CurrentRow) % 0x100000);
                        areaN.SetFirstRowAbsolute(false);
                    }

                    if ((options & 0x40) == 0)
                    {
                        areaN.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 9) & 0x3fff);
                        areaN.SetFirstColumnAbsolute(true);
                    }
                    else
                    {
                        areaN.SetFirstColumn(((BitConverter.ToUInt16(this.m_data, this.m_index + 9) & 0x3fff) + rgceParser.CurrentColumn) % 0x4000);
                        areaN.SetFirstColumnAbsolute(false);
                    }

                    options = this.m_data[this.m_index + 12];

                    if ((options & 0x80) == 0)
                    {
                        areaN.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_index + 5));
                        areaN.SetLastRowAbsolute(true);
                    }
                    else
                    {
                        areaN.SetLastRow((BitConverter.ToInt32(this.m_data, this.m_index + 5) + rgceParser.CurrentRow) % 0x100000);
                        areaN.SetLastRowAbsolute(false);
                    }

                    if ((options & 0x40) == 0)
                    {
                        areaN.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 11) & 0x3fff);
                        areaN.SetLastColumnAbsolute(true);
                    }
                    else
                    {
                        areaN.SetLastColumn(((BitConverter.ToUInt16(this.m_data, this.m_index + 11) & 0x3fff) + rgceParser.CurrentColumn) % 0x4000);
                        areaN.SetLastColumnAbsolute(false);
                    }

                    areaN.Normalize();
                    areaN.SetIsArea(true);
                    this.m_index += 13;
                    return areaN;
                }

            case 58: // PtgRef3d
            case 90: // PtgRef3d
            case 122: // PtgRef3d
                {
                    CellReference refR3d = new CellReference();
                    // 3D tokens carry a 2-byte sheet index at +1, which the workbook's worksheet
                    // list turns into a name. The row and column therefore start two bytes later
                    // than in the plain forms.
                    refR3d.SetSheetName(rgceParser.GetWorkbook().GetWorksheets().GetSheetName(BitConverter.ToUInt16(this.m_data, this.m_index + 1)));
                    refR3d.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 3));
                    refR3d.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 7) & 0x3fff);

                    byte operator1 = this.m_data[this.m_index + 8];
                    refR3d.SetFirstRowAbsolute((operator1 & 0x80) == 0);
                    refR3d.SetFirstColumnAbsolute((operator1 & 0x40) == 0);

                    refR3d.MakeSingleCell();
                    this.m_index += 9;
                    return refR3d;
                }

            case 59: // PtgArea3d
            case 91: // PtgArea3d
            case 123: // PtgArea3d
                {
                    CellReference area3d = new CellReference();
                    area3d.SetSheetName(rgceParser.GetWorkbook().GetWorksheets().GetSheetName(BitConverter.ToUInt16(this.m_data, this.m_index + 1)));

                    // For cell formulas the stored bounds are read directly, and the flag bits
                    // only set the absolute flags. Other formula kinds resolve relative parts
                    // against the current cell.
                    if (rgceParser.FormulaKind == FormulaKind.Cell)
                    {
                        area3d.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 3));
                        area3d.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_index + 7));
                        area3d.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 11) & 0x3fff);
                        area3d.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 13) & 0x3fff);

                        byte options = this.m_data[this.m_index + 12];
                        area3d.SetFirstRowAbsolute((options & 0x80) == 0);
                        area3d.SetFirstColumnAbsolute((options & 0x40) == 0);

                        options = this.m_data[this.m_index + 14];
                        area3d.SetLastRowAbsolute((options & 0x80) == 0);
                        area3d.SetLastColumnAbsolute((options & 0x40) == 0);
                    }
                    else
                    {
                        byte options = this.m_data[this.m_index + 12];

                        if ((options & 0x80) == 0)
                        {
                            area3d.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_index + 3));
                            area3d.SetFirstRowAbsolute(true);
                        }
                        else
                        {
                            // In this branch relative rows wrap modulo 0x10000 and relative
                            // columns modulo 0x100. Example: stored column 5 at CurrentColumn 2
                            // gives 7.
                            area3d.SetFirstRow((BitConverter.ToInt32(this.m_data, this.m_index + 3) + rgceParser.CurrentRow) % 0x10000);
                            area3d.SetFirstRowAbsolute(false);
                        }

                        if ((options & 0x40) == 0)
                        {
                            area3d.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 11) & 0x3fff);
                            area3d.SetFirstColumnAbsolute(true);
                        }
                        else
                        {
                            area3d.SetFirstColumn(((BitConverter.ToUInt16(this.m_data, this.m_index + 11) & 0x3fff) + rgceParser.CurrentColumn) % 0x100);
                            area3d.SetFirstColumnAbsolute(false);
                        }

                        options = this.m_data[this.m_index + 14];

                        if ((options & 0x80) == 0)
                        {
                            area3d.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_index + 7));
                            area3d.SetLastRowAbsolute(true);
                        }
                        else
                        {
                            area3d.SetLastRow((BitConverter.ToInt32(this.m_data, this.m_index + 7) + rgceParser.CurrentRow) % 0x10000);
                            area3d.SetLastRowAbsolute(false);
                        }

                        if ((options & 0x40) == 0)
                        {
                            area3d.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_index + 13) & 0x3fff);
                            area3d.SetLastColumnAbsolute(true);
                        }
                        else
                        {
                            area3d.SetLastColumn(((BitConverter.ToUInt16(this.m_data, this.m_index + 13) & 0x3fff) + rgceParser.CurrentColumn) % 0x100);
                            area3d.SetLastColumnAbsolute(false);
                        }
                    }

                    area3d.Normalize();
                    area3d.SetIsArea(true);
                    // The 15-byte step matches the 3D area token size skipped in MoveToNextToken.
                    this.m_index += 15;
                    return area3d;
                }

            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the string for a string token, or the next string constant for an array token. For
    /// an array token it reads at m_arrayIndex and advances only that cursor, leaving m_index on
    /// the array token. Any other id gives null.
    /// </summary>
    public override string ParseString()
    {
        byte ptgId = this.m_data[this.m_index];
        int sizeStrPtg;

        switch (ptgId)
        {
            case 23: // PtgStr
                try
                {
                    sizeStrPtg = BitConverter.ToUInt16(this.m_data, this.m_index + 1) * 2;
                    string strResult = Encoding.Unicode.GetString(this.m_data, this.m_index + 3, sizeStrPtg);
                    this.m_index += sizeStrPtg + 3;
                    return strResult;
                }
                catch
                {
                    // Any failure decoding the string, such as a count running past the buffer, is
                    // turned into a FormulaException3.
                    throw new FormulaException3(ErrorCode.StreamGeneration, "method.PtgMemArea.ParseString.cs.unexpectedPtg");
                }

            case 32: // PtgArray
            case 64: // PtgArray
            case 96: // PtgArray
                // The constant at m_arrayIndex must have type byte 1 (string). For any other type
                // this returns null without moving either cursor.
                if (this.m_data[this.m_arrayIndex] != 1)
                {
                    return null;
                }

                try
                {
                    sizeStrPtg = BitConverter.ToUInt16(this.m_data, this.m_arrayIndex + 1) * 2;
                    string strResult = Encoding.Unicode.GetString(this.m_data, this.m_arrayIndex + 3, sizeStrPtg);
                    this.m_arrayIndex += sizeStrPtg + 3;
                    return strResult;
                }
                catch
                {
                    throw new FormulaException3(ErrorCode.StreamGeneration, "method.PtgMemArea.ParseString.cs.unexpectedPtg");
                }

            default:
                return null;
        }
    }

    /// <summary>
    /// Turns an error-reference token into a #REF ErrorValue and moves past it by the same size as
    /// the matching non-error token. The 3D forms also carry the sheet name from the index at +1.
    /// Non-error ids return null without moving.
    /// </summary>
    public override ErrorValue ReadOperand(ParseContext rgceParser)
    {
        byte ptgId = this.m_data[this.m_index];
        switch (ptgId)
        {
            case 42: // PtgRefErr
            case 74: // PtgRefErr
            case 106: // PtgRefErr
                {
                    ErrorValue refError = new ErrorValue(ErrorValue3.Ref);
                    this.m_index += 7;
                    return refError;
                }

            case 43: // PtgAreaErr
            case 75: // PtgAreaErr
            case 107: // PtgAreaErr
                {
                    ErrorValue areaError = new ErrorValue(ErrorValue3.Ref);
                    this.m_index += 13;
                    return areaError;
                }

            case 60: // PtgRefErr3d
            case 92: // PtgRefErr3d
            case 124: // PtgRefErr3d
                {
                    ErrorValue refError3d = new ErrorValue(ErrorValue3.Ref, rgceParser.GetWorkbook().GetWorksheets().GetSheetName(BitConverter.ToUInt16(this.m_data, this.m_index + 1)));
                    this.m_index += 9;
                    return refError3d;
                }

            case 61: // PtgAreaErr3d
            case 93: // PtgAreaErr3d
            case 125: // PtgAreaErr3d
                {
                    ErrorValue areaError3d = new ErrorValue(ErrorValue3.Ref, rgceParser.GetWorkbook().GetWorksheets().GetSheetName(BitConverter.ToUInt16(this.m_data, this.m_index + 1)));
                    this.m_index += 15;
                    return areaError3d;
                }

            default:
                return null;
        }
    }

    /// <summary>
    /// Decodes the constants for the array token at m_index from the block at m_arrayIndex, then
    /// moves m_index past the token. The two leading Int32 values are used as counts. The result is
    /// column-major: rgv[column][row].
    /// </summary>
    public override Operand[][] ReadArrayConstants()
    {
        int lastColumn, lastRow;

        lastRow = BitConverter.ToInt32(this.m_data, this.m_arrayIndex);
        this.m_arrayIndex += 4;

        lastColumn = BitConverter.ToInt32(this.m_data, this.m_arrayIndex);
        this.m_arrayIndex += 4;

        // Size is checked before allocating, so a corrupt count cannot request a huge array or
        // read far past the buffer.
        if (!this.IsArraySizeValid(lastRow, lastColumn))
        {
            throw new FormulaException3(ErrorCode.StreamGeneration, "method.PtgMemArea.ParseArray.cs.unexpectedPtg");
        }

        // Example: counts of 2 rows and 3 columns give 3 inner arrays of 2 operands, filled from 6
        // consecutive encoded values.
        Operand[][] rgv = new Operand[lastColumn][];
        for (int colIndex = 0; colIndex < lastColumn; colIndex++)
        {
            rgv[colIndex] = new Operand[lastRow];

            for (int rowIndex = 0; rowIndex < lastRow; rowIndex++)
            {
                switch (this.m_data[this.m_arrayIndex])
                {
                    case 0: // number
                        // Each value starts with a type byte. A number is followed by an 8-byte
                        // double, making 9 bytes in all.
                        rgv[colIndex][rowIndex] = new NumberConstant(BitConverter.ToDouble(this.m_data, this.m_arrayIndex + 1));
                        this.m_arrayIndex += 9;
                        break;

                    case 1: // string
                        try
                        {
                            // A string is a type byte, a 2-byte character count and UTF-16 bytes.
                            // Decode failures become FormulaException3.
                            int str_size = BitConverter.ToUInt16(this.m_data, this.m_arrayIndex + 1) * 2;
                            rgv[colIndex][rowIndex] = new TextValue(Encoding.Unicode.GetString(this.m_data, this.m_arrayIndex + 3, str_size));

                            this.m_arrayIndex += str_size + 3;
                            break;
                        }
                        catch
                        {
                            throw new FormulaException3(ErrorCode.StreamGeneration, "method.PtgMemArea.ParseArray.cs.unexpectedPtg");
                        }

                    case 2: // boolean
                        rgv[colIndex][rowIndex] = new BoolValue(this.m_data[this.m_arrayIndex + 1] != 0);
                        this.m_arrayIndex += 2;
                        break;

                    case 4: // error
                        // An error takes 5 bytes. Only the first byte after the type is decoded;
                        // the remaining three are skipped.
                        rgv[colIndex][rowIndex] = new ErrorValue(AddressEncoder.DecodeErrorValue(this.m_data[this.m_arrayIndex + 1]));
                        this.m_arrayIndex += 5;
                        break;

                    default:
                        // An unknown type byte is logged, and the slot stays null.
                        Logger.Warn("PtgMemArea.ParseArray cs, parser error: unexpected PTG" + this.m_data[this.m_arrayIndex]);
                        break;
                }
            }
        }

        // 15 bytes skips the array token in the token stream, matching MoveToNextToken's array
        // case.
        this.m_index += 15;
        return rgv;
    }

    /// <summary>
    /// Moves m_arrayIndex past one array's constants using the same value encoding as
    /// ReadArrayConstants, but creates no operands. It does not move m_index; its caller does.
    /// </summary>
    private void SkipArray()
    {
        int lastRow = BitConverter.ToInt32(this.m_data, this.m_arrayIndex);
        this.m_arrayIndex += 4;

        int lastColumn = BitConverter.ToInt32(this.m_data, this.m_arrayIndex);
        this.m_arrayIndex += 4;

        if (!this.IsArraySizeValid(lastRow, lastColumn))
        {
            throw new FormulaException3(ErrorCode.StreamGeneration, "method.PtgMemArea.ParseArray.cs.unexpectedPtg");
        }

        for (int colIndex = 0; colIndex < lastColumn; colIndex++)
        {
            for (int rowIndex = 0; rowIndex < lastRow; rowIndex++)
            {
                switch (this.m_data[this.m_arrayIndex])
                {
                    case 0: // number
                        this.m_arrayIndex += 9;
                        break;

                    case 1: // string
                        // String length is the type byte plus 2 count bytes plus 2 bytes per
                        // character.
                        this.m_arrayIndex += BitConverter.ToUInt16(this.m_data, this.m_arrayIndex + 1) * 2 + 3;
                        break;

                    case 2: // boolean
                        this.m_arrayIndex += 2;
                        break;

                    case 4: // error
                        this.m_arrayIndex += 5;
                        break;

                    default:
                        Logger.Warn("PtgMemArea.SkipArray cs, parser error: unexpected PTG" + this.m_data[this.m_arrayIndex]);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Accepts the counts only if both are non-negative, neither exceeds the bytes left after
    /// m_arrayIndex, and rows times columns times 2 fits in those bytes. The factor 2 is the
    /// smallest encoded value, a boolean.
    /// </summary>
    private bool IsArraySizeValid(int lastRow, int lastColumn)
    {
        // Measured after the two count fields have already been consumed.
        long remaining = this.m_data.Length - this.m_arrayIndex;
        // The product is computed in long so large counts cannot overflow int. Example: with 100
        // bytes remaining, 10 by 6 needs 120 and is rejected, while 10 by 5 needs exactly 100 and
        // passes.
        return lastRow >= 0 && lastColumn >= 0
            && lastRow <= remaining && lastColumn <= remaining
            && (long)lastRow * lastColumn * 2 <= remaining;
    }
}
