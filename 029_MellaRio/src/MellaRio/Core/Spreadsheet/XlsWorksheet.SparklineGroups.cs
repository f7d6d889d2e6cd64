// Written from its callers (XlsRange.CheckRange/.BindNameEvents/.MoveTo, XlsWorkbook.InitializeCollections/.BuildShapeIndex/.Unprotect, the sparkline reader and writers) for
// The range operations the sheet does for its ranges (copy and move of cells, freeze panes at a cell, clear
// a merged area but its first cell, intersect and join two ranges), the sheet saved as and read from separated
// text, the renumbering of its name references and shared strings, its sparkline groups, and the used size the
// small-sheet check of XlsWorkbook.SaveAs reads.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        // Rows and columns of the sheet as last measured; -1 until measured, and XlsWorkbook.SaveAs then counts
        // the sheet's Rows and Columns.
        internal int rowCount = -1;
        internal int colCount = -1;

        // The sheet's sparkline groups (the x14 extension the xlsx reader WorksheetXmlReader.SparklineGroups fills and the sheet
        // writers WorksheetXmlWriter5.WriteExtensionList / SparklineGroupsWriter write back).
        internal List<ISparklineGroup> SparklineGroups { get; } = new List<ISparklineGroup>();

        // Freezes the panes at the cell: the rows above it and the columns left of it stay (as the xlsx pane
        // reader WorksheetXmlReader.ReadSheetView fills the PANE record and the sheet's view from xSplit/ySplit/topLeftCell).
        internal void ApplyFreeze(IXLSRange cell)
        {
            if (cell == null)
                throw new ArgumentNullException("cell");
            PaneRecord3 pane = Pane;
            if (pane == null)
            {
                pane = (PaneRecord3)RecordFactory.CreateRecord(TBIFFRecord.Pane);
                Pane = pane;
            }
            pane.XSplit = cell.Column - 1;
            pane.YSplit = cell.Row - 1;
            pane.TopRow = cell.Row - 1;
            pane.LeftColumn = cell.Column - 1;
            // BIFF pane codes: 0 bottom-right, 1 top-right, 2 bottom-left, 3 top-left.
            if (pane.XSplit == 0 && pane.YSplit == 0)
                pane.ActivePane = 3;
            else if (pane.XSplit == 0)
                pane.ActivePane = 2;
            else if (pane.YSplit == 0)
                pane.ActivePane = 1;
            else
                pane.ActivePane = 0;
            VerticalSplit = pane.XSplit;
            HorizontalSplit = pane.YSplit;
            FirstVisibleRow = pane.TopRow;
            FirstVisibleColumn = pane.LeftColumn;
            ActivePane = pane.ActivePane;
            WindowTwo.IsFrozen = true;
            WindowTwo.IsFrozenNoSplit = true;
        }

        // The cells of a merged area but its first (top-left) one lose their values; they keep their formats.
        internal void ClearMergedCells(IXLSRange range)
        {
            if (range == null)
                throw new ArgumentNullException("range");
            for (int row = range.Row; row <= range.LastRow; row++)
            {
                for (int column = range.Column; column <= range.LastColumn; column++)
                {
                    if (row == range.Row && column == range.Column)
                        continue;
                    if (!CellRecords.Contains(row, column))
                        continue;
                    CellRecords.SetBlank(row, column, CellRecords.GetExtendedFormatIndex(row, column));
                }
            }
        }

        // The cells two ranges of this sheet share; null when they share none.
        internal IXLSRange IntersectRanges(IXLSRange range1, IXLSRange range2)
        {
            if (range1 == null)
                throw new ArgumentNullException("range1");
            if (range2 == null)
                throw new ArgumentNullException("range2");
            if (range1.Worksheet != range2.Worksheet)
                return null;
            int firstRow = Math.Max(range1.Row, range2.Row);
            int firstColumn = Math.Max(range1.Column, range2.Column);
            int lastRow = Math.Min(range1.LastRow, range2.LastRow);
            int lastColumn = Math.Min(range1.LastColumn, range2.LastColumn);
            if (firstRow > lastRow || firstColumn > lastColumn)
                return null;
            return this[firstRow, firstColumn, lastRow, lastColumn];
        }

        // One range over two ranges of this sheet that together make a rectangle (same rows side by side, or same
        // columns one over the other, touching or overlapping); null otherwise.
        internal IXLSRange MergeRanges(IXLSRange range1, IXLSRange range2)
        {
            if (range1 == null)
                throw new ArgumentNullException("range1");
            if (range2 == null)
                throw new ArgumentNullException("range2");
            if (range1.Worksheet != range2.Worksheet)
                return null;
            bool sameRows = range1.Row == range2.Row && range1.LastRow == range2.LastRow;
            bool sameColumns = range1.Column == range2.Column && range1.LastColumn == range2.LastColumn;
            if (sameRows && range1.Column <= range2.LastColumn + 1 && range2.Column <= range1.LastColumn + 1)
            {
                return this[range1.Row, Math.Min(range1.Column, range2.Column), range1.LastRow,
                    Math.Max(range1.LastColumn, range2.LastColumn)];
            }
            if (sameColumns && range1.Row <= range2.LastRow + 1 && range2.Row <= range1.LastRow + 1)
            {
                return this[Math.Min(range1.Row, range2.Row), range1.Column, Math.Max(range1.LastRow, range2.LastRow),
                    range1.LastColumn];
            }
            return null;
        }

        // The sheet's used cells as separated text (one line a row, the cells' shown text; a value holding the
        // separator, a quote or a line break is quoted, its quotes doubled).
        internal void SaveToFile(string fileName, string separator)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                SaveToStream(stream, separator);
            }
        }

        internal void SaveToStream(Stream stream, string separator)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (string.IsNullOrEmpty(separator))
                throw new ArgumentNullException("separator");
            StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
            if (FirstRow > 0 && FirstColumn != int.MaxValue)
            {
                for (int row = FirstRow; row <= LastRow; row++)
                {
                    StringBuilder line = new StringBuilder();
                    for (int column = FirstColumn; column <= LastColumn; column++)
                    {
                        if (column > FirstColumn)
                            line.Append(separator);
                        string text = CellRecords.Contains(row, column) ? this[row, column].Text : string.Empty;
                        if (text == null)
                            text = string.Empty;
                        if (text.Contains(separator) || text.Contains("\"") || text.Contains("\n") || text.Contains("\r"))
                            text = "\"" + text.Replace("\"", "\"\"") + "\"";
                        line.Append(text);
                    }
                    writer.WriteLine(line.ToString());
                }
            }
            writer.Flush();
        }

        // Copies the source range's cells (records as they stand: values, formulas, formats) to the destination's
        // top-left cell, on this or another sheet; returns the range written. A copied formula keeps its tokens.
        // Without CopyStyles the destination cells keep their formats; with UpdateMerges the merged areas inside
        // the source are merged at the destination too.
        internal IXLSRange CopyRange(IXLSRange destination, IXLSRange source, CopyRangeOptions options)
        {
            return CopyCells(destination, source, options, false);
        }

        // As CopyRange, the source cells then emptied (but where the destination covers them) with their merged
        // areas; with UpdateReferences the workbook's formulas that referred to the source refer to the
        // destination. The last argument is passed false by XlsRange.CopyWithOptions; its meaning is not known
        // and it is not read.
        internal IXLSRange MoveRange(IXLSRange destination, IXLSRange source, CopyRangeOptions options, bool unused)
        {
            return CopyCells(destination, source, options, true);
        }

        // The cells of the source moved to the destination's top-left cell, as XlsRange.ClearAndMove shifts the
        // cells below (last argument true) or right (false) of a deleted range up or left; the direction is given
        // by the two ranges themselves, so the flag is not read.
        internal void CopyRangeInternal(IXLSRange destination, IXLSRange source, CopyRangeOptions options, bool unused)
        {
            CopyCells(destination, source, options, true);
        }

        private IXLSRange CopyCells(IXLSRange destination, IXLSRange source, CopyRangeOptions options, bool move)
        {
            if (destination == null)
                throw new ArgumentNullException("destination");
            if (source == null)
                throw new ArgumentNullException("source");
            XlsWorksheet target = (XlsWorksheet)destination.Worksheet;
            int rowCount = source.LastRow - source.Row + 1;
            int columnCount = source.LastColumn - source.Column + 1;
            int destRow = destination.Row;
            int destColumn = destination.Column;
            bool copyStyles = move || (options & CopyRangeOptions.CopyStyles) != 0;

            // Read first: the two ranges may overlap.
            BiffRecordRaw[,] records = new BiffRecordRaw[rowCount, columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    BiffRecordRaw record = CellRecords.GetCellRecord(source.Row + i, source.Column + j) as BiffRecordRaw;
                    if (record != null)
                        records[i, j] = (BiffRecordRaw)record.Clone();
                }
            }
            List<Rectangle> merges = new List<Rectangle>();
            if (move || (options & CopyRangeOptions.UpdateMerges) != 0)
            {
                foreach (Rectangle merge in MergeCells.GetMergedRectangles())
                {
                    // The merged areas are 0-based, Right and Bottom their last column and row.
                    if (merge.Left >= source.Column - 1 && merge.Right <= source.LastColumn - 1
                        && merge.Top >= source.Row - 1 && merge.Bottom <= source.LastRow - 1)
                        merges.Add(merge);
                }
            }
            if (move)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                        CellRecords.Remove(source.Row + i, source.Column + j);
                }
                foreach (Rectangle merge in merges)
                    MergeCells.ExcludeRectangle(merge);
            }

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    int row = destRow + i;
                    int column = destColumn + j;
                    BiffRecordRaw record = records[i, j];
                    if (record == null)
                    {
                        target.CellRecords.Remove(row, column);
                        continue;
                    }
                    ChartCoordinateRecordBase cell = record as ChartCoordinateRecordBase;
                    if (cell != null)
                    {
                        if (!copyStyles)
                            cell.ShortValue = (ushort)target.GetXFIndex(row, column);
                        cell.FirstValue = row - 1;
                        cell.Priority = column - 1;
                    }
                    target.CellRecords.SetCellRecord(row, column, (BiffRecord3)record);
                }
            }
            int rowShift = destRow - source.Row;
            int columnShift = destColumn - source.Column;
            foreach (Rectangle merge in merges)
            {
                target.MergeCells.ApplyAreaOperation(merge.Top + rowShift, merge.Bottom + rowShift,
                    merge.Left + columnShift, merge.Right + columnShift, MergeOperationType.Delete);
            }

            IXLSRange written = target[destRow, destColumn, destRow + rowCount - 1, destColumn + columnCount - 1];
            if (move && (options & CopyRangeOptions.UpdateReferences) != 0)
                ParentWorkbook.UpdateFormula(source, written);
            return written;
        }

        // The formulas of the sheet's cells after the workbook renumbered its names (XlsWorkbook.Unprotect): each name
        // reference takes the new index the array gives for its old one (FormulaUtil.RemapNameIndexes).
        internal void UpdateNamedRangeIndexes(int[] newIndexes)
        {
            if (newIndexes == null)
                throw new ArgumentNullException("newIndexes");
            if (FirstRow <= 0 || FirstColumn == int.MaxValue)
                return;
            for (int row = FirstRow; row <= LastRow; row++)
            {
                for (int column = FirstColumn; column <= LastColumn; column++)
                {
                    FormulaRecord formula = CellRecords.GetCellRecord(row, column) as FormulaRecord;
                    if (formula == null)
                        continue;
                    Ptg[] tokens = formula.Tokens();
                    if (FormulaUtil.RemapNameIndexes(tokens, newIndexes))
                    {
                        formula.Tokens(tokens);
                        CellRecords.SetCellRecord(row, column, formula);
                    }
                }
            }
        }

        // As above, the new indexes given for the names that moved (the others keep theirs).
        internal void UpdateNamedRangeIndexes(IDictionary<int, int> newIndexes)
        {
            if (newIndexes == null)
                throw new ArgumentNullException("newIndexes");
            int count = 0;
            foreach (int oldIndex in newIndexes.Keys)
                count = Math.Max(count, oldIndex + 1);
            count = Math.Max(count, ParentWorkbook.Names.Count);
            int[] indexes = new int[count];
            for (int i = 0; i < count; i++)
            {
                int newIndex;
                indexes[i] = newIndexes.TryGetValue(i, out newIndex) ? newIndex : i;
            }
            UpdateNamedRangeIndexes(indexes);
        }

        // Reads separated text into the sheet from the cell (row, column), 1-based, one line a row (XlsWorkbook.InitializeCollections,
        // the text-file constructor): a field in quotes may hold the separator, line breaks and doubled quotes;
        // each field is set as the cell's Value, which reads numbers, dates and booleans as such. The last
        // argument (true when the separator never stands inside quotes, XlsWorkbook.ContainsUnquotedText) would
        // only allow a plain split; the quote-aware reading below gives the same fields, so it is not read.
        internal void ParseCsv(TextReader reader, string separator, int row, int column, bool unused)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (string.IsNullOrEmpty(separator))
                throw new ArgumentNullException("separator");
            string text = reader.ReadToEnd();
            int position = 0;
            int currentRow = row;
            int currentColumn = column;
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            bool hasField = false;
            while (position < text.Length)
            {
                char c = text[position];
                if (inQuotes)
                {
                    if (c == '"')
                    {
                        if (position + 1 < text.Length && text[position + 1] == '"')
                        {
                            field.Append('"');
                            position += 2;
                            continue;
                        }
                        inQuotes = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                    position++;
                    continue;
                }
                if (c == '"' && field.Length == 0)
                {
                    inQuotes = true;
                    hasField = true;
                    position++;
                    continue;
                }
                if (string.CompareOrdinal(text, position, separator, 0, separator.Length) == 0)
                {
                    SetCsvField(currentRow, currentColumn, field.ToString());
                    field.Length = 0;
                    hasField = false;
                    currentColumn++;
                    position += separator.Length;
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    SetCsvField(currentRow, currentColumn, field.ToString());
                    field.Length = 0;
                    hasField = false;
                    currentRow++;
                    currentColumn = column;
                    if (c == '\r' && position + 1 < text.Length && text[position + 1] == '\n')
                        position++;
                    position++;
                    continue;
                }
                field.Append(c);
                hasField = true;
                position++;
            }
            if (hasField || field.Length > 0 || currentColumn > column)
                SetCsvField(currentRow, currentColumn, field.ToString());
        }

        private void SetCsvField(int row, int column, string value)
        {
            if (value.Length == 0)
                return;
            this[row, column].Value = value;
        }

        // The text cells after the workbook renumbered its shared strings: each takes the new index the list
        // gives for its old one.
        internal void UpdateStringIndexes(List<int> newIndexes)
        {
            if (newIndexes == null)
                throw new ArgumentNullException("newIndexes");
            if (FirstRow <= 0 || FirstColumn == int.MaxValue)
                return;
            for (int row = FirstRow; row <= LastRow; row++)
            {
                for (int column = FirstColumn; column <= LastColumn; column++)
                {
                    LabelSstRecord label = CellRecords.GetCellRecord(row, column) as LabelSstRecord;
                    if (label == null)
                        continue;
                    label.SetSstIndex(newIndexes[label.GetSstIndex()]);
                    CellRecords.SetCellRecord(row, column, label);
                }
            }
        }
    }
}
