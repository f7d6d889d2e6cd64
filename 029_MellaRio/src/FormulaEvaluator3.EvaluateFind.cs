/*
 * Implements text search, replace, lookup and conditional formula functions for FormulaEvaluator3.
 * Each Evaluate method takes the function's node and the calling cell, evaluates its argument
 * children through EvaluateToken, and returns a number, string, boolean, jagged array or
 * ErrorValue2. Where a method checks its argument count, a wrong count throws CriteriaException
 * built from the cell's context and address rather than returning an error value. The byteMode
 * flag hands search and replace work to DoubleByteText; otherwise positions come from string
 * methods and are reported 1-based. EvaluateLookup reads its results through GetElementAt, which
 * handles in-memory arrays, cell ranges and scalars.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the 1-based position of the first argument's text inside the second, as a double. An
    /// optional third argument gives the offset where the search starts.
    /// </summary>
    private object EvaluateFind(DocumentNode node, Cell cell, bool byteMode)
    {
        object findValue = null;
        string findText = null;
        object withinValue = null;
        Array array = null;
        string withinText = null;
        object startValue = null;
        int start = default(int);
        int position = default(int);
        // Fewer than two arguments is a structural error and throws; every later failure is
        // returned as an error value.
        if (node.Children() == null || node.Children().Count < 2)
        {
            throw new CriteriaException(StatusCode.YkPrivilegeNotValid, ("" + cell.Context().aect().jvp() + "" + cell.Address()));
        }

        findValue = EvaluateToken((DocumentNode)node.Children()[0], cell);
        // A missing or empty search text short-circuits to the boxed int 1, not a double, before
        // the second argument is evaluated.
        if (findValue == null)
        {
            return 1;
        }

        if (findValue is ErrorValue2)
        {
            return findValue;
        }

        findText = findValue.ToString();
        if (findText == "")
        {
            return 1;
        }

        withinValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (withinValue == null)
        {
            return ErrorValue2.abex;
        }

        // A range value arrives as rows of columns. Only a 1x1 block is accepted and is unwrapped
        // to its single cell; anything wider or taller is an error.
        if (withinValue is Array)
        {
            array = (Array)withinValue;
            if (array.Length > 1)
            {
                return ErrorValue2.abex;
            }

            array = (Array)array.GetValue(0);
            if (array.Length > 1)
            {
                return ErrorValue2.abex;
            }

            withinValue = array.GetValue(0);
            if (withinValue == null)
            {
                return ErrorValue2.abex;
            }
        }

        if (withinValue is ErrorValue2)
        {
            return withinValue;
        }

        withinText = withinValue.ToString();
        if (withinText == "")
        {
            return ErrorValue2.abex;
        }

        // Two-argument form: search from the start of the text.
        if (node.Children().Count == 2)
        {
            if (byteMode)
            {
                // In byte mode the position comes from DoubleByteText.FindText and is parsed back
                // into a number, so the code below is skipped.
                return FormulaHelper.ParseNumericText(DoubleByteText.FindText(findText, withinText), false);
            }

            position = withinText.IndexOf(findText);
            if (position == -1)
            {
                return ErrorValue2.abex;
            }

            // IndexOf is zero-based, so the result is shifted. For example, "lo" in "hello" gives
            // 3, which is returned as 4.0.
            position++;
            return (double)position;
        }

        startValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
        if (startValue == null)
        {
            return ErrorValue2.abex;
        }

        // The start value is converted by IndexOfValue with true, and a negative result is
        // rejected. The non-byte path then uses it as a zero-based offset, and byte mode receives
        // start + 1.
        start = FormulaHelper.IndexOfValue(Context, startValue, true);
        if (start < 0)
        {
            return ErrorValue2.abex;
        }

        if (byteMode)
        {
            return DoubleByteText.FindTextExact(findText, withinText, start + 1);
        }

        // An offset at or past the end cannot match, and IndexOf would throw there, so it is
        // rejected first. For "abcabc" with "c" and offset 3, IndexOf returns 5 and 6.0 is
        // returned.
        if (start >= withinText.Length)
        {
            return ErrorValue2.abex;
        }

        position = withinText.IndexOf(findText, start);
        if (position == -1)
        {
            return ErrorValue2.abex;
        }

        position++;
        return (double)position;
    }

    /// <summary>
    /// Case-insensitive counterpart of EvaluateFind. Both texts are upper-cased before matching,
    /// and the matching itself is left to DoubleByteText.
    /// </summary>
    private object EvaluateSearch(DocumentNode node, Cell cell, bool byteMode)
    {
        object findValue = null;
        string findText = null;
        object withinValue = null;
        Array array = null;
        string withinText = null;
        object startValue = null;
        if (node.Children() == null || node.Children().Count < 2)
        {
            throw new CriteriaException(StatusCode.YkPrivilegeNotValid, ("" + cell.Context().aect().jvp() + "" + cell.Address()));
        }

        findValue = EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (findValue == null)
        {
            return 1;
        }

        if (findValue is ErrorValue2)
        {
            return findValue;
        }

        // ToUpper uses the current culture, so case folding follows its rules. Unlike
        // EvaluateFind, an empty search text is not short-circuited here.
        findText = findValue.ToString().ToUpper();
        withinValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (withinValue == null)
        {
            return ErrorValue2.abex;
        }

        if (withinValue is ErrorValue2)
        {
            return withinValue;
        }

        if (withinValue is Array)
        {
            array = (Array)withinValue;
            if (array.Length > 1)
            {
                return ErrorValue2.abex;
            }

            array = (Array)array.GetValue(0);
            if (array.Length > 1)
            {
                return ErrorValue2.abex;
            }

            withinValue = array.GetValue(0);
            if (withinValue == null)
            {
                return ErrorValue2.abex;
            }
        }

        withinText = withinValue.ToString().ToUpper();
        if (withinText == "")
        {
            return ErrorValue2.abex;
        }

        // The optional start argument is passed on unconverted. Only a present-but-null value is
        // rejected.
        startValue = null;
        if (node.Children().Count > 2)
        {
            startValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
            if (startValue == null)
            {
                return ErrorValue2.abex;
            }
        }

        // A jagged-array search value goes to MapTable, which receives the array itself rather
        // than its upper-cased string form.
        if (findValue is object[][])
        {
            return DoubleByteText.MapTable((object[][])findValue, withinText, startValue, byteMode, Context.Document());
        }

        return DoubleByteText.MatchPosition(findText, withinText, startValue, byteMode, Context.Document());
    }

    /// <summary>
    /// Replaces length characters of the first argument, starting at the given position, with the
    /// fourth argument's text. The node must have exactly four children.
    /// </summary>
    private object EvaluateReplace(DocumentNode node, Cell cell, bool byteMode)
    {
        object oldValue = null;
        string oldText = null;
        object startValue = null;
        int start = default(int);
        object lengthValue = null;
        int length = default(int);
        object newValue = null;
        string newText = null;
        if (node.Children() == null || node.Children().Count != 4)
        {
            throw new CriteriaException(StatusCode.YkPrivilegeNotValid, ("" + cell.Context().aect().jvp() + "" + cell.Address()));
        }

        oldValue = EvaluateToken((DocumentNode)node.Children()[0], cell);
        oldValue = FormulaHelper.ToStringValue(oldValue);
        if (oldValue is ErrorValue2)
        {
            return oldValue;
        }

        // The cast relies on ToStringValue returning either a string or an ErrorValue2, and the
        // error case has just been handled.
        oldText = (string)oldValue;
        startValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (startValue == null)
        {
            return ErrorValue2.abex;
        }

        // start is converted with true and length with false. Each must be non-negative, and the
        // non-byte path then treats start as a zero-based offset.
        start = FormulaHelper.IndexOfValue(Context, startValue, true);
        if (start < 0)
        {
            return ErrorValue2.abex;
        }

        lengthValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
        if (lengthValue == null)
        {
            return ErrorValue2.abex;
        }

        length = FormulaHelper.IndexOfValue(Context, lengthValue, false);
        if (length < 0)
        {
            return ErrorValue2.abex;
        }

        newValue = EvaluateToken((DocumentNode)node.Children()[3], cell);
        newValue = FormulaHelper.ToStringValue(newValue);
        newText = (string)newValue;
        if (byteMode)
        {
            // Byte mode passes the position back as start + 1 and ignores the character-based
            // clamping below.
            return DoubleByteText.ReplaceBytes(oldText, start + 1, length, newText);
        }

        // The checks below clamp an out-of-range span instead of letting Substring throw.
        if (oldText == "")
        {
            return newText;
        }

        // A start past the end appends: "abc" with start 10 and "X" gives "abcX".
        if (start >= oldText.Length)
        {
            return oldText + newText;
        }

        // A span running past the end keeps only the prefix: "abcdef" with start 4, length 5 and
        // "X" gives "abcdX".
        if (start + length > oldText.Length)
        {
            return oldText.Substring(0, start) + newText;
        }

        // A normal splice: "abcdef" with start 2, length 3 and "XY" keeps "ab" and "f", giving
        // "abXYf".
        return oldText.Substring(0, start) + newText + oldText.Substring(start + length);
    }

    /// <summary>
    /// Returns the text of the second argument when it evaluates to non-null, and otherwise the
    /// text of the first. Child 0 is read without a count check, so at least one child is expected.
    /// </summary>
    private object EvaluateLastText(DocumentNode node, Cell cell)
    {
        object value = null;
        string result = null;
        value = EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (value == null)
        {
            // A null first argument returns null at once, so the second argument is then never
            // evaluated.
            return null;
        }

        value = FormulaHelper.ToStringValue(value);
        if (value is ErrorValue2)
        {
            return value;
        }

        result = (string)value;
        if (node.Children().Count > 1)
        {
            value = EvaluateToken((DocumentNode)node.Children()[1], cell);
            if (value != null)
            {
                value = FormulaHelper.ToStringValue(value);
                if (value is ErrorValue2)
                {
                    return value;
                }

                result = (string)value;
            }
        }

        return result;
    }

    /// <summary>
    /// Vector lookup. With two arguments the whole job goes to ArrayElementResolver. With three
    /// arguments it scans the lookup vector from its far end and returns the matching element of
    /// the result vector.
    /// </summary>
    private object EvaluateLookup(DocumentNode node, Cell cell)
    {
        object lookupValue = null;
        object lookupVector = null;
        object resultVector = null;
        CellAnchor cellPositionMap = default(CellAnchor);
        Array rows = null;
        Array row = null;
        object item = null;
        object comparison = null;
        if (node.Children() == null || node.Children().Count < 2)
        {
            throw new CriteriaException(StatusCode.YkPrivilegeNotValid, ("" + cell.Context().aect().jvp() + "" + cell.Address()));
        }

        lookupValue = EvaluateToken((DocumentNode)node.Children()[0], cell);
        lookupVector = EvaluateToken((DocumentNode)node.Children()[1], cell);
        if (node.Children().Count == 2)
        {
            return ArrayElementResolver.ResolveArrayElement(lookupValue, lookupVector, Context.Document().xip());
        }

        resultVector = EvaluateToken((DocumentNode)node.Children()[2], cell);
        if (lookupValue == null)
        {
            return ErrorValue2.abey;
        }

        // A result range that spans more than one row and more than one column is not a vector and
        // is rejected.
        if (resultVector is CellAnchor)
        {
            cellPositionMap = (CellAnchor)resultVector;
            if (cellPositionMap.Range.abqk != cellPositionMap.Range.abql && cellPositionMap.Range.abqm != cellPositionMap.Range.abqn)
            {
                return ErrorValue2.abey;
            }
        }

        if (lookupValue is Array)
        {
            return ErrorValue2.abex;
        }

        if (!(lookupVector is Array))
        {
            return ErrorValue2.abey;
        }

        rows = (Array)lookupVector;
        // A single-row lookup vector is scanned across its columns from right to left, skipping
        // null items. The first non-negative comparison returns the result element in that column.
        // With three columns, columns 2, 1 and 0 are compared in that order, and a hit at column 1
        // returns element (0, 1).
        if (rows.Length == 1)
        {
            row = (Array)rows.GetValue(0);
            for (int column = row.Length - 1; column >= 0; column--)
            {
                item = row.GetValue(column);
                if (item == null)
                {
                    continue;
                }

                comparison = CriteriaEvaluator.CompareObjects(lookupValue, item, Context.Document().xip(), true);
                if (comparison is ErrorValue2)
                {
                    return comparison;
                }

                // CompareObjects yields either an ErrorValue2, handled above, or a boxed double,
                // which this cast requires.
                if ((double)comparison >= 0.0)
                {
                    return GetElementAt(resultVector, 0, column);
                }
            }

            return ErrorValue2.abey;
        }

        // Otherwise the vector is treated as a column. The first cell of each row is compared from
        // the bottom up, skipping null and error items, and a hit returns the result element in
        // that row.
        for (int rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--)
        {
            row = (Array)rows.GetValue(rowIndex);
            item = row.GetValue(0);
            if (item == null || item is ErrorValue2)
            {
                continue;
            }

            comparison = CriteriaEvaluator.CompareObjects(lookupValue, item, Context.Document().xip(), true);
            if (comparison is ErrorValue2)
            {
                return comparison;
            }

            if ((double)comparison >= 0.0)
            {
                return GetElementAt(resultVector, rowIndex, 0);
            }
        }

        return ErrorValue2.abey;
    }

    /// <summary>
    /// Fetches the element at a zero-based row and column from an array, a cell range or a scalar.
    /// Any position outside the source gives null instead of throwing. Negative indices are not
    /// checked, and callers pass only non-negative ones.
    /// </summary>
    private object GetElementAt(object source, int row, int column)
    {
        Array array = null;
        object obj = null;
        Array array2 = null;
        CellAnchor cellAnchor;
        int rowIndex;
        int columnIndex;
        Cell target;
        if (source == null)
        {
            return null;
        }

        if (source is Array)
        {
            array = (Array)source;
            if (row >= array.Length)
            {
                return null;
            }

            obj = array.GetValue(row);
            if (obj is Array)
            {
                array2 = (Array)obj;
                if (column >= array2.Length)
                {
                    return null;
                }

                return array2.GetValue(column);
            }

            // A row that is not itself an array is a single cell, so only column 0 exists.
            if (column != 0)
            {
                return null;
            }

            return obj;
        }

        if (source is CellAnchor)
        {
            cellAnchor = (CellAnchor)source;
            // Range positions are offsets from the range's first row and column. The cell is
            // looked up on the anchor's sheet and converted through WriteRecord.
            rowIndex = cellAnchor.Range.abqk + row;
            columnIndex = cellAnchor.Range.abqm + column;
            target = Context.Sheets().rgm(cellAnchor.SheetIndex).jvi().GetCell(rowIndex, columnIndex, false);
            return WriteRecord(target);
        }

        // Any other value is a 1x1 source that holds only position (0, 0).
        if (row != 0 || column != 0)
        {
            return null;
        }

        return source;
    }

    /// <summary>
    /// Conditional function with two or three arguments. A scalar condition evaluates only the
    /// chosen branch. An array condition evaluates both branches and builds the result cell by
    /// cell.
    /// </summary>
    private object EvaluateIf(DocumentNode node, Cell cell)
    {
        object condition = null;
        bool trueArgumentEmpty = default(bool);
        object trueValue = null;
        object falseValue = null;
        object flag = null;
        object[] operands = null;
        object[] regrouped = null;
        object[][] conditions = null;
        object[][] trueValues = null;
        object[][] falseValues = null;
        object[][] result = null;
        object[] conditionRow = null;
        if (node.Children() == null || (node.Children().Count != 2 && node.Children().Count != 3))
        {
            throw new CriteriaException(StatusCode.YkPrivilegeNotValid, ("" + cell.Context().aect().jvp() + "" + cell.Address()));
        }

        condition = EvaluateToken((DocumentNode)node.Children()[0], cell);
        if (condition is ErrorValue2)
        {
            return condition;
        }

        // The marker on the true-branch node is read once here and is used only by the array path
        // below.
        trueArgumentEmpty = ((DocumentNode)node.Children()[1]).HasPayloadMarker();
        if (!(condition is object[][]))
        {
            // A condition that does not convert to bool, such as an error, is returned as the
            // result.
            flag = FormulaHelper.ToBooleanValue(condition, Context.Document().xip());
            if (!(flag is bool))
            {
                return flag;
            }

            if ((bool)flag)
            {
                return EvaluateToken((DocumentNode)node.Children()[1], cell);
            }

            if (node.Children().Count != 2)
            {
                return EvaluateToken((DocumentNode)node.Children()[2], cell);
            }

            // A false condition with no third argument yields false.
            return false;
        }

        trueValue = EvaluateToken((DocumentNode)node.Children()[1], cell);
        falseValue = null;
        if (node.Children().Count == 3)
        {
            falseValue = EvaluateToken((DocumentNode)node.Children()[2], cell);
        }

        operands = new object[3];
        operands[0] = condition;
        operands[1] = trueValue;
        operands[2] = falseValue;
        // RegroupJagged must return three jagged arrays in the order of the operands, with branch
        // rows indexable by each condition row's columns.
        regrouped = JaggedArrayMath.RegroupJagged(operands);
        conditions = (object[][])regrouped[0];
        trueValues = (object[][])regrouped[1];
        falseValues = (object[][])regrouped[2];
        result = new object[conditions.Length][];
        for (int row = 0; row < conditions.Length; row++)
        {
            // A null condition row leaves its result row null instead of failing.
            if (conditions[row] == null)
            {
                continue;
            }

            conditionRow = conditions[row];
            result[row] = new object[conditionRow.Length];
            for (int column = 0; column < conditionRow.Length; column++)
            {
                flag = FormulaHelper.ToBooleanValue(conditionRow[column], Context.Document().xip());
                if (!(flag is bool))
                {
                    // A single non-boolean cell abandons the whole array and returns that value.
                    return flag;
                }

                if ((bool)flag)
                {
                    if (trueArgumentEmpty)
                    {
                        // When the true-branch node carries the payload marker, true cells become
                        // ExcelConstants.ZeroDoubleValue in place of the branch value.
                        result[row][column] = ExcelConstants.ZeroDoubleValue;
                    }
                    else if (trueValues != null && trueValues[row] != null)
                    {
                        result[row][column] = trueValues[row][column];
                    }
                }
                else if (node.Children().Count == 2)
                {
                    // With no false branch, false cells hold the boolean false. A missing branch
                    // row leaves its cell null.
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
}
