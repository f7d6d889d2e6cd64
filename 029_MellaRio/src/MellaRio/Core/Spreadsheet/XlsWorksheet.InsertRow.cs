// Written from its callers (XlsWorksheetCollection's row/column insert and delete over each sheet of a group,
// WorksheetXmlReader.ReadPalette cols reader, XlsRange.ApplyFormulaArrays / OnValueChanged, XlsWorkbook.ClearAll, the xlsx custom
// property reader and writer): rows and columns inserted or
// deleted by shifting the cell table (CellBlock2 opens a gap in its rows; a row storage cuts a run of its cells with
// CreateSlice/ShiftData, renumbers it with OffsetRecords and takes it back with AppendRecords), the merged areas
// (MergedCellsCollection's own shifts), the column formats and the formulas that refer to the shifted cells.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Calculation;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet : IFormulaEngine
    {
        #region Insert and delete rows and columns

        // Rows and columns are 1-based; a new row or column takes the format of the one before it.
        public void InsertRow(int index)
        {
            InsertRow(index, 1, InsertOptionsType.FormatAsBefore);
        }

        internal void InsertRow(int index, int count)
        {
            InsertRow(index, count, InsertOptionsType.FormatAsBefore);
        }

        internal void InsertRow(int index, int count, InsertOptionsType type)
        {
            XlsWorkbook book = ParentWorkbook;
            if (index < 1 || index > book.MaxRowCount)
                throw new ArgumentOutOfRangeException("index");
            if (count < 1 || index + count - 1 > book.MaxRowCount)
                throw new ArgumentOutOfRangeException("count");
            CellBlock2 table = CellRecords.Table;
            int decimals = table.GetApplication().Decimals();
            int lastRow = table.GetLastIndex();
            if (lastRow >= index - 1)
            {
                table.InsertRows(index - 1, count);
                // The moved cells carry their row in their records.
                for (int i = index - 1 + count, last = lastRow + count; i <= last; i++)
                {
                    RecordTableWriter row = table.GetCells().GetRecord(i);
                    if (row != null)
                        row.OffsetRecords(count, 0, decimals);
                }
                UpdateShiftedReferences(index, 1, book.MaxRowCount - count, book.MaxColumnCount, count, 0);
            }
            MergeCells.InsertRows(index, count);
            UpdateTables(index, count, true, true);
            if (m_firstRow >= index)
                m_firstRow += count;
            if (m_lastRow >= index)
                m_lastRow = Math.Min(m_lastRow + count, book.MaxRowCount);

            int formatRow = type == InsertOptionsType.FormatAsBefore ? index - 1
                : type == InsertOptionsType.FormatAsAfter ? index + count : 0;
            if (formatRow >= 1)
            {
                RecordTableWriter source = table.GetCells().GetRecord(formatRow - 1);
                for (int i = 0; i < count; i++)
                {
                    int row = index + i;
                    if (source != null)
                        table.GetOrCreate(row - 1, DefaultPrintRowHeight, true, book.Version).CopyRowSettings(source);
                    if (m_firstColumn == int.MaxValue)
                        continue;
                    for (int column = m_firstColumn; column <= m_lastColumn; column++)
                    {
                        if (CellRecords.Contains(formatRow, column))
                            CellRecords.CopyStyle(formatRow, column, row, column);
                    }
                }
            }
        }

        internal void DeleteRow(int index)
        {
            DeleteRow(index, 1);
        }

        internal void DeleteRow(int index, int count)
        {
            XlsWorkbook book = ParentWorkbook;
            if (index < 1 || index > book.MaxRowCount)
                throw new ArgumentOutOfRangeException("index");
            if (count < 1 || index + count - 1 > book.MaxRowCount)
                throw new ArgumentOutOfRangeException("count");
            CellBlock2 table = CellRecords.Table;
            RecordArray rows = table.GetCells();
            int decimals = table.GetApplication().Decimals();
            int lastRow = table.GetLastIndex();
            if (lastRow >= index - 1)
            {
                for (int i = index - 1, last = Math.Min(lastRow, index - 2 + count); i <= last; i++)
                    table.TruncateAt(i);
                // The rows below move up; the cells carry their row in their records.
                for (int i = index - 1 + count; i <= lastRow; i++)
                {
                    RecordTableWriter row = rows.GetRecord(i);
                    rows.SetRecord(i - count, row);
                    if (row == null)
                        continue;
                    rows.SetRecord(i, null);
                    row.OffsetRecords(-count, 0, decimals);
                    table.ExpandRange(i - count);
                }
                // The table finds its used rows again from the last one it had.
                if (lastRow >= index - 1 + count)
                    table.TruncateAt(lastRow);
                if (index + count <= book.MaxRowCount)
                    UpdateShiftedReferences(index + count, 1, book.MaxRowCount, book.MaxColumnCount, -count, 0);
            }
            MergeCells.DeleteRows(index, count);
            UpdateTables(index, count, true, false);
            if (m_firstRow > index)
                m_firstRow = Math.Max(index, m_firstRow - count);
            if (m_lastRow >= index)
                m_lastRow = Math.Max(m_lastRow - count, index - 1);
            if (m_lastRow < m_firstRow)
            {
                m_firstRow = -1;
                m_lastRow = -1;
            }
        }

        internal void InsertColumn(int index)
        {
            InsertColumn(index, 1, InsertOptionsType.FormatAsBefore);
        }

        public void InsertColumn(int index, int count)
        {
            InsertColumn(index, count, InsertOptionsType.FormatAsBefore);
        }

        // The group's InsertColumn(index, count, type) calls each sheet's under this name.
        internal void zk(int index, int count, InsertOptionsType type)
        {
            InsertColumn(index, count, type);
        }

        internal void InsertColumn(int index, int count, InsertOptionsType type)
        {
            XlsWorkbook book = ParentWorkbook;
            if (index < 1 || index > book.MaxColumnCount)
                throw new ArgumentOutOfRangeException("index");
            if (count < 1 || index + count - 1 > book.MaxColumnCount)
                throw new ArgumentOutOfRangeException("count");
            int lastColumn = book.MaxColumnCount - 1;
            ShiftColumns(index - 1, lastColumn - count, count);

            // The column formats and widths move right with their columns.
            ColumnInfoRecord[] columns = ColumnInformation;
            for (int column = book.MaxColumnCount; column >= index; column--)
            {
                ColumnInfoRecord info = column - count >= index ? columns[column - count] : null;
                if (info != null)
                {
                    info.SetFirstColumn((ushort)(column - 1));
                    info.SetLastColumn((ushort)(column - 1));
                }
                columns[column] = info;
            }
            int formatColumn = type == InsertOptionsType.FormatAsBefore ? index - 1
                : type == InsertOptionsType.FormatAsAfter ? index + count : 0;
            if (formatColumn >= 1 && formatColumn <= book.MaxColumnCount && columns[formatColumn] != null)
            {
                for (int column = index; column < index + count; column++)
                {
                    ColumnInfoRecord info = (ColumnInfoRecord)columns[formatColumn].Clone();
                    info.SetFirstColumn((ushort)(column - 1));
                    info.SetLastColumn((ushort)(column - 1));
                    columns[column] = info;
                }
            }
            if (formatColumn >= 1 && m_firstRow >= 1)
            {
                for (int row = m_firstRow; row <= m_lastRow; row++)
                {
                    if (!CellRecords.Contains(row, formatColumn))
                        continue;
                    for (int column = index; column < index + count; column++)
                        CellRecords.CopyStyle(row, formatColumn, row, column);
                }
            }

            MergeCells.InsertColumns(index, count);
            UpdateTables(index, count, false, true);
            if (m_firstColumn != int.MaxValue)
            {
                if (m_firstColumn >= index)
                    m_firstColumn += count;
                if (m_lastColumn >= index)
                    m_lastColumn = Math.Min(m_lastColumn + count, book.MaxColumnCount);
            }
            UpdateShiftedReferences(1, index, book.MaxRowCount, book.MaxColumnCount - count, 0, count);
        }

        internal void DeleteColumn(int index)
        {
            DeleteColumn(index, 1);
        }

        internal void DeleteColumn(int index, int count)
        {
            XlsWorkbook book = ParentWorkbook;
            if (index < 1 || index > book.MaxColumnCount)
                throw new ArgumentOutOfRangeException("index");
            if (count < 1 || index + count - 1 > book.MaxColumnCount)
                throw new ArgumentOutOfRangeException("count");
            CellBlock2 table = CellRecords.Table;
            int decimals = table.GetApplication().Decimals();
            for (int i = Math.Max(0, table.GetFirstIndex()), last = table.GetLastIndex(); i <= last; i++)
            {
                RecordTableWriter row = table.GetCells().GetRecord(i);
                if (row != null)
                    row.ShiftData(index - 1, index + count - 2, decimals);
            }
            ShiftColumns(index - 1 + count, book.MaxColumnCount - 1, -count);

            ColumnInfoRecord[] columns = ColumnInformation;
            for (int column = index; column <= book.MaxColumnCount; column++)
            {
                ColumnInfoRecord info = column + count <= book.MaxColumnCount ? columns[column + count] : null;
                if (info != null)
                {
                    info.SetFirstColumn((ushort)(column - 1));
                    info.SetLastColumn((ushort)(column - 1));
                }
                columns[column] = info;
            }

            MergeCells.DeleteColumns(index, count);
            UpdateTables(index, count, false, false);
            if (m_firstColumn != int.MaxValue)
            {
                if (m_firstColumn > index)
                    m_firstColumn = Math.Max(index, m_firstColumn - count);
                if (m_lastColumn >= index)
                    m_lastColumn = Math.Max(m_lastColumn - count, index - 1);
                if (m_lastColumn < m_firstColumn)
                {
                    m_firstColumn = int.MaxValue;
                    m_lastColumn = int.MaxValue;
                }
            }
            if (index + count <= book.MaxColumnCount)
                UpdateShiftedReferences(1, index + count, book.MaxRowCount, book.MaxColumnCount, 0, -count);
        }

        // Moves the cells of columns first..last (0-based) of every stored row by offset columns: each row storage
        // cuts the run out, renumbers it and takes it back at its new place.
        private void ShiftColumns(int first, int last, int offset)
        {
            if (first > last)
                return;
            CellBlock2 table = CellRecords.Table;
            int decimals = table.GetApplication().Decimals();
            IntPtr heap = ParentWorkbook.HeapHandle;
            for (int i = Math.Max(0, table.GetFirstIndex()), lastRow = table.GetLastIndex(); i <= lastRow; i++)
            {
                RecordTableWriter row = table.GetCells().GetRecord(i);
                if (row == null)
                    continue;
                RecordTableWriter slice = row.CreateSlice(first, last, decimals);
                if (slice == null)
                    continue;
                row.ShiftData(first, last, decimals);
                slice.OffsetRecords(0, offset, decimals);
                row.AppendRecords(slice, decimals, heap);
            }
        }

        // The sheet's tables (only when its table list is made) move or grow with the rows or columns (1-based).
        private void UpdateTables(int index, int count, bool isRow, bool insert)
        {
            if (m_listObjects != null)
                foreach (WorksheetTable table in m_listObjects)
                    table.UpdateRange(this, index, count, isRow, insert);
        }

        // The workbook's formulas that referred to the moved cells (rows and columns 1-based, as they stood) refer
        // to them where they are now.
        private void UpdateShiftedReferences(int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset)
        {
            if (firstRow > lastRow || firstColumn > lastColumn)
                return;
            IXLSRange source = this[firstRow, firstColumn, lastRow, lastColumn];
            IXLSRange destination = this[firstRow + rowOffset, firstColumn + columnOffset, lastRow + rowOffset, lastColumn + columnOffset];
            ParentWorkbook.UpdateFormula(source, destination);
        }

        #endregion

        // A column record read from an xlsx cols element (columns 0-based in it): each of its columns keeps a record of
        // its own in ColumnInformation (1-based), as the sheet's other column readers store them. The flag is passed
        // false by the reader; nothing shows its meaning and it is not read.
        internal void AttachColumnInfo(ColumnInfoRecord columnInfo, bool unused)
        {
            if (columnInfo == null)
                throw new ArgumentNullException("columnInfo");
            ColumnInfoRecord[] columns = ColumnInformation;
            int first = columnInfo.GetFirstColumn() + 1;
            int last = Math.Min(columnInfo.GetLastColumn() + 1, columns.Length - 1);
            for (int column = first; column <= last; column++)
            {
                ColumnInfoRecord info = first == last ? columnInfo : (ColumnInfoRecord)columnInfo.Clone();
                info.SetFirstColumn((ushort)(column - 1));
                info.SetLastColumn((ushort)(column - 1));
                columns[column] = info;
            }
        }

        // The array formulas wholly inside a range about to take new contents (XlsRange checks that first) are
        // removed: their cells become blank, keeping their formats. The flag is passed false by XlsRange; its
        // meaning is not known and it is not read.
        internal void ApplyArrayFormulas(IEnumerable<ArrayFormulaRecord> arrays, bool unused)
        {
            if (arrays == null)
                throw new ArgumentNullException("arrays");
            foreach (ArrayFormulaRecord array in new List<ArrayFormulaRecord>(arrays))
            {
                for (int row = array.GetFirstRow() + 1; row <= array.GetLastRow() + 1; row++)
                {
                    for (int column = array.GetFirstColumn() + 1; column <= array.GetLastColumn() + 1; column++)
                    {
                        if (CellRecords.Contains(row, column))
                            CellRecords.SetBlank(row, column, CellRecords.GetExtendedFormatIndex(row, column));
                    }
                }
            }
        }

        // The sheet's custom properties (xlsx customPr parts, BIFF CUSTOMPROPERTY records): made on first use by the
        // reader; the writer asks for them as they are (null when the sheet has none).
        private CustomPropertyList m_customProperties;

        internal IWorksheetCustomProperties CustomProperties
        {
            get
            {
                if (m_customProperties == null)
                    m_customProperties = new CustomPropertyList();
                return m_customProperties;
            }
        }

        internal IWorksheetCustomProperties InnerCustomProperties
        {
            get { return m_customProperties; }
        }

        // A cell's value was set while the sheet has a formula engine (XlsRange.OnValueChanged): the engine, which
        // listens to the sheet as IFormulaEngine, hears of it (as the sheet group raises it, RaiseCaculateValueChanged).
        private ValueChangedEventHandler m_caculateValueChanged;

        event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
        {
            add { m_caculateValueChanged += value; }
            remove { m_caculateValueChanged -= value; }
        }

        internal void OnCaculateValueChanged(int row, int column, string value)
        {
            if (m_caculateValueChanged != null)
                m_caculateValueChanged(this, new ValueChangedEventArgs(row, column, value));
        }

        // The range an address list names (an xlsx sqref: areas separated by spaces, ECMA-376 ST_Sqref). A single area
        // is the sheet's range of it; the caller takes the result as XlsRange only, and an address list of several areas
        // has no range class yet (the group of ranges, IXLSRanges, is declared nowhere), so it gives null. The flag is
        // passed true by the conditional format reader; nothing shows its meaning and it is not read.
        internal IXLSRange GetRangeByString(string address, bool unused)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            string[] areas = address.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (areas.Length != 1)
                return null;
            return this[areas[0]];
        }

        // The workbook is cleared (XlsWorkbook.ClearAll): the sheet lets its cell table go.
        internal void aad()
        {
            m_cells.Clear();
            CellRecords.Table.Dispose();
        }
    }
}
