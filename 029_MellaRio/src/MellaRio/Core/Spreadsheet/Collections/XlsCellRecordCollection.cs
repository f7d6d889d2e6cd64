// Class held by no folder: the cell table of a worksheet (XlsWorksheet.CellRecords; CellRecordList and
// CellRecordList2 derive from it), written from its callers. The xml/xlsx readers set cells by 1-based row
// and column with a format index, the writers walk its rows, XlsRange reads array formulas, styles and the
// used bounds. The cells are kept in a CellBlock2 (Table), zero-based, one row storage per row.
using System;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal class XlsCellRecordCollection : XlsObject
    {
        internal readonly XlsWorksheet sheet;
        // The sheet that owns the cells: the worksheet, or the sheet of an external workbook (its cached values).
        internal readonly IInternalWorksheet owner;
        private CellBlock2 m_table;

        internal XlsCellRecordCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
            sheet = FindParent(typeof(XlsWorksheet), true) as XlsWorksheet;
            owner = sheet != null ? sheet : parent as IInternalWorksheet;
        }

        internal CellBlock2 Table
        {
            get
            {
                if (m_table == null)
                {
                    m_table = new CellBlock2(owner.ParentWorkbook.MaxRowCount, owner);
                }
                return m_table;
            }
            set { m_table = value; }
        }

        // First and last row holding cells, 1-based (0 when the sheet is empty).
        public int FirstRow
        {
            get { return Table.GetFirstIndex() + 1; }
        }

        public int LastRow
        {
            get { return Table.GetLastIndex() + 1; }
        }

        // Row index is zero-based, as the writers pass it.
        public bool ContainsRow(int index)
        {
            return index >= 0 && index < Table.GetRowCount() && Table.GetCells().GetRecord(index) != null;
        }

        public bool Contains(int row, int column)
        {
            return Table.HasValue(row - 1, column - 1);
        }

        private int Block
        {
            get { return Table.GetApplication().Decimals(); }
        }

        private RecordTableWriter GetRow(int row, bool create)
        {
            return Table.GetOrCreate(row - 1, owner.DefaultPrintRowHeight, create, Table.GetWorkbook().Version);
        }

        public BiffRecord3 GetCellRecord(int row, int column)
        {
            return Table.GetValue(row - 1, column - 1) as BiffRecord3;
        }

        public void SetCellRecord(int row, int column, BiffRecord3 record)
        {
            Table.SetValue(row - 1, column - 1, record);
        }

        public void Remove(int row, int column)
        {
            if (Table.HasValue(row - 1, column - 1))
            {
                Table.SetValue(row - 1, column - 1, null);
            }
        }

        // Writes the format index of the cell; a cell not yet stored becomes a blank cell with that format.
        public void SetCellStyle(int row, int column, int xfIndex)
        {
            GetRow(row, true).ProcessCellRecord(row - 1, column - 1, xfIndex, Block);
        }

        public void SetBlank(int row, int column, int xfIndex)
        {
            Remove(row, column);
            SetCellStyle(row, column, xfIndex);
        }

        // The format index of the cell as the sheet reads it (XlsRange asks the sheet the same way).
        public int GetExtendedFormatIndex(int row, int column)
        {
            return sheet.GetXFIndex(row, column);
        }

        private BiffRecordRaw CreateCellRecord(TBIFFRecord type, int row, int column)
        {
            if (sheet == null)
                return ((XlsExternWorksheet)owner).CreateCellRecord(type, row, column);
            return sheet.CreateCellRecord(type, row, column);
        }

        public void SetNumberValue(int row, int column, double value, int xfIndex)
        {
            NumberRecord record = (NumberRecord)CreateCellRecord(TBIFFRecord.Number, row, column);
            record.Value = value;
            SetCellRecord(row, column, record);
            SetCellStyle(row, column, xfIndex);
        }

        public void SetBooleanValue(int row, int column, bool value, int xfIndex)
        {
            BoolErrRecord record = (BoolErrRecord)CreateCellRecord(TBIFFRecord.BoolErr, row, column);
            record.SetValue(value);
            SetCellRecord(row, column, record);
            SetCellStyle(row, column, xfIndex);
        }

        // The error is given by its name (#N/A, #DIV/0!, ...), as the files write it.
        public void SetErrorValue(int row, int column, string value, int xfIndex)
        {
            int code;
            if (!FormulaUtil.ErrorNameToCode.TryGetValue(value, out code))
            {
                throw new ArgumentOutOfRangeException("value");
            }
            BoolErrRecord record = (BoolErrRecord)CreateCellRecord(TBIFFRecord.BoolErr, row, column);
            record.SetValue((byte)code);
            SetCellRecord(row, column, record);
            SetCellStyle(row, column, xfIndex);
        }

        // A cell pointing at an entry of the shared string table already counted by the reader.
        public void SetSingleStringValue(int row, int column, int xfIndex, int sstIndex)
        {
            LabelSstRecord record = (LabelSstRecord)CreateCellRecord(TBIFFRecord.LabelSST, row, column);
            record.SetSstIndex(sstIndex);
            SetCellRecord(row, column, record);
            SetCellStyle(row, column, xfIndex);
        }

        // Text kept in the shared string table: plain text or rich text.
        private void SetSharedString(int row, int column, int xfIndex, object text)
        {
            int index = Table.GetWorkbook().InnerSST.AddIncrease(text);
            SetSingleStringValue(row, column, xfIndex, index);
        }

        public void SetStringValue(int row, int column, int xfIndex, string value)
        {
            SetSharedString(row, column, xfIndex, value);
        }

        public void SetRichTextValue(int row, int column, int xfIndex, RichTextString2 richText)
        {
            SetSharedString(row, column, xfIndex, richText);
        }

        // cellIndex as XlsRange.CellIndex makes it (CellKeyHelper.GetCellKey).
        public void SetStringValue(long cellIndex, string value)
        {
            int row = CellKeyHelper.GetRow(cellIndex);
            int column = CellKeyHelper.GetColumn(cellIndex);
            SetStringValue(row, column, GetExtendedFormatIndex(row, column), value);
        }

        public ArrayFormulaRecord GetArrayRecord(int row, int column)
        {
            BiffRecord3 record = GetCellRecord(row, column);
            return record == null ? null : Table.GetArrayRecord(record);
        }

        // Next column (1-based) from column up to lastColumn holding a record of the given type; past lastColumn if none.
        public int FindNextRecord(TBIFFRecord type, int row, int column, int lastColumn)
        {
            RecordTableWriter storage = GetRow(row, false);
            if (storage == null)
            {
                return lastColumn + 1;
            }
            return storage.FindRecordEnd(type, column - 1, lastColumn - 1) + 1;
        }

        public int GetMinimumRowIndex(int firstColumn, int lastColumn)
        {
            for (int row = FirstRow; row > 0 && row <= LastRow; row++)
            {
                if (HasCellBetween(row, firstColumn, lastColumn))
                {
                    return row;
                }
            }
            return -1;
        }

        public int GetMaximumRowIndex(int firstColumn, int lastColumn)
        {
            for (int row = LastRow; row > 0 && row >= FirstRow; row--)
            {
                if (HasCellBetween(row, firstColumn, lastColumn))
                {
                    return row;
                }
            }
            return -1;
        }

        public int GetMinimumColumnIndex(int firstRow, int lastRow)
        {
            int result = int.MaxValue;
            for (int row = Math.Max(firstRow, FirstRow); row <= Math.Min(lastRow, LastRow); row++)
            {
                RecordTableWriter storage = GetRow(row, false);
                if (storage != null && storage.FirstIndex >= 0)
                {
                    result = Math.Min(result, storage.FirstIndex + 1);
                }
            }
            return result == int.MaxValue ? -1 : result;
        }

        public int GetMaximumColumnIndex(int firstRow, int lastRow)
        {
            int result = -1;
            for (int row = Math.Max(firstRow, FirstRow); row <= Math.Min(lastRow, LastRow); row++)
            {
                RecordTableWriter storage = GetRow(row, false);
                if (storage != null && storage.LastIndex >= 0)
                {
                    result = Math.Max(result, storage.LastIndex + 1);
                }
            }
            return result;
        }

        private bool HasCellBetween(int row, int firstColumn, int lastColumn)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (Contains(row, column))
                {
                    return true;
                }
            }
            return false;
        }

        // Copies the format of one cell to another (both 1-based).
        public void CopyStyle(int sourceRow, int sourceColumn, int destRow, int destColumn)
        {
            SetCellStyle(destRow, destColumn, GetExtendedFormatIndex(sourceRow, sourceColumn));
        }
    }
}
