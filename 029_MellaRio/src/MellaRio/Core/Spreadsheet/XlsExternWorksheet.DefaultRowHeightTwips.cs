// Written from its callers: the cached cell values of a sheet of an external workbook (xlsx externalLink
// sheetData). The link reader reads its rows through the cell readers of a worksheet (WorksheetXmlReader.ReadExternSheets
// ReadExternSheets -> ReadAttributeMap/ReadRow over IInternalWorksheet; WorksheetXmlReader.ReadRow stores a cell with no
// value as an empty number for such a sheet), the link writer writes them back (WorksheetXmlWriter5.WriteExternalLink
// WriteWorksheetEntries -> WriteTreeTable over CellRecords). The cells go into a cell table as a worksheet's do; they
// take the workbook's default format, rows the height of a new worksheet's rows (15 pt). An external sheet has no
// range object: AllocatedRange is null.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsExternWorksheet : IInternalWorksheet
    {
        private const int DefaultRowHeightTwips = 15 * 20;

        private XlsCellRecordCollection m_cellRecords;
        // Used bounds as the cell and row readers widen them: no row yet is -1, no column yet is int.MaxValue
        // (as XlsWorksheet keeps them).
        private int m_firstRow = -1;
        private int m_lastRow = -1;
        private int m_firstColumn = int.MaxValue;
        private int m_lastColumn = int.MaxValue;

        internal XlsCellRecordCollection CellRecords
        {
            get
            {
                if (m_cellRecords == null)
                    m_cellRecords = new XlsCellRecordCollection(AppImplementation, this);
                return m_cellRecords;
            }
        }

        internal XlsWorkbook ParentWorkbook
        {
            get { return Workbook.Workbook; }
        }

        // A new cell record of the given type for the cell (row and column 1-based), placed at the cell with the
        // workbook's default format; the caller stores it in the cell table.
        internal BiffRecordRaw CreateCellRecord(TBIFFRecord type, int row, int column)
        {
            BiffRecordRaw record = RecordFactory.CreateRecord(type);
            ChartCoordinateRecordBase cell = record as ChartCoordinateRecordBase;
            if (cell != null)
            {
                cell.FirstValue = row - 1;
                cell.Priority = column - 1;
                cell.ShortValue = (ushort)ParentWorkbook.DefaultXFIndex;
            }
            return record;
        }

        XlsWorkbook IInternalWorksheet.ParentWorkbook
        {
            get { return ParentWorkbook; }
        }

        IWorkbook IInternalWorksheet.Workbook
        {
            get { return ParentWorkbook; }
        }

        XlsCellRecordCollection IInternalWorksheet.CellRecords
        {
            get { return CellRecords; }
        }

        int IInternalWorksheet.FirstRow
        {
            get { return m_firstRow; }
            set { m_firstRow = value; }
        }

        int IInternalWorksheet.LastRow
        {
            get { return m_lastRow; }
            set { m_lastRow = value; }
        }

        int IInternalWorksheet.FirstColumn
        {
            get { return m_firstColumn; }
            set { m_firstColumn = value; }
        }

        int IInternalWorksheet.LastColumn
        {
            get { return m_lastColumn; }
            set { m_lastColumn = value; }
        }

        int IInternalWorksheet.DefaultPrintRowHeight
        {
            get { return DefaultRowHeightTwips; }
        }

        IXLSRange IInternalWorksheet.AllocatedRange
        {
            get { return null; }
        }

        // Cached results of a formula cell (row and column 1-based), stored as a worksheet stores them.
        void IInternalWorksheet.SetFormulaNumberValue(int row, int column, double value)
        {
            FormulaRecord record = (FormulaRecord)CellRecords.GetCellRecord(row, column);
            record.Value = value;
            CellRecords.SetCellRecord(row, column, record);
        }

        void IInternalWorksheet.SetFormulaBoolValue(int row, int column, bool value)
        {
            FormulaRecord record = (FormulaRecord)CellRecords.GetCellRecord(row, column);
            record.SetBooleanValue = value;
            CellRecords.SetCellRecord(row, column, record);
        }

        void IInternalWorksheet.SetFormulaErrorValue(int row, int column, string value)
        {
            FormulaRecord record = (FormulaRecord)CellRecords.GetCellRecord(row, column);
            record.ErrorCode = (byte)FormulaUtil.ErrorNameToCode[value];
            CellRecords.SetCellRecord(row, column, record);
        }

        void IInternalWorksheet.SetFormulaStringValue(int row, int column, string value)
        {
            CellBlock2 table = CellRecords.Table;
            table.GetCells().GetRecord(row - 1).WriteString(column - 1, value, table.GetApplication().Decimals());
        }
    }
}
