// Class held by no folder: the worksheet of the spreadsheet object model (MellaRio.Worksheet derives from it;
// ExcelObjectFactory makes it with the two constructors below). Written so far: the constructors, the
// page setup, protection defaults, name and default sizes, and the BIFF substream read and written as its
// records. Still to be written from the callers: the cell table (CellRecords), ranges, shapes, the
// IWorksheet members, and the formula reference updates over the cells.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet : XlsWorksheetBase
    {
        private XlsPageSetupBase m_pageSetup;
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
