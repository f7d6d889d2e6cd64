// Class held by no folder: the worksheet of the spreadsheet object model (MellaRio.Worksheet derives from it;
// ExcelObjectFactory makes it with the two constructors below). Written so far: the constructors, the
// page setup, protection defaults, name and default sizes, and the BIFF substream read and written as its
// records, and the cell table (CellRecords). Still to be written from the callers: ranges, shapes, the
// IWorksheet members, and the formula reference updates over the cells.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet : XlsWorksheetBase
    {
        private XlsPageSetupBase m_pageSetup;
        private XlsCellRecordCollection m_cellRecords;
        private string m_name = "";
        private int m_index;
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

        public string Name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }

        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        internal int RealIndex
        {
            get { return m_index; }
            set { m_index = value; }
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

        public IWorkbook Workbook
        {
            get { return ParentWorkbook; }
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

        internal XlsWorkbook ParentWorkbook
        {
            get { return FindParent(typeof(XlsWorkbook), true) as XlsWorkbook; }
        }

        protected override void InitializeCollections()
        {
            base.InitializeCollections();
            m_pageSetup = new XlsPageSetupBase(AppImplementation, this);
            m_cellRecords = new XlsCellRecordCollection(AppImplementation, this);
        }

        // The cell table of the sheet.
        internal XlsCellRecordCollection CellRecords
        {
            get { return m_cellRecords; }
        }

        internal override XlsPageSetupBase PageSetupBase
        {
            get { return m_pageSetup; }
        }

        protected override SheetProtectionType DefaultProtectionOptions
        {
            get { return SheetProtectionType.Content | SheetProtectionType.Objects | SheetProtectionType.Scenarios; }
        }

        // Reads the worksheet substream up to its EOF record; the records between BOF and EOF are kept and
        // written back as they were read.
        protected internal override void ParseData(Dictionary<int, int> dictUpdatedSSTIndexes)
        {
            if (Reader == null)
            {
                return;
            }
            m_preservedRecords.Clear();
            while (true)
            {
                BiffRecordRaw record = Decryptor != null ? Reader.ReadDecryptedRecord(Decryptor) : Reader.ReadRecord();
                if (record == null || record.TypeCode == TBIFFRecord.EOF)
                {
                    break;
                }
                if (record.TypeCode == TBIFFRecord.BOF)
                {
                    m_bof = record as BofRecord;
                    continue;
                }
                m_preservedRecords.Add((IRecordStorage)record);
            }
        }

        public override void SerializeDataToList(RecordArrayList records)
        {
            BofRecord bof = m_bof ?? new BofRecord();
            bof.Type = BofRecord.TType.TYPE_WORKSHEET;
            records.Add(bof);
            records.AddRange(m_preservedRecords);
            records.Add((IRecordStorage)RecordFactory.CreateRecord(TBIFFRecord.EOF));
        }

        public override void UpdateFormula(int iCurIndex, int iSourceIndex, Rectangle sourceRect, int iDestIndex, Rectangle destRect)
        {
            throw new NotImplementedException("XlsWorksheet.UpdateFormula: the cell table is not written yet.");
        }

        public override void MarkUsedReferences(bool[] usedItems)
        {
            throw new NotImplementedException("XlsWorksheet.MarkUsedReferences: the cell table is not written yet.");
        }

        public override void UpdateReferenceIndexes(int[] arrUpdatedIndexes)
        {
            throw new NotImplementedException("XlsWorksheet.UpdateReferenceIndexes: the cell table is not written yet.");
        }
    }
}
