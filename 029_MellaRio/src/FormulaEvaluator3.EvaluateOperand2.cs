/*
 * Evaluates four formula functions over parsed DocumentNode trees, each taking the current Cell as
 * context and returning a value or an ErrorValue2. EvaluateOperand2 maps a case-insensitive text
 * key to cell or file information. CoerceToText turns a numeric, date, boolean or numeric-text
 * value into a single character. EvaluateArgument evaluates only the child chosen by a numeric
 * index. EvaluateNumber rounds up to a multiple. All four evaluate their arguments through
 * EvaluateToken and share the Context, and EvaluateOperand2 caches its two lookup tables in static
 * fields of LookupTables on first use.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Takes a text key and an optional reference. The key is resolved through two lookup tables:
    /// the first picks one of twelve branches, and for branches 4 to 11 the second picks which
    /// FormulaUtility2 getter reads the chosen cell.
    /// </summary>
    private object EvaluateOperand2(DocumentNode node, Cell cell)
    {
        int key = 2;
        if (cell != null)
        {
            Context.adab.yqe(cell);
        }
        int argumentCount = node.Children().Count;
        // Only one or two arguments are accepted; any other count throws a CriteriaException with
        // status 5 whose message includes the context's aect().jvp() text and the cell address.
        if (argumentCount != 1 && argumentCount != 2)
        {
            throw new CriteriaException((StatusCode)5, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), cell.Context().aect().jvp(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), cell.Address()));
        }
        object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
        // A non-text key, including a number or an error value, gives error value 8 rather than an
        // empty result.
        if (!(value is string))
        {
            return (ErrorValue2)8;
        }
        string infoType = (string)value;
        // Upper-casing makes the key match the table entries whatever case the formula used.
        string infoKey = infoType.ToUpper();
        // Built once on the first call and kept in LookupTables, so later calls reuse the same
        // dictionary.
        if (LookupTables.LookupTable082 == null)
        {
            System.Collections.Generic.Dictionary<string, int> infoTable = new System.Collections.Generic.Dictionary<string, int>(12);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
            infoTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
            LookupTables.LookupTable082 = infoTable;
        }
        int infoIndex;
        if (!LookupTables.LookupTable082.TryGetValue(infoKey, out infoIndex))
        {
            // A key missing from the first table returns an empty string, not an error.
            return "";
        }
        Cell target = null;
        switch (infoIndex)
        {
            case 0:
                {
                    if (argumentCount == 1)
                    {
                        // Positions are zero-based internally, so the +1 gives a one-based result;
                        // a cell at column index 2 returns 3.
                        return cell.Column() + 1;
                    }
                    // ReadAddressParts yields row at [0] and column at [1]; a null result means
                    // the second argument gave no usable address and the branch returns an empty
                    // string.
                    int[] columnParts = ReadAddressParts((DocumentNode)node.Children()[1], cell);
                    if (columnParts == null)
                    {
                        return "";
                    }
                    return columnParts[1] + 1;
                }
            case 1:
                {
                    if (argumentCount == 1)
                    {
                        return cell.Row() + 1;
                    }
                    int[] rowParts = ReadAddressParts((DocumentNode)node.Children()[1], cell);
                    if (rowParts == null)
                    {
                        return "";
                    }
                    return rowParts[0] + 1;
                }
            case 2:
                {
                    string path = Context.FilePath();
                    // With no file path there is nothing to format, so the result is empty.
                    if (path == null || path == "")
                    {
                        return "";
                    }
                    // If the path has no backslash, separator is -1, the directory part is empty
                    // and the whole path goes inside the brackets; "C:\a\b.xls" becomes
                    // "C:\a\[b.xls]" followed by a sheet name.
                    int separator = path.LastIndexOf('\\');
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    builder.Append(path.Substring(0, separator + 1));
                    builder.Append('[');
                    builder.Append(path.Substring(separator + 1));
                    builder.Append(']');
                    if (argumentCount == 1)
                    {
                        builder.Append(cell.Context().aect().jvp());
                    }
                    else
                    {
                        object reference = EvaluateToken((DocumentNode)node.Children()[1], cell);
                        // Only a CellAnchor carries a sheet index; any other second argument falls
                        // back to the current cell's sheet name.
                        if (reference is CellAnchor)
                        {
                            builder.Append(Context.Sheets().rgm(((CellAnchor)reference).SheetIndex).jvp());
                        }
                        else
                        {
                            builder.Append(cell.Context().aect().jvp());
                        }
                    }
                    return builder.ToString();
                }
            case 3:
                {
                    if (argumentCount == 1)
                    {
                        return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), FormatDetector.ColumnNumberToLetters(cell.Column()), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (cell.Row() + 1).ToString());
                    }
                    int[] addressParts = ReadAddressParts((DocumentNode)node.Children()[1], cell);
                    if (addressParts == null)
                    {
                        return "";
                    }
                    return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), FormatDetector.ColumnNumberToLetters(addressParts[1]), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (addressParts[0] + 1).ToString());
                }
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                {
                    // With one argument the calling cell is inspected; with two, target stays null
                    // unless the reference passes every check below.
                    if (argumentCount == 1)
                    {
                        target = cell;
                    }
                    else
                    {
                        int[] parts = ReadAddressParts((DocumentNode)node.Children()[1], cell);
                        // The reference is used only when parts[2] equals rgu() and parts[3] is a
                        // valid index into Context.Sheets().
                        if (parts != null && parts[2] == Context.Sheets().rgu() && parts[3] >= 0 && parts[3] < Context.Sheets().Count)
                        {
                            int sheetIndex = parts[3];
                            if (infoKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                            {
                                // Adding 0.5 before the int cast rounds non-negative widths half
                                // up, so a width of 8.43 gives 8 and 8.5 gives 9.
                                return (double)(int)(Context.Sheets().rgm(sheetIndex).jvi().GetColumnWidthChars(parts[1]) + 0.5);
                            }
                            target = Context.Sheets().rgm(sheetIndex).jvi().GetCell(parts[0], parts[1]);
                        }
                    }
                    break;
                }
            default:
                return "";
        }
        // Only branches 4 to 11 reach this point; every other branch has already returned.
        if (LookupTables.LookupTable083 == null)
        {
            System.Collections.Generic.Dictionary<string, int> propertyTable = new System.Collections.Generic.Dictionary<string, int>(8);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            propertyTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            LookupTables.LookupTable083 = propertyTable;
        }
        int propertyIndex;
        // The same upper-cased key is looked up again to choose the getter; a key absent here
        // gives error value 8.
        if (!LookupTables.LookupTable083.TryGetValue(infoKey, out propertyIndex))
        {
            return (ErrorValue2)8;
        }
        switch (propertyIndex)
        {
            case 0:
                // The getters are called with target even when it is still null.
                return FormulaUtility2.GetReferenceText(target);
            case 1:
                return FormulaUtility2.GetFormulaValue(target);
            case 2:
                return FormulaUtility2.GetCellTypeText(target);
            case 3:
                return FormulaUtility2.HasNonEmptyValue(target);
            case 4:
                return FormulaUtility2.FormatCellTypeName(target);
            case 5:
                return FormulaUtility2.GetRoundedMetric(target);
            case 6:
                return FormulaUtility2.ParseBracketedValue(target);
            case 7:
                return FormulaUtility2.ParseReferenceValue(target);
        }
        return (ErrorValue2)8;
    }
    /// <summary>
    /// Returns the character whose code is the argument's integer value, accepting only codes 1 to
    /// 255. The argument may be true, a date, a number or numeric text; anything else, null or
    /// false gives error value 8, and an incoming error value is passed through unchanged.
    /// </summary>
    private object CoerceToText(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = EvaluateToken(argument, cell);
        if (value == null)
        {
            return (ErrorValue2)8;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        int code = 0;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
                {
                    // False would map to code 0, outside the accepted range, so it is rejected;
                    // true becomes code 1.
                    if (!(bool)value)
                    {
                        return (ErrorValue2)8;
                    }
                    code = 1;
                    break;
                }
            case TypeCode.DateTime:
                {
                    // The date becomes its serial number under the document's xip() setting, and
                    // the cast drops any time-of-day fraction.
                    code = (int)FormatDetector.ToSerialDate((DateTime)value, Context.Document().xip());
                    if (code <= 0 || code > 255)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
                }
            case TypeCode.Double:
                {
                    // The cast truncates toward zero, so 65.9 gives 65 ("A") while 0.5 gives 0 and
                    // is rejected.
                    code = (int)ValueConverter.ToDouble(value);
                    if (code <= 0 || code > 255)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
                }
            case TypeCode.String:
                {
                    string text = (string)value;
                    // Text that IsNumericCandidate rejects never reaches double.Parse; a parse
                    // failure is also turned into error value 8.
                    if (!SpreadsheetUtilities.IsNumericCandidate(text))
                    {
                        return (ErrorValue2)8;
                    }
                    try
                    {
                        code = (int)double.Parse(text);
                    }
                    catch
                    {
                        return (ErrorValue2)8;
                    }
                    if (code <= 0 || code > 255)
                    {
                        return (ErrorValue2)8;
                    }
                    break;
                }
            default:
                return (ErrorValue2)8;
        }
        // The code becomes one UTF-16 character, so 65 yields "A".
        return ((char)code).ToString();
    }
    /// <summary>
    /// Uses the first child as a one-based index into the remaining children and evaluates only the
    /// chosen one, so the other arguments are never evaluated.
    /// </summary>
    private object EvaluateArgument(DocumentNode node, Cell cell)
    {
        int key = 17;
        // Two to thirty children are required: the index plus one to twenty-nine choices; any
        // other count throws.
        if (node.Children() == null || node.Children().Count < 2 || node.Children().Count > 30)
        {
            throw new CriteriaException((StatusCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
        }
        object value = EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (value == null)
        {
            return (ErrorValue2)8;
        }
        // Numeric text is converted first; text that stays text after this is not a usable index
        // and gives error value 8.
        value = FormulaHelper.ParseNumericText(value, Context.Document().xip());
        if (value is ErrorValue2)
        {
            return value;
        }
        if (value is string)
        {
            return (ErrorValue2)8;
        }
        // The index is truncated, so with four children an index of 2.7 selects child 2, the
        // second choice; 0, negatives or values of Count and above give error value 8.
        int index = (int)ValueConverter.ToDouble(value);
        if (index > 0 && index < node.Children().Count)
        {
            return EvaluateToken((DocumentNode)node.Children()[index], cell);
        }
        return (ErrorValue2)8;
    }
    /// <summary>
    /// Rounds the first argument up to a multiple of the second. A null for either argument gives
    /// 0.0, and an error from numeric conversion is returned as is.
    /// </summary>
    private object EvaluateNumber(DocumentNode node, Cell cell)
    {
        int key = 2;
        if (node.Children().Count != 2)
        {
            throw new CriteriaException((StatusCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Context().aect().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + cell.Address());
        }
        object number = EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (number == null)
        {
            return 0.0;
        }
        number = FormulaHelper.ParseNumericText(number, Context.Document().xip());
        if (number is ErrorValue2)
        {
            return number;
        }
        double value = (double)number;
        object significance = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (significance == null)
        {
            return 0.0;
        }
        significance = FormulaHelper.ParseNumericText(significance, Context.Document().xip());
        if (significance is ErrorValue2)
        {
            return significance;
        }
        double step = (double)significance;
        // A zero value or zero step gives 0.0 directly, which also keeps the division below from
        // running with a zero divisor.
        if (value == 0.0 || step == 0.0)
        {
            return 0.0;
        }
        // For 7 and 3, Ceiling(2.33) is 3 and the result is 9; for -7 and -3 it is also 3, giving
        // -9.
        double multiple = Math.Ceiling(value / step);
        // A negative multiple arises when value and step have opposite signs, as in 7 and -3
        // giving -2, and returns error value 5; -1 and 3 give -0.0, which is not below zero and
        // returns -0.0.
        if (multiple < 0.0)
        {
            return (ErrorValue2)5;
        }
        return multiple * step;
    }
}
