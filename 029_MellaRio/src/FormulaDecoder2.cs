/*
 * Turns binary formula data into text: an array constant read from a byte stream, and cell or area
 * references written in R1C1 notation. ReadRecords reads at the shared position field aybu, moves
 * it forward, and appends to the shared builder aybr. It also records in the given list where each
 * constant's opening brace sits in aybr. SkipReferenceToken depends on that list, so ReadRecords
 * must run first for its type-16 branch. The Decode methods read from an explicit offset, leave
 * aybu alone, and return a new string.
 */
using System;
using System.Text;

internal partial class FormulaDecoder2
{
    /// <summary>
    /// Reads one array constant at aybu into aybr as {a,b;c,d}, with commas between columns and
    /// semicolons between rows. The header is one byte for the column count minus one, then a
    /// UInt16 for the row count minus one. Header bytes 01 00 00 give 2 columns and 1 row. Each
    /// element starts with a type byte. Types 0, 1, 4 and 16 each take 9 bytes in all.
    /// </summary>
    private void ReadRecords(byte[] A_0, System.Collections.ArrayList A_1)
    {
        int d = default, e = default;
        string g = default;
        byte i = default;
        int a, b, c;
        // Records where this constant starts in aybr so SkipReferenceToken can later insert text
        // just before its brace.
        A_1.Add(aybr.Length);
        aybr.Append('{');
        // The stored counts are one less than the real counts, so a zero byte still means one
        // column.
        a = A_0[aybu] + 1;
        aybu++;
        b = System.BitConverter.ToUInt16(A_0, aybu) + 1;
        aybu += 2;
        for (c = 0; c < b; c++)
        {
            for (d = 0; d < a; d++)
            {
                i = A_0[aybu];
                switch (i)
                {
                    case 0:
                        aybu += 9;
                        // A separator goes after every element except the last in a row, so an
                        // empty element still keeps its comma position.
                        if (d != a - 1)
                        {
                            aybr.Append(",");
                        }
                        break;
                    case 1:
                        aybu += 1;
                        // The 8 bytes after the type byte are read as a double and appended in the
                        // current culture's number format.
                        aybr.Append(BitConverter.ToDouble(A_0, aybu));
                        aybu += 8;
                        if (d != a - 1)
                        {
                            aybr.Append(",");
                        }
                        break;
                    case 2:
                        aybu += 1;
                        // String layout after the type byte: a UInt16 character count, one flag
                        // byte, then the characters.
                        e = BitConverter.ToUInt16(A_0, aybu);
                        aybr.Append("\"");
                        if (e == 0)
                        {
                            // An empty string skips only the count and the flag. It appends just
                            // the two quotes.
                            aybu += 3;
                        }
                        else
                        {
                            g = null;
                            // A nonzero flag means two bytes per character (UTF-16). Otherwise
                            // there is one byte per character. Count 3 with flag 0 reads 3 ASCII
                            // bytes and moves past 1 + 3 + 3 = 7 bytes from the type byte.
                            if (A_0[aybu + 2] != 0)
                            {
                                g = System.Text.Encoding.Unicode.GetString(A_0, aybu + 3, e * 2);
                                aybu += 3 + e * 2;
                            }
                            else
                            {
                                g = System.Text.Encoding.ASCII.GetString(A_0, aybu + 3, e);
                                aybu += 3 + e;
                            }
                            if (g != null && g != "")
                            {
                                // Each occurrence of this token inside the text is doubled, so it
                                // cannot close the surrounding quotes early.
                                g = g.Replace(spr3167.get(1565), spr3167.get(1565) + spr3167.get(1565));
                            }
                            aybr.Append(g);
                        }
                        aybr.Append("\"");
                        if (d != a - 1)
                        {
                            aybr.Append(",");
                        }
                        break;
                    case 3:
                        break;
                    case 4:
                        if (A_0[aybu + 1] == 1)
                        {
                            aybr.Append(spr3167.get(1565));
                        }
                        else
                        {
                            aybr.Append(spr3167.get(1565));
                        }
                        if (d != a - 1)
                        {
                            aybr.Append(",");
                        }
                        aybu += 9;
                        break;
                    case 16:
                        // The byte after the type byte is turned into text by CodeConverter. The
                        // other 7 bytes of the element are skipped.
                        aybr.Append(CodeConverter.ByteToText(A_0[aybu + 1]));
                        if (d != a - 1)
                        {
                            aybr.Append(",");
                        }
                        aybu += 9;
                        break;
                }
            }
            if (c != b - 1)
            {
                aybr.Append(";");
            }
        }
        aybr.Append('}');
    }

    /// <summary>
    /// Moves the caller's offset A_1 past one token based on its leading byte. Types other than 4
    /// and 16 take 3 bytes.
    /// </summary>
    private void SkipReferenceToken(byte[] A_0, ref int A_1, System.Collections.ArrayList A_2)
    {
        int a, b;
        byte c;
        c = A_0[A_1];
        if (c == 4)
        {
            // For type 4, the UInt16 read 3 bytes in gives how many more bytes to skip from that
            // point. The length field itself is not skipped separately.
            A_1 = A_1 + 3;
            b = BitConverter.ToUInt16(A_0, A_1);
            A_1 = A_1 + b;
            return;
        }

        if (c == 16)
        {
            // For type 16, the text from the most recently recorded constant start to the end of
            // aybr is wrapped in this token. This needs at least one entry in A_2.
            a = (int)A_2[A_2.Count - 1];
            aybr.Insert(a, spr3167.get(1565));
            aybr.Append(spr3167.get(1565));
            A_1 = A_1 + 3;
            return;
        }

        A_1 = A_1 + 3;
    }

    /// <summary>
    /// Appends a column number as letters, base 26 with 0 meaning A. Values 0 to 25 give one
    /// letter. Higher values give two letters, where the first digit 1 maps to A. So 26 is AA, 27
    /// is AB, and 255 (9*26+21) is IV.
    /// </summary>
    private void AppendColumnName(byte A_0, System.Text.StringBuilder A_1)
    {
        byte left;
        byte right;
        left = (byte)(A_0 / 26);
        right = (byte)(A_0 % 26);
        if (left > 0)
        {
            char leftChar = (char)(left + 64);
            char rightChar = (char)(right + 65);
            A_1.Append(leftChar);
            A_1.Append(rightChar);
        }
        else
        {
            A_1.Append((char)(right + 65));
        }
    }

    /// <summary>
    /// Formats an 8-byte area at offset A_1: first and last row as UInt16s, then first column, a
    /// flag byte, last column, and a flag byte. In each flag byte, bit 128 marks the row as
    /// relative and bit 64 the column. A_2 and A_3 are the current row and column. When A_4 is
    /// true, the stored relative values are already offsets, so nothing is subtracted.
    /// </summary>
    private string DecodeReference(byte[] A_0, int A_1, int A_2, int A_3, bool A_4)
    {
        int firstRow;
        int lastRow;
        int firstCol;
        int lastCol;
        System.Text.StringBuilder resultSb;
        bool firstRowAbsolute, firstColAbsolute, lastRowAbsolute, lastColAbsolute;
        firstRow = BitConverter.ToUInt16(A_0, A_1);
        lastRow = BitConverter.ToUInt16(A_0, A_1 + 2);
        firstCol = A_0[A_1 + 4];
        lastCol = A_0[A_1 + 6];
        resultSb = new System.Text.StringBuilder();
        firstRowAbsolute = true;
        firstColAbsolute = true;
        lastRowAbsolute = true;
        lastColAbsolute = true;
        if ((A_0[A_1 + 5] & 128) != 0)
        {
            firstRowAbsolute = false;
        }
        if ((A_0[A_1 + 5] & 64) != 0)
        {
            firstColAbsolute = false;
        }
        if ((A_0[A_1 + 7] & 128) != 0)
        {
            lastRowAbsolute = false;
        }
        if ((A_0[A_1 + 7] & 64) != 0)
        {
            lastColAbsolute = false;
        }

        // Rows 0 to 65535 mean whole columns, so only the columns are written, for example C3:C5.
        // This is checked on the values alone, whatever the row flags say.
        if (firstRow == 0 && lastRow == 65535)
        {
            resultSb.Append('C');
            if (firstColAbsolute)
            {
                // Absolute numbers are stored from zero, so column 2 prints as C3.
                resultSb.Append(firstCol + 1);
            }
            else if (A_4)
            {
                if (firstCol != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(firstCol);
                    resultSb.Append(']');
                }
            }
            else if (firstCol - A_3 != 0)
            {
                resultSb.Append('[');
                resultSb.Append(firstCol - A_3);
                resultSb.Append(']');
            }
            resultSb.Append(':');
            resultSb.Append('C');
            if (lastColAbsolute)
            {
                resultSb.Append(lastCol + 1);
            }
            else if (A_4)
            {
                if (lastCol != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(lastCol);
                    resultSb.Append(']');
                }
            }
            else if (lastCol - A_3 != 0)
            {
                resultSb.Append('[');
                resultSb.Append(lastCol - A_3);
                resultSb.Append(']');
            }
        }
        else if (firstCol == 0 && lastCol == 255)
        {
            resultSb.Append('R');
            if (firstRowAbsolute)
            {
                resultSb.Append(firstRow + 1);
            }
            else if (A_4)
            {
                if (firstRow != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(firstRow);
                    resultSb.Append(']');
                }
            }
            else if (firstRow - A_2 != 0)
            {
                resultSb.Append('[');
                resultSb.Append(firstRow - A_2);
                resultSb.Append(']');
            }
            resultSb.Append(':');
            resultSb.Append('R');
            if (lastRowAbsolute)
            {
                resultSb.Append(lastRow + 1);
            }
            else if (A_4)
            {
                if (lastRow != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(lastRow);
                    resultSb.Append(']');
                }
            }
            else if (lastRow - A_2 != 0)
            {
                resultSb.Append('[');
                resultSb.Append(lastRow - A_2);
                resultSb.Append(']');
            }
        }
        else
        {
            resultSb.Append('R');
            if (firstRowAbsolute)
            {
                resultSb.Append(firstRow + 1);
            }
            else
            {
                if (!A_4)
                {
                    // Here the offset is computed in place. Each corner is then written as R…C…
                    // and the bracket is dropped when the offset is zero.
                    firstRow -= A_2;
                }
                if (firstRow != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(firstRow);
                    resultSb.Append(']');
                }
            }
            resultSb.Append('C');
            if (firstColAbsolute)
            {
                resultSb.Append(firstCol + 1);
            }
            else
            {
                if (!A_4)
                {
                    firstCol -= A_3;
                }
                if (firstCol != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(firstCol);
                    resultSb.Append(']');
                }
            }
            resultSb.Append(':');
            resultSb.Append('R');
            if (lastRowAbsolute)
            {
                resultSb.Append(lastRow + 1);
            }
            else
            {
                if (!A_4)
                {
                    lastRow -= A_2;
                }
                if (lastRow != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(lastRow);
                    resultSb.Append(']');
                }
            }
            resultSb.Append('C');
            if (lastColAbsolute)
            {
                resultSb.Append(lastCol + 1);
            }
            else
            {
                if (!A_4)
                {
                    lastCol -= A_3;
                }
                if (lastCol != 0)
                {
                    resultSb.Append('[');
                    resultSb.Append(lastCol);
                    resultSb.Append(']');
                }
            }
        }
        return resultSb.ToString();
    }

    /// <summary>
    /// Formats one corner. The row is a UInt16 at A_1, and the column byte is at A_2 with its flag
    /// byte at A_2 + 1. A relative value is printed as the stored offset, not as a distance from
    /// A_3 or A_4. A_3 and A_4 only decide when that offset wraps.
    /// </summary>
    private string DecodeRelativeReference(byte[] A_0, int A_1, int A_2, int A_3, int A_4)
    {
        int row, col;
        System.Text.StringBuilder relativeRowSb;
        relativeRowSb = new System.Text.StringBuilder();
        relativeRowSb.Append('R');
        if ((A_0[A_2 + 1] & 128) != 0)
        {
            relativeRowSb.Append('[');
            row = BitConverter.ToUInt16(A_0, A_1);
            // A stored row that would pass 65535 when added to the current row is read as
            // negative. Row 65534 with A_3 = 5 gives 65534 - 65536 = -2, printed R[-2].
            if (row + A_3 > 65535)
            {
                row = row - 65535 - 1;
            }
            relativeRowSb.Append(row);
            relativeRowSb.Append(']');
        }
        else
        {
            relativeRowSb.Append(BitConverter.ToUInt16(A_0, A_1) + 1);
        }
        relativeRowSb.Append('C');
        if ((A_0[A_2 + 1] & 64) != 0)
        {
            col = A_0[A_2];
            // Columns wrap the same way within 256. Column 250 with A_4 = 10 gives -6.
            if (col + A_4 > 255)
            {
                col = col - 255 - 1;
            }
            relativeRowSb.Append('[');
            relativeRowSb.Append(col);
            relativeRowSb.Append(']');
        }
        else
        {
            relativeRowSb.Append(A_0[A_2] + 1);
        }
        return relativeRowSb.ToString();
    }

    private string DecodeAreaReference(byte[] A_0, int A_1, int A_2, int A_3)
    {
        int firstRow;
        int lastRow;
        int firstCol;
        int lastCol;
        int firstColOffset;
        int lastColOffset;
        System.Text.StringBuilder sb;
        bool firstRowAbsolute, firstColAbsolute, lastRowAbsolute, lastColAbsolute;
        firstRow = BitConverter.ToUInt16(A_0, A_1);
        lastRow = BitConverter.ToUInt16(A_0, A_1 + 2);
        firstCol = A_0[A_1 + 4];
        lastCol = A_0[A_1 + 6];
        sb = new System.Text.StringBuilder();
        firstRowAbsolute = true;
        firstColAbsolute = true;
        lastRowAbsolute = true;
        lastColAbsolute = true;
        if ((A_0[A_1 + 5] & 128) != 0)
        {
            firstRowAbsolute = false;
        }
        if ((A_0[A_1 + 5] & 64) != 0)
        {
            firstColAbsolute = false;
        }
        if ((A_0[A_1 + 7] & 128) != 0)
        {
            lastRowAbsolute = false;
        }
        if ((A_0[A_1 + 7] & 64) != 0)
        {
            lastColAbsolute = false;
        }

        // Whole-row and whole-column areas get a shorter form. Unlike DecodeReference, absolute
        // numbers here are appended as stored.
        if (firstColAbsolute && lastColAbsolute)
        {
            if (firstCol == 0 && lastCol == 255)
            {
                sb.Append('R');
                if (firstRowAbsolute)
                {
                    sb.Append(firstRow);
                }
                else
                {
                    sb.Append('[');
                    // Relative rows are re-read as signed Int16, so stored 0xFFFF prints as R[-1].
                    sb.Append(BitConverter.ToInt16(A_0, A_1));
                    sb.Append(']');
                }
                sb.Append(':');
                sb.Append('R');
                if (lastRowAbsolute)
                {
                    sb.Append(lastRow);
                }
                else
                {
                    sb.Append('[');
                    sb.Append(BitConverter.ToInt16(A_0, A_1 + 2));
                    sb.Append(']');
                }
                return sb.ToString();
            }
        }
        else if (firstRowAbsolute && lastRowAbsolute && firstRow == 0 && lastRow == 65535)
        {
            sb.Append('C');
            if (firstColAbsolute)
            {
                sb.Append(firstCol);
            }
            else
            {
                firstColOffset = A_0[A_1 + 4];
                // A stored column offset of 127 or more is taken as negative. 254 becomes 254 -
                // 256 = -2, printed C[-2].
                if (firstColOffset >= 127)
                {
                    firstColOffset = firstColOffset - 255 - 1;
                }
                sb.Append('[');
                sb.Append(firstColOffset);
                sb.Append(']');
            }
            sb.Append(':');
            sb.Append('C');
            if (lastColAbsolute)
            {
                sb.Append(lastCol);
            }
            else
            {
                lastColOffset = A_0[A_1 + 6];
                if (lastColOffset >= 127)
                {
                    lastColOffset = lastColOffset - 255 - 1;
                }
                sb.Append('[');
                sb.Append(lastColOffset);
                sb.Append(']');
            }
            return sb.ToString();
        }

        // Any other area is written as two corners. The first uses the row at A_1 and the column
        // at A_1 + 4. The second uses the row at A_1 + 2 and the column at A_1 + 6. Each column's
        // flag byte follows it.
        sb.Append(DecodeRelativeReference(A_0, A_1, A_1 + 4, A_2, A_3));
        sb.Append(':');
        sb.Append(DecodeRelativeReference(A_0, A_1 + 2, A_1 + 6, A_2, A_3));
        return sb.ToString();
    }

    /// <summary>
    /// Formats a single 4-byte cell reference at A_1: a UInt16 row, a column byte, and a flag byte
    /// using the same 128/64 relative bits. A_2 and A_3 are the current row and column.
    /// </summary>
    private string DecodeCellReference(byte[] A_0, int A_1, int A_2, int A_3)
    {
        System.Text.StringBuilder sb;
        ushort row;
        byte col;
        bool rowIsAbsolute, colIsAbsolute;
        byte flag;
        row = BitConverter.ToUInt16(A_0, A_1);
        col = A_0[A_1 + 2];
        rowIsAbsolute = true;
        colIsAbsolute = true;
        flag = A_0[A_1 + 3];
        if ((flag & 64) != 0)
        {
            colIsAbsolute = false;
        }
        if ((flag & 128) != 0)
        {
            rowIsAbsolute = false;
        }
        sb = new System.Text.StringBuilder();
        sb.Append('R');
        if (rowIsAbsolute)
        {
            // An absolute row 4 prints R5. A relative row 7 with A_2 = 5 prints R[2]. If the row
            // equals A_2, only R is written.
            sb.Append(row + 1);
        }
        else if (row - A_2 != 0)
        {
            sb.Append('[');
            sb.Append(row - A_2);
            sb.Append(']');
        }
        sb.Append('C');
        if (colIsAbsolute)
        {
            sb.Append(col + 1);
        }
        else if (col - A_3 != 0)
        {
            sb.Append('[');
            sb.Append(col - A_3);
            sb.Append(']');
        }
        return sb.ToString();
    }
}
