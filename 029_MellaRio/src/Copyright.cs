using System;
using System.Globalization;
using System.Text;

internal class CellAddress
{
    internal ushort ColumnIndex;
    internal ushort RowIndex;
    internal ushort SheetIndex;
    internal CellAddress(ushort columnIndex, ushort rowIndex, ushort sheetIndex) {
        ColumnIndex = columnIndex;
        RowIndex = rowIndex;
        SheetIndex = sheetIndex;
    }
    public bool IsSameLocation(CellAddress other) {
        if (other == this) {
            return true;
        }
        if (ColumnIndex != other.ColumnIndex) {
            return false;
        }
        if (RowIndex != other.RowIndex) {
            return false;
        }
        return SheetIndex == other.SheetIndex;
    }
}
internal partial class CellRecordWriter
{
    /// <summary>
    /// Row and column of the anchor cell. Formulas are encoded relative to it, because MaxRows2 and
    /// MaxColumns2 pass these values to the formula encoder. WriteCellRecord resets them on each
    /// call and then lowers them from the validation's ranges.
    /// </summary>
    private int anchorRow;
    private int anchorColumn;
    private Worksheet2 worksheet;
    /// <summary>
    /// Message text used by the CriteriaException thrown when a date or number literal is rejected.
    /// </summary>
    private string errorMessage;
    internal CellRecordWriter(Worksheet2 sheet) {
        anchorRow = 1048575;
        anchorColumn = 16383;
        errorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        worksheet = sheet;
    }
    internal int MaxRows2() {
        return anchorRow;
    }
    internal int MaxColumns2() {
        return anchorColumn;
    }
    /// <summary>
    /// Fills validation.TextBytes and, for Between and NotBetween modes, validation.FormulaBytes.
    /// Bytes already cached on the validation are reused rather than encoded again. The anchor must
    /// be set before any encoding, so the range scan comes first.
    /// </summary>
    internal void WriteCellRecord(SharedFormula validation)
    {
        if (validation.IsClean)
        {
            return;
        }
        // The anchor is reset here so that a value from an earlier validation cannot stay in place
        // when this one has lower ranges.
        anchorRow = 1048575;
        anchorColumn = 16383;
        int rangeCount = 0;
        // Entries that are not RangeBounds are skipped. The anchor comes from the counted range
        // with the smallest FirstX, and its FirstY goes with it. Because the test is strict, the
        // first range wins a tie. For example, ranges with FirstX 5 and then 2 leave anchorRow at
        // 2.
        for (int index = 0; index < validation.Ranges.Count; index++)
        {
            object item = validation.Ranges[index];
            if (!(item is RangeBounds))
            {
                continue;
            }
            RangeBounds range = (RangeBounds)item;
            if (range.FirstX < anchorRow)
            {
                anchorRow = range.FirstX;
                anchorColumn = range.FirstY;
            }
            rangeCount++;
        }
        // With no usable range, nothing is encoded and the cached bytes stay as they were.
        if (rangeCount == 0)
        {
            return;
        }
        byte[] textBytes = null;
        // TextBytes is tested before Text[0], so an empty Text with cached bytes never gets
        // indexed. A leading '=' marks a formula, except for List, which EncodeList handles on its
        // own.
        if (validation.ValueKind != HorizontalAlign.AnyValue
            && (!string.IsNullOrEmpty(validation.Text) || validation.TextBytes != null))
        {
            if (validation.TextBytes != null)
            {
                textBytes = validation.TextBytes;
            }
            else if (validation.ValueKind != HorizontalAlign.List && validation.Text[0] == '=')
            {
                textBytes = worksheet.Records().rhn().kkk(validation.Text, MaxRows2(), MaxColumns2(), GridlineMode.Default, OperandKind.Value, true, false);
            }
            else
            {
                textBytes = EncodeCondition(validation, 1);
            }
            validation.TextBytes = textBytes;
        }
        byte[] formulaBytes = null;
        // Only the two-operand modes need a second value. List, Custom and AnyValue kinds never
        // get one.
        if (validation.Mode != PhaseKind.Between && validation.Mode != PhaseKind.NotBetween)
        {
            return;
        }
        if (validation.ValueKind == HorizontalAlign.List
            || validation.ValueKind == HorizontalAlign.Custom
            || validation.ValueKind == HorizontalAlign.AnyValue)
        {
            return;
        }
        if (validation.FormulaBytes != null)
        {
            formulaBytes = validation.FormulaBytes;
        }
        else if (validation.Formula != null)
        {
            if (validation.Formula[0] != '=')
            {
                formulaBytes = EncodeCondition(validation, 2);
            }
            else
            {
                formulaBytes = worksheet.Records().rhn().kkk(validation.Formula, MaxRows2(), MaxColumns2(), GridlineMode.Default, OperandKind.Reference, true, false);
            }
        }
        validation.FormulaBytes = formulaBytes;
    }
    /// <summary>
    /// The index picks the operand: 1 reads Text and any other value reads Formula. Value kinds not
    /// handled by the switch, such as Custom, give null.
    /// </summary>
    private byte[] EncodeCondition(SharedFormula validation, int index) {
        string value;
        if (index != 1)
        {
            value = validation.Formula;
        }
        else
        {
            value = validation.Text;
        }
        if (value == null || value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            // A missing value is encoded as a 13-byte array with first byte 43 and the remaining
            // bytes zero.
            byte[] missing = new byte[13];
            missing[0] = 43;
            return missing;
        }
        if (value == "")
        {
            throw new CriteriaException(StatusCode.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        switch (validation.ValueKind)
        {
            case HorizontalAlign.Integer:
            case HorizontalAlign.Decimal:
            case HorizontalAlign.TextLength:
                return EncodeNumber(value);
            case HorizontalAlign.List:
                return EncodeList(value);
            case HorizontalAlign.Date:
                return EncodeDateTime(value, false);
            case HorizontalAlign.Time:
                return EncodeDateTime(value, true);
        }
        return null;
    }
    /// <summary>
    /// Literal lists become tag byte 23, a two-byte character count and UTF-16 text, with commas
    /// replaced by NUL characters. For example, "a,b" becomes "a\0b". That string has 3 characters
    /// and 6 text bytes, so the result is 9 bytes: 23, 3, 0, and then the text.
    /// </summary>
    private byte[] EncodeList(string value) {
        if (value[0] == '=')
        {
            return worksheet.Records().rhn().kkk(value, MaxRows2(), MaxColumns2(), GridlineMode.Default, OperandKind.Value, true, false);
        }
        value = value.Replace(',', '\0');
        byte[] textBytes = Encoding.Unicode.GetBytes(value);
        byte[] result = new byte[3 + textBytes.Length];
        result[0] = 23;
        Array.Copy(BitConverter.GetBytes(value.Length), 0, result, 1, 2);
        Array.Copy(textBytes, 0, result, 3, textBytes.Length);
        return result;
    }
    /// <summary>
    /// Dates become a serial number through FormatDetector.ToSerialDate, which also takes a
    /// workbook setting. Times become the fraction of a day. For example, 12:30:00 gives
    /// 45000/86400 = 0.5208…, which is fractional, so it takes the 9-byte form. Midnight gives 0,
    /// which fits the 3-byte form.
    /// </summary>
    private byte[] EncodeDateTime(string value, bool isTime) {
        if (value == null || value.Length == 0)
        {
            return null;
        }
        if (value[0] == '=')
        {
            value = value.Substring(1).Trim().ToUpper();
            return worksheet.Records().rhn().kkk(value, MaxRows2(), MaxColumns2(), GridlineMode.Default, OperandKind.Value, true, false);
        }
        byte[] result;
        try
        {
            // DateTime.Parse uses the current culture. Any exception in this block, including one
            // from the serial conversion, is reported as InvalidDate.
            DateTime date = DateTime.Parse(value);
            double serial;
            if (!isTime)
            {
                serial = FormatDetector.ToSerialDate(date, worksheet.Records().rgl().adat().xip());
            }
            else
            {
                serial = (date.Hour * 3600 + date.Minute * 60 + date.Second) / 86400d;
            }
            // A fractional value, or a whole value outside 0..65535, is stored as tag byte 31 and
            // an 8-byte double. Any other whole value is stored as tag byte 30 and a two-byte
            // unsigned integer.
            if (!(Math.Abs(serial - (int)serial) < double.Epsilon))
            {
                result = new byte[9];
                result[0] = 31;
                Array.Copy(BitConverter.GetBytes(serial), 0, result, 1, 8);
                return result;
            }
            int whole = (int)serial;
            if (whole > 65535 || whole < 0)
            {
                result = new byte[9];
                result[0] = 31;
                Array.Copy(BitConverter.GetBytes(serial), 0, result, 1, 8);
                return result;
            }
            result = new byte[3];
            result[0] = 30;
            Array.Copy(BitConverter.GetBytes((ushort)whole), 0, result, 1, 2);
            return result;
        }
        catch
        {
            throw new CriteriaException(StatusCode.InvalidDate, errorMessage);
        }
    }
    /// <summary>
    /// The literal must pass SpreadsheetUtilities.IsNumericLiteral before it is parsed with the
    /// invariant culture. For example, "42" gives the bytes 30, 42, 0 on a little-endian machine.
    /// Inputs "2.5", "70000" and "-3" each give 31 followed by the 8-byte double.
    /// </summary>
    private byte[] EncodeNumber(string value) {
        if (value[0] == '=')
        {
            return worksheet.Records().rhn().kkk(value, MaxRows2(), MaxColumns2(), GridlineMode.Default, OperandKind.Reference, true, false);
        }
        if (!SpreadsheetUtilities.IsNumericLiteral(value))
        {
            throw new CriteriaException(StatusCode.InvalidValue, errorMessage);
        }
        byte[] result;
        double number = double.Parse(value, CultureInfo.InvariantCulture);
        if (!(Math.Abs(number - (int)number) < double.Epsilon))
        {
            result = new byte[9];
            result[0] = 31;
            Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
            return result;
        }
        int whole = (int)number;
        if (whole > 65535 || whole < 0)
        {
            result = new byte[9];
            result[0] = 31;
            Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
            return result;
        }
        result = new byte[3];
        result[0] = 30;
        Array.Copy(BitConverter.GetBytes((ushort)whole), 0, result, 1, 2);
        return result;
    }
}
