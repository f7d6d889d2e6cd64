/*
 * Turns the literal text or formula of a RangeValue's criteria into byte arrays and caches them on
 * the value itself. WriteCell first scans the value's CellRange7 rectangles to find the smallest
 * start row. It then fills Data from Text and, for between-style comparisons, AltData from
 * DisplayText. Literal text goes through ConvertValue, which picks a number, list or date encoder
 * by Format. Text starting with '=' is passed to khs along with MaxRowIndex and MaxColumnIndex, so
 * the scan must set those fields before any encoding.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellWriter
{
    /// <summary>
    /// Reset by WriteCell on every pass, then lowered to the smallest StartRow seen; khs reads it
    /// through MaxRowIndex.
    /// </summary>
    private int m_maxRowIndex;
    /// <summary>
    /// Updated from the same range that supplies m_maxRowIndex, so the two always come from one
    /// rectangle.
    /// </summary>
    private int m_maxColumnIndex;
    private SheetContext m_context;
    /// <summary>
    /// Message carried by the RecordException thrown by EncodeDate and EncodeNumber when text
    /// cannot be parsed.
    /// </summary>
    private string m_errorMessage;

    internal CellWriter(SheetContext context)
    {
        m_maxRowIndex = 1048575;
        m_maxColumnIndex = 16383;
        m_errorMessage = RecordTableEnumerator.b("", 2);
        m_context = context;
    }

    internal int MaxRowIndex
    {
        get
        {
            return m_maxRowIndex;
        }
    }

    internal int MaxColumnIndex
    {
        get
        {
            return m_maxColumnIndex;
        }
    }

    internal void WriteCell(RangeValue value)
    {
        // A value with IsModified set is left untouched and keeps whatever Data and AltData it
        // already holds.
        if (value.IsModified)
        {
            return;
        }

        m_maxRowIndex = 1048575;
        m_maxColumnIndex = 16383;
        int rangeCount = 0;
        // Entries that are not CellRange7 are skipped and not counted. The strict comparison keeps
        // the earlier rectangle on a tie; for example, start rows 5 then 2 leave m_maxRowIndex at
        // 2.
        for (int i = 0; i < value.Rectangles.Count; i++)
        {
            object item = value.Rectangles[i];
            if (!(item is CellRange7))
            {
                continue;
            }
            CellRange7 range = (CellRange7)item;
            if (range.StartRow < m_maxRowIndex)
            {
                m_maxRowIndex = range.StartRow;
                m_maxColumnIndex = range.EndRow;
            }
            rangeCount++;
        }

        // With no CellRange7 in the list nothing is encoded, so Data and AltData stay as they
        // were.
        if (rangeCount == 0)
        {
            return;
        }

        byte[] data = null;
        if (value.Format != DataValidationType.AnyValue)
        {
            bool hasText = value.Text != null && value.Text != "";
            // Existing Data is reused rather than re-encoded. Otherwise List format, or any text
            // not starting with '=', goes to ConvertValue, and remaining formulas go straight to
            // khs.
            if (hasText || value.Data != null)
            {
                if (value.Data != null)
                {
                    data = value.Data;
                }
                else if (value.Format == DataValidationType.List || value.Text[0] != '=')
                {
                    data = ConvertValue(value, 1);
                }
                else
                {
                    data = m_context.jsn().rew().khs(value.Text, MaxRowIndex, MaxColumnIndex, ParseOptions.None, ValueKind.Default, true, false);
                }
                // Caching the bytes lets a later WriteCell take the value.Data branch instead of
                // encoding again.
                value.Data = data;
            }
        }

        byte[] altData = null;
        // A second operand is encoded only for Between and NotBetween, and only when the format is
        // not List, Custom or AnyValue.
        if (value.Kind == MellaRio.ValidationComparisonOperator.Between || value.Kind == MellaRio.ValidationComparisonOperator.NotBetween)
        {
            DataValidationType format = value.Format;
            if (format != DataValidationType.List && format != DataValidationType.Custom && format != DataValidationType.AnyValue)
            {
                if (value.AltData != null)
                {
                    altData = value.AltData;
                }
                else if (value.DisplayText != null)
                {
                    if (value.DisplayText[0] != '=')
                    {
                        altData = ConvertValue(value, 2);
                    }
                    else
                    {
                        altData = m_context.jsn().rew().khs(value.DisplayText, MaxRowIndex, MaxColumnIndex, ParseOptions.None, ValueKind.Secondary, true, false);
                    }
                }
                // Stores null when neither AltData nor DisplayText was present.
                value.AltData = altData;
            }
        }
    }

    private byte[] ConvertValue(RangeValue value, int index)
    {
        // Index 1 selects Text; any other index selects DisplayText.
        string text = index == 1 ? value.Text : value.DisplayText;

        // Missing text yields a 9-byte array whose first byte is 43 and whose remaining bytes are
        // zero.
        if (text == null || text == RecordTableEnumerator.b("", 9))
        {
            byte[] empty = new byte[9];
            empty[0] = 43;
            return empty;
        }

        if (text == "")
        {
            // Empty text is rejected as InvalidArgument instead of being encoded.
            throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 9));
        }

        switch (value.Format)
        {
            case DataValidationType.WholeNumber:
            case DataValidationType.Decimal:
            case DataValidationType.TextLength:
                return EncodeNumber(text);
            case DataValidationType.List:
                return EncodeList(text);
            case DataValidationType.Date:
                return EncodeDate(text, false);
            case DataValidationType.Time:
                return EncodeDate(text, true);
        }
        // Formats with no encoder here, such as Custom, produce null.
        return null;
    }

    private byte[] EncodeList(string text)
    {
        if (text[0] == '=')
        {
            return m_context.jsn().rew().khs(text, MaxRowIndex, MaxColumnIndex, ParseOptions.None, ValueKind.Default, true, false);
        }

        // Commas become NUL characters, so items end up separated by a zero UTF-16 unit. The
        // header is tag 23, the character count cast to a byte, and 1, followed by the UTF-16LE
        // bytes; "a,b" gives 3 + 6 = 9 bytes with count 3.
        text = text.Replace(',', '\0');
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        byte[] result = new byte[3 + bytes.Length];
        result[0] = 23;
        result[1] = (byte)text.Length;
        result[2] = 1;
        Array.Copy(bytes, 0, result, 3, bytes.Length);
        return result;
    }

    private byte[] EncodeDate(string text, bool timeOnly)
    {
        if (text == null || text.Length == 0)
        {
            return null;
        }

        if (text[0] == '=')
        {
            return m_context.jsn().rew().khs(text, MaxRowIndex, MaxColumnIndex, ParseOptions.None, ValueKind.Default, true, false);
        }

        try
        {
            DateTime date = DateTime.Parse(text);
            double number;
            if (timeOnly)
            {
                // Only the time of day is kept, as a fraction of 86400 seconds; 06:00:00 gives
                // 21600 / 86400 = 0.25.
                number = (date.Hour * 3600 + date.Minute * 60 + date.Second) / 86400d;
            }
            else
            {
                number = DateConverter.asia(date, m_context.jsn().rdq().acyd().xga());
            }
            return CreateToken(number);
        }
        catch
        {
            // Any failure, whether from DateTime.Parse or the date conversion, is reported as
            // InvalidFormat.
            throw new RecordException(ErrorCode.InvalidFormat, m_errorMessage);
        }
    }

    private byte[] EncodeNumber(string text)
    {
        if (text[0] == '=')
        {
            return m_context.jsn().rew().khs(text, MaxRowIndex, MaxColumnIndex, ParseOptions.None, ValueKind.Secondary, true, false);
        }

        // Text must pass IsNumericLiteral before it is parsed with the invariant culture, so '.'
        // is the decimal separator.
        if (!SpreadsheetUtilities.IsNumericLiteral(text))
        {
            throw new RecordException(ErrorCode.InvalidArgument, m_errorMessage);
        }

        double number = double.Parse(text, CultureInfo.InvariantCulture);
        return CreateToken(number);
    }

    private static byte[] CreateToken(double number)
    {
        byte[] result;
        // Whole numbers from 0 to 65535 get three bytes: tag 30, then the value as a ushort in the
        // platform's byte order, so 7 gives {30, 7, 0} on little-endian. Anything else, such as
        // 2.5 or -1, gets tag 31 plus the double's 8 bytes.
        if (Math.Abs(number - (int)number) < double.Epsilon)
        {
            int integer = (int)number;
            if (integer <= 65535 && integer >= 0)
            {
                result = new byte[3];
                result[0] = 30;
                Array.Copy(BitConverter.GetBytes((ushort)integer), 0, result, 1, 2);
                return result;
            }
        }

        result = new byte[9];
        result[0] = 31;
        Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
        return result;
    }
}
