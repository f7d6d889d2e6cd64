/*
 * Evaluates three formula argument patterns over SpreadsheetNode trees. The first is a conditional
 * choice between two or three children, which also works element by element over jagged arrays.
 * The second is an indexed pick of a row, column or cell from an array or a CellAnchor range. The
 * third is a call whose optional second child decides the boolean passed to ResolveValue. Every
 * method evaluates children through EvaluateOperand with one shared EvaluationContext2, and
 * Context2.ahgo().abzi() is passed to every ValueConverter call.
 */
using System;

internal partial class FormulaEvaluator3
{
    private object EvaluateArrayArgument(SpreadsheetNode node, EvaluationContext2 context)
    {
        // messageKey is passed to every CellsColor.b call in this method; the three methods use 0,
        // 9 and 16.
        int messageKey = 0;
        // Only two or three children are accepted: the condition, the value for true, and an
        // optional value for false.
        if (node.Children() == null || (node.Children().Count != 2 && node.Children().Count != 3))
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey) + context.GetCellName());
        }

        object condition = EvaluateOperand((SpreadsheetNode)node.Children()[0], context);
        // An error from the condition propagates unchanged, before either branch is evaluated.
        if (condition is ErrorValue3)
        {
            return condition;
        }

        // This is read before the array case so that each true element of an array result can take
        // UnitScale.aryo instead of the evaluated true value when the true child is tagged.
        bool trueBranchTagged = ((SpreadsheetNode)node.Children()[1]).IsTagged();
        // A scalar condition evaluates only the chosen branch. With two children, a false
        // condition returns false without evaluating child 1.
        if (!(condition is object[][]))
        {
            // If the lhm result is not a bool, it is returned as the whole result.
            object converted = ValueConverter.lhm(condition, Context2.ahgo().abzi());
            if (!(converted is bool))
            {
                return converted;
            }
            if ((bool)converted)
            {
                return EvaluateOperand((SpreadsheetNode)node.Children()[1], context);
            }
            if (node.Children().Count == 2)
            {
                return false;
            }
            return EvaluateOperand((SpreadsheetNode)node.Children()[2], context);
        }

        // An array condition evaluates both branches up front because each element may pick either
        // one; falseValue stays null when there is no third child.
        object trueValue = EvaluateOperand((SpreadsheetNode)node.Children()[1], context);
        object falseValue = null;
        if (node.Children().Count == 3)
        {
            falseValue = EvaluateOperand((SpreadsheetNode)node.Children()[2], context);
        }

        object[] operands = new object[3];
        operands[0] = condition;
        operands[1] = trueValue;
        operands[2] = falseValue;
        // BuildJaggedGrid returns the three operands as grids at indexes 0 to 2, and the loop
        // reads the branch grids at the condition's row and column.
        object[] grids = ArrayOperations.BuildJaggedGrid(operands);
        object[][] conditions = (object[][])grids[0];
        object[][] trueValues = (object[][])grids[1];
        object[][] falseValues = (object[][])grids[2];
        object[][] result = new object[conditions.Length][];
        for (int row = 0; row < conditions.Length; row++)
        {
            // A null condition row stays null in the result.
            if (conditions[row] == null)
            {
                continue;
            }
            object[] conditionRow = conditions[row];
            result[row] = new object[conditionRow.Length];
            for (int column = 0; column < conditionRow.Length; column++)
            {
                // The first element whose lhm result is not a bool stops the loop, and that value
                // is returned instead of an array.
                object value = ValueConverter.lhm(conditionRow[column], Context2.ahgo().abzi());
                if (!(value is bool))
                {
                    return value;
                }
                // True elements take UnitScale.aryo when the true child is tagged, otherwise
                // trueValues at the same position. False elements take false with two children,
                // otherwise falseValues. An element stays null when the matching branch grid or
                // row is null.
                if ((bool)value)
                {
                    if (trueBranchTagged)
                    {
                        result[row][column] = UnitScale.aryo;
                    }
                    else if (trueValues != null && trueValues[row] != null)
                    {
                        result[row][column] = trueValues[row][column];
                    }
                }
                else if (node.Children().Count == 2)
                {
                    result[row][column] = false;
                }
                else if (falseValues != null && falseValues[row] != null)
                {
                    result[row][column] = falseValues[row][column];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Picks from the first child's value using 1-based row and column numbers from the optional
    /// second and third children, where 0 selects a whole row or column.
    /// </summary>
    private object EvaluateRangeArguments(SpreadsheetNode node, EvaluationContext2 context)
    {
        int messageKey = 9;
        if (node.Children() == null)
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey) + context.GetCellName());
        }

        object source = EvaluateOperand((SpreadsheetNode)node.Children()[0], context);
        // Row and column default to 1 when the child is missing or tagged; a tagged child is never
        // evaluated.
        object rowArgument = 1d;
        if (node.Children().Count > 1)
        {
            SpreadsheetNode rowNode = (SpreadsheetNode)node.Children()[1];
            if (!rowNode.IsTagged())
            {
                rowArgument = EvaluateOperand(rowNode, context);
                // An error from lhl returns at once; any other non-double is rejected below with
                // ErrorValue3.Value.
                rowArgument = ValueConverter.lhl(rowArgument, Context2.ahgo().abzi());
                if (rowArgument is ErrorValue3)
                {
                    return rowArgument;
                }
            }
        }

        object columnArgument = 1d;
        if (node.Children().Count > 2)
        {
            SpreadsheetNode columnNode = (SpreadsheetNode)node.Children()[2];
            if (!columnNode.IsTagged())
            {
                columnArgument = EvaluateOperand(columnNode, context);
                columnArgument = ValueConverter.lhl(columnArgument, Context2.ahgo().abzi());
                if (columnArgument is ErrorValue3)
                {
                    return columnArgument;
                }
            }
        }

        if (!(rowArgument is double) || !(columnArgument is double))
        {
            return ErrorValue3.Value;
        }

        // An array source is read as object[] rows, each holding an object[] of cells.
        if (source is Array)
        {
            object[] rows = (object[])source;
            if (rows.Length == 0)
            {
                return ErrorValue3.Ref;
            }
            int index = (int)NumberConverter.aown(rowArgument);
            // A row number of 0 skips to the column-only branch below; any other number becomes
            // 0-based, so row 2 becomes index 1.
            if (index != 0)
            {
                index--;
                if (index <= rows.Length - 1)
                {
                    if (index < 0)
                    {
                        return ErrorValue3.Ref;
                    }
                    object[] row = (object[])rows[index];
                    index = (int)NumberConverter.aown(columnArgument);
                    // Column 0 returns the whole selected row wrapped as a one-row grid, or its
                    // single cell when it has only one.
                    if (index == 0)
                    {
                        if (row.Length != 1)
                        {
                            return new object[] { row };
                        }
                        return row[0];
                    }
                    index--;
                    if (index <= row.Length - 1)
                    {
                        return row[index];
                    }
                    return ErrorValue3.Ref;
                }
                // A row past the end is accepted only for a one-row array, where the 0-based row
                // index is reused as a column index. For example, row 3 on a single row of 5 cells
                // returns the cell at index 2.
                if (rows.Length != 1)
                {
                    return ErrorValue3.Ref;
                }
                object[] singleRow = (object[])rows[0];
                if (index >= singleRow.Length)
                {
                    return ErrorValue3.Ref;
                }
                return singleRow[index];
            }

            // With row 0, the column number picks one column. A one-row array returns that cell;
            // otherwise each row contributes a one-element row, giving a single-column grid.
            index = (int)NumberConverter.aown(columnArgument);
            index--;
            object[] firstRow = (object[])rows[0];
            if (index > firstRow.Length - 1)
            {
                return ErrorValue3.Ref;
            }
            if (rows.Length == 1)
            {
                return firstRow[index];
            }
            object[][] column = new object[rows.Length][];
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                object[] current = (object[])rows[rowIndex];
                column[rowIndex] = new object[] { current[index] };
            }
            return column;
        }

        // A value that is neither an array nor a reference acts as a single cell and is returned
        // only for row 1, column 1.
        if (!(source is CellAnchor))
        {
            if ((int)NumberConverter.aown(rowArgument) != 1)
            {
                return ErrorValue3.Ref;
            }
            if ((int)NumberConverter.aown(columnArgument) != 1)
            {
                return ErrorValue3.Ref;
            }
            return source;
        }

        // Offsets below are added to afra for rows and afrc for columns, and are checked against
        // lastColumn and afrd.
        CellAnchor reference = (CellAnchor)source;
        Worksheet2 sheet = Context2.ahgx().few(reference.SheetIndex).ardu();
        CellRange5 range = reference.Range;
        int rowOffset = (int)NumberConverter.aown(rowArgument);
        int columnOffset = (int)NumberConverter.aown(columnArgument);
        string parentLabel;
        EvaluationContext2 cell;
        int targetRow;
        int targetColumn;

        // Row 0 selects columns: column 0 keeps afrc through afrd, and any other number selects
        // the single column afrc plus column minus 1.
        if (rowOffset == 0)
        {
            int firstColumn;
            int lastColumnIndex;
            if (columnOffset == 0)
            {
                firstColumn = range.afrc;
                lastColumnIndex = range.afrd;
            }
            else
            {
                columnOffset--;
                lastColumnIndex = firstColumn = range.afrc + columnOffset;
            }
            if (firstColumn > range.afrd)
            {
                return ErrorValue3.Ref;
            }
            // A range whose afra equals lastColumn resolves one cell directly, and a missing cell
            // gives null.
            if (range.afra == range.lastColumn)
            {
                cell = sheet.xkk(range.afra, firstColumn);
                if (cell == null)
                {
                    return null;
                }
                return ResolveValue(cell);
            }
            parentLabel = node.Parent() == null ? null : node.Parent().Label();
            // When the parent's label matches this key's CellsColor.b text, the source anchor gets
            // the narrowed Range and is returned as a reference. Otherwise the cells are evaluated
            // through Evaluate.
            if (parentLabel != null && parentLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey))
            {
                range.afrc = firstColumn;
                range.afrd = lastColumnIndex;
                reference.Range = range;
                return reference;
            }
            return Evaluate(node, sheet.xkq(), context, range.afra, range.lastColumn, firstColumn, lastColumnIndex, false, true);
        }

        // Column 0 selects one row, afra plus row minus 1. A one-column range returns the single
        // cell; otherwise the row is built by BuildGridWithFlag, or returned as a narrowed
        // reference under the same parent-label rule.
        if (columnOffset == 0)
        {
            rowOffset--;
            targetRow = range.afra + rowOffset;
            if (targetRow > range.lastColumn)
            {
                return ErrorValue3.Ref;
            }
            if (range.afrc == range.afrd)
            {
                cell = sheet.xkk(targetRow, range.afrc);
                if (cell == null)
                {
                    return null;
                }
                return ResolveValue(cell);
            }
            parentLabel = node.Parent() == null ? null : node.Parent().Label();
            if (parentLabel != null && parentLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey))
            {
                range.afra = targetRow;
                range.lastColumn = targetRow;
                reference.Range = range;
                return reference;
            }
            return BuildGridWithFlag(node, sheet.xkq(), context, targetRow, targetRow, range.afrc, range.afrd, false);
        }

        rowOffset--;
        columnOffset--;
        // For a range whose afra equals lastColumn, a positive row offset replaces the column
        // offset. On such a range, row 3 with any column targets column afrc plus 2.
        if (range.afra == range.lastColumn && rowOffset > 0)
        {
            columnOffset = rowOffset;
            rowOffset = 0;
        }
        if (range.afra + rowOffset > range.lastColumn)
        {
            return ErrorValue3.Ref;
        }
        if (range.afrc + columnOffset > range.afrd)
        {
            return ErrorValue3.Ref;
        }
        targetRow = range.afra + rowOffset;
        targetColumn = range.afrc + columnOffset;
        parentLabel = null;
        // When the parent itself carries the matching label, the test moves up to the grandparent,
        // so the reference form is returned only when both the parent and the grandparent match.
        if (node.Parent() != null)
        {
            parentLabel = node.Parent().Label();
            if (parentLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey))
            {
                parentLabel = node.Parent().Parent().Label();
            }
        }
        if (parentLabel != null && parentLabel == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey))
        {
            range.lastColumn = targetRow;
            range.afra = targetRow;
            range.afrd = targetColumn;
            range.afrc = targetColumn;
            reference.Range = range;
            return reference;
        }
        // The single target cell is resolved directly, and a missing cell gives null.
        cell = sheet.xkk(targetRow, targetColumn);
        if (cell == null)
        {
            return null;
        }
        return ResolveValue(cell);
    }

    /// <summary>
    /// With one child, ResolveValue is called with true; with two children, the second child's
    /// value decides the flag.
    /// </summary>
    private object EvaluateLogicalArgument(SpreadsheetNode node, EvaluationContext2 context)
    {
        int messageKey = 16;
        if (node.Children().Count == 1)
        {
            return ResolveValue(node, context, true);
        }
        if (node.Children().Count != 2)
        {
            throw new FormulaException3(ErrorCode.WrongArgumentCount, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", messageKey) + context.GetCellName());
        }

        SpreadsheetNode flagNode = (SpreadsheetNode)node.Children()[1];
        object flag = EvaluateOperand(flagNode, context);
        // A bool flag is passed through. A double passes false when it is whole and true when it
        // has a fraction, so 2.0 gives false and 2.5 gives true. Any other type gives
        // ErrorValue3.Ref.
        TypeCode typeCode = Type.GetTypeCode(flag.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return ResolveValue(node, context, (bool)flag);
        }
        if (typeCode == TypeCode.Double)
        {
            double number = (double)flag;
            if (Math.Abs(number - (int)number) < double.Epsilon)
            {
                return ResolveValue(node, context, false);
            }
            return ResolveValue(node, context, true);
        }
        return ErrorValue3.Ref;
    }
}
