/*
 * Evaluates a group of formula functions against an evaluation context, with each function reading
 * its arguments from the child nodes of a SpreadsheetNode and evaluating them through ahxo.
 * ParseReference decodes a reference argument's payload into a {row, column, bookIndex,
 * sheetIndex} array, and RenderFormula relies on it for its optional second argument. CoerceValue
 * turns one argument into a one-character string. ResolveOperand uses its first argument as a
 * 1-based selector among the others. Book and sheet lookups all go through the shared Context2
 * object.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns a four-element array, or null when the first payload byte matches no case or a name
    /// has no area. Callers read slot 0 as the row and slot 1 as the column, both zero-based.
    /// </summary>
    private int[] ParseReference(SpreadsheetNode pm, EvaluationContext2 range)
    {
        // With no evaluation context, the sheet, base row and base column stay 0.
        int bookIndex = 0, sheetIndex = 0, baseRow = 0, baseColumn = 0;
        int externIndex;
        AreaReference area;
        byte zalnenor;
        if (range != null)
        {
            sheetIndex = range.GetCell().GetWorksheet().argb();
        }
        // The current book is the default; only the extern cases replace it.
        bookIndex = Context2.ahgx().ffe();
        if (range != null)
        {
            baseRow = range.GetRow();
            baseColumn = range.GetColumn();
        }
        // The first payload byte selects the payload layout, and each case accepts three byte
        // values that share it.
        zalnenor = pm.Payload()[0];
        switch (zalnenor)
        {
            case 35:
            case 67:
            case 99:
                // The name index is stored 1-based as a 16-bit value at offset 1, so a stored 3
                // looks up name 2.
                int nameIndex = BitConverter.ToUInt16(pm.Payload(), 1) - 1;
                CellFormulaSource source = Context2.ahgx().fef().zuk(nameIndex);
                // A name that resolves to no area yields null, which RenderFormula turns into an
                // empty string.
                area = source.tbr();
                if (area == null)
                {
                    return null;
                }
                // The sheet comes from the area itself, not from the evaluating cell.
                return new int[] { area.avoc(), area.avod(), bookIndex, area.avnx().argb() };
            case 36:
            case 68:
            case 100:
                // The row is the 16-bit value at bytes 1–2 and the column is byte 3.
                return new int[] { BitConverter.ToUInt16(pm.Payload(), 1), pm.Payload()[3], bookIndex, sheetIndex };
            case 37:
            case 69:
            case 101:
                // The row is read the same way, but the column comes from byte 5, which skips
                // bytes 3–4.
                return new int[] { BitConverter.ToUInt16(pm.Payload(), 1), pm.Payload()[5], bookIndex, sheetIndex };
            case 44:
            case 76:
            case 108:
                // RangeBoundsReader receives the evaluating cell's row and column together with
                // flag byte 4, so the decoded position may depend on where the formula is
                // evaluated.
                return new int[] { RangeBoundsReader.aied(pm.Payload(), 1, baseRow, pm.Payload()[4]), RangeBoundsReader.aiec(pm.Payload(), 3, baseColumn, pm.Payload()[4]), bookIndex, sheetIndex };
            case 45:
            case 77:
            case 109:
                // Same as the case above, except the column sits at offset 5 and the flag at byte
                // 6.
                return new int[] { RangeBoundsReader.aied(pm.Payload(), 1, baseRow, pm.Payload()[6]), RangeBoundsReader.aiec(pm.Payload(), 5, baseColumn, pm.Payload()[6]), bookIndex, sheetIndex };
            case 58:
            case 90:
            case 122:
                // The extern index at bytes 1–2 is resolved twice, once for the book and once for
                // the sheet. The row follows at bytes 3–4 and the column at byte 5.
                externIndex = BitConverter.ToUInt16(pm.Payload(), 1);
                bookIndex = Context2.ahgx().ffa().wuw(externIndex);
                sheetIndex = Context2.ahgx().ffa().wuv(externIndex);
                return new int[] { BitConverter.ToUInt16(pm.Payload(), 3), pm.Payload()[5], bookIndex, sheetIndex };
            case 59:
            case 91:
            case 123:
                externIndex = BitConverter.ToUInt16(pm.Payload(), 1);
                bookIndex = Context2.ahgx().ffa().wuw(externIndex);
                sheetIndex = Context2.ahgx().ffa().wuv(externIndex);
                // The column is taken from byte 7 instead of byte 5.
                return new int[] { BitConverter.ToUInt16(pm.Payload(), 3), pm.Payload()[7], bookIndex, sheetIndex };
            default:
                return null;
        }
    }

    /// <summary>
    /// Takes one or two arguments. The first must evaluate to a string that picks the result kind,
    /// and the optional second is a reference decoded by ParseReference.
    /// </summary>
    private object RenderFormula(SpreadsheetNode pm, EvaluationContext2 range)
    {
        if (range != null)
        {
            Context2.ahfw.awdn(range);
        }
        int count = pm.Children().Count;
        if (count != 1 && count != 2)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, string.Concat("", range.GetCell().GetWorksheet().GetName(), "", range.GetCellName()));
        }
        object infoType = ahxo((SpreadsheetNode)pm.Children()[0], range);
        if (!(infoType is string))
        {
            // A non-string selector returns a value error rather than throwing.
            return ErrorValue3.Value;
        }
        string text = (string)infoType;
        EvaluationContext2 cell = null;
        switch (text.ToUpper())
        {
            case "%F1b":
                if (count == 1)
                {
                    // Converts the zero-based position to 1-based, so column index 0 gives 1.
                    return range.GetColumn() + 1;
                }
                int[] columnReference = ParseReference((SpreadsheetNode)pm.Children()[1], range);
                if (columnReference == null)
                {
                    // An undecodable reference gives an empty string, not an error.
                    return "";
                }
                return columnReference[1] + 1;
            case "%F1c":
                if (count == 1)
                {
                    return range.GetRow() + 1;
                }
                int[] rowReference = ParseReference((SpreadsheetNode)pm.Children()[1], range);
                if (rowReference == null)
                {
                    return "";
                }
                return rowReference[0] + 1;
            case "%F1d":
                string path = Context2.ahhi();
                if (path == null || path == "")
                {
                    return "";
                }
                // When the path has no backslash, LastIndexOf returns -1, so separator+1 is 0 and
                // the whole path is bracketed: "C:\d\B.xls" becomes "C:\d\[B.xls]" and "B.xls"
                // becomes "[B.xls]".
                int separator = path.LastIndexOf('\\');
                StringBuilder localization = new StringBuilder();
                localization.Append(path.Substring(0, separator + 1));
                localization.Append('[');
                localization.Append(path.Substring(separator + 1));
                localization.Append(']');
                if (count == 1)
                {
                    localization.Append(range.GetCell().GetWorksheet().GetName());
                }
                else
                {
                    object target = ahxo((SpreadsheetNode)pm.Children()[1], range);
                    // Only a CellAnchor argument switches to another sheet's name. Any other value
                    // falls back to the current sheet.
                    if (target is CellAnchor)
                    {
                        localization.Append(Context2.ahgx().few(((CellAnchor)target).SheetIndex).arec());
                    }
                    else
                    {
                        localization.Append(range.GetCell().GetWorksheet().GetName());
                    }
                }
                return localization.ToString();
            case "%F1e":
                if (count == 1)
                {
                    // Joins anff's text for the zero-based column with the 1-based row, so row
                    // index 4 is written as 5.
                    return string.Concat("", DateConverter.anff(range.GetColumn()), "", (range.GetRow() + 1).ToString());
                }
                int[] addressReference = ParseReference((SpreadsheetNode)pm.Children()[1], range);
                if (addressReference == null)
                {
                    return "";
                }
                return string.Concat("", DateConverter.anff(addressReference[1]), "", (addressReference[0] + 1).ToString());
            case "%F1f":
            case "%F1g":
            case "%F1h":
            case "%F1i":
            case "%F1j":
            case "%F1k":
            case "%F1l":
            case "%F1m":
                // The target cell is looked up only when the reference is in the current book and
                // its sheet index is in range. Otherwise cell stays null and is passed on as null.
                if (count != 1)
                {
                    int[] cellReference = ParseReference((SpreadsheetNode)pm.Children()[1], range);
                    if (cellReference != null)
                    {
                        int bookIndex = cellReference[2];
                        int sheetIndex = cellReference[3];
                        if (bookIndex == Context2.ahgx().ffe() && sheetIndex >= 0 && sheetIndex < Context2.ahgx().Count)
                        {
                            if (text.ToUpper() == "%F1k")
                            {
                                // Adds 0.5, truncates to int and returns a double, so a
                                // non-negative 8.43 becomes 8.93 and then 8.0.
                                return (double)(int)(Context2.ahgx().few(sheetIndex).ardu().xlp(cellReference[1]) + 0.5);
                            }
                            cell = Context2.ahgx().few(sheetIndex).ardu().xkk(cellReference[0], cellReference[1]);
                        }
                    }
                }
                else
                {
                    // With one argument, the evaluating context itself is the target.
                    cell = range;
                }
                break;
            default:
                return "";
        }
        // Hands the resolved cell, which may be null, to the matching FormulaTextConverter helper.
        switch (text.ToUpper())
        {
            case "%F1f":
                return FormulaTextConverter.BuildCellReference(cell);
            case "%F1g":
                return FormulaTextConverter.ReadObjectValue(cell);
            case "%F1h":
                return FormulaTextConverter.ResolveFillPattern(cell);
            case "%F1i":
                return FormulaTextConverter.IsEmptyRange(cell);
            case "%F1j":
                return FormulaTextConverter.FormatFontName(cell);
            case "%F1k":
                return FormulaTextConverter.RoundedMetric(cell);
            case "%F1l":
                return FormulaTextConverter.ParseBoundedValue(cell);
            case "%F1m":
                return FormulaTextConverter.ParseSpanValue(cell);
        }
        return ErrorValue3.Value;
    }

    /// <summary>
    /// Converts its single argument to an integer code and returns that code as a one-character
    /// string.
    /// </summary>
    private object CoerceValue(SpreadsheetNode pm, EvaluationContext2 range)
    {
        SpreadsheetNode argument = (SpreadsheetNode)pm.Children()[0];
        object value = ahxo(argument, range);
        if (value == null)
        {
            return ErrorValue3.Value;
        }
        if (value is ErrorValue3)
        {
            // Error values propagate unchanged.
            return value;
        }
        int code = 0;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            // False is an error and true becomes code 1, which skips the range check below.
            if (!(bool)value)
            {
                return ErrorValue3.Value;
            }
            code = 1;
        }
        else
        {
            switch (typeCode)
            {
                case TypeCode.Double:
                    // The cast truncates, so 65.9 becomes 65, giving "A".
                    code = (int)NumberConverter.aown(value);
                    break;
                case TypeCode.DateTime:
                    // The DateTime is first converted through anfe using the setting from
                    // Context2.ahgo().abzi(), then truncated.
                    code = (int)DateConverter.anfe((DateTime)value, Context2.ahgo().abzi());
                    break;
                case TypeCode.String:
                    string text = (string)value;
                    // Text must pass NameValidator.adjy before parsing, and a parse failure also
                    // yields a value error.
                    if (!NameValidator.adjy(text))
                    {
                        return ErrorValue3.Value;
                    }
                    try
                    {
                        code = (int)double.Parse(text);
                    }
                    catch
                    {
                        return ErrorValue3.Value;
                    }
                    break;
                default:
                    return ErrorValue3.Value;
            }
            // Accepts codes 1 through 255 only, so 0, negatives and 300 all give a value error.
            if (code <= 0 || code > 255)
            {
                return ErrorValue3.Value;
            }
        }
        return ((char)code).ToString();
    }

    /// <summary>
    /// Needs 2 to 30 arguments. Only the selector and the single chosen argument are evaluated.
    /// </summary>
    private object ResolveOperand(SpreadsheetNode pm, EvaluationContext2 range)
    {
        if (pm.Children() == null || pm.Children().Count < 2 || pm.Children().Count > 30)
        {
            throw new FormulaException3(ErrorCode.InvalidArgumentCount, "" + range.GetCell().GetWorksheet().GetName() + "" + range.GetCellName());
        }
        object index = ahxo((SpreadsheetNode)pm.Children()[0], range);
        if (index == null)
        {
            return ErrorValue3.Value;
        }
        // Converts the selector with the same setting used for dates. An error result propagates,
        // and a string result is rejected.
        index = ValueConverter.lhl(index, Context2.ahgo().abzi());
        if (index is ErrorValue3)
        {
            return index;
        }
        if (index is string)
        {
            return ErrorValue3.Value;
        }
        // The selector is truncated and counts the choices from 1. With three children, 1 and 2
        // are valid, while 0 or 3 give a value error.
        int position = (int)NumberConverter.aown(index);
        if (position <= 0 || position >= pm.Children().Count)
        {
            return ErrorValue3.Value;
        }
        return ahxo((SpreadsheetNode)pm.Children()[position], range);
    }
}
