/*
 * Evaluates several formula functions for a cell, each taking its arguments from the child list
 * returned by pdj() on a FormulaNode2 and computing each one through Evaluate against the same
 * cell. RenderArguments collects, for every argument, its value, its rendered formula text and
 * entries in a CellBuffer. The other four methods check argument shapes and types, then hand plain
 * numbers or text to CellParser, Solver, ArrayFunction.rsw or DateBuilder.fmz. Bad argument values
 * come back as ErrorValue2 results, while a wrong argument count in EvaluateScalar and
 * EvaluateYearFraction throws RecordException.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Fills three collections in step: values gets each evaluated child, texts gets the text amdi
    /// writes for that child at the cell's row and column, and buffer gets at least one entry per
    /// child.
    /// </summary>
    private void RenderArguments(FormulaNode2 node, Cell3 cell, ArrayList values, ArrayList texts, CellBuffer buffer)
    {
        // With no child list, all three collections are left unchanged.
        if (node.pdj() == null)
        {
            return;
        }
        for (int i = 0; i < node.pdj().Count; i++)
        {
            FormulaNode2 child = (FormulaNode2)node.pdj()[i];
            object value = Evaluate(child, cell);
            if (value is ErrorValue2)
            {
                // Error results are stored after conversion by ErrorConverter.vyi, not as the raw
                // ErrorValue2.
                value = ErrorConverter.vyi((ErrorValue2)value);
            }
            values.Add(value);
            StringBuilder builder = new StringBuilder();
            Context.acym().rcy().amdi(builder, child, cell.GetRow(), cell.GetColumn(), false);
            texts.Add(builder.ToString());
            if (child.pdh() != null)
            {
                // The size before the call shows whether ReadNamedEntries added anything for this
                // child.
                int count = buffer.Count;
                BinaryFieldCodec.ReadNamedEntries(child.pdh(), 0, child.pdh().Length - 1, cell.GetRow(), cell.GetColumn(), Context.acym(), cell.Workbook2(), buffer, false, null, cell.Workbook2().aead().jsx());
                // If nothing was added, a null entry is appended, so each child always contributes
                // at least one buffer entry.
                if (buffer.Count == count)
                {
                    buffer.rlk((CellFormat4)null);
                }
            }
            else
            {
                // Children without pdh() data get the same null entry.
                buffer.rlk((CellFormat4)null);
            }
        }
    }

    /// <summary>
    /// Requires exactly two arguments or throws. The first is normalised to a number, a date or
    /// text, and the second is used as a pattern string for the final CellParser.irb call.
    /// </summary>
    private object EvaluateScalar(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null || node.pdj().Count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 4) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 4) + cell.Address());
        }
        object value = Evaluate((FormulaNode2)node.pdj()[0], cell);
        if (value == null)
        {
            // An empty first argument is treated as the number zero.
            value = 0d;
        }
        else if (value is ErrorValue2)
        {
            return value;
        }
        // isNumeric decides later whether the value follows the numeric path or the date path.
        // DateTime inputs, and strings that parse to a DateTime, clear it.
        bool isNumeric = true;
        TypeCode valueType = Type.GetTypeCode(value.GetType());
        if (valueType == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return RecordTableEnumerator.b("", 4);
            }
            return RecordTableEnumerator.b("", 4);
        }
        switch (valueType)
        {
            case TypeCode.Double:
                break;
            case TypeCode.DateTime:
                isNumeric = false;
                break;
            case TypeCode.String:
                {
                    string text = (string)value;
                    // Text that CellParser.irc cannot parse comes back unchanged. Otherwise aluo()
                    // decides date versus number and alup() replaces the value.
                    CellSpan parsed = CellParser.irc(text, Context.BookModel());
                    if (parsed == null)
                    {
                        return text;
                    }
                    isNumeric = !(parsed.aluo() == CellType2.DateTime);
                    if (parsed.aluq() == RecordTableEnumerator.b("", 4))
                    {
                        return text;
                    }
                    value = parsed.alup();
                    break;
                }
            // Any other type, such as an integer or an array, is returned as its ToString text
            // with no further work.
            default:
                return value.ToString();
        }

        // The second argument: null gives an empty string, errors propagate, booleans give
        // ErrorValue2.Value, and types other than double or string return their ToString text.
        object formatValue = Evaluate((FormulaNode2)node.pdj()[1], cell);
        if (formatValue == null)
        {
            return "";
        }
        if (formatValue is ErrorValue2)
        {
            return formatValue;
        }
        string format;
        TypeCode formatType = Type.GetTypeCode(formatValue.GetType());
        if (formatType == TypeCode.Boolean)
        {
            return ErrorValue2.Value;
        }
        if (formatType == TypeCode.Double)
        {
            // A numeric second argument is used through its ToString text as the pattern.
            format = formatValue.ToString();
        }
        else if (formatType == TypeCode.String)
        {
            format = (string)formatValue;
        }
        else
        {
            return formatValue.ToString();
        }

        // Only numeric values whose pattern matches NumberFormatter.abno take this branch.
        if (Regex.IsMatch(format, NumberFormatter.abno, RegexOptions.IgnoreCase) && isNumeric)
        {
            // These two patterns return the value times 24, truncated toward zero: 1.75 gives 42,
            // and -0.1 gives -2.
            if (format == RecordTableEnumerator.b("", 4) || format == RecordTableEnumerator.b("", 4))
            {
                return (double)(int)((double)value * 24d);
            }
            // Negative values fail here. Otherwise the value is converted by DateConverter.asia
            // and continues as a date.
            if ((double)value < 0d)
            {
                return ErrorValue2.Value;
            }
            value = DateConverter.asia((double)value, Context.BookModel().xga());
            isNumeric = false;
        }
        // Only values still on the numeric path have their pattern rewritten by CellParser.ird.
        if (isNumeric)
        {
            format = CellParser.ird(format, Context.BookModel());
        }
        return CellParser.irb(value, format, Context.BookModel()).adgr();
    }

    /// <summary>
    /// Reads the first two children without checking the count. A third child, if present and a
    /// double, replaces the default factor of 0.1. A third child of any other type is ignored.
    /// </summary>
    private object EvaluateArrayFunction(FormulaNode2 node, Cell3 cell)
    {
        object first = Evaluate((FormulaNode2)node.pdj()[0], cell);
        object second = Evaluate((FormulaNode2)node.pdj()[1], cell);
        double factor = 0.1;
        if (node.pdj().Count == 3)
        {
            object third = Evaluate((FormulaNode2)node.pdj()[2], cell);
            if (third != null && Type.GetTypeCode(third.GetType()) == TypeCode.Double)
            {
                factor = (double)third;
            }
        }
        // Order of checks: a null in either argument gives NotAvailable. A non-array first
        // propagates its own error, gives NotAvailable if the second is also not an array, and
        // gives Number otherwise. A non-array second propagates its error or gives Number.
        if (first == null || second == null)
        {
            return ErrorValue2.NotAvailable;
        }
        if (!(first is Array))
        {
            if (first is ErrorValue2)
            {
                return first;
            }
            if (!(second is Array))
            {
                return ErrorValue2.NotAvailable;
            }
            return ErrorValue2.Number;
        }
        if (!(second is Array))
        {
            if (second is ErrorValue2)
            {
                return second;
            }
            return ErrorValue2.Number;
        }

        // Arrays are read as arrays of rows, with the width taken from row 0, and flattened
        // row-major. In a 2×3 array, item (1,2) lands at 1*3+2 = 5.
        Array firstRows = (Array)first;
        int rowCount = firstRows.Length;
        int columnCount = ((Array)firstRows.GetValue(0)).Length;
        double[] firstValues = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            Array items = (Array)firstRows.GetValue(row);
            for (int column = 0; column < columnCount; column++)
            {
                object item = items.GetValue(column);
                if (item == null)
                {
                    // Null items stay 0 in the flattened vector.
                    continue;
                }
                switch (Type.GetTypeCode(item.GetType()))
                {
                    case TypeCode.Double:
                        firstValues[row * columnCount + column] = (double)item;
                        break;
                    case TypeCode.DateTime:
                        firstValues[row * columnCount + column] = DateConverter.asia((DateTime)item, Context.BookModel().xga());
                        break;
                    default:
                        // Any item that is neither a double nor a DateTime makes the whole result
                        // ErrorValue2.Value.
                        return ErrorValue2.Value;
                }
            }
        }

        Array secondRows = (Array)second;
        // The second array must match the first's row count and first-row width, or the result is
        // Number.
        if (secondRows.Length != rowCount)
        {
            return ErrorValue2.Number;
        }
        if (((Array)secondRows.GetValue(0)).Length != columnCount)
        {
            return ErrorValue2.Number;
        }
        double[] secondValues = new double[firstValues.Length];
        for (int row = 0; row < rowCount; row++)
        {
            Array items = (Array)secondRows.GetValue(row);
            for (int column = 0; column < columnCount; column++)
            {
                object item = items.GetValue(column);
                if (item == null)
                {
                    continue;
                }
                switch (Type.GetTypeCode(item.GetType()))
                {
                    case TypeCode.Double:
                        secondValues[row * columnCount + column] = (double)item;
                        break;
                    case TypeCode.DateTime:
                        secondValues[row * columnCount + column] = DateConverter.asia((DateTime)item, Context.BookModel().xga());
                        break;
                    default:
                        return ErrorValue2.Value;
                }
            }
        }
        // The two equal-length vectors and the factor go to Solver.amei, whose result is returned
        // unchanged.
        Solver solver = new Solver();
        return solver.amei(firstValues, secondValues, factor);
    }

    /// <summary>
    /// The first argument must convert to a double through FormatCellText. Otherwise the converted
    /// value itself is returned. Errors in the second and third arguments propagate before any
    /// shape check.
    /// </summary>
    private object EvaluateArrayArguments(FormulaNode2 node, Cell3 cell)
    {
        object converted = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(converted is double))
        {
            return converted;
        }
        double number = (double)converted;
        object first = Evaluate((FormulaNode2)node.pdj()[1], cell);
        if (first != null && first is ErrorValue2)
        {
            return first;
        }
        object second = Evaluate((FormulaNode2)node.pdj()[2], cell);
        if (second != null && second is ErrorValue2)
        {
            return second;
        }
        ArrayList values = new ArrayList();
        ArrayList counts = new ArrayList();
        if (!(first is Array))
        {
            // A non-array second argument gives Number.
            return ErrorValue2.Number;
        }
        Array firstRows = (Array)first;
        if (!(second is Array))
        {
            // A scalar third argument is kept as a single count and is not floored.
            object count = CellValueHelpers.FormatCellText(second, Context.BookModel().xga());
            if (!(count is double))
            {
                return count;
            }
            counts.Add(count);
            // The second argument must then be a single row. Its item is added only when that row
            // holds exactly one cell, so wider rows reach rsw with no values.
            if (firstRows.Length != 1)
            {
                return ErrorValue2.Number;
            }
            Array row = (Array)firstRows.GetValue(0);
            if (row.Length == 1)
            {
                object value = CellValueHelpers.FormatCellText(row.GetValue(0), Context.BookModel().xga());
                if (!(value is double))
                {
                    return value;
                }
                values.Add(value);
            }
            return ArrayFunction.rsw(number, values, counts);
        }
        Array secondRows = (Array)second;
        // For two arrays, a row-count mismatch gives Number and a first-row width mismatch gives
        // Value.
        if (firstRows.Length != secondRows.Length)
        {
            return ErrorValue2.Number;
        }
        if (((Array)firstRows.GetValue(0)).Length != ((Array)secondRows.GetValue(0)).Length)
        {
            return ErrorValue2.Value;
        }
        // Cells at matching positions are appended pairwise in row-major order. A null on either
        // side gives Value.
        for (int i = 0; i < firstRows.Length; i++)
        {
            Array valueRow = (Array)firstRows.GetValue(i);
            Array countRow = (Array)secondRows.GetValue(i);
            for (int j = 0; j < valueRow.Length; j++)
            {
                object value = valueRow.GetValue(j);
                if (value == null)
                {
                    return ErrorValue2.Value;
                }
                value = CellValueHelpers.FormatCellText(value, Context.BookModel().xga());
                if (!(value is double))
                {
                    return value;
                }
                values.Add(value);
                object count = countRow.GetValue(j);
                if (count == null)
                {
                    return ErrorValue2.Value;
                }
                count = CellValueHelpers.FormatCellText(count, Context.BookModel().xga());
                if (!(count is double))
                {
                    return count;
                }
                // Counts are floored, so 2.9 becomes 2.
                counts.Add(Math.Floor((double)count));
            }
        }
        return ArrayFunction.rsw(number, values, counts);
    }

    /// <summary>
    /// Accepts two or three arguments or throws. Start and end become whole day numbers by
    /// flooring. Every basis puts the earlier date first or uses an absolute difference, so
    /// swapping the two dates gives the same result, and equal dates give 0.
    /// </summary>
    private object EvaluateYearFraction(FormulaNode2 node, Cell3 cell)
    {
        if (node.pdj() == null || node.pdj().Count < 2 || node.pdj().Count > 3)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, RecordTableEnumerator.b("", 16) + cell.Workbook2().aead().jsx() + RecordTableEnumerator.b("", 16) + cell.Address());
        }
        object startValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[0], cell), Context.BookModel().xga());
        if (!(startValue is double))
        {
            return startValue;
        }
        double start = Math.Floor((double)startValue);
        object endValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[1], cell), Context.BookModel().xga());
        if (!(endValue is double))
        {
            return endValue;
        }
        double end = Math.Floor((double)endValue);
        int basis = 0;
        if (node.pdj().Count == 3)
        {
            object basisValue = CellValueHelpers.FormatCellText(Evaluate((FormulaNode2)node.pdj()[2], cell), Context.BookModel().xga());
            if (!(basisValue is double))
            {
                return basisValue;
            }
            // The basis is truncated toward zero, so 4.7 selects case 4 and -0.5 selects case 0.
            basis = (int)ValueConverter2.ToDouble(basisValue);
        }
        switch (basis)
        {
            case 0:
                if (start < end)
                {
                    // Bases 0 and 4 divide the fmz day count by 360, differing only in the boolean
                    // passed to fmz.
                    return DateBuilder.fmz(start, end, false, Context.BookModel().xga()) / 360d;
                }
                if (start > end)
                {
                    return DateBuilder.fmz(end, start, false, Context.BookModel().xga()) / 360d;
                }
                return 0d;
            case 1:
                if (start < end)
                {
                    // Basis 1 divides the actual day difference by the value from the two-date fmz
                    // overload.
                    return (end - start) / DateBuilder.fmz(start, end, Context.BookModel().xga());
                }
                if (start > end)
                {
                    return (start - end) / DateBuilder.fmz(end, start, Context.BookModel().xga());
                }
                return 0d;
            case 2:
                // With start 100 and end 465, basis 2 gives 365/360 ≈ 1.0139 and basis 3 gives
                // exactly 1.
                return Math.Abs(start - end) / 360d;
            case 3:
                return Math.Abs(start - end) / 365d;
            case 4:
                if (start < end)
                {
                    return DateBuilder.fmz(start, end, true, Context.BookModel().xga()) / 360d;
                }
                if (start > end)
                {
                    return DateBuilder.fmz(end, start, true, Context.BookModel().xga()) / 360d;
                }
                return 0d;
            default:
                // Any basis outside 0 to 4 gives ErrorValue2.Number.
                return ErrorValue2.Number;
        }
    }
}
