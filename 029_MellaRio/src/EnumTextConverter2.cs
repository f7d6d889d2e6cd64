/*
 * Static helpers that turn enumeration values and cell ranges into text and back, and read or
 * write little-endian integers in byte arrays. Each Format method that takes an enum switches over
 * its value and returns a string, throwing CriteriaException with InvalidArgument for unlisted
 * values, while most Parse methods compare the input against strings in order and return the first
 * hit. Range text is produced by FormatRangeAddress, which FormatFormula calls once per
 * auto-filter entry, and read back by ParseRange, which relies on FormatDetector to split a cell
 * address into two coordinates. The byte helpers pair up, WriteInt16 delegating to
 * WriteLittleEndian and ReadUInt16 to ReadLittleEndian, and none of the methods use fields.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Unlike the other Parse methods this one never throws: a null input and any string matching
    /// none of the comparisons both fall back to Single. The comparisons use string ==, which is
    /// ordinal and case-sensitive.
    /// </summary>
    internal static MellaRio.FontUnderlineType ParseKindOf(string value)
    {
        if (value == null)
        {
            return MellaRio.FontUnderlineType.Single;
        }
        if (value == RecordTableEnumerator.b("", 7))
        {
            return MellaRio.FontUnderlineType.Single;
        }
        if (value == RecordTableEnumerator.b("", 7))
        {
            return MellaRio.FontUnderlineType.SingleAccounting;
        }
        if (value == RecordTableEnumerator.b("", 7))
        {
            return MellaRio.FontUnderlineType.Double;
        }
        if (value == RecordTableEnumerator.b("", 7))
        {
            return MellaRio.FontUnderlineType.DoubleAccounting;
        }
        if (value == RecordTableEnumerator.b("", 7))
        {
            return MellaRio.FontUnderlineType.None;
        }
        return MellaRio.FontUnderlineType.Single;
    }

    /// <summary>
    /// Reads two bytes with the one at offset as the low byte and returns them as 0..65535. The
    /// short cast and the mask cancel out: bytes FF FF give 65535, the cast turns that into -1, and
    /// -1 &amp; 0xFFFF restores 65535; bytes 34 12 give 0x1234 = 4660.
    /// </summary>
    internal static int ReadUInt16(byte[] buffer, int offset)
    {
        short num = (short)EnumTextConverter2.ReadLittleEndian(buffer, offset, 2);
        if (num < 0)
        {
            return num & 0xFFFF;
        }
        return num;
    }

    /// <summary>
    /// Builds the value from the highest address down, shifting the running total left one byte per
    /// step, so buffer[offset] ends up least significant. With length 0 the loop does not run and 0
    /// is returned; with length over 8 the first bytes read are shifted out of the long. An index
    /// past the array end throws IndexOutOfRangeException.
    /// </summary>
    internal static long ReadLittleEndian(byte[] buffer, int offset, int length)
    {
        long num = 0L;
        int num2 = offset + length - 1;
        while (num2 >= offset)
        {
            num <<= 8;
            num |= (long)((buffer[num2] & byte.MaxValue));
            num2--;
        }
        return num;
    }

    /// <summary>
    /// The short is widened to long with its sign, so -2 is stored as FE FF.
    /// </summary>
    internal static void WriteInt16(byte[] buffer, int offset, short value)
    {
        EnumTextConverter2.WriteLittleEndian(buffer, offset, 2, value);
    }

    /// <summary>
    /// Stores the low byte of value at offset and moves up one address per byte, shifting value
    /// right by 8 each time; bytes beyond length are dropped, so callers must give a length wide
    /// enough for the value. The shift is arithmetic, so a negative value fills the upper bytes
    /// with FF.
    /// </summary>
    internal static void WriteLittleEndian(byte[] buffer, int offset, int length, long value)
    {
        int num = offset;
        while (num < length + offset)
        {
            buffer[num] = (byte)(value & 255L);
            value >>= 8;
            num++;
        }
    }

    internal static string[] DescribeCellData(Cell cell)
    {
        string[] array = new string[2];
        object obj = cell.ComputedValue();
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        switch (typeCode)
        {
            case TypeCode.String:
                array[1] = RecordTableEnumerator.b("", 0);
                array[0] = (string)obj;
                break;
            case TypeCode.Int32:
            case TypeCode.Double:
            case TypeCode.DateTime:
                array[1] = RecordTableEnumerator.b("", 0);
                array[0] = EnumTextConverter2.ToInvariantString(cell.ToDouble());
                break;
            case TypeCode.Boolean:
                array[1] = RecordTableEnumerator.b("", 0);
                array[0] = (cell.ToBoolean() ? RecordTableEnumerator.b("", 0) : RecordTableEnumerator.b("", 0));
                break;
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 0));
        }
        return array;
    }

    /// <summary>
    /// Joins the address of every range in the auto-filter's matching entries, putting a separator
    /// between neighbours and none before the first; an empty list yields an empty string. Without
    /// an auto-filter a fixed string is returned instead. Each list item must be a RangeBounds, or
    /// the unboxing cast throws InvalidCastException.
    /// </summary>
    internal static string FormatFormula(Worksheet2 worksheet)
    {
        EntryList7 filter = worksheet.AutoFilter();
        if (filter == null)
        {
            return RecordTableEnumerator.b("", 14);
        }
        StringBuilder stringBuilder = new StringBuilder();
        ArrayList arrayList = filter.GetMatchingEntries();
        for (int i = 0; i < arrayList.Count; i++)
        {
            RangeBounds element = (RangeBounds)arrayList[i];
            if (i > 0)
            {
                stringBuilder.Append(RecordTableEnumerator.b("", 14));
            }
            stringBuilder.Append(EnumTextConverter2.FormatRangeAddress(element));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// FirstY is printed as column letters and FirstX + 1 as the row number, so X is the zero-based
    /// row and Y the zero-based column. The part after the separator is added only when the range
    /// covers more than one cell.
    /// </summary>
    internal static string FormatRangeAddress(RangeBounds range)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(FormatDetector.ColumnNumberToLetters(range.FirstY)).Append(EnumTextConverter2.ToInvariantString(range.FirstX + 1));
        if (range.FirstY != range.LastY || range.FirstX != range.LastX)
        {
            builder.Append(RecordTableEnumerator.b("", 14)).Append(FormatDetector.ColumnNumberToLetters(range.LastY)).Append(EnumTextConverter2.ToInvariantString(range.LastX + 1));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Picks one of three layouts. If X spans 0 to 65535 or 0 to 1048575, only Y numbers are
    /// written; else if Y spans 0 to 255 or 0 to 16383, only X numbers; otherwise both, X first.
    /// Every number is shifted by one, so X 0..9 with Y 2..2 is written as 1 and 3, then 10 and 3.
    /// </summary>
    internal static string FormatCellRange(RangeBounds range)
    {
        StringBuilder builder = new StringBuilder();
        if (range.FirstX == 0 && (range.LastX == 65535 || range.LastX == 1048575))
        {
            builder.Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.FirstY + 1));
            // Here X covers its whole span, so only the Y bounds decide whether an end part is
            // written.
            if (range.FirstY != range.LastY)
            {
                builder.Append(RecordTableEnumerator.b("", 4)).Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.LastY + 1));
            }
        }
        else if (range.FirstY == 0 && (range.LastY == 255 || range.LastY == 16383))
        {
            builder.Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.FirstX + 1));
            // Since FirstY is 0 and LastY is 255 or 16383 in this branch, this test is always true
            // and the end X is always written.
            if (range.FirstY != range.LastY || range.FirstX != range.LastX)
            {
                builder.Append(RecordTableEnumerator.b("", 4)).Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.LastX + 1));
            }
        }
        else
        {
            builder.Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.FirstX + 1)).Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.FirstY + 1));
            if (range.FirstY != range.LastY || range.FirstX != range.LastX)
            {
                builder.Append(RecordTableEnumerator.b("", 4)).Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.LastX + 1)).Append(RecordTableEnumerator.b("", 4)).Append(EnumTextConverter2.ToInvariantString(range.LastY + 1));
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Removes every occurrence of one string from the text, splits on ':' and hands the first
    /// piece to ParseCellAddress, whose outputs become FirstX and FirstY. A single piece gives a
    /// one-cell range with Last equal to First; pieces after the second are ignored. A null value
    /// throws NullReferenceException at Replace.
    /// </summary>
    internal static RangeBounds ParseRange(string value)
    {
        RangeBounds result = default(RangeBounds);
        string[] array = value.Replace(RecordTableEnumerator.b("", 12), "").Split(new char[]
        {
            ':'
        });
        FormatDetector.ParseCellAddress(array[0], out int num, out int num2);
        result.FirstX = num;
        result.FirstY = num2;
        if (array.Length != 1)
        {
            // num2 is reused for the end Y; its earlier value has already been copied into FirstY.
            FormatDetector.ParseCellAddress(array[1], out int num3, out num2);
            result.LastX = num3;
            result.LastY = num2;
        }
        else
        {
            result.LastX = result.FirstX;
            result.LastY = result.FirstY;
        }
        return result;
    }

    /// <summary>
    /// Any value other than the two listed, including an undefined integer cast to FlagKind, throws
    /// CriteriaException.
    /// </summary>
    internal static string FormatReferenceKind(FlagKind kind)
    {
        switch (kind)
        {
            case FlagKind.Relative:
                return RecordTableEnumerator.b("", 4);
            case FlagKind.Absolute:
                return RecordTableEnumerator.b("", 4);
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 4));
        }
    }

    /// <summary>
    /// Null and unmatched input throw rather than defaulting. The second and third comparisons both
    /// return Absolute, so two matches lead to it.
    /// </summary>
    internal static FlagKind ParseReferenceKind(string value)
    {
        if (value == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 11));
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            return FlagKind.Relative;
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            return FlagKind.Absolute;
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            return FlagKind.Absolute;
        }
        throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 11));
    }

    /// <summary>
    /// Three Alignment5 values map to text; anything else throws CriteriaException.
    /// </summary>
    internal static string FormatReferenceStyle(Alignment5 style)
    {
        switch (style)
        {
            case Alignment5.Near:
                return RecordTableEnumerator.b("", 1);
            case Alignment5.Center:
                return RecordTableEnumerator.b("", 1);
            case Alignment5.Far:
                return RecordTableEnumerator.b("", 1);
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 1));
        }
    }

    /// <summary>
    /// Null and unmatched input throw CriteriaException; matching is ordinal and case-sensitive,
    /// checked in the order Near, Center, Far.
    /// </summary>
    internal static Alignment5 ParseReferenceStyle(string value)
    {
        if (value == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
        }
        if (value == RecordTableEnumerator.b("", 9))
        {
            return Alignment5.Near;
        }
        if (value == RecordTableEnumerator.b("", 9))
        {
            return Alignment5.Center;
        }
        if (value == RecordTableEnumerator.b("", 9))
        {
            return Alignment5.Far;
        }
        throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 9));
    }

    /// <summary>
    /// Four HAlign values map to text; any other HAlign value throws CriteriaException.
    /// </summary>
    internal static string FormatAnchorMode(HAlign mode)
    {
        switch (mode)
        {
            case HAlign.General:
                return RecordTableEnumerator.b("", 4);
            case HAlign.Left:
                return RecordTableEnumerator.b("", 4);
            case HAlign.Center:
                return RecordTableEnumerator.b("", 4);
            case HAlign.Right:
                return RecordTableEnumerator.b("", 4);
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 4));
        }
    }

    /// <summary>
    /// Checks General, Left, Center and Right in that order and throws CriteriaException for null
    /// or unmatched input.
    /// </summary>
    internal static HAlign ParseAnchorMode(string value)
    {
        if (value == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 10));
        }
        if (value == RecordTableEnumerator.b("", 10))
        {
            return HAlign.General;
        }
        if (value == RecordTableEnumerator.b("", 10))
        {
            return HAlign.Left;
        }
        if (value == RecordTableEnumerator.b("", 10))
        {
            return HAlign.Center;
        }
        if (value == RecordTableEnumerator.b("", 10))
        {
            return HAlign.Right;
        }
        throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 10));
    }

    /// <summary>
    /// Only the two PrintOrder values are mapped; anything else throws CriteriaException.
    /// </summary>
    internal static string FormatSheetScope(PrintOrder state)
    {
        switch (state)
        {
            case PrintOrder.OverThenDown:
                return RecordTableEnumerator.b("", 14);
            case PrintOrder.DownThenOver:
                return RecordTableEnumerator.b("", 14);
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 14));
        }
    }

    /// <summary>
    /// Lowercases with the current culture before matching, so "OFF" and "On" are accepted; "off"
    /// gives OverThenDown and "on" DownThenOver. A null value throws NullReferenceException at
    /// ToLower rather than CriteriaException.
    /// </summary>
    internal static PrintOrder ParseSheetScope(string value)
    {
        switch (value.ToLower())
        {
            case "off":
                return PrintOrder.OverThenDown;
            case "on":
                return PrintOrder.DownThenOver;
            default:
                throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.b("", 16));
        }
    }
}
