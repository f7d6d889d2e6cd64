internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Evaluates a range reference node over rows firstRow..lastRow and columns
    /// firstColumn..lastColumn. The label of the node's parent picks what comes back: an aggregate
    /// of cell values, a position or size number, a CellAnchor describing the range, a matrix, or
    /// the grid from BuildResultGrid as the fallback. Callers may pass the bounds in either order,
    /// because they are swapped into ascending order before any branch reads them.
    /// </summary>
    private object Evaluate(SpreadsheetNode node, WorkbookContext workbook, EvaluationContext2 context, int firstRow, int lastRow, int firstColumn, int lastColumn, bool arrayMode, bool matchStyle) {
        // Every CellsColor.b call in this method passes this same key, so the table entries and
        // the label comparisons below use one decoding setting.
        int stringKey = 8;
        bool matched = false;
        // Once arrayMode is true, by argument or because context.lnf() returns true, style
        // matching is skipped and evaluation goes straight to the label dispatch.
        if (!arrayMode) {
            arrayMode = context != null && context.lnf();
        }
        if (!arrayMode) {
            // Style matching is tried only outside array mode, so a matched cell can never also be
            // in array mode.
            matched = StyleMatcher.MatchesCell(node, matchStyle);
        }
        if (matched) {
            // When IsDirty is set, the reference is evaluated at the first row and column exactly
            // as passed in, with no clamping.
            if (IsDirty) {
                return EvaluateReference(node, workbook, context, firstRow, firstColumn);
            }
            // ClampRange gets the bounds before any swap; its result is read as [0] = row and [1]
            // = column, and a null result becomes an error value instead of a reference.
            int[] clamped = StyleMatcher.ClampRange(context, firstRow, firstColumn, lastRow, lastColumn);
            if (clamped == null) {
                return ErrorValue3.Value;
            }
            return EvaluateReference(node, workbook, context, clamped[0], clamped[1]);
        }
        // isEmpty and extreme are shared by several switch branches. isEmpty stays true until a
        // contributing value is seen, which lets those branches return null for a range with
        // nothing to use.
        bool isEmpty = true;
        double extreme = 0d;
        // These are saved before the swap and the row caps below; only case 19 reads them, so its
        // anchor ends at the bounds as they were passed in.
        int originalLastRow = lastRow;
        int originalLastColumn = lastColumn;
        if (Context == 0) {
            // This runs only when Context is 0, and it gets the bounds in column-then-row order
            // before they are normalized.
            workbook.ards().ahfx.iar(context, workbook, firstColumn, firstRow, lastColumn, lastRow);
        }
        // The swap makes every loop below run upward; for example, rows 9..3 become 3..9 and
        // columns 5..1 become 1..5.
        if (firstRow > lastRow) {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }
        if (firstColumn > lastColumn) {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }
        // A node with no parent has no enclosing function label to dispatch on, so the whole range
        // goes to the grid builder.
        if (node.Parent() == null) {
            return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        }
        string functionName = node.Parent().Label();
        // A parent without a label also falls back to the grid.
        if (functionName == null) {
            return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The label-to-index table is built once, on the first call that reaches this point, and
        // kept in the static ColorIndexTable.azyk so later calls reuse it. The capacity of 44
        // equals the number of entries, indices 0 through 43.
        if (ColorIndexTable.azyk == null) {
            System.Collections.Generic.Dictionary<string, int> names = new System.Collections.Generic.Dictionary<string, int>(44);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 0);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 1);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 2);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 3);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 4);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 5);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 6);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 7);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 8);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 9);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 10);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 11);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 12);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 13);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 14);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 15);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 16);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 17);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 18);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 19);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 20);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 21);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 22);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 23);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 24);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 25);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 26);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 27);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 28);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 29);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 30);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 31);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 32);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 33);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 34);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 35);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 36);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 37);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 38);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 39);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 40);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 41);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 42);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 43);
            ColorIndexTable.azyk = names;
        }
        int functionIndex;
        // A label not in the table cannot select a branch, so the range is returned as a grid.
        if (!ColorIndexTable.azyk.TryGetValue(functionName, out functionIndex)) {
            return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        }
        // The branches form groups: value aggregations (0–1, 5–6, 9–14), position or size numbers
        // (2, 3, 28, 29), CellAnchor results (8, 15–27, 30, 40–43), matrix builders (31–38), and
        // row capping (39).
        switch (functionIndex) {
        case 0:
        case 1: {
            double sum = 0d;
            int count = 0;
            // Cases 0 and 1 add up number and date values. They walk the row collection by
            // position: atjh gives the index of the first stored row for the range, or -1 when
            // nothing applies, and the sum stays 0.
            RowCollection5 rows = workbook.ardu().xkp();
            int rowIndex = rows.atjh(firstRow, lastRow);
            if (rowIndex != -1) {
                for (; rowIndex < rows.Count; rowIndex++) {
                    Row2 row = rows.atjg(rowIndex);
                    // Rows are read in collection order, and the loop stops at the first row whose
                    // arjn is past lastRow; rows that have no stored entry are never visited.
                    if (row.arjn > lastRow) {
                        break;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        EvaluationContext2 cell = row.arkf(column);
                        // A column with no cell in a stored row is skipped and adds nothing.
                        if (cell == null) {
                            continue;
                        }
                        object value = ResolveValue(cell);
                        if (value == null) {
                            continue;
                        }
                        if (value is ErrorValue3) {
                            // The first error value met ends the whole aggregation and is returned
                            // as the result.
                            return value;
                        }
                        // Only Double and DateTime values add to the sum; text, booleans and other
                        // types are ignored.
                        switch (System.Type.GetTypeCode(value.GetType())) {
                        case System.TypeCode.Double:
                            sum += (double)value;
                            // count and isEmpty change only for the one label compared here. For
                            // the other label of this pair, the sum is returned even when it is 0
                            // because nothing was added.
                            if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)) {
                                count++;
                                isEmpty = false;
                            }
                            break;
                        case System.TypeCode.DateTime:
                            // A date is turned into a serial number by DateConverter.anfe, using
                            // the setting from Context2.ahgo().abzi(), before it is added.
                            double serial = DateConverter.anfe((System.DateTime)value, Context2.ahgo().abzi());
                            sum += serial;
                            if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)) {
                                count++;
                                isEmpty = false;
                            }
                            break;
                        }
                    }
                }
            }
            // For the counting label, a range with no numbers or dates gives null. Otherwise
            // cursor gets count - 1 (four values give 3) and the sum is returned.
            if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)) {
                if (isEmpty) {
                    return null;
                }
                cursor = count - 1;
            }
            return sum;
        }
        case 2:
            // This is the 1-based first column, so firstColumn 0 gives 1.0.
            return (double)(firstColumn + 1);
        case 3:
            // This is the width in columns, so columns 2..5 give 4.0.
            return (double)(lastColumn - firstColumn + 1);
        case 4:
            return ErrorValue3.Value;
        case 5:
        case 6: {
            double counted = 0d;
            // Cases 5 and 6 count cells. Rows past the limit from xky() are not read, and the cap
            // passes through a ushort cast.
            if (lastRow > workbook.ardu().xky()) {
                lastRow = (ushort)workbook.ardu().xky();
            }
            for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++) {
                // atjf returns null for a row with no entry, and that row adds nothing to the
                // count.
                Row2 row = workbook.ardu().xkp().atjf(rowIndex);
                if (row == null) {
                    continue;
                }
                for (int column = firstColumn; column <= lastColumn; column++) {
                    EvaluationContext2 cell = row.arkf(column);
                    if (cell == null) {
                        continue;
                    }
                    object value = ResolveValue(cell);
                    if (value == null) {
                        continue;
                    }
                    // For every label except the one compared here, any cell with a non-null value
                    // counts; for that label, only Double values count. The total is returned as a
                    // double.
                    if (!(node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey))) {
                        counted++;
                    } else if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Double) {
                        counted++;
                    }
                }
            }
            return counted;
        }
        case 7:
            return ErrorValue3.Value;
        case 8: {
            // For case 8, array mode, a true context.lnf(), or a first parent payload byte other
            // than 66 all send the range to the grid.
            if (arrayMode || context.lnf() || node.Parent().Payload()[0] != 66) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            if (node.Parent().Payload()[0] != 34) {
                return ErrorValue3.Value;
            }
            if (node.Parent().Parent() == null) {
                return ErrorValue3.Value;
            }
            SpreadsheetNode grandParent = node.Parent().Parent();
            string parentName = grandParent.Label();
            if (parentName == null || !(parentName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey))) {
                return ErrorValue3.Value;
            }
            if (grandParent.Children()[1] == node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            if (workbook.ardu().xlc(0) < lastRow) {
                lastRow = workbook.ardu().xlc(0);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 9:
        case 10: {
            // Cases 9 and 10 find the largest or smallest value. Rows stop at the lesser of
            // lastRow and xlc(0), and a missing cell counts as 0. For example, 3, a missing cell
            // and 7 give 7 as the largest and 0 as the smallest.
            for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= workbook.ardu().xlc(0); rowIndex++) {
                for (int column = firstColumn; column <= lastColumn; column++) {
                    // The row index goes through a ushort cast before the cell lookup.
                    EvaluationContext2 cell = workbook.ardu().xkk((int)(ushort)rowIndex, column);
                    object value;
                    if (cell == null) {
                        value = 0d;
                    } else {
                        value = ResolveValue(cell);
                        // Each resolved value is passed through ValueConverter.lhn before it is
                        // compared. An error result is returned at once.
                        value = ValueConverter.lhn(value, Context2.ahgo().abzi());
                        if (value is ErrorValue3) {
                            return value;
                        }
                    }
                    // The first value, including a 0 from a missing cell, seeds extreme. After
                    // that, one label keeps the larger value and the other keeps the smaller.
                    if (isEmpty) {
                        extreme = (double)value;
                        isEmpty = false;
                    } else if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)) {
                        if ((double)value > extreme) {
                            extreme = (double)value;
                        }
                    } else if ((double)value < extreme) {
                        extreme = (double)value;
                    }
                }
            }
            if (isEmpty) {
                return null;
            }
            return extreme;
        }
        case 11:
        case 12: {
            // Cases 11 and 12 also find the largest or smallest value, but they skip missing
            // cells, null values and anything that is not a double after a date is converted by
            // ValueConverter.lhl. So 4, text and 2 give 4 or 2, and a range of only text gives
            // null.
            for (int rowIndex = firstRow; rowIndex <= lastRow && rowIndex <= workbook.ardu().xlc(0); rowIndex++) {
                for (int column = firstColumn; column <= lastColumn; column++) {
                    EvaluationContext2 cell = workbook.ardu().xkk((int)(ushort)rowIndex, column);
                    if (cell == null) {
                        continue;
                    }
                    object value = ResolveValue(cell);
                    if (value == null) {
                        continue;
                    }
                    if (value is ErrorValue3) {
                        return value;
                    }
                    if (value is System.DateTime) {
                        value = ValueConverter.lhl(value, Context2.ahgo().abzi());
                    }
                    if (!(value is double)) {
                        continue;
                    }
                    // The label compared here keeps the largest value; any other label reaching
                    // this case keeps the smallest. In both paths, the first double seeds extreme.
                    if (node.Parent().Label() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)) {
                        if (isEmpty) {
                            extreme = (double)value;
                            isEmpty = false;
                        } else if ((double)value > extreme) {
                            extreme = (double)value;
                        }
                    } else {
                        if (isEmpty) {
                            extreme = (double)value;
                            isEmpty = false;
                        } else if ((double)value < extreme) {
                            extreme = (double)value;
                        }
                    }
                }
            }
            if (isEmpty) {
                return null;
            }
            return extreme;
        }
        case 13: {
            // Case 13 returns false at the first zero number or false boolean, and returns true
            // only if at least one number or boolean was seen. A range with neither gives null.
            for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++) {
                for (int column = firstColumn; column <= lastColumn; column++) {
                    EvaluationContext2 cell = workbook.ardu().xkk(rowIndex, column);
                    if (cell == null) {
                        continue;
                    }
                    object value = ResolveValue(cell);
                    if (value == null) {
                        continue;
                    }
                    if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Double) {
                        // No double has an absolute value above 0 and below double.Epsilon, so
                        // only exact zeros, including -0, pass this test.
                        if (System.Math.Abs((double)value) < double.Epsilon) {
                            return false;
                        }
                        isEmpty = false;
                    }
                    if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Boolean) {
                        if (!(bool)value) {
                            return false;
                        }
                        isEmpty = false;
                    }
                }
            }
            if (isEmpty) {
                return null;
            }
            return true;
        }
        case 14: {
            // Case 14 mirrors case 13: it returns true at the first non-zero number or true
            // boolean, false if it only saw zeros and false values, and null if it saw neither.
            for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++) {
                for (int column = firstColumn; column <= lastColumn; column++) {
                    EvaluationContext2 cell = workbook.ardu().xkk(rowIndex, column);
                    if (cell == null) {
                        continue;
                    }
                    object value = ResolveValue(cell);
                    if (value == null) {
                        continue;
                    }
                    if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Double) {
                        if (!(System.Math.Abs((double)value) < double.Epsilon)) {
                            return true;
                        }
                        isEmpty = false;
                    }
                    if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Boolean) {
                        if ((bool)value) {
                            return true;
                        }
                        isEmpty = false;
                    }
                }
            }
            if (isEmpty) {
                return null;
            }
            return false;
        }
        case 15: {
            // Case 15 returns an anchor only when this node is the parent's first argument; in any
            // other position the range is returned as a grid.
            if (node.Parent().Children()[0] != node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 16:
        case 17:
        case 18: {
            // Cases 16 to 18 return an anchor only when this node is the parent's second argument.
            if (node.Parent().Children()[1] != node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 19: {
            // The count check comes first so that index 2 is read only when a third argument
            // exists. The anchor then uses the saved bounds instead of the swapped ones.
            if (node.Parent().Children().Count <= 2 || node.Parent().Children()[2] != node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = originalLastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = originalLastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 20: {
            // Case 20 also records BookIndex from Context2.ahgx().ffe(), and its last row is not
            // capped.
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            range.BookIndex = Context2.ahgx().ffe();
            return range;
        }
        case 21:
        case 22:
        case 23: {
            // Cases 21 to 23 do the reverse of 16 to 18: as the second argument the range becomes
            // a grid, and in any other position it becomes an anchor whose last row is capped at
            // xlc(0).
            if (node.Parent().Children()[1] == node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            if (workbook.ardu().xlc(0) < lastRow) {
                lastRow = workbook.ardu().xlc(0);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 24:
        case 25:
        case 26:
        case 27: {
            // Cases 24 to 27 always return an anchor; only the last row is capped, so rows 2..900
            // with xlc(0) at 50 give 2..50.
            if (workbook.ardu().xlc(0) < lastRow) {
                lastRow = workbook.ardu().xlc(0);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 28: {
            // Case 28 gives the 1-based first row as a single number unless context.lnf() is true.
            // In that case it returns one single-cell row per range row, so rows 4..6 give
            // {{5},{6},{7}}.
            if (context == null || !context.lnf()) {
                return (double)(firstRow + 1);
            }
            object[][] rowNumbers = new object[lastRow - firstRow + 1][];
            for (int index = 0; index < rowNumbers.Length; index++) {
                rowNumbers[index] = new object[] { (double)(firstRow + index + 1) };
            }
            return rowNumbers;
        }
        case 29:
            // This is the height in rows, so rows 3..7 give 5.0.
            return (double)(lastRow - firstRow + 1);
        case 30: {
            // Case 30 turns the range into a grid when this node is the parent's first argument,
            // and into an anchor in any other position.
            if (node.Parent().Children()[0] == node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrc = firstColumn;
            range.Range.afrb = lastRow;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 31:
        case 32:
        case 33:
        case 34:
        case 35:
        case 36:
            // Cases 31 to 36 use BuildNumericMatrix with its default trailing arguments, and case
            // 38 passes false for both.
            return BuildNumericMatrix(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        case 37:
            return BuildValueMatrix(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        case 38:
            return BuildNumericMatrix(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn, false, false);
        case 39:
            // Case 39 caps the last row at xlc(0) before it builds the grid, so the grid does not
            // extend past that row.
            if (lastRow > workbook.ardu().xlc(0)) {
                lastRow = (ushort)workbook.ardu().xlc(0);
            }
            return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        case 40:
        case 41:
        case 42: {
            // Cases 40 to 42 always return an anchor, with no row cap and no check of the node's
            // position.
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            return range;
        }
        case 43: {
            // Case 43 returns an anchor only for the second argument, and it also stores the
            // workbook itself in Sheet next to SheetIndex.
            if (node.Parent().Children()[1] != node) {
                return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
            }
            CellAnchor range = default(CellAnchor);
            range.Range.afra = firstRow;
            range.Range.afrb = lastRow;
            range.Range.afrc = firstColumn;
            range.Range.afrd = lastColumn;
            range.SheetIndex = workbook.argb();
            range.Sheet = workbook;
            return range;
        }
        default:
            return BuildResultGrid(node, workbook, context, firstRow, lastRow, firstColumn, lastColumn);
        }
    }
}
