/*
 * Turns pieces of a binary formula token stream into formula text, appended to the shared builder
 * formulaText. AppendArrayConstant reads at the shared cursor endIndex and advances it. The other
 * readers take an explicit position and either return text, return a new position, or edit
 * formulaText. The startPos list holds offsets in formulaText where operands begin:
 * AppendArrayConstant pushes onto it, and EndGroup, ApplyTokenRuns and InsertSeparators read its
 * top entries to insert text in front of earlier operands, then pop what they consumed. The
 * reference readers turn row, column and relative-flag bits into A1-style text, shifting relative
 * parts by given offsets.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder3
{
    /// <summary>
    /// Reads an array constant at endIndex: a byte holding the column count minus one, a 16-bit row
    /// count minus one, then one tagged value per cell in row order. For example, a column byte of
    /// 1 and a row word of 0 give 2 columns by 1 row, producing output such as {1,2}.
    /// </summary>
    private void AppendArrayConstant(byte[] data, ArrayList startPos)
    {
        int columns, rows, strLen;
        string str;
        byte tokenID;

        // Records where the array text starts, so a later EndGroup can insert text in front of it.
        startPos.Add(formulaText.Length);
        formulaText.Append("{");
        columns = data[endIndex] + 1;
        endIndex++;
        rows = BitConverter.ToUInt16(data, endIndex) + 1;
        endIndex += 2;

        for (int c = 0; c < rows; c++)
        {
            for (int r = 0; r < columns; r++)
            {
                tokenID = data[endIndex];
                switch (tokenID)
                {
                    // Tag 0 appends nothing and skips the tag plus an 8-byte payload; every
                    // non-string cell here occupies 9 bytes.
                    case 0x0:
                        endIndex += 9;
                        break;
                    case 0x1:
                        endIndex++;
                        formulaText.Append(BitConverter.ToDouble(data, endIndex));
                        endIndex += 8;
                        break;
                    case 0x2:
                        endIndex++;
                        // A string holds a 16-bit character count and a flag byte. Flag 0 means
                        // one byte per character, decoded as Latin-1 (code page 28591); otherwise
                        // it is UTF-16 with two bytes per character. An empty string skips just
                        // the count and the flag.
                        strLen = BitConverter.ToUInt16(data, endIndex);
                        formulaText.Append("\"");
                        if (strLen == 0)
                        {
                            endIndex += 3;
                        }
                        else
                        {
                            if (data[endIndex + 2] == 0x0)
                            {
                                str = Encoding.GetEncoding(28591).GetString(data, endIndex + 3, strLen);
                                endIndex += 3 + strLen;
                            }
                            else
                            {
                                str = Encoding.Unicode.GetString(data, endIndex + 3, strLen * 2);
                                endIndex += 3 + strLen * 2;
                            }
                            // Doubles embedded quotes, as formula string literals require.
                            str = str.Replace("\"", "\"\"");
                            formulaText.Append(str);
                        }
                        formulaText.Append(RecordTableEnumerator.b("", 12));
                        break;
                    case 0x4:
                        if (data[endIndex + 1] == 1)
                        {
                            formulaText.Append(RecordTableEnumerator.b("", 12));
                        }
                        else
                        {
                            formulaText.Append(RecordTableEnumerator.b("", 12));
                        }
                        endIndex += 9;
                        break;
                    case 0x10:
                        // Tag 0x10 turns the byte after the tag into text through
                        // CodeConverter.ByteToText and skips the full 9-byte cell.
                        formulaText.Append(CodeConverter.ByteToText(data[endIndex + 1]));
                        endIndex += 9;
                        break;
                    default:
                        continue;
                }
                // Separators go only between cells, so the last column gets no comma and the last
                // row no semicolon.
                if (r != (columns - 1))
                {
                    formulaText.Append(",");
                }
            }
            if (c != (rows - 1))
            {
                formulaText.Append(";");
            }
        }
        formulaText.Append("}");
    }

    /// <summary>
    /// Handles the token at pos and returns the position after it, without changing how many
    /// entries startPos holds. Tag 4 jumps ahead by a 16-bit distance stored three bytes in: with
    /// pos 10 and the value 5 at bytes 13–14, the result is 18. Other tags advance three bytes.
    /// </summary>
    private int EndGroup(byte[] data, int pos, ArrayList startPos)
    {
        int subArrayStart;
        int namePos;
        byte tokenData = data[pos];
        switch (tokenData)
        {
            case 0x4:
                pos += 3;
                namePos = BitConverter.ToUInt16(data, pos);
                pos += namePos;
                break;
            case 0x10:
                // Surrounds the most recent operand, from its recorded start to the end of
                // formulaText, with text from RecordTableEnumerator.b inserted at both ends.
                subArrayStart = (int)startPos[startPos.Count - 1];
                formulaText.Insert(subArrayStart, RecordTableEnumerator.b("", 4));
                formulaText.Append(RecordTableEnumerator.b("", 4));
                pos += 3;
                break;
            default:
                pos += 3;
                break;
        }
        return pos;
    }

    /// <summary>
    /// Decodes an 8-byte area: the first row at pos, the last row at pos+2, the first column and
    /// its flag byte at pos+4 and pos+5, and the last column and its flag byte at pos+6 and pos+7.
    /// Bit 0x80 marks a row as relative and bit 0x40 a column; relative parts take shifted values
    /// only when isRelativeRefs is true.
    /// </summary>
    private string ReadAreaReference(byte[] data, int pos, int rowRel, int colRel, bool isRelativeRefs)
    {
        bool isRowFirstAbsolute, isColFirstAbsolute, isRowLastAbsolute, isColLastAbsolute;
        ushort rowFirst, rowLast;
        byte colFirst, colLast;
        int rowShifted, colShifted;
        StringBuilder strBuilder;

        rowFirst = BitConverter.ToUInt16(data, pos);
        colFirst = data[pos + 4];
        // Shifted coordinates wrap within the 16-bit row and 8-bit column ranges: row 65530 plus
        // rowRel 10 gives 65540, which is reduced to 4.
        if ((rowFirst + rowRel) <= 0xFFFF)
        {
            rowShifted = rowFirst + rowRel;
        }
        else
        {
            rowShifted = rowFirst + rowRel - 0xFFFF - 1;
        }
        if ((colFirst + colRel) <= 0xFF)
        {
            colShifted = colFirst + colRel;
        }
        else
        {
            colShifted = colFirst + colRel - 0xFF - 1;
        }
        strBuilder = new StringBuilder();
        isRowFirstAbsolute = true;
        isColFirstAbsolute = true;
        if ((data[pos + 5] & 0x80) != 0)
        {
            isRowFirstAbsolute = false;
            if (isRelativeRefs)
            {
                rowFirst = (ushort)rowShifted;
            }
        }
        if ((data[pos + 5] & 0x40) != 0)
        {
            isColFirstAbsolute = false;
            if (isRelativeRefs)
            {
                colFirst = (byte)colShifted;
            }
        }

        rowLast = BitConverter.ToUInt16(data, pos + 2);
        colLast = data[pos + 6];
        if ((rowLast + rowRel) <= 0xFFFF)
        {
            rowShifted = rowLast + rowRel;
        }
        else
        {
            rowShifted = rowLast + rowRel - 0xFFFF - 1;
        }
        if ((colLast + colRel) <= 0xFF)
        {
            colShifted = colLast + colRel;
        }
        else
        {
            colShifted = colLast + colRel - 0xFF - 1;
        }
        isRowLastAbsolute = true;
        isColLastAbsolute = true;
        if ((data[pos + 7] & 0x80) != 0)
        {
            isRowLastAbsolute = false;
            if (isRelativeRefs)
            {
                rowLast = (ushort)rowShifted;
            }
        }
        if ((data[pos + 7] & 0x40) != 0)
        {
            isColLastAbsolute = false;
            if (isRelativeRefs)
            {
                colLast = (byte)colShifted;
            }
        }

        // An area spanning rows 0 to 0xFFFF is written as columns only, such as $A:C. This test
        // runs after shifting, so a shifted relative row can stop it from matching.
        if (rowFirst == 0 && rowLast == 0xFFFF)
        {
            if (isColFirstAbsolute)
            {
                strBuilder.Append("$");
            }
            strBuilder.Append(FormatDetector.ColumnNumberToLetters(colFirst));
            strBuilder.Append(':');
            if (isColLastAbsolute)
            {
                strBuilder.Append("$");
            }
            strBuilder.Append(FormatDetector.ColumnNumberToLetters(colLast));
            return strBuilder.ToString();
        }
        // An area spanning columns 0 to 0xFF is written as rows only, with one-based numbers, so
        // relative rows 0 and 4 give 1:5.
        if (colFirst == 0 && colLast == 0xFF)
        {
            if (isRowFirstAbsolute)
            {
                strBuilder.Append("$");
            }
            strBuilder.Append(rowFirst + 1);
            strBuilder.Append(':');
            if (isRowLastAbsolute)
            {
                strBuilder.Append("$");
            }
            strBuilder.Append(rowLast + 1);
            return strBuilder.ToString();
        }

        // Otherwise both corners are written in full, with $ before each absolute part and rows
        // made one-based.
        if (isColFirstAbsolute)
        {
            strBuilder.Append('$');
        }
        strBuilder.Append(FormatDetector.ColumnNumberToLetters(colFirst));
        if (isRowFirstAbsolute)
        {
            strBuilder.Append('$');
        }
        strBuilder.Append(rowFirst + 1);
        strBuilder.Append(':');
        if (isColLastAbsolute)
        {
            strBuilder.Append('$');
        }
        strBuilder.Append(FormatDetector.ColumnNumberToLetters(colLast));
        if (isRowLastAbsolute)
        {
            strBuilder.Append('$');
        }
        strBuilder.Append(rowLast + 1);
        return strBuilder.ToString();
    }

    /// <summary>
    /// Decodes a 4-byte cell reference (row word, column byte, flag byte). It always shifts
    /// relative parts by rowRel and colRel, with the same wraparound as ReadAreaReference.
    /// </summary>
    private string ReadRelativeReference(byte[] data, int pos, int rowRel, int colRel)
    {
        int rowShifted, colShifted;
        ushort rw;
        byte col;
        byte flags;
        StringBuilder strBuilder;
        rw = BitConverter.ToUInt16(data, pos);
        col = data[pos + 2];
        if ((rw + rowRel) <= 0xFFFF)
        {
            rowShifted = rw + rowRel;
        }
        else
        {
            rowShifted = rw + rowRel - 0xFFFF - 1;
        }
        if ((col + colRel) <= 0xFF)
        {
            colShifted = col + colRel;
        }
        else
        {
            colShifted = col + colRel - 0xFF - 1;
        }
        flags = data[pos + 3];
        strBuilder = new StringBuilder();
        // Bit 0x40 set means a relative column, written from the shifted value without $. If the
        // bit is clear, the column is absolute and written from the stored value; bit 0x80 decides
        // the row in the same way.
        if ((flags & 0x40) != 0)
        {
            strBuilder.Append(FormatDetector.ColumnNumberToLetters(colShifted));
        }
        else
        {
            strBuilder.Append('$');
            strBuilder.Append(FormatDetector.ColumnNumberToLetters(col));
        }
        if ((flags & 0x80) != 0)
        {
            strBuilder.Append(FormatDetector.ToOneBasedString(rowShifted));
        }
        else
        {
            strBuilder.Append('$');
            strBuilder.Append(FormatDetector.ToOneBasedString(rw));
        }
        return strBuilder.ToString();
    }

    /// <summary>
    /// Reads the same 4-byte layout without shifting and leaves formatting to
    /// SpreadsheetUtilities.BuildCellReference, passing absolute wherever a flag bit is clear.
    /// </summary>
    private string ReadPackedReference(byte[] data, int pos)
    {
        ushort rw;
        byte col;
        bool isRowAbsolute, isColAbsolute;
        byte flags;
        rw = BitConverter.ToUInt16(data, pos);
        col = data[pos + 2];
        isRowAbsolute = true;
        isColAbsolute = true;
        flags = data[pos + 3];
        if ((flags & 0x40) != 0)
        {
            isColAbsolute = false;
        }
        if ((flags & 0x80) != 0)
        {
            isRowAbsolute = false;
        }
        return SpreadsheetUtilities.BuildCellReference(rw, col, isRowAbsolute, isColAbsolute);
    }

    /// <summary>
    /// Joins the last argCount operands into one expression, where argCount is the byte at pos
    /// minus one. Commas go in at the recorded start of every operand but the first, working
    /// backwards from the last start so earlier offsets stay valid. With a byte of 4, commas go at
    /// the top two starts, the opening text goes at the third, and three entries are popped.
    /// </summary>
    private void ApplyTokenRuns(byte[] data, int pos, ArrayList startPos)
    {
        int argCount = data[pos] - 1;
        int insertAt;
        for (int i = 1; i < argCount; i++)
        {
            insertAt = (int)startPos[startPos.Count - i];
            formulaText.Insert(insertAt, ',');
        }
        int firstIndex = startPos.Count - argCount;
        // When argCount is zero or less there is no operand start to use, so the opening text goes
        // at the end of formulaText.
        if (firstIndex >= startPos.Count)
        {
            insertAt = formulaText.Length;
        }
        else
        {
            insertAt = (int)startPos[firstIndex];
        }
        formulaText.Insert(insertAt, RecordTableEnumerator.b("", 3));
        // All argCount operand starts are removed once their text has been joined.
        if (argCount > 0)
        {
            startPos.RemoveRange(startPos.Count - argCount, argCount);
        }
        formulaText.Append(RecordTableEnumerator.b("", 3));
    }

    /// <summary>
    /// Works like ApplyTokenRuns but takes argCount directly, puts prefix and the text from
    /// RecordTableEnumerator.b before the first operand, and appends nothing after it. It pops only
    /// argCount minus one entries, so the first operand's start now marks the whole expression;
    /// with argCount 3, two entries go.
    /// </summary>
    private void InsertSeparators(string prefix, int argCount, ArrayList startPos)
    {
        int insertAt;
        for (int i = 1; i < argCount; i++)
        {
            insertAt = (int)startPos[startPos.Count - i];
            formulaText.Insert(insertAt, ',');
        }
        int firstIndex = startPos.Count - argCount;
        if (firstIndex >= startPos.Count)
        {
            // With no operands the expression starts at the current end, so that offset is pushed
            // to keep one entry per expression on startPos.
            insertAt = formulaText.Length;
            startPos.Add(insertAt);
        }
        else
        {
            insertAt = (int)startPos[firstIndex];
        }
        formulaText.Insert(insertAt, prefix + RecordTableEnumerator.b("", 11));
        if (argCount - 1 > 0)
        {
            startPos.RemoveRange(startPos.Count - argCount + 1, argCount - 1);
        }
    }
}
