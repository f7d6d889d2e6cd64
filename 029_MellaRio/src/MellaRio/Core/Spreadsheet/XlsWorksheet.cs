// Class held by no folder: the worksheet of the spreadsheet object model (MellaRio.Worksheet derives from it;
// ExcelObjectFactory makes it with the two constructors below). Written: the constructors, the
// page setup, protection defaults, default sizes (name and position are XlsWorksheetBase's), and the BIFF substream
// read and written as its records, the cell table (CellRecords, new cell records, cell formats, the used range,
// the cell values), the cell objects (Range, InnerGetCell), InsertDataTable, InsertArray, column widths, row heights
// and autofit, the sheet as the cell storages see it (IInternalWorksheet), and in XlsWorksheet.OnCellValueChanged.cs the sheet as
// IWorksheet (the BIFF sheet view is read into WindowTwo and Pane). Not written: comments, shapes and
// the other object collections, and the formulas' sheet-reference marking and renumbering over the cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet : XlsWorksheetBase, IInternalWorksheet
    {
        private XlsPageSetupBase m_pageSetup;
        private XlsCellRecordCollection m_cellRecords;
        // Default row height in points (the DefaultRowHeight record's 300 twips) and column width in characters.
        private double m_defaultRowHeight = 15;
        private double m_defaultColumnWidth = 8.43;

        internal XlsWorksheet(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal XlsWorksheet(IApplicationContext application, object parent, BiffRecordReader2 reader, ExcelParseOptions options,
                              bool skipParsing, Dictionary<int, int> dictUpdatedSSTIndexes, IDecryptor decryptor)
            : base(application, parent, reader, options, skipParsing, dictUpdatedSSTIndexes, decryptor)
        {
        }

        // The name as addresses write it: in single quotes (a quote doubled) unless it is letters, digits,
        // underscores and periods not starting with a digit.
        internal string QuotedName
        {
            get
            {
                bool plain = Name.Length > 0 && !char.IsDigit(Name[0]);
                foreach (char c in Name)
                {
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    {
                        plain = false;
                        break;
                    }
                }
                return plain ? Name : "'" + Name.Replace("'", "''") + "'";
            }
        }

        public double DefaultRowHeight
        {
            get { return m_defaultRowHeight; }
            set { m_defaultRowHeight = value; }
        }

        // Used bounds of the sheet, widened by the cell and row writers (XlsRange, WorksheetHelper, the xlsx
        // row reader); no row yet is -1, no column yet is int.MaxValue, as those writers test them.
        private int m_firstRow = -1;
        private int m_lastRow = -1;
        private int m_firstColumn = int.MaxValue;
        private int m_lastColumn = int.MaxValue;

        internal int FirstRow
        {
            get { return m_firstRow; }
            set { m_firstRow = value; }
        }

        internal int LastRow
        {
            get { return m_lastRow; }
            set { m_lastRow = value; }
        }

        internal int FirstColumn
        {
            get { return m_firstColumn; }
            set { m_firstColumn = value; }
        }

        internal int LastColumn
        {
            get { return m_lastColumn; }
            set { m_lastColumn = value; }
        }

        // Height of a new row in twips (the row storages keep heights in twentieths of a point).
        internal int DefaultPrintRowHeight
        {
            get { return (int)(m_defaultRowHeight * 20); }
        }

        // Cached results of a formula cell read from a file (row and column 1-based): the formula record stored
        // at the cell takes the value and is stored again; a text result is written by the row storage after the
        // formula, which marks the formula's result as text itself.
        internal void SetFormulaNumberValue(int row, int column, double value)
        {
            FormulaRecord record = (FormulaRecord)CellRecords.GetCellRecord(row, column);
            record.Value = value;
            CellRecords.SetCellRecord(row, column, record);
        }

        internal void SetFormulaBoolValue(int row, int column, bool value)
        {
            FormulaRecord record = (FormulaRecord)CellRecords.GetCellRecord(row, column);
            record.SetBooleanValue = value;
            CellRecords.SetCellRecord(row, column, record);
        }

        // The error is given by its name (#N/A, #DIV/0!, ...), as the files write it.
        internal void SetFormulaErrorValue(int row, int column, string value)
        {
            FormulaRecord record = (FormulaRecord)CellRecords.GetCellRecord(row, column);
            record.ErrorCode = (byte)FormulaUtil.ErrorNameToCode[value];
            CellRecords.SetCellRecord(row, column, record);
        }

        internal void SetFormulaStringValue(int row, int column, string value)
        {
            CellBlock2 table = CellRecords.Table;
            table.GetCells().GetRecord(row - 1).WriteString(column - 1, value, table.GetApplication().Decimals());
        }

        public double DefaultColumnWidth
        {
            get { return m_defaultColumnWidth; }
            set { m_defaultColumnWidth = value; }
        }

        // The sheet's row and column defaults as the xlsx sheetFormatPr element keeps them (its reader sets them,
        // the sheet writer writes those that differ from the defaults): rows hidden unless set, default row height
        // set by hand, outline levels of rows and columns, base column width in characters (8), thick top/bottom
        // borders on the rows by default.
        internal bool IsZeroHeight { get; set; }

        internal bool CustomHeight { get; set; }

        internal byte OutlineLevelRow { get; set; }

        internal byte OutlineLevelColumn { get; set; }

        internal int BaseColumnWidth { get; set; } = 8;

        internal bool IsThickTop { get; set; }

        internal bool IsThickBottom { get; set; }

        protected override void InitializeCollections()
        {
            base.InitializeCollections();
            m_pageSetup = new XlsPageSetup(AppImplementation, this);
            m_cellRecords = new XlsCellRecordCollection(AppImplementation, this);
            m_mergeCells = new MergedCellsCollection(AppImplementation, this);
            m_comments = new XlsCommentsCollection(AppImplementation, this);
            m_conditionalFormats = new XlsWorksheetConditionalFormats(AppImplementation, this);
            m_hPageBreaks = new XlsHPageBreaksCollection(AppImplementation, this);
            m_vPageBreaks = new XlsVPageBreaksCollection(AppImplementation, this);
            m_autoFilters = new XlsAutoFiltersCollection(AppImplementation, this);
        }

        // The conditional formats of the sheet (each over its ranges).
        private XlsWorksheetConditionalFormats m_conditionalFormats;

        internal XlsWorksheetConditionalFormats ConditionalFormats
        {
            get { return m_conditionalFormats; }
        }

        // The ranges users may edit on a protected sheet (protectedRanges), by name: the xlsx reader adds them, the
        // sheet writer writes them back (WorksheetXmlWriter5.WriteAllowEditRanges).
        private readonly Dictionary<string, NamedRange> m_allowEditRanges = new Dictionary<string, NamedRange>();

        internal Dictionary<string, NamedRange> AllowEditRanges
        {
            get { return m_allowEditRanges; }
        }

        // The pivot table parts of the sheet kept as read XML (written back as they were read).
        private readonly List<System.IO.Stream> m_preservedPivotTables = new List<System.IO.Stream>();

        internal List<System.IO.Stream> PreservePivotTables
        {
            get { return m_preservedPivotTables; }
        }

        // The inline-string cells read from an xlsx sheet (text by cell name such as "A2"), written back as inline strings.
        private readonly Dictionary<string, string> m_inlineStrings = new Dictionary<string, string>();

        internal Dictionary<string, string> InlineStrings
        {
            get { return m_inlineStrings; }
        }

        // The cell comments of the sheet (the m_comments behind Comments, XlsWorksheet.OnCellValueChanged).
        internal XlsCommentsCollection InnerComments
        {
            get { return (XlsCommentsCollection)m_comments; }
        }

        // The merged areas of the sheet.
        private MergedCellsCollection m_mergeCells;

        internal MergedCellsCollection MergeCells
        {
            get { return m_mergeCells; }
        }

        // The cell table of the sheet.
        internal XlsCellRecordCollection CellRecords
        {
            get { return m_cellRecords; }
        }

        // A new cell record of the given type for the cell (row and column 1-based), placed at the cell and
        // carrying the cell's present format; the caller stores it in the cell table.
        internal BiffRecordRaw CreateCellRecord(TBIFFRecord type, int row, int column)
        {
            BiffRecordRaw record = RecordFactory.CreateRecord(type);
            ChartCoordinateRecordBase cell = record as ChartCoordinateRecordBase;
            if (cell != null)
            {
                cell.FirstValue = row - 1;
                cell.Priority = column - 1;
                cell.ShortValue = (ushort)GetXFIndex(row, column);
            }
            return record;
        }

        // Format index of the cell (row and column 1-based): the stored cell's, else its row's when the row
        // is formatted, else the workbook's default.
        internal int GetXFIndex(int row, int column)
        {
            XlsWorkbook book = ParentWorkbook;
            RecordTableWriter storage = CellRecords.Table.GetOrCreate(row - 1, DefaultPrintRowHeight, false, book.Version);
            if (storage != null)
            {
                int xfIndex = storage.ResolveCellIndex(column - 1);
                if (xfIndex != int.MinValue)
                {
                    return xfIndex;
                }
                if (storage.IsFormatted)
                {
                    return storage.GetFormatIndex();
                }
            }
            return book.DefaultXFIndex;
        }

        // The used cells of the sheet (A1 when the sheet holds none).
        public IXLSRange AllocatedRange
        {
            get
            {
                AppHost application = (AppHost)AppImplementation;
                if (m_firstRow < 1 || m_firstColumn == int.MaxValue || m_firstColumn < 1)
                {
                    return application.CreateRange(this, 1, 1);
                }
                return application.CreateRange(this, m_firstRow, m_firstColumn, m_lastRow, m_lastColumn);
            }
        }

        // Kind of value a cell holds, as the row storages read it; a formula cell adds the kind of its result.
        [Flags]
        public enum TRangeValueType
        {
            Blank = 0,
            Error = 1,
            Boolean = 2,
            Number = 4,
            Formula = 8,
            String = 16
        }

        #region Cell values

        // Row and column 1-based, as XlsRange passes them.
        internal TRangeValueType GetCellType(int row, int column, bool withFormulaResult)
        {
            return CellRecords.Table.GetRangeValueType(row, column, withFormulaResult);
        }

        // Text of a text cell (shared string or inline label), null for other cells.
        internal string GetText(int row, int column)
        {
            return CellRecords.Table.GetSharedString(row, column, ParentWorkbook.InnerSST);
        }

        internal double GetNumber(int row, int column)
        {
            return CellRecords.Table.GetNumber(row, column);
        }

        // Name of the error a cell holds (#N/A, ...), null when the cell holds none.
        internal string GetError(int row, int column)
        {
            return CellRecords.Table.GetStringValue(row, column);
        }

        // Cached results of a formula cell.
        internal double GetFormulaNumberValue(int row, int column)
        {
            return CellRecords.Table.GetDoubleValue(row, column);
        }

        internal string GetFormulaStringValue(int row, int column)
        {
            return CellRecords.Table.GetString(row, column, ParentWorkbook.InnerSST);
        }

        internal bool GetFormulaBoolValue(int row, int column)
        {
            return CellRecords.Table.GetCellLength(row, column) != 0;
        }

        internal string GetFormulaErrorValue(int row, int column)
        {
            return CellRecords.Table.GetCellText(row, column);
        }

        #endregion

        #region Ranges

        // Cell objects handed out, by row and column, so a cell keeps its object (XlsRange stores one back).
        private readonly Dictionary<long, XlsRange> m_cells = new Dictionary<long, XlsRange>();

        private static long GetCellKey(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }

        // The cell at column and row (1-based; column first, as XlsRange calls it).
        internal IXLSRange InnerGetCell(int column, int row)
        {
            long key = GetCellKey(row, column);
            XlsRange cell;
            if (!m_cells.TryGetValue(key, out cell))
            {
                cell = ((AppHost)AppImplementation).CreateRange(this, row, column);
                m_cells[key] = cell;
            }
            return cell;
        }

        internal void InnerSetCell(int column, int row, XlsRange cell)
        {
            long key = GetCellKey(row, column);
            if (cell == null)
            {
                m_cells.Remove(key);
            }
            else
            {
                m_cells[key] = cell;
            }
        }

        #region Column widths and row heights

        // Column formats and widths by column (1-based); null = the sheet's default width and no format.
        // Widths are kept as the files keep them: characters of the default font's digit, padding included, in 256ths.
        private ColumnInfoRecord[] m_columns;

        internal ColumnInfoRecord[] ColumnInformation
        {
            get
            {
                int count = ParentWorkbook.MaxColumnCount + 2;
                if (m_columns == null)
                {
                    m_columns = new ColumnInfoRecord[count];
                }
                else if (m_columns.Length < count)
                {
                    Array.Resize(ref m_columns, count);
                }
                return m_columns;
            }
        }

        internal int GetColumnWidthPixels(int column)
        {
            XlsWorkbook book = ParentWorkbook;
            ColumnInfoRecord info = column > 0 && column < ColumnInformation.Length ? ColumnInformation[column] : null;
            if (info == null)
            {
                return (int)book.FileWidthToPixels(book.WidthToFileWidth(m_defaultColumnWidth));
            }
            if (info.GetHidden())
            {
                return 0;
            }
            return (int)book.FileWidthToPixels(info.GetWidth() / 256.0);
        }

        // Width of the column in characters, as Excel shows it.
        internal double GetColumnWidth(int column)
        {
            int pixels = GetColumnWidthPixels(column);
            return pixels == 0 ? 0 : PixelsToColumnWidth(pixels);
        }

        internal double PixelsToColumnWidth(int pixels)
        {
            return ParentWorkbook.PixelsToWidth(pixels);
        }

        internal void SetColumnWidth(int column, double width)
        {
            if (column < 1 || column > ParentWorkbook.MaxColumnCount)
                throw new ArgumentOutOfRangeException("column");
            if (width < 0 || width > 255)
                throw new ArgumentOutOfRangeException("width");
            ColumnInfoRecord info = ColumnInformation[column];
            if (info == null)
            {
                info = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
                info.SetFirstColumn((ushort)(column - 1));
                info.SetLastColumn((ushort)(column - 1));
                info.SetFormatIndex((ushort)ParentWorkbook.DefaultXFIndex);
                ColumnInformation[column] = info;
            }
            info.SetHidden(width == 0);
            if (width > 0)
            {
                info.SetWidth((ushort)Math.Round(ParentWorkbook.WidthToFileWidth(width) * 256));
            }
            if (ColumnWidthChanged != null)
                ColumnWidthChanged(this, new XlsEventArgs(column, width, "ColumnWidth"));
        }

        internal void SetColumnWidthInPixels(int column, int pixels)
        {
            SetColumnWidth(column, pixels <= 0 ? 0 : PixelsToColumnWidth(pixels));
        }

        internal void SetColumnWidthInPixels(int firstColumn, int lastColumn, int pixels)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                SetColumnWidthInPixels(column, pixels);
            }
        }

        // Height of the row in points (row 1-based); a row not stored has the sheet's default height.
        internal double GetRowHeight(int row)
        {
            RecordTableWriter storage = CellRecords.Table.GetOrCreate(row - 1, DefaultPrintRowHeight, false, ParentWorkbook.Version);
            return storage == null ? m_defaultRowHeight : storage.RowHeight / 20.0;
        }

        internal int GetRowHeightPixels(int row)
        {
            return (int)Math.Round(GetRowHeight(row) * 96 / 72);
        }

        // A height set here is kept as the row's own (not changed by later font changes).
        internal void SetRowHeight(int row, double points)
        {
            if (points < 0 || points > 409.5)
                throw new ArgumentOutOfRangeException("points");
            RecordTableWriter storage = CellRecords.Table.GetOrCreate(row - 1, DefaultPrintRowHeight, true, ParentWorkbook.Version);
            storage.RowHeight = (ushort)Math.Round(points * 20);
            storage.HasBadFontHeight = true;
        }

        internal void SetRowHeightInPixels(int row, double pixels)
        {
            SetRowHeight(row, pixels * 72 / 96);
        }

        internal void SetRowHeightInPixels(int firstRow, int lastRow, double pixels)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                SetRowHeightInPixels(row, pixels);
            }
        }

        // Widens or narrows the column to the widest text of its cells from firstRow to lastRow (1-based).
        internal void AutofitColumn(int column, int firstRow, int lastRow)
        {
            if (m_firstRow < 1)
                return;
            firstRow = Math.Max(firstRow, m_firstRow);
            lastRow = Math.Min(lastRow, m_lastRow);
            float width = 0;
            bool hasText = false;
            for (int row = firstRow; row <= lastRow; row++)
            {
                if (!CellRecords.Contains(row, column))
                    continue;
                XlsRange cell = (XlsRange)InnerGetCell(column, row);
                string text = cell.NumberText;
                if (string.IsNullOrEmpty(text))
                    continue;
                hasText = true;
                width = Math.Max(width, cell.MeasureString(text).Width);
            }
            if (hasText)
            {
                // The text and a margin of the width of one digit.
                int pixels = (int)Math.Ceiling(width + ParentWorkbook.MaxDigitWidth);
                SetColumnWidth(column, Math.Min(255, PixelsToColumnWidth(pixels)));
            }
        }

        // Makes the row as high as the tallest text of its cells from firstColumn to lastColumn (1-based); a row
        // without text keeps its height.
        internal void AutofitRow(int row, int firstColumn, int lastColumn, bool includeEmpty)
        {
            float height = 0;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                if (!CellRecords.Contains(row, column))
                    continue;
                XlsRange cell = (XlsRange)InnerGetCell(column, row);
                string text = cell.NumberText;
                if (string.IsNullOrEmpty(text))
                {
                    if (!includeEmpty)
                        continue;
                    text = "0";
                }
                height = Math.Max(height, cell.MeasureString(text).Height);
            }
            if (height > 0)
            {
                SetRowHeightInPixels(row, Math.Ceiling(height));
            }
        }

        // The whole row fitted to its cells in the used columns, the whole column to its cells in the used rows
        // (XlsRange's auto format).
        internal void AutoFitRow(int row)
        {
            if (m_firstColumn == int.MaxValue)
                return;
            AutofitRow(row, m_firstColumn, m_lastColumn, false);
        }

        internal void AutoFitColumn(int column)
        {
            AutofitColumn(column, 1, ParentWorkbook.MaxRowCount);
        }

        #endregion

        #region Data import

        // Writes the table's rows from the cell at firstRow/firstColumn (1-based), the column names first when
        // isFieldNameShown; returns the number of data rows written.
        public int InsertDataTable(DataTable dataTable, bool isFieldNameShown, int firstRow, int firstColumn)
        {
            return InsertDataTable(dataTable, isFieldNameShown, firstRow, firstColumn, -1, -1, false);
        }

        public int InsertDataTable(DataTable dataTable, bool isFieldNameShown, int firstRow, int firstColumn, bool preserveTypes)
        {
            return InsertDataTable(dataTable, isFieldNameShown, firstRow, firstColumn, -1, -1, preserveTypes);
        }

        public int InsertDataTable(DataTable dataTable, bool isFieldNameShown, int firstRow, int firstColumn, int maxRows, int maxColumns)
        {
            return InsertDataTable(dataTable, isFieldNameShown, firstRow, firstColumn, maxRows, maxColumns, false);
        }

        // maxRows/maxColumns below 0 take all rows/columns. Values keep their type (numbers, dates, booleans, text);
        // with preserveTypes false a text that reads as a number is written as a number.
        public int InsertDataTable(DataTable dataTable, bool isFieldNameShown, int firstRow, int firstColumn, int maxRows, int maxColumns, bool preserveTypes)
        {
            if (dataTable == null)
                throw new ArgumentNullException("dataTable");
            if (firstRow < 1 || firstColumn < 1)
                throw new ArgumentOutOfRangeException(firstRow < 1 ? "firstRow" : "firstColumn");
            int rowCount = maxRows < 0 ? dataTable.Rows.Count : Math.Min(maxRows, dataTable.Rows.Count);
            int columnCount = maxColumns < 0 ? dataTable.Columns.Count : Math.Min(maxColumns, dataTable.Columns.Count);
            int row = firstRow;
            if (isFieldNameShown)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    InnerGetCell(firstColumn + column, row).Text = dataTable.Columns[column].ColumnName;
                }
                row++;
            }
            for (int i = 0; i < rowCount; i++, row++)
            {
                DataRow dataRow = dataTable.Rows[i];
                for (int column = 0; column < columnCount; column++)
                {
                    SetImportedValue(InnerGetCell(firstColumn + column, row), dataRow[column], preserveTypes);
                }
            }
            return rowCount;
        }

        // Writes the values from the cell at firstRow/firstColumn (1-based) down a column (isVertical) or along a
        // row; returns the number of values written.
        public int InsertArray(string[] values, int firstRow, int firstColumn, bool isVertical)
        {
            return InsertValues(values, firstRow, firstColumn, isVertical);
        }

        public int InsertArray(int[] values, int firstRow, int firstColumn, bool isVertical)
        {
            return InsertValues(values, firstRow, firstColumn, isVertical);
        }

        public int InsertArray(double[] values, int firstRow, int firstColumn, bool isVertical)
        {
            return InsertValues(values, firstRow, firstColumn, isVertical);
        }

        public int InsertArray(DateTime[] values, int firstRow, int firstColumn, bool isVertical)
        {
            return InsertValues(values, firstRow, firstColumn, isVertical);
        }

        private int InsertValues(Array values, int firstRow, int firstColumn, bool isVertical)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            if (firstRow < 1 || firstColumn < 1)
                throw new ArgumentOutOfRangeException(firstRow < 1 ? "firstRow" : "firstColumn");
            for (int i = 0; i < values.Length; i++)
            {
                IXLSRange cell = isVertical ? InnerGetCell(firstColumn, firstRow + i) : InnerGetCell(firstColumn + i, firstRow);
                SetImportedValue(cell, values.GetValue(i), true);
            }
            return values.Length;
        }

        private static void SetImportedValue(IXLSRange cell, object value, bool preserveTypes)
        {
            if (value == null || value is DBNull)
                return;
            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.Boolean:
                    cell.BooleanValue = (bool)value;
                    break;
                case System.TypeCode.DateTime:
                    cell.DateTimeValue = (DateTime)value;
                    break;
                case System.TypeCode.Byte:
                case System.TypeCode.SByte:
                case System.TypeCode.Int16:
                case System.TypeCode.UInt16:
                case System.TypeCode.Int32:
                case System.TypeCode.UInt32:
                case System.TypeCode.Int64:
                case System.TypeCode.UInt64:
                case System.TypeCode.Single:
                case System.TypeCode.Double:
                case System.TypeCode.Decimal:
                    cell.NumberValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    break;
                case System.TypeCode.String:
                    double number;
                    if (!preserveTypes && double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                        cell.NumberValue = number;
                    else
                        cell.Text = (string)value;
                    break;
                default:
                    cell.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
                    break;
            }
        }

        #endregion

        // The sheet as a range: its indexers give the cells and areas of the sheet (Range["A2"], Range[1, 1, 2, 3]).
        public XlsRange Range
        {
            get { return (XlsRange)InnerGetCell(1, 1); }
        }

        #endregion

        #region IInternalWorksheet

        XlsWorkbook IInternalWorksheet.ParentWorkbook
        {
            get { return ParentWorkbook; }
        }

        XlsCellRecordCollection IInternalWorksheet.CellRecords
        {
            get { return CellRecords; }
        }

        int IInternalWorksheet.FirstRow
        {
            get { return FirstRow; }
            set { FirstRow = value; }
        }

        int IInternalWorksheet.LastRow
        {
            get { return LastRow; }
            set { LastRow = value; }
        }

        int IInternalWorksheet.FirstColumn
        {
            get { return FirstColumn; }
            set { FirstColumn = value; }
        }

        int IInternalWorksheet.LastColumn
        {
            get { return LastColumn; }
            set { LastColumn = value; }
        }

        int IInternalWorksheet.DefaultPrintRowHeight
        {
            get { return DefaultPrintRowHeight; }
        }

        void IInternalWorksheet.SetFormulaBoolValue(int row, int column, bool value)
        {
            SetFormulaBoolValue(row, column, value);
        }

        void IInternalWorksheet.SetFormulaErrorValue(int row, int column, string value)
        {
            SetFormulaErrorValue(row, column, value);
        }

        void IInternalWorksheet.SetFormulaNumberValue(int row, int column, double value)
        {
            SetFormulaNumberValue(row, column, value);
        }

        void IInternalWorksheet.SetFormulaStringValue(int row, int column, string value)
        {
            SetFormulaStringValue(row, column, value);
        }

        #endregion

        internal override XlsPageSetupBase PageSetupBase
        {
            get { return m_pageSetup; }
        }

        protected override SheetProtectionType DefaultProtectionOptions
        {
            get { return SheetProtectionType.Content | SheetProtectionType.Objects | SheetProtectionType.Scenarios; }
        }

        // Reads the worksheet substream up to its EOF record. The cell blocks (ROW records and the cell records)
        // go into the cell table (CellBlock2.InitializeTable reads a run of them and stops at the first other
        // record); DIMENSIONS, INDEX and DBCELL are left out (rewritten from the table on save); the other records
        // are kept in their order, those after the first cell block apart, and written back around the cells.
        protected internal override void ParseData(Dictionary<int, int> dictUpdatedSSTIndexes)
        {
            if (Reader == null)
            {
                return;
            }
            m_preservedRecords.Clear();
            m_recordsAfterCells.Clear();
            bool cellsRead = false;
            while (!Reader.IsAtEnd)
            {
                TBIFFRecord type = Reader.PeekRecordType();
                if (IsCellBlockRecord(type))
                {
                    CellRecords.Table.InitializeTable(Reader, false, ParentWorkbook.InnerSST, this, Decryptor);
                    cellsRead = true;
                    continue;
                }
                BiffRecordRaw record = Decryptor != null ? Reader.ReadDecryptedRecord(Decryptor) : Reader.ReadRecord();
                if (record == null || record.TypeCode == TBIFFRecord.EOF)
                {
                    break;
                }
                switch (record.TypeCode)
                {
                    case TBIFFRecord.BOF:
                        m_bof = record as BofRecord;
                        break;
                    case TBIFFRecord.Dimensions:
                    case TBIFFRecord.Index:
                    case TBIFFRecord.DBCell:
                        break;
                    case TBIFFRecord.WindowTwo:
                        // The sheet view and its panes: kept in their place, and the sheet's WindowTwo / Pane
                        // (the same record objects, so a change is written back).
                        WindowTwo = (IWindowTwoRecord)record;
                        (cellsRead ? m_recordsAfterCells : m_preservedRecords).Add(record);
                        break;
                    case TBIFFRecord.Pane:
                        Pane = (PaneRecord3)record;
                        (cellsRead ? m_recordsAfterCells : m_preservedRecords).Add(record);
                        break;
                    default:
                        (cellsRead ? m_recordsAfterCells : m_preservedRecords).Add(record);
                        break;
                }
            }
        }

        private static bool IsCellBlockRecord(TBIFFRecord type)
        {
            switch (type)
            {
                case TBIFFRecord.Row:
                case TBIFFRecord.Formula:
                case TBIFFRecord.RString:
                case TBIFFRecord.LabelSST:
                case TBIFFRecord.Blank:
                case TBIFFRecord.Number:
                case TBIFFRecord.Label:
                case TBIFFRecord.BoolErr:
                case TBIFFRecord.RK:
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    return true;
                default:
                    return false;
            }
        }

        public override void SerializeDataToList(RecordArrayList records)
        {
            BofRecord bof = m_bof ?? new BofRecord();
            bof.Type = BofRecord.TType.TYPE_WORKSHEET;
            records.Add(bof);
            records.AddRange(m_preservedRecords);
            SerializeCells(records);
            records.AddRange(m_recordsAfterCells);
            // A sheet that read no WINDOW2 (a new one) writes its own: every sheet substream has one.
            if (!m_preservedRecords.Contains(WindowTwo) && !m_recordsAfterCells.Contains(WindowTwo))
                records.Add(WindowTwo);
            records.Add(RecordFactory.CreateRecord(TBIFFRecord.EOF));
        }

        // DIMENSIONS (used rows and columns, last ones exclusive), then each stored row: its ROW record and its
        // cell records (copies: the extractor reuses one record object per type).
        private void SerializeCells(RecordArrayList records)
        {
            CellBlock2 table = CellRecords.Table;
            RecordArray rows = table.GetCells();
            DimensionsRecord3 dimensions = (DimensionsRecord3)RecordFactory.CreateRecord(TBIFFRecord.Dimensions);
            int firstRow = -1;
            int lastRow = -1;
            int firstColumn = int.MaxValue;
            int lastColumn = -1;
            for (int i = 0, count = table.GetRowCount(); i < count; i++)
            {
                RecordTableWriter row = rows.GetRecord(i);
                if (row == null)
                {
                    continue;
                }
                if (firstRow < 0)
                {
                    firstRow = i;
                }
                lastRow = i;
                if (row.FirstIndex >= 0)
                {
                    firstColumn = Math.Min(firstColumn, row.FirstIndex);
                    lastColumn = Math.Max(lastColumn, row.LastIndex);
                }
            }
            if (firstRow >= 0)
            {
                dimensions.FirstRow = firstRow;
                dimensions.LastRow = lastRow + 1;
            }
            if (lastColumn >= 0)
            {
                dimensions.FirstColumn = (ushort)firstColumn;
                dimensions.LastColumn = (ushort)(lastColumn + 1);
            }
            records.Add(dimensions);
            if (firstRow < 0)
            {
                return;
            }
            RecordExtractor extractor = new RecordExtractor();
            for (int i = firstRow; i <= lastRow; i++)
            {
                RecordTableWriter row = rows.GetRecord(i);
                if (row == null)
                {
                    continue;
                }
                RowRecord rowRecord = row.CreateRowRecord(ParentWorkbook);
                rowRecord.SetRowIndex((ushort)i);
                records.Add(rowRecord);
                IEnumerator cells = row.GetEnumerator(extractor);
                while (cells.MoveNext())
                {
                    records.Add((BiffRecordRaw)((BiffRecordRaw)cells.Current).Clone());
                }
            }
        }

        // The cell formulas of this sheet (index iCurIndex) that refer to sourceRect on sheet iSourceIndex are pointed
        // at destRect on sheet iDestIndex: the cell table walks its rows (its parameters are the same five, in order).
        public override void UpdateFormula(int iCurIndex, int iSourceIndex, Rectangle sourceRect, int iDestIndex, Rectangle destRect)
        {
            CellRecords.Table.UpdateReferences(iCurIndex, iSourceIndex, sourceRect, iDestIndex, destRect);
        }

        public override void MarkUsedReferences(bool[] usedItems)
        {
            throw new NotImplementedException("XlsWorksheet.MarkUsedReferences: the cell table has no walk of its formulas' sheet references yet.");
        }

        public override void UpdateReferenceIndexes(int[] arrUpdatedIndexes)
        {
            throw new NotImplementedException("XlsWorksheet.UpdateReferenceIndexes: the cell table has no walk of its formulas' sheet references yet.");
        }
    }
}
