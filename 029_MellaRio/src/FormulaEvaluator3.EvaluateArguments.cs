/*
 * Evaluates two spreadsheet-style functions for a formula node whose children are argument tokens.
 * EvaluateArguments evaluates the first child and reads optional 1-based row and column numbers
 * from the next two. It then picks an element, row or column out of an in-memory array, or narrows
 * a CellAnchor's range and either returns that anchor or reads the target through WriteRecord,
 * EvaluateNode or ReadRowValues. EvaluateScalar picks the boolean flag it passes to ResolveValue
 * from an optional second argument. Both throw CriteriaException on a bad argument list and return
 * ErrorValue2 values for mistyped or out-of-range arguments.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns an array element, a row, a column, a single cell's value, a narrowed CellAnchor, or
    /// an ErrorValue2. Row and column numbers are 1-based, and 0 means the whole row or column
    /// span.
    /// </summary>
    private object EvaluateArguments(DocumentNode functionWithRange, Cell ta)
    {
        object functionWithRangeResult;
        object objValue;
        object objArray3;
        DocumentNode valueOfOffsetRows;
        DocumentNode valueOfOffsetColumns;
        object[] objArray4;
        int offsetRows;
        int offsetColumns;
        // A node with no child list cannot supply the source argument, so this is treated as a
        // wrong argument count rather than an error value.
        if (functionWithRange.Children() == null)
        {
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + ta.Context().Document().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + ta.Address());
        }
        functionWithRangeResult = this.EvaluateToken((DocumentNode)functionWithRange.Children()[0], ta);
        // Row and column both default to 1 when absent, so a lone scalar source such as a constant
        // 5 passes the final check and comes back unchanged.
        objValue = 1.0;
        if (functionWithRange.Children().Count > 1)
        {
            valueOfOffsetRows = (DocumentNode)functionWithRange.Children()[1];
            // A child carrying the payload marker is skipped, so the default of 1 stays in place
            // for that position.
            if (!valueOfOffsetRows.HasPayloadMarker())
            {
                objValue = this.EvaluateToken(valueOfOffsetRows, ta);
                // Numeric text is converted here, and any error from the conversion is returned at
                // once, before the column argument is looked at.
                objValue = FormulaHelper.ParseNumericText(objValue, this.Context.Document().xip());
                if (objValue is ErrorValue2)
                {
                    return objValue;
                }
            }
        }
        objArray3 = 1.0;
        if (functionWithRange.Children().Count > 2)
        {
            valueOfOffsetColumns = (DocumentNode)functionWithRange.Children()[2];
            if (!valueOfOffsetColumns.HasPayloadMarker())
            {
                objArray3 = this.EvaluateToken(valueOfOffsetColumns, ta);
                objArray3 = FormulaHelper.ParseNumericText(objArray3, this.Context.Document().xip());
                if (objArray3 is ErrorValue2)
                {
                    return objArray3;
                }
            }
        }
        // After parsing, anything that is still not a double, such as a boolean, yields the Value
        // error instead of a reference error.
        if (!(objValue is double) || !(objArray3 is double))
        {
            return ErrorValue2.Value;
        }
        // Array sources are assumed to be jagged: each element of the outer array is itself an
        // object[] row.
        if (functionWithRangeResult is Array)
        {
            objArray4 = (object[])functionWithRangeResult;
            if (objArray4.Length == 0)
            {
                return ErrorValue2.Reference;
            }
            // The cast truncates, so a row argument of 2.7 selects row 2.
            int index = (int)ValueConverter.ToDouble(objValue);
            if (index != 0)
            {
                index--;
                // An in-range row is picked first; for example, row 2 and column 3 of a 3x3 array
                // give objArray4[1][2].
                if (index <= objArray4.Length - 1)
                {
                    if (index < 0)
                    {
                        return ErrorValue2.Reference;
                    }
                    object[] row = (object[])objArray4[index];
                    index = (int)ValueConverter.ToDouble(objArray3);
                    if (index != 0)
                    {
                        index--;
                        if (index >= 0 && index <= row.Length - 1)
                        {
                            return row[index];
                        }
                        return ErrorValue2.Reference;
                    }
                    // A column of 0 returns the whole row, wrapped as a one-row array unless it
                    // holds a single value.
                    if (row.Length != 1)
                    {
                        return new object[] { row };
                    }
                    return row[0];
                }
                // A row number past the end is accepted only for a one-row array, where it is read
                // as a position within that row; for example, row 3 of {1,2,3} gives 3 and the
                // column argument is ignored.
                if (objArray4.Length != 1)
                {
                    return ErrorValue2.Reference;
                }
                object[] singleRow = (object[])objArray4[0];
                if (index >= singleRow.Length)
                {
                    return ErrorValue2.Reference;
                }
                return singleRow[index];
            }
            // A row of 0 selects a column. Its bounds are checked against the first row only, and
            // each row then contributes one single-element row to the result.
            index = (int)ValueConverter.ToDouble(objArray3);
            index--;
            object[] firstRow = (object[])objArray4[0];
            if (index < 0 || index > firstRow.Length - 1)
            {
                return ErrorValue2.Reference;
            }
            if (objArray4.Length == 1)
            {
                return firstRow[index];
            }
            object[][] column = new object[objArray4.Length][];
            for (int rowIndex = 0; rowIndex < objArray4.Length; rowIndex++)
            {
                object[] current = (object[])objArray4[rowIndex];
                column[rowIndex] = new object[] { current[index] };
            }
            return column;
        }
        // For a cell reference, X is the row axis and Y the column axis of the range. Offsets are
        // 1-based from FirstX and FirstY, and only the upper bound is checked before use.
        if (functionWithRangeResult is CellAnchor)
        {
            CellAnchor PtgRefVariable = (CellAnchor)functionWithRangeResult;
            Allocator af = this.Context.Sheets().rgm(PtgRefVariable.SheetIndex).jvi();
            RangeBounds aggregatetRef = PtgRefVariable.Range;
            offsetRows = (int)ValueConverter.ToDouble(objValue);
            offsetColumns = (int)ValueConverter.ToDouble(objArray3);
            int newRowFirst_6;
            int newColumnFirst_7;
            int newColumnLast_9;
            if (offsetRows == 0)
            {
                // With row 0 and column 0 the full column span is kept; otherwise only the column
                // FirstY plus column minus 1 is kept.
                if (offsetColumns == 0)
                {
                    newColumnFirst_7 = aggregatetRef.FirstY;
                    newColumnLast_9 = aggregatetRef.LastY;
                }
                else
                {
                    offsetColumns--;
                    newColumnLast_9 = newColumnFirst_7 = aggregatetRef.FirstY + offsetColumns;
                }
                if (newColumnFirst_7 > aggregatetRef.LastY)
                {
                    return ErrorValue2.Reference;
                }
                // In a single-row range the chosen column is one cell, so that cell's value is
                // returned directly instead of a range evaluation.
                if (aggregatetRef.FirstX == aggregatetRef.LastX)
                {
                    Cell columnCell = af.GetCellOrCreate(aggregatetRef.FirstX, newColumnFirst_7);
                    if (columnCell == null)
                    {
                        return null;
                    }
                    return this.WriteRecord(columnCell);
                }
                // For one particular parent node name the narrowed bounds are written back into
                // the anchor and the reference itself is returned, not its values.
                if (functionWithRange.Parent() != null && functionWithRange.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                {
                    aggregatetRef.FirstY = newColumnFirst_7;
                    aggregatetRef.LastY = newColumnLast_9;
                    PtgRefVariable.Range = aggregatetRef;
                    return PtgRefVariable;
                }
                // Any other context evaluates the full row span across the chosen columns.
                return this.EvaluateNode(functionWithRange, af.Document(), ta, aggregatetRef.FirstX, aggregatetRef.LastX, newColumnFirst_7, newColumnLast_9, false, true);
            }
            // Same pattern with the roles swapped: row 0 with a nonzero column was handled above,
            // so here the column is 0 and one whole row of the range is selected.
            if (offsetColumns == 0)
            {
                offsetRows--;
                newRowFirst_6 = aggregatetRef.FirstX + offsetRows;
                if (newRowFirst_6 > aggregatetRef.LastX)
                {
                    return ErrorValue2.Reference;
                }
                if (aggregatetRef.FirstY == aggregatetRef.LastY)
                {
                    Cell rowCell = af.GetCellOrCreate(newRowFirst_6, aggregatetRef.FirstY);
                    if (rowCell == null)
                    {
                        return null;
                    }
                    return this.WriteRecord(rowCell);
                }
                if (functionWithRange.Parent() != null && functionWithRange.Parent().Name() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                {
                    aggregatetRef.FirstX = newRowFirst_6;
                    aggregatetRef.LastX = newRowFirst_6;
                    PtgRefVariable.Range = aggregatetRef;
                    return PtgRefVariable;
                }
                // Reads the values of the chosen row across all columns of the range.
                return this.ReadRowValues(functionWithRange, af.Document(), ta, newRowFirst_6, newRowFirst_6, aggregatetRef.FirstY, aggregatetRef.LastY, false);
            }
            offsetRows--;
            offsetColumns--;
            // In a single-row range a row number above 1 is read as the column, and the given
            // column is dropped. For example, on A1:C1 a row of 2 and a column of 1 give offsets
            // (0,1), which is B1.
            if (aggregatetRef.FirstX == aggregatetRef.LastX && offsetRows > 0)
            {
                offsetColumns = offsetRows;
                offsetRows = 0;
            }
            if ((aggregatetRef.FirstX + offsetRows > aggregatetRef.LastX) || (aggregatetRef.FirstY + offsetColumns > aggregatetRef.LastY))
            {
                return ErrorValue2.Reference;
            }
            newRowFirst_6 = aggregatetRef.FirstX + offsetRows;
            newColumnFirst_7 = aggregatetRef.FirstY + offsetColumns;
            // The parent is checked, or the grandparent when the parent has one particular name.
            // If the resulting name is one of two names, a one-cell reference is returned instead
            // of the cell's value.
            if (functionWithRange.Parent() != null)
            {
                string parentName = functionWithRange.Parent().Name();
                if (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
                {
                    parentName = functionWithRange.Parent().Parent().Name();
                }
                if (parentName != null && (parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) || parentName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
                {
                    aggregatetRef.LastX = aggregatetRef.FirstX = newRowFirst_6;
                    aggregatetRef.LastY = aggregatetRef.FirstY = newColumnFirst_7;
                    PtgRefVariable.Range = aggregatetRef;
                    return PtgRefVariable;
                }
            }
            // A null cell gives null, not an error value.
            Cell targetCell = af.GetCellOrCreate(newRowFirst_6, newColumnFirst_7);
            if (targetCell == null)
            {
                return null;
            }
            return this.WriteRecord(targetCell);
        }
        // A scalar source only accepts row 1 and column 1 after truncation; any other pair is a
        // reference error.
        if ((int)ValueConverter.ToDouble(objValue) != 1 || (int)ValueConverter.ToDouble(objArray3) != 1)
        {
            return ErrorValue2.Reference;
        }
        return functionWithRangeResult;
    }

    /// <summary>
    /// Forwards to ResolveValue and only decides its boolean flag. With one child the flag is true.
    /// </summary>
    private object EvaluateScalar(DocumentNode functionWithRange, Cell ta)
    {
        object valueToInt;
        double valueToDouble;
        TypeCode typeCodeV;
        DocumentNode sheetFunction;
        if (functionWithRange.Children().Count == 1)
        {
            return this.ResolveValue(functionWithRange, ta, true);
        }
        else if (functionWithRange.Children().Count == 2)
        {
            sheetFunction = (DocumentNode)functionWithRange.Children()[1];
            valueToInt = this.EvaluateToken(sheetFunction, ta);
            // The flag is decided by the runtime type of the evaluated second argument.
            typeCodeV = Type.GetTypeCode(valueToInt.GetType());
            switch (typeCodeV)
            {
                case TypeCode.Double:
                    valueToDouble = (double)valueToInt;
                    // Only an exactly integral double, such as 0 or 2.0, gives false; a fractional
                    // one such as 1.5 gives true.
                    if (Math.Abs(valueToDouble - ((int)valueToDouble)) < double.Epsilon)
                    {
                        return this.ResolveValue(functionWithRange, ta, false);
                    }
                    else
                    {
                        return this.ResolveValue(functionWithRange, ta, true);
                    }
                case TypeCode.Boolean:
                    return this.ResolveValue(functionWithRange, ta, (bool)valueToInt);
                // Text or any other type gives a reference error, not a Value error.
                default:
                    return ErrorValue2.Reference;
            }
        }
        else
        {
            // Zero children, or more than two, land here and are reported as a wrong argument
            // count.
            throw new CriteriaException(StatusCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + ta.Context().Document().jvp() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + ta.Address());
        }
    }
}
