/*
 * Evaluates text search, replace, lookup and indexing formula functions. Each method takes a
 * parsed function node and an evaluation context and evaluates its child arguments in order
 * through EvaluateArgument. Bad argument values come back as ErrorValue3 results, while a wrong
 * argument count throws FormulaException3. In EvaluateFind and EvaluateReplace, the bool flag
 * picks between delegating to StringFunctions and an inline version built on .NET string methods.
 * EvaluateIndexFunction locates a matching position and then hands it to ResolveCellValue, which
 * reads from an array, a cell reference or a scalar.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class FormulaEvaluator3
{
    private object EvaluateFind(SpreadsheetNode A_0, EvaluationContext2 A_1, bool A_2)
    {
        int num12 = 16;
        // At least two arguments are required. The message is built from GetString pieces around
        // the sheet name and cell address, so it points at the formula's location.
        if (A_0.Children() == null || A_0.Children().Count < 2)
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.GetString("", num12) + A_1.GetContext().GetWorksheet().GetName() + CellsColor.GetString("", num12) + A_1.GetCellAddress());
        }
        object value1 = EvaluateArgument((SpreadsheetNode)A_0.Children()[0], A_1);
        if (value1 == null)
        {
            // A null or empty search text yields the int 1, not a double like the other success
            // results.
            return 1;
        }
        if (value1 is ErrorValue3)
        {
            return value1;
        }
        string text2 = value1.ToString();
        if (text2 == "")
        {
            return 1;
        }
        object value2 = EvaluateArgument((SpreadsheetNode)A_0.Children()[1], A_1);
        if (value2 == null)
        {
            return ErrorValue3.Value;
        }
        // An array second argument is accepted only when it holds a single row with a single
        // element, and that element is then used as the searched text.
        if (value2 is Array)
        {
            Array array = (Array)value2;
            if (array.Length > 1)
            {
                return ErrorValue3.Value;
            }
            array = (Array)array.GetValue(0);
            if (array.Length > 1)
            {
                return ErrorValue3.Value;
            }
            value2 = array.GetValue(0);
            if (value2 == null)
            {
                return ErrorValue3.Value;
            }
        }
        if (value2 is ErrorValue3)
        {
            return value2;
        }
        string text3 = value2.ToString();
        if (text3 == "")
        {
            return ErrorValue3.Value;
        }
        if (A_0.Children().Count == 2)
        {
            if (A_2)
            {
                return ValueConverter.ConvertToNumber(StringFunctions.Find(text2, text3), false);
            }
            // The inline path gives a 1-based double result. For example, finding "b" in "abc"
            // gives IndexOf 1, which is returned as 2.0.
            int num2 = text3.IndexOf(text2);
            if (num2 == -1)
            {
                return ErrorValue3.Value;
            }
            num2++;
            return (double)num2;
        }
        object value3 = EvaluateArgument((SpreadsheetNode)A_0.Children()[2], A_1);
        if (value3 == null)
        {
            return ErrorValue3.Value;
        }
        // The third argument is used directly as a zero-based start index on the inline path, and
        // plus one for StringFunctions. For example, a start of 2 when finding "a" in "abcabc"
        // gives IndexOf 3 and returns 4.0.
        int num = ValueConverter.ConvertToInt(Context2, value3, true);
        if (num < 0)
        {
            return ErrorValue3.Value;
        }
        if (A_2)
        {
            return StringFunctions.Find(text2, text3, num + 1);
        }
        // A start at or past the end is rejected before IndexOf, which would otherwise throw for a
        // start beyond the length.
        if (num >= text3.Length)
        {
            return ErrorValue3.Value;
        }
        int num4 = text3.IndexOf(text2, num);
        if (num4 == -1)
        {
            return ErrorValue3.Value;
        }
        num4++;
        return (double)num4;
    }

    private object EvaluateLookup(SpreadsheetNode A_0, EvaluationContext2 A_1, bool A_2)
    {
        int num12 = 6;
        if (A_0.Children() == null || A_0.Children().Count < 2)
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.GetString("", num12) + A_1.GetContext().GetWorksheet().GetName() + CellsColor.GetString("", num12) + A_1.GetCellAddress());
        }
        object value1 = EvaluateArgument((SpreadsheetNode)A_0.Children()[0], A_1);
        if (value1 == null)
        {
            return 1;
        }
        if (value1 is ErrorValue3)
        {
            return value1;
        }
        // Both texts are upper-cased before being passed on.
        string text2 = value1.ToString().ToUpper();
        object value2 = EvaluateArgument((SpreadsheetNode)A_0.Children()[1], A_1);
        if (value2 == null)
        {
            return ErrorValue3.Value;
        }
        if (value2 is ErrorValue3)
        {
            return value2;
        }
        if (value2 is Array)
        {
            Array array = (Array)value2;
            if (array.Length > 1)
            {
                return ErrorValue3.Value;
            }
            array = (Array)array.GetValue(0);
            if (array.Length > 1)
            {
                return ErrorValue3.Value;
            }
            value2 = array.GetValue(0);
            if (value2 == null)
            {
                return ErrorValue3.Value;
            }
        }
        // Unlike EvaluateFind, an error value arriving inside a single-element array is not
        // checked again here. It is turned into text.
        string text3 = value2.ToString().ToUpper();
        if (text3 == "")
        {
            return ErrorValue3.Value;
        }
        object value3 = null;
        if (A_0.Children().Count > 2)
        {
            value3 = EvaluateArgument((SpreadsheetNode)A_0.Children()[2], A_1);
            if (value3 == null)
            {
                return ErrorValue3.Value;
            }
        }
        // A jagged-array first argument is searched element by element through the array overload,
        // and text2 is then not used.
        if (value1 is object[][])
        {
            return StringFunctions.Search((object[][])value1, text3, value3, A_2, Context2.GetSettings());
        }
        return StringFunctions.Search(text2, text3, value3, A_2, Context2.GetSettings());
    }

    private object EvaluateReplace(SpreadsheetNode A_0, EvaluationContext2 A_1, bool A_2)
    {
        int num12 = 16;
        // Exactly four arguments are accepted: the old text, the start, the length and the new
        // text.
        if (A_0.Children() == null || A_0.Children().Count != 4)
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.GetString("", num12) + A_1.GetContext().GetWorksheet().GetName() + CellsColor.GetString("", num12) + A_1.GetCellAddress());
        }
        object value1 = EvaluateArgument((SpreadsheetNode)A_0.Children()[0], A_1);
        value1 = ValueConverter.ConvertToString(value1);
        if (value1 is ErrorValue3)
        {
            return value1;
        }
        string text2 = (string)value1;
        object value2 = EvaluateArgument((SpreadsheetNode)A_0.Children()[1], A_1);
        if (value2 == null)
        {
            return ErrorValue3.Value;
        }
        // The start may be coerced with the true flag and the length with false. Both must be
        // non-negative, and the start is zero-based on the inline path.
        int num3 = ValueConverter.ConvertToInt(Context2, value2, true);
        if (num3 < 0)
        {
            return ErrorValue3.Value;
        }
        object value3 = EvaluateArgument((SpreadsheetNode)A_0.Children()[2], A_1);
        if (value3 == null)
        {
            return ErrorValue3.Value;
        }
        int num4 = ValueConverter.ConvertToInt(Context2, value3, false);
        if (num4 < 0)
        {
            return ErrorValue3.Value;
        }
        object value4 = EvaluateArgument((SpreadsheetNode)A_0.Children()[3], A_1);
        value4 = ValueConverter.ConvertToString(value4);
        string text3 = (string)value4;
        if (A_2)
        {
            return StringFunctions.Replace(text2, num3 + 1, num4, text3);
        }
        // The inline cases clamp instead of failing. Empty old text gives just the new text, and a
        // start past the end appends the new text. A span running past the end keeps only the
        // prefix.
        if (text2 == "")
        {
            return text3;
        }
        if (num3 >= text2.Length)
        {
            return text2 + text3;
        }
        if (num3 + num4 > text2.Length)
        {
            return text2.Substring(0, num3) + text3;
        }
        // Example: "abcdef" with start 2, length 3 and "X" gives "ab" + "X" + "f" = "abXf".
        return text2.Substring(0, num3) + text3 + text2.Substring(num3 + num4);
    }

    private object EvaluateTextOrDefault(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        object value2;
        // The first argument is always evaluated. A null result returns null, and an error result
        // is returned even when a second argument would replace it.
        value2 = EvaluateArgument((SpreadsheetNode)A_0.Children()[0], A_1);
        if (value2 == null)
        {
            return null;
        }
        value2 = ValueConverter.ConvertToString(value2);
        if (value2 is ErrorValue3)
        {
            return value2;
        }
        string text = (string)value2;
        // A second argument that is present and non-null replaces the first argument's text. A
        // null second argument keeps the first argument's text.
        if (A_0.Children().Count > 1)
        {
            value2 = EvaluateArgument((SpreadsheetNode)A_0.Children()[1], A_1);
            if (value2 != null)
            {
                value2 = ValueConverter.ConvertToString(value2);
                if (value2 is ErrorValue3)
                {
                    return value2;
                }
                text = (string)value2;
            }
        }
        return text;
    }

    private object EvaluateIndexFunction(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        int num12 = 7;
        if (A_0.Children() == null || A_0.Children().Count < 2)
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, CellsColor.GetString("", num12) + A_1.GetContext().GetWorksheet().GetName() + CellsColor.GetString("", num12) + A_1.GetCellAddress());
        }
        object value1 = EvaluateArgument((SpreadsheetNode)A_0.Children()[0], A_1);
        object value2 = EvaluateArgument((SpreadsheetNode)A_0.Children()[1], A_1);
        // With two arguments the work goes entirely to ArrayFunctions.Lookup, and the null and
        // shape checks below do not apply.
        if (A_0.Children().Count == 2)
        {
            return ArrayFunctions.Lookup(value1, value2, Context2.GetSettings().GetCulture());
        }
        object value3 = EvaluateArgument((SpreadsheetNode)A_0.Children()[2], A_1);
        if (value1 == null)
        {
            return ErrorValue3.NotAvailable;
        }
        if (value3 is CellAnchor)
        {
            CellAnchor reference = (CellAnchor)value3;
            // A result reference covering more than one row and more than one column at once is
            // rejected.
            if (reference.Range.FirstRow != reference.Range.LastRow && reference.Range.FirstColumn != reference.Range.LastColumn)
            {
                return ErrorValue3.NotAvailable;
            }
        }
        if (value1 is Array)
        {
            return ErrorValue3.Value;
        }
        if (!(value2 is Array))
        {
            return ErrorValue3.NotAvailable;
        }
        Array array = (Array)value2;
        // A single-row lookup array is scanned along its columns, and the matching column index is
        // passed as the second position.
        if (array.Length == 1)
        {
            Array rowArray = (Array)array.GetValue(0);
            // The scan runs from the last element backwards, so the highest index whose comparison
            // gives a value of at least 0 wins. For example, results 1, 0, -1, -1 at indexes 0 to
            // 3 select index 1.
            for (int num2 = rowArray.Length - 1; num2 >= 0; num2--)
            {
                object value4 = rowArray.GetValue(num2);
                if (value4 == null)
                {
                    continue;
                }
                object value5 = ReferenceResolver.ToFormulaValue(value1, value4, Context2.GetSettings().GetCulture(), true);
                if (value5 is ErrorValue3)
                {
                    return value5;
                }
                double num = (double)value5;
                if (num >= 0.0)
                {
                    return ResolveCellValue(value3, 0, num2);
                }
            }
            return ErrorValue3.NotAvailable;
        }
        // Otherwise each row's first element is compared, scanning rows from last to first. The
        // matching row index is used with column 0, and null or error entries are skipped.
        for (int num3 = array.Length - 1; num3 >= 0; num3--)
        {
            Array columnArray = (Array)array.GetValue(num3);
            object value4 = columnArray.GetValue(0);
            if (value4 == null || value4 is ErrorValue3)
            {
                continue;
            }
            object value5 = ReferenceResolver.ToFormulaValue(value1, value4, Context2.GetSettings().GetCulture(), true);
            if (value5 is ErrorValue3)
            {
                return value5;
            }
            double num = (double)value5;
            if (num >= 0.0)
            {
                return ResolveCellValue(value3, num3, 0);
            }
        }
        return ErrorValue3.NotAvailable;
    }

    /// <summary>
    /// Reads position (A_1, A_2) from A_0, where A_1 is the outer or row offset and A_2 is the
    /// inner or column offset. Out-of-range positions give null.
    /// </summary>
    private object ResolveCellValue(object A_0, int A_1, int A_2)
    {
        if (A_0 != null)
        {
            if (A_0 is Array)
            {
                Array value1array2 = (Array)A_0;
                if (A_1 >= value1array2.Length)
                {
                    return null;
                }
                object value2 = value1array2.GetValue(A_1);
                if (value2 is Array)
                {
                    Array value2array1 = (Array)value2;
                    if (A_2 >= value2array1.Length)
                    {
                        return null;
                    }
                    return value2array1.GetValue(A_2);
                }
                // A flat array element counts as a single column, so only column offset 0 reaches
                // it.
                if (A_2 != 0)
                {
                    return null;
                }
                return value2;
            }
            if (A_0 is CellAnchor)
            {
                CellAnchor value1 = (CellAnchor)A_0;
                // For a reference, the offsets are added to the range's top-left corner. The cell
                // is fetched from the named sheet of Context2's workbook, and ResolveValue turns
                // it into a value.
                int row = value1.Range.FirstRow + A_1;
                int column = value1.Range.FirstColumn + A_2;
                EvaluationContext2 value2 = Context2.GetWorkbook().GetWorksheet(value1.SheetName).GetCells().GetCell(row, column, false);
                return ResolveValue(value2);
            }
            // A scalar behaves as a one-by-one block, so only position (0, 0) returns it.
            if (A_1 != 0)
            {
                return null;
            }
            if (A_2 != 0)
            {
                return null;
            }
            return A_0;
        }
        return null;
    }
}
