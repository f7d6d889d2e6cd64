internal partial class FormulaEvaluator7
{
    #region Methods

    /// <summary>
    /// Returns the 1-based position of the first argument's text inside the second argument's text,
    /// as a double, or an ErrorValue2. A null or empty search text returns the integer 1, not a
    /// double. When byteMode is set, the search is handed to DoubleByteText and its result is
    /// returned from there.
    /// </summary>
    private object EvaluateSearchText(DocumentNode node, Cell cell, bool byteMode)
    {
        var findValue = default(object);
        var findText = default(string);
        var withinValue = default(object);
        var withinArray = default(System.Array);
        var withinText = default(string);
        var startValue = default(object);
        var start = default(int);
        var position = default(int);

        // Fewer than two arguments is a malformed call, so it throws rather than returning an
        // error value.
        if ((node.Children() == null) 
                    || (node.Children().Count < 2))
        {
            throw new CriteriaException(StatusCode.Error, ("vrc4h8" + cell.Context().Sheet().GetName() + "vrc4h8" + cell.Address()));
        }
        findValue = ResolveValue((DocumentNode)node.Children()[0], cell);
        if ((findValue == null))
        {
            return 1;
        }
        if ((findValue is ErrorValue2))
        {
            return findValue;
        }
        findText = findValue.ToString();
        if ((findText == ""))
        {
            return 1;
        }
        withinValue = ResolveValue((DocumentNode)node.Children()[1], cell);
        if ((withinValue == null))
        {
            return ErrorValue2.Value;
        }
        // An array result must hold exactly one cell, stored as an array of rows that each hold
        // columns. For example, [["abc"]] unwraps to "abc", while [["a","b"]] or two rows give a
        // value error. A null single cell is also an error.
        if ((withinValue is System.Array))
        {
            withinArray = (System.Array)withinValue;
            if ((withinArray.Length > 1))
            {
                return ErrorValue2.Value;
            }
            withinArray = (System.Array)withinArray.GetValue(0);
            if ((withinArray.Length > 1))
            {
                return ErrorValue2.Value;
            }
            withinValue = withinArray.GetValue(0);
            if ((withinValue == null))
            {
                return ErrorValue2.Value;
            }
        }
        if ((withinValue is ErrorValue2))
        {
            return withinValue;
        }
        withinText = withinValue.ToString();
        if ((withinText == ""))
        {
            return ErrorValue2.Value;
        }
        // In the two-argument form the search starts at the beginning. For example, finding "c" in
        // "abc" gets IndexOf 2, which is returned as 3.0. String.IndexOf(string) compares using
        // the current culture.
        if ((node.Children().Count == 2))
        {
            if (byteMode)
            {
                // The byte-mode result is passed through ParseNumericText instead of being
                // returned as found.
                return FormulaHelper.ParseNumericText(DoubleByteText.FindText(findText, withinText), false);
            }
            position = withinText.IndexOf(findText);
            if ((position == -1))
            {
                return ErrorValue2.Value;
            }
            position = (position + 1);
            return ((double)(position));
        }
        startValue = ResolveValue((DocumentNode)node.Children()[2], cell);
        if ((startValue == null))
        {
            return ErrorValue2.Value;
        }
        // The code treats the converted start as a zero-based offset: it goes straight into
        // IndexOf, and it is incremented again before the byte-mode call. A negative result means
        // the conversion failed or was out of range.
        start = FormulaHelper.IndexOfValue(Context, startValue, true);
        if ((start < 0))
        {
            return ErrorValue2.Value;
        }
        if (byteMode)
        {
            return DoubleByteText.FindTextExact(findText, withinText, (start + 1));
        }
        // A start at or past the end is an error before searching; for example, "abc" with start 3
        // gives a value error.
        if ((start >= withinText.Length))
        {
            return ErrorValue2.Value;
        }
        // For example, finding "b" in "abcb" from offset 2 gets IndexOf 3, and 4.0 is returned.
        position = withinText.IndexOf(findText, start);
        if ((position == -1))
        {
            return ErrorValue2.Value;
        }
        position = (position + 1);
        return ((double)(position));
    }

    /// <summary>
    /// Like EvaluateSearchText, but both texts are upper-cased with the current culture, so
    /// matching ignores case. An empty search text is not rejected here. The error check on the
    /// second argument runs before the one-cell array unwrap rather than after it. The optional
    /// third argument is passed on unconverted, or as null when absent.
    /// </summary>
    private object EvaluateLookup(DocumentNode node, Cell cell, bool byteMode)
    {
        var findValue = default(object);
        var findText = default(string);
        var withinValue = default(object);
        var withinArray = default(System.Array);
        var withinText = default(string);
        var startValue = default(object);

        if ((node.Children() == null) 
                    || (node.Children().Count < 2))
        {
            throw new CriteriaException(StatusCode.Error, ("vrc4h8" + cell.Context().Sheet().GetName() + "vrc4h8" + cell.Address()));
        }
        findValue = ResolveValue((DocumentNode)node.Children()[0], cell);
        if ((findValue == null))
        {
            return 1;
        }
        if ((findValue is ErrorValue2))
        {
            return findValue;
        }
        findText = findValue.ToString().ToUpper();
        withinValue = ResolveValue((DocumentNode)node.Children()[1], cell);
        if ((withinValue == null))
        {
            return ErrorValue2.Value;
        }
        if ((withinValue is ErrorValue2))
        {
            return withinValue;
        }
        if ((withinValue is System.Array))
        {
            withinArray = (System.Array)withinValue;
            if ((withinArray.Length > 1))
            {
                return ErrorValue2.Value;
            }
            withinArray = (System.Array)withinArray.GetValue(0);
            if ((withinArray.Length > 1))
            {
                return ErrorValue2.Value;
            }
            withinValue = withinArray.GetValue(0);
            if ((withinValue == null))
            {
                return ErrorValue2.Value;
            }
        }
        withinText = withinValue.ToString().ToUpper();
        if ((withinText == ""))
        {
            return ErrorValue2.Value;
        }
        startValue = null;
        if ((node.Children().Count > 2))
        {
            startValue = ResolveValue((DocumentNode)node.Children()[2], cell);
            if ((startValue == null))
            {
                return ErrorValue2.Value;
            }
        }
        // A jagged-array search value goes to MapTable as the raw array rather than as text. Any
        // other search value goes to MatchPosition as upper-cased text.
        if ((findValue is object[][]))
        {
            return DoubleByteText.MapTable((object[][])findValue, withinText, startValue, byteMode, Context.Document());
        }
        return DoubleByteText.MatchPosition(findText, withinText, startValue, byteMode, Context.Document());
    }

    /// <summary>
    /// Needs exactly four arguments: source text, start, length and replacement. Both texts go
    /// through ToStringValue, and any ErrorValue2 from them is returned unchanged. Start and length
    /// are converted by IndexOfValue with different flags, and either one being null or negative
    /// gives a value error.
    /// </summary>
    private object EvaluateReplace(DocumentNode node, Cell cell, bool byteMode)
    {
        var textValue = default(object);
        var text = default(string);
        var startValue = default(object);
        var start = default(int);
        var lengthValue = default(object);
        var length = default(int);
        var newValue = default(object);
        var newText = default(string);

        if ((node.Children() == null) 
                    || (node.Children().Count != 4))
        {
            throw new CriteriaException(StatusCode.Error, ("vrc4h8" + cell.Context().Sheet().GetName() + "vrc4h8" + cell.Address()));
        }
        textValue = ResolveValue((DocumentNode)node.Children()[0], cell);
        textValue = FormulaHelper.ToStringValue(textValue);
        if ((textValue is ErrorValue2))
        {
            return textValue;
        }
        text = (string)textValue;
        startValue = ResolveValue((DocumentNode)node.Children()[1], cell);
        if ((startValue == null))
        {
            return ErrorValue2.Value;
        }
        start = FormulaHelper.IndexOfValue(Context, startValue, true);
        if ((start < 0))
        {
            return ErrorValue2.Value;
        }
        lengthValue = ResolveValue((DocumentNode)node.Children()[2], cell);
        if ((lengthValue == null))
        {
            return ErrorValue2.Value;
        }
        length = FormulaHelper.IndexOfValue(Context, lengthValue, false);
        if ((length < 0))
        {
            return ErrorValue2.Value;
        }
        newValue = ResolveValue((DocumentNode)node.Children()[3], cell);
        newValue = FormulaHelper.ToStringValue(newValue);
        if ((newValue is ErrorValue2))
        {
            return newValue;
        }
        newText = (string)newValue;
        if (byteMode)
        {
            // Byte mode gets the start back as a 1-based position.
            return DoubleByteText.ReplaceBytes(text, (start + 1), length, newText);
        }
        // With an empty source, the replacement is the whole result, whatever the start and
        // length.
        if ((text == ""))
        {
            return newText;
        }
        // A start past the end appends. For example, "abc" with start 5 and replacement "Z" gives
        // "abcZ".
        if ((start >= text.Length))
        {
            return (text + newText);
        }
        // The replaced span fits inside the text. For example, "abcdef" with start 1, length 2 and
        // replacement "XY" gives "a" + "XY" + "def" = "aXYdef".
        if (((start + length) <= text.Length))
        {
            return (text.Substring(0, start) + newText + text.Substring((start + length)));
        }
        // The span runs past the end, so the tail is dropped. For example, "abc" with start 1,
        // length 5 and replacement "Z" gives "aZ".
        return (text.Substring(0, start) + newText);
    }

    /// <summary>
    /// Children()[0] is read with no null or count check, so callers must supply at least one
    /// argument. A null first value returns null. When a non-null second value is present, its text
    /// replaces the first. The first argument then only decides the null and error results.
    /// </summary>
    private object ResolveScalar(DocumentNode node, Cell cell)
    {
        var value = default(object);
        var text = default(string);
        var result = default(string);

        value = ResolveValue((DocumentNode)node.Children()[0], cell);
        if ((value == null))
        {
            return null;
        }
        value = FormulaHelper.ToStringValue(value);
        if ((value is ErrorValue2))
        {
            return value;
        }
        text = (string)value;
        result = text;
        if ((node.Children().Count > 1))
        {
            value = ResolveValue((DocumentNode)node.Children()[1], cell);
            if ((value != null))
            {
                value = FormulaHelper.ToStringValue(value);
                if ((value is ErrorValue2))
                {
                    return value;
                }
                result = (string)value;
            }
        }
        return result;
    }

    /// <summary>
    /// The two-argument form is delegated whole to ArrayElementResolver. In the three-argument form
    /// the lookup vector is scanned from its end toward its start. The first item, counted from the
    /// end, for which CompareObjects returns a non-negative number selects the position read from
    /// the result vector. A missing lookup value, or a lookup vector that is not an array, gives
    /// NotAvailable. An array lookup value gives a value error.
    /// </summary>
    private object EvaluateRangeFunction(DocumentNode node, Cell cell)
    {
        var lookupValue = default(object);
        var lookupVector = default(object);
        var resultVector = default(object);
        var anchor = default(CellAnchor);
        var rows = default(System.Array);
        var row = default(System.Array);
        var rowArray = default(System.Array);
        var item = default(object);
        var comparison = default(object);

        if ((node.Children() == null) 
                    || (node.Children().Count < 2))
        {
            throw new CriteriaException(StatusCode.Error, ("vrc4h8" + cell.Context().Sheet().GetName() + "vrc4h8" + cell.Address()));
        }
        lookupValue = ResolveValue((DocumentNode)node.Children()[0], cell);
        lookupVector = ResolveValue((DocumentNode)node.Children()[1], cell);
        if ((node.Children().Count == 2))
        {
            return ArrayElementResolver.ResolveArrayElement(lookupValue, lookupVector, Context.Document().xip());
        }
        resultVector = ResolveValue((DocumentNode)node.Children()[2], cell);
        if ((lookupValue == null))
        {
            return ErrorValue2.NotAvailable;
        }
        if ((lookupValue is System.Array))
        {
            return ErrorValue2.Value;
        }
        // A result range given as an anchor must be a single row or a single column. A block with
        // more than one row and more than one column gives NotAvailable.
        if ((resultVector is CellAnchor))
        {
            anchor = (CellAnchor)resultVector;
            if (((anchor.Range.FirstRow != anchor.Range.LastRow) 
                        && (anchor.Range.FirstColumn != anchor.Range.LastColumn)))
            {
                return ErrorValue2.NotAvailable;
            }
        }
        if (!(lookupVector is System.Array))
        {
            return ErrorValue2.NotAvailable;
        }
        rows = (System.Array)lookupVector;
        // A one-row lookup vector is scanned across its columns, skipping null cells. The match is
        // read from row 0 of the result vector at the same column.
        if ((rows.Length == 1))
        {
            row = (System.Array)rows.GetValue(0);
            for (var column = (row.Length - 1); (column >= 0); column = (column - 1))
            {
                item = row.GetValue(column);
                if ((item == null))
                {
                    continue;
                }
                // CompareObjects returns either an ErrorValue2, which ends the lookup, or a value
                // that is unboxed as a double. The (double) cast only succeeds when that value is
                // a boxed double.
                comparison = CriteriaEvaluator.CompareObjects(lookupValue, item, Context.Document().xip(), true);
                if ((comparison is ErrorValue2))
                {
                    return comparison;
                }
                if (((double)comparison >= 0d))
                {
                    return GetCellValue(resultVector, 0, column);
                }
            }
            return ErrorValue2.NotAvailable;
        }
        // Otherwise only the first column of each row is compared. Null rows and null or error
        // cells are skipped, and the match is read from column 0 of the result vector at the same
        // row.
        for (var rowIndex = (rows.Length - 1); (rowIndex >= 0); rowIndex = (rowIndex - 1))
        {
            rowArray = (System.Array)rows.GetValue(rowIndex);
            if ((rowArray == null))
            {
                continue;
            }
            item = rowArray.GetValue(0);
            if (((item == null) 
                        || (item is ErrorValue2)))
            {
                continue;
            }
            comparison = CriteriaEvaluator.CompareObjects(lookupValue, item, Context.Document().xip(), true);
            if ((comparison is ErrorValue2))
            {
                return comparison;
            }
            if (((double)comparison >= 0d))
            {
                return GetCellValue(resultVector, rowIndex, 0);
            }
        }
        return ErrorValue2.NotAvailable;
    }

    /// <summary>
    /// Reads position (row, column) from a result vector that may be a jagged array, a CellAnchor
    /// or a scalar. A position outside the vector gives null, not an error.
    /// </summary>
    private object GetCellValue(object value, int row, int column)
    {
        var rows = default(System.Array);
        var item = default(object);
        var columns = default(System.Array);
        var anchor = default(CellAnchor);
        var targetRow = default(int);
        var targetColumn = default(int);
        var target = default(Cell);

        if ((value == null))
        {
            return value;
        }
        if ((value is System.Array))
        {
            rows = (System.Array)value;
            if ((row >= rows.Length))
            {
                return null;
            }
            item = rows.GetValue(row);
            // A row that is not itself an array is treated as a one-column row, so only column 0
            // returns it.
            if ((item is System.Array))
            {
                columns = (System.Array)item;
                if ((column < columns.Length))
                {
                    return columns.GetValue(column);
                }
                return null;
            }
            if ((column != 0))
            {
                return null;
            }
            return item;
        }
        if ((value is CellAnchor))
        {
            anchor = (CellAnchor)value;
            // Offsets are counted from the top-left corner of the anchored range. For example, a
            // range starting at row 4, column 2, read at (0, 3), fetches cell (4, 5) on the
            // anchor's sheet. The fetched cell is passed to the single-argument GetCellValue
            // overload.
            targetRow = (anchor.Range.FirstRow + row);
            targetColumn = (anchor.Range.FirstColumn + column);
            target = Context.Sheets().GetSheet(anchor.SheetIndex).Context().GetCell(targetRow, targetColumn, false);
            return GetCellValue(target);
        }
        // A scalar acts as a one-cell vector, so only (0, 0) returns it.
        if ((row != 0))
        {
            return null;
        }
        if ((column != 0))
        {
            return null;
        }
        return value;
    }
    #endregion Methods
}
