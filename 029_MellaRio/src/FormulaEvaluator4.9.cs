/*
 * Writes header and label shapes into the sheet's cell grid and then builds entry geometry.
 * WriteRows makes two passes: down each column whose formula carries a level prefix, then across
 * each header row, cutting spans at columns whose level is at or above the row. PickPair and
 * PickOperand map a level number to a shape from a three-element array and a style code.
 * SetRowFlags and SetColumnFlags turn a cell's position inside a span into edge flags on a
 * CellFormat. ScanLabels and WriteSheetEntries read headerNames by the same row offset, and
 * SaveAll runs BuildGeometry over sheet.eox only when hasPendingChanges is false.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    #region Private Methods

    #region name
    /// <SUMMARY>
    ///  Writes the header shapes into the sheet, first column by
    ///  column and then row by row.
    /// </SUMMARY>
    /// <PARAM name="first"> The shape for the first level </PARAM>
    /// <PARAM name="second"> The shape for the second level </PARAM>
    /// <PARAM name="third"> The shape for the third level </PARAM>
    private void WriteRows(SheetShape first, SheetShape second,
        SheetShape third)
    {
        // Nothing is written unless sheet.eqv() holds.
        if (!sheet.eqv())
        {
            return;
        }

        // A count from sheet.epy() of zero or less also means there is nothing to draw.
        if (sheet.epy().anwf() <= 0)
        {
            return;
        }

        // columnBase is the first column of the formula area; columnFormulas is indexed by column
        // - columnBase, so column columnBase reads element 0.
        int columnBase = sheet.enn - sheet.enj;
        SheetShape shape = null;
        int style = 0;

        for (int column = columnBase; column < columnCount2; column++)
        {
            style = 0;
            // The cast assumes every element of columnFormulas is a string or null; any other type
            // throws InvalidCastException.
            string formula = (string)columnFormulas[column - columnBase];

            // Only columns whose formula starts with the level prefix from
            // RecordTableEnumerator.b("", 13) take part in the column pass.
            if (formula == null ||
                !formula.StartsWith(RecordTableEnumerator.b("", 13)))
            {
                continue;
            }

            // The text after the prefix must be an integer; otherwise int.Parse throws
            // FormatException and the whole pass stops.
            int level = int.Parse(
                formula.Substring(RecordTableEnumerator.b("", 13).Length));
            // PickPair always returns a two-element array, so shape and style are replaced on
            // every column; a level of zero or less gives a null shape and the column is skipped.
            object[] pair = PickPair(level,
                new SheetShape[] { first, second, third });

            if (pair != null)
            {
                shape = (SheetShape)pair[0];
                style = (int)pair[1];
            }

            if (shape == null)
            {
                continue;
            }

            // The column band runs from the row equal to the level down to endRow, so a level-2
            // column is shaded from row 2 downward.
            int endRow = sheet.enm - 1 - sheet.enh;

            for (int row = level; row <= endRow; row++)
            {
                CellFormat format = new CellFormat();
                // first is the level, so the top cell gets rmq and the bottom cell gets rmr. For
                // level 2 and endRow 4, row 2 gets rmq and rmv, row 3 gets rmv and rmu, and row 4
                // gets rmr and rmu.
                SetRowFlags(format, row, level, endRow);
                // rms and rmt are the flags SetColumnFlags sets for the first and last column of a
                // span, so setting both treats the band as one column wide.
                format.rms = true;
                format.rmt = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column],
                    shape, format, style, cellFlags[row, column]);
            }
        }

        // The row pass starts at row 1, because PickPair gives no shape for level 0.
        int firstRow = 1;
        int lastRow = sheet.enm - 1 - sheet.enh;
        shape = null;
        style = 0;
        int lastColumn = columnCount2 - 1;

        // When sheet.eqq() holds, the last column is pulled in: by one unless mode is
        // AxisKind2.Column, or by the count from sheet.eqb() when mode is Column and the
        // sheet.epy() count is above 1.
        if (sheet.eqq())
        {
            if (mode != AxisKind2.Column)
            {
                lastColumn--;
            }
            else if (sheet.epy().anwf() > 1)
            {
                lastColumn -= sheet.eqb().anwf();
            }
        }

        // shape and style carry over between rows only through PickPair, and it always returns a
        // pair, so every row from 1 upward gets a shape.
        for (int row = firstRow; row <= lastRow; row++)
        {
            object[] pair = PickPair(row,
                new SheetShape[] { first, second, third });

            if (pair != null)
            {
                shape = (SheetShape)pair[0];
                style = (int)pair[1];
            }

            if (shape == null)
            {
                continue;
            }

            // nextSpanStart holds the column where the next span begins once the current one is
            // cut; -1 means no cut is pending.
            int nextSpanStart = -1;
            int spanFirst = columnBase;
            int spanLast = lastColumn;
            bool skipNext = false;

            for (int column = columnBase; column <= lastColumn; column++)
            {
                if (skipNext)
                {
                    skipNext = false;
                    continue;
                }

                // A pending cut opens a new span that runs to lastColumn until another level
                // column shortens it.
                if (nextSpanStart != -1)
                {
                    spanFirst = nextSpanStart;
                    spanLast = lastColumn;
                    nextSpanStart = -1;
                }

                string formula = (string)columnFormulas[column - columnBase];

                // A column whose own level is at or below the current row is not drawn on this row
                // and ends the span before it.
                if (formula != null &&
                    formula.StartsWith(RecordTableEnumerator.b("", 13)))
                {
                    int level = int.Parse(
                        formula.Substring(RecordTableEnumerator.b("", 13).Length));

                    if (level <= row)
                    {
                        nextSpanStart = column + 1;
                        continue;
                    }
                }

                // Looking one column ahead lets the current cell close its span with the
                // right-edge flags. Example: columns 0 to 4 with column 2 at level 1, on row 1,
                // give spans 0–1 and 3–4, and column 2 is skipped.
                if (column < lastColumn)
                {
                    formula = (string)columnFormulas[column + 1 - columnBase];

                    if (formula != null &&
                        formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    {
                        int nextLevel = int.Parse(
                            formula.Substring(RecordTableEnumerator.b("", 13).Length));

                        if (nextLevel <= row)
                        {
                            skipNext = true;
                            nextSpanStart = column + 2;
                            // The current column becomes the last of its span, the next column is
                            // skipped, and the span after it starts at column + 2.
                            spanLast = column;
                        }
                    }
                }

                CellFormat format = new CellFormat();
                SetColumnFlags(format, column, spanFirst, spanLast);
                // Both row-edge flags are set because each header row forms its own one-row band.
                format.rmq = true;
                format.rmr = true;
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column],
                    shape, format, style, cellFlags[row, column]);
            }
        }
    }

    #endregion name

    #region name_27
    /// <SUMMARY>
    ///  Marks the label rows whose next entry starts a new group and
    ///  writes the given shape across all their columns.
    /// </SUMMARY>
    /// <PARAM name="shape"> The shape to write </PARAM>
    private void ScanLabels(SheetShape shape)
    {
        // ScanLabels needs a count from sheet.epz() above 1.
        if (sheet.epz().anwf() <= 1)
        {
            return;
        }

        // firstColumn starts one column left of the columnBase used in WriteRows, so the shape
        // also covers that column.
        int firstColumn = sheet.enn - 1 - sheet.enj;
        int lastColumn = columnCount2 - 1;
        int rowBase = sheet.enm - sheet.enh;
        bool matched = false;
        // A row matches when the next row's index list holds a value up to limit + 1. With an
        // epz() count of 4, limit is 2, so index 3 matches and index 4 does not.
        int limit = sheet.epz().anwf() - 2;

        for (int row = rowBase; row < columnCount; row++)
        {
            matched = false;
            // headerNames is indexed by row - rowBase, the same offset WriteSheetEntries uses.
            string label = (string)headerNames[row - rowBase];

            // Rows whose own label carries the prefix are never marked.
            if (label != null &&
                (label.StartsWith(RecordTableEnumerator.b("", 6)) ||
                 label.StartsWith(RecordTableEnumerator.b("", 6))))
            {
                continue;
            }

            // The last row has no next label, so it is never marked.
            if (row < columnCount - 1)
            {
                label = (string)headerNames[row + 1 - rowBase];

                if (label != null)
                {
                    if (label.StartsWith(RecordTableEnumerator.b("", 6)))
                    {
                        matched = true;
                    }
                    else if (label.StartsWith(RecordTableEnumerator.b("", 6)))
                    {
                        matched = true;
                    }
                    else if (label.StartsWith(RecordTableEnumerator.b("", 6)))
                    {
                        string indexList = label.Substring(
                            RecordTableEnumerator.b("", 6).Length);
                        // An empty or non-numeric piece between '+' signs makes int.Parse throw
                        // FormatException.
                        int[] indices = ParseIndices(indexList.Split(new char[] { '+' }));

                        if (indices != null)
                        {
                            for (int k = 0; k < indices.Length; k++)
                            {
                                if (indices[k] <= limit + 1)
                                {
                                    matched = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (!matched)
            {
                continue;
            }

            // Only rmr is set, and DefaultCapacity is passed as the style for every column of a
            // marked row.
            CellFormat format = new CellFormat();
            format.rmr = true;

            for (int column = firstColumn; column <= lastColumn; column++)
            {
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column],
                    shape, format, DefaultCapacity, cellFlags[row, column]);
            }
        }
    }

    #endregion name_27

    /// <SUMMARY>
    ///  Picks the shape and style for a row or column level
    /// </SUMMARY>
    /// <PARAM name="index"> The level </PARAM>
    /// <PARAM name="shapes"> The shapes to choose from </PARAM>
    /// <RETURNS> The shape and its style </RETURNS>
    private object[] PickPair(int index, SheetShape[] shapes)
    {
        SheetShape record = null;
        int style = 0;

        // Levels 1, 2 and 3 take shapes 0, 1 and 2 with styles 22, 23 and 24.
        if (index == 1)
        {
            record = shapes[0];
            style = 22;
        }
        else if (index == 2)
        {
            record = shapes[1];
            style = 23;
        }
        else if (index == 3)
        {
            record = shapes[2];
            style = 24;
        }
        else if (index > 0)
        {
            // Above 3, odd levels reuse the third shape and even levels the second, so 4 gives
            // shapes[1] with 23 and 5 gives shapes[2] with 24. A level of zero or less leaves a
            // null shape with style 0.
            if (index % 2 != 0)
            {
                record = shapes[2];
                style = 24;
            }
            else
            {
                record = shapes[1];
                style = 23;
            }
        }

        // Element 0 holds the shape, which may be null, and element 1 holds the boxed int style;
        // callers cast them in that order.
        return new object[]{
                               record,
                               style};
    }

    /// <SUMMARY>
    ///  Picks the shape and style for an operand level
    /// </SUMMARY>
    /// <PARAM name="index"> The level </PARAM>
    /// <PARAM name="shapes"> The shapes to choose from </PARAM>
    /// <RETURNS> The shape and its style </RETURNS>
    private object[] PickOperand(int index, SheetShape[] shapes)
    {
        SheetShape record = null;
        int style = 0;

        // Levels 0, 1 and 2 take shapes 0, 1 and 2 with styles 25, 26 and 27.
        if (index == 0)
        {
            record = shapes[0];
            style = 25;
        }
        else if (index == 1)
        {
            record = shapes[1];
            style = 26;
        }
        else if (index == 2)
        {
            record = shapes[2];
            style = 27;
        }
        else if (index % 2 != 1)
        {
            // Here index % 2 is not 1, so this branch takes even levels above 2 and every negative
            // level, since C# gives -1 for odd negatives. For example, 4 and -1 both get shapes[2]
            // with 27, while 5 gets shapes[1] with 26.
            record = shapes[2];
            style = 27;
        }
        else
        {
            record = shapes[1];
            style = 26;
        }

        return new object[]{
                               record,
                               style};
    }

    /// <SUMMARY>
    ///  Parses a list of indices
    /// </SUMMARY>
    /// <PARAM name="values"> The index strings </PARAM>
    /// <RETURNS> The indices, or null if there are none </RETURNS>
    private int[] ParseIndices(string[] values)
    {
        // A null or empty array gives null rather than an empty result.
        if (values == null)
        {
            return null;
        }

        if (values.Length == 0)
        {
            return null;
        }

        int[] result = new int[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            // Each element must parse as an integer; String.Split always returns at least one
            // piece, so an input of "" reaches int.Parse and throws.
            result[i] = int.Parse(values[i]);
        }

        return result;
    }

    /// <SUMMARY>
    ///  Sets the edge flags of a cell within a span of rows
    /// </SUMMARY>
    private void SetRowFlags(CellFormat format, int index, int first, int last)
    {
        // All four flags are cleared first because the caller may reuse the format.
        format.rmq = false;
        format.rmr = false;
        format.rmu = false;
        format.rmv = false;

        // A one-row span, where index equals both first and last, gets rmq and rmr only.
        if (index == first)
        {
            format.rmq = true;

            if (index == last)
            {
                format.rmr = true;
            }
            else
            {
                format.rmv = true;
            }
        }
        else if (index == last)
        {
            format.rmr = true;
            format.rmu = true;
        }
        else
        {
            format.rmv = true;
            format.rmu = true;
        }
    }

    /// <SUMMARY>
    ///  Sets the edge flags of a cell within a span of columns
    /// </SUMMARY>
    private void SetColumnFlags(CellFormat format, int index, int first, int last)
    {
        // This mirrors SetRowFlags: rms marks the first column, rmt the last, rmx a cell with a
        // column after it, and rmw a cell with a column before it.
        format.rms = false;
        format.rmt = false;
        format.rmw = false;
        format.rmx = false;

        if (index == first)
        {
            format.rms = true;

            if (index == last)
            {
                format.rmt = true;
            }
            else
            {
                format.rmx = true;
            }
        }
        else if (index == last)
        {
            format.rmt = true;
            format.rmw = true;
        }
        else
        {
            format.rmw = true;
            format.rmx = true;
        }
    }

    #endregion private_methods

    #region name_29
    /// <SUMMARY>
    ///  Writes the shapes of the sheet entries into the cell grid
    /// </SUMMARY>
    private void WriteSheetEntries()
    {
        // The workbook is passed to LayoutFactory.aqez to build a shape for each entry kind.
        Workbook2 workbook = sheet.emy.rlm.jso().acym();
        int firstRow = sheet.enm - sheet.enh;
        int lastRow = columnCount - 1;
        SheetShape shape = null;
        int column = 0;
        int kind = 0;
        // When HasEntryKinds holds for sheet.epz(), entries of kind 0 are left unwritten.
        bool skipEmpty = HasEntryKinds(sheet.epz());

        for (int row = firstRow; row <= lastRow; row++)
        {
            string entry = (string)headerNames[row - firstRow];

            if (entry == null)
            {
                continue;
            }

            // Entries in the list form hold one-based indices joined by '+', and each index writes
            // its own cell in this row.
            if (entry.StartsWith(RecordTableEnumerator.b("", 19)))
            {
                string indexList = entry.Substring(
                    RecordTableEnumerator.b("", 19).Length);
                int[] indices = ParseIndices(indexList.Split(new char[] { '+' }));

                for (int k = 0; k < indices.Length; k++)
                {
                    // Each index is converted to zero-based before the column and kind lookups, so
                    // "2" reads entry 1.
                    column = GetEntryColumn(indices[k] - 1);
                    kind = GetEntryKind(indices[k] - 1);

                    if (skipEmpty && kind == 0)
                    {
                        continue;
                    }

                    shape = LayoutFactory.aqez(workbook, kind);
                    CellFormat format = new CellFormat();
                    // List and single entries are both written with style 25.
                    RecordCopier.CopyRecordWithIndex(sheet.eou[row, column],
                        shape, format, 25, cellFlags[row, column]);
                }
            }
            else if (entry.StartsWith(RecordTableEnumerator.b("", 19)))
            {
                int index = int.Parse(
                    entry.Substring(RecordTableEnumerator.b("", 19).Length));
                column = GetEntryColumn(index - 1);
                kind = GetEntryKind(index - 1);

                if (skipEmpty && kind == 0)
                {
                    continue;
                }

                shape = LayoutFactory.aqez(workbook, kind);
                CellFormat format = new CellFormat();
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column],
                    shape, format, 25, cellFlags[row, column]);
            }
            else if (entry == RecordTableEnumerator.b("", 19))
            {
                // The exact-match entry always uses column 0, shape kind 0 and style 29, and is
                // skipped entirely when skipEmpty holds.
                column = 0;

                if (skipEmpty)
                {
                    continue;
                }

                shape = LayoutFactory.aqez(workbook, 0);
                CellFormat format = new CellFormat();
                RecordCopier.CopyRecordWithIndex(sheet.eou[row, column],
                    shape, format, 29, cellFlags[row, column]);
            }
        }
    }

    #endregion name_29

    #region name_31
    /// <SUMMARY>
    ///  Builds the geometry of every entry unless changes are pending
    /// </SUMMARY>
    private void SaveAll()
    {
        // While hasPendingChanges is true, no geometry is built.
        if (hasPendingChanges)
        {
            return;
        }

        // BuildGeometry is called once for each cursor, in list order.
        for (int i = 0; i < sheet.eox.Count; i++)
        {
            EntryCursor cursor = sheet.eox[i];
            BuildGeometry(cursor);
        }
    }

    #endregion name_31
}
