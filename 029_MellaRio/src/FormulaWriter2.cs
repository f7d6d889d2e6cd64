/*
 * Fills a SharedFormula's TextBytes and FormulaBytes with byte encodings of its Text and Formula
 * strings. Strings that start with '=' go to the sheet's kkk routine, which is given an anchor row
 * and column. Other strings are encoded as literals chosen by ValueKind: numbers, lists, dates or
 * times. WriteCell must first scan the ranges, because that scan stores the anchor in maxRow and
 * maxColumn. Every encoder then reads the anchor from those two fields.
 */
using System;
using System.Text;

internal class FormulaWriter2
{
    /// <summary>
    /// maxRow，最大行索引，默认是Excel2007行数。
    /// </summary>
    private int maxRow;
    /// <summary>
    /// maxColumn，最大列索引，默认的2007列数。
    /// </summary>
    private int maxColumn;
    private Worksheet2 sheet;
    /// <summary>
    /// 错误信息。
    /// </summary>
    private string errorMessage;

    internal FormulaWriter2(Worksheet2 sheet)
    {
        // These are the last zero-based row and column of a 1,048,576 by 16,384 grid. WriteCell
        // sets them back to these values before every scan.
        maxRow = 1048575;
        maxColumn = 16383;
        errorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("栲", 12);
        this.sheet = sheet;
    }

    /// <summary>
    /// 最大行索引属性。
    /// </summary>
    internal int MaxRow()
    {
        return maxRow;
    }

    /// <summary>
    /// 最大列索引属性。
    /// </summary>
    internal int MaxColumn()
    {
        return maxColumn;
    }

    internal void WriteCell(SharedFormula cell)
    {
        // Clean cells are skipped, and any bytes they already hold are kept.
        if (cell.IsClean)
        {
            return;
        }
        maxRow = 1048575;
        maxColumn = 16383;
        int num2 = 0;
        // The scan keeps the range with the smallest FirstX, and on a tie the earlier range wins.
        // For example, ranges (FirstX 10, FirstY 2) and (4, 7) leave maxRow 4 and maxColumn 7.
        // Entries that are not RangeBounds are ignored and not counted.
        for (int index = 0; index < cell.Ranges.Count; ++index)
        {
            object obj = cell.Ranges[index];
            if (obj is RangeBounds)
            {
                RangeBounds coordinate2d = (RangeBounds)obj;
                if (coordinate2d.FirstX < maxRow)
                {
                    maxRow = coordinate2d.FirstX;
                    maxColumn = coordinate2d.FirstY;
                }
                ++num2;
            }
        }
        // When there is no RangeBounds entry, nothing is encoded.
        if (num2 == 0)
        {
            return;
        }
        byte[] buffer = null;
        // Text is not encoded for kind Any. TextBytes that already exist are reused. List text
        // that starts with '=' still reaches kkk through BuildValueBytes and EncodeList.
        if (cell.ValueKind != HorizontalAlign.Any)
        {
            if (!string.IsNullOrEmpty(cell.Text) || cell.TextBytes != null)
            {
                if (cell.TextBytes != null)
                {
                    buffer = cell.TextBytes;
                }
                else if (cell.ValueKind != HorizontalAlign.List && cell.Text[0] == '=')
                {
                    buffer = sheet.Records().rhn().kkk(cell.Text, MaxRow(), MaxColumn(), GridlineMode.Default, OperandKind.Reference, true, false);
                }
                else
                {
                    buffer = BuildValueBytes(cell, 1);
                }
                cell.TextBytes = buffer;
            }
        }
        byte[] rgce = null;
        PhaseKind mode = cell.Mode;
        // A Formula encoding is produced only for the Between and NotBetween modes, and never for
        // the List, Custom or Any kinds.
        if (mode != PhaseKind.Between && mode != PhaseKind.NotBetween)
        {
            return;
        }
        HorizontalAlign kind = cell.ValueKind;
        if (kind == HorizontalAlign.List || kind == HorizontalAlign.Custom || kind == HorizontalAlign.Any)
        {
            return;
        }
        if (cell.FormulaBytes != null)
        {
            rgce = cell.FormulaBytes;
        }
        else if (cell.Formula != null)
        {
            if (cell.Formula[0] == '=')
            {
                // Formula is compiled with OperandKind.Value, while Text at the earlier call uses
                // OperandKind.Reference.
                rgce = sheet.Records().rhn().kkk(cell.Formula, MaxRow(), MaxColumn(), GridlineMode.Default, OperandKind.Value, true, false);
            }
            else
            {
                rgce = BuildValueBytes(cell, 2);
            }
        }
        cell.FormulaBytes = rgce;
    }

    private byte[] BuildValueBytes(SharedFormula cell, int which)
    {
        // A which of 1 selects Text, and any other value selects Formula.
        string str = which == 1 ? cell.Text : cell.Formula;
        if (str == null || str == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("栆", 14))
        {
            // This is a 9-byte array whose first byte is 43 and whose other bytes stay zero.
            byte[] missing = new byte[9];
            missing[0] = 43;
            return missing;
        }
        if (str == "")
        {
            throw new CriteriaException(StatusCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("栤", 14));
        }
        HorizontalAlign imG = cell.ValueKind;
        // Kinds that are not listed here return null, so the cell's bytes end up null.
        switch (imG)
        {
            case HorizontalAlign.Integer:
            case HorizontalAlign.Decimal:
            case HorizontalAlign.TextLength:
                return EncodeNumber(str);
            case HorizontalAlign.List:
                return EncodeList(str);
            case HorizontalAlign.Date:
                return EncodeDate(str, false);
            case HorizontalAlign.Time:
                return EncodeDate(str, true);
            default:
                return null;
        }
    }

    private byte[] EncodeList(string text)
    {
        byte[] bytes;
        if (text[0] == '=')
        {
            bytes = sheet.Records().rhn().kkk(text, MaxRow(), MaxColumn(), GridlineMode.Default, OperandKind.Reference, true, false);
        }
        else
        {
            // Commas become NUL separators before the UTF-16 bytes are taken. For example, "a,b"
            // gives 23, 3, 1 and then 6 text bytes, 9 bytes in all. The byte cast keeps only the
            // low 8 bits of the character count.
            text = text.Replace(',', char.MinValue);
            byte[] numArray = System.Text.Encoding.Unicode.GetBytes(text);
            bytes = new byte[3 + numArray.Length];
            bytes[0] = 23;
            bytes[1] = (byte)text.Length;
            bytes[2] = 1;
            Array.Copy(numArray, 0, bytes, 3, numArray.Length);
        }
        return bytes;
    }

    private byte[] EncodeDate(string text, bool isTime)
    {
        byte[] numArray = null;
        if (text != null && text.Length > 0)
        {
            // Formula text is returned before the try block, so errors from kkk are not turned
            // into InvalidDate.
            if (text[0] == '=')
                return sheet.Records().rhn().kkk(text, MaxRow(), MaxColumn(), GridlineMode.Default, OperandKind.Reference, true, false);
            try
            {
                DateTime dateTime = DateTime.Parse(text);
                double d;
                if (isTime)
                    d = (dateTime.Hour * 3600 + dateTime.Minute * 60 + dateTime.Second) / 86400.0;
                else
                    d = FormatDetector.ToSerialDate(dateTime, sheet.Records().rgl().adat().xip());
                int num = (int)d;
                // Only an exact whole number passes this test. A whole value from 0 to 65535 is
                // stored as byte 30 plus a ushort in the platform's byte order. Anything else,
                // such as 0.25 or 70000, is stored as byte 31 plus an 8-byte double.
                if (Math.Abs(d - num) < double.Epsilon)
                {
                    if (num <= ushort.MaxValue && num >= 0)
                    {
                        numArray = new byte[3];
                        numArray[0] = 30;
                        Array.Copy(BitConverter.GetBytes((ushort)num), 0, numArray, 1, 2);
                    }
                    else
                    {
                        numArray = new byte[9];
                        numArray[0] = 31;
                        Array.Copy(BitConverter.GetBytes(d), 0, numArray, 1, 8);
                    }
                }
                else
                {
                    numArray = new byte[9];
                    numArray[0] = 31;
                    Array.Copy(BitConverter.GetBytes(d), 0, numArray, 1, 8);
                }
            }
            catch
            {
                // Any failure while parsing or converting is reported as InvalidDate.
                throw new CriteriaException(StatusCode.InvalidDate, errorMessage);
            }
        }
        else
            numArray = null;
        return numArray;
    }

    /// <summary>
    /// 扫描数字数据
    /// 1,数字占用三个字节；
    /// 2，数字占用9字节,当为实数时.
    /// </summary>
    private byte[] EncodeNumber(string text)
    {
        byte[] numArray;
        if (text[0] == '=')
        {
            numArray = sheet.Records().rhn().kkk(text, MaxRow(), MaxColumn(), GridlineMode.Default, OperandKind.Value, true, false);
        }
        else if (!SpreadsheetUtilities.IsNumericLiteral(text))
        {
            throw new CriteriaException(StatusCode.InvalidValue, errorMessage);
        }
        else
        {
            // The invariant culture makes "1.5" parse with a dot whatever the current locale is.
            // For example, "42" becomes 30 followed by the ushort 42, while "-1" and "2.5" take
            // the 9-byte form.
            double num1 = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            int num2 = (int)num1;
            if (Math.Abs(num1 - num2) < double.Epsilon && num2 <= ushort.MaxValue && num2 >= 0)
            {
                numArray = new byte[3];
                numArray[0] = 30;
                Array.Copy(BitConverter.GetBytes((ushort)num2), 0, numArray, 1, 2);
            }
            else
            {
                numArray = new byte[9];
                numArray[0] = 31;
                Array.Copy(BitConverter.GetBytes(num1), 0, numArray, 1, 8);
            }
        }
        return numArray;
    }
}
