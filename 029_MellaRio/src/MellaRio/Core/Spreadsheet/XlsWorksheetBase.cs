// Class held by no folder: the base of the sheet classes (worksheet and chart sheet), written from what
// XlsChart overrides and uses of it: the two constructors (new, or read from a record reader), name, position,
// workbook and tab visibility (both sheet kinds have them alike), protection, tab colour, the records kept as they
// were read, the drawing shapes and header/footer pictures, the sheet's xlsx part, and the parse and save steps
// the sheets fill in.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

namespace MellaRio.Core.Spreadsheet
{
    public abstract partial class XlsWorksheetBase : XlsObject, INamedRange2
    {
        internal BofRecord m_bof;
        protected int m_iMsoStartIndex = -1;
        protected ExcelParseOptions m_parseOptions;
        protected RecordArrayList m_preservedRecords = new RecordArrayList();
        // Records read after the sheet's first cell block (a worksheet writes them back after its cells).
        protected RecordArrayList m_recordsAfterCells = new RecordArrayList();
        protected string m_strCodeName;
        private BiffRecordReader2 m_reader;
        private Dictionary<int, int> m_dictUpdatedSSTIndexes;
        private IDecryptor m_decryptor;
        private SheetProtectionType m_protection = SheetProtectionType.None;
        // (ExcelColors)(-1): the tab has no colour of its own (the xlsx writer writes no tabColor then).
        private ExcelColors m_tabColor = (ExcelColors)(-1);

        internal bool KeepRecord;

        // Name and position of the sheet (worksheet or chart sheet) and the workbook holding it.
        private string m_name = "";
        private int m_index;

        public string Name
        {
            get { return m_name; }
            set
            {
                string oldName = m_name;
                m_name = value ?? "";
                if (NameChanged != null && oldName != m_name)
                    NameChanged(this, new XlsEventArgs(oldName, m_name, "Name"));
            }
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

        int INamedRange2.RealIndex
        {
            get { return m_index; }
        }

        internal XlsWorkbook ParentWorkbook
        {
            get { return FindParent(typeof(XlsWorkbook), true) as XlsWorkbook; }
        }

        public IWorkbook Workbook
        {
            get { return ParentWorkbook; }
        }

        // Whether the sheet's tab shows (both sheet kinds; the readers set it from the file).
        private WorksheetVisibility m_visibility = WorksheetVisibility.Visible;

        public WorksheetVisibility Visibility
        {
            get { return m_visibility; }
            set { m_visibility = value; }
        }

        private ExcelSheetType m_type = ExcelSheetType.NormalWorksheet;

        // Kind of sheet (a BIFF macro or dialog sheet is read as a worksheet of its BOUNDSHEET type); the save
        // enumerates the shape collections of every sheet by it.
        public ExcelSheetType Type
        {
            get { return m_type; }
            internal set { m_type = value; }
        }

        internal XlsWorksheetBase(IApplicationContext application, object parent)
            : base(application, parent)
        {
            InitializeCollections();
        }

        internal XlsWorksheetBase(IApplicationContext application, object parent, BiffRecordReader2 reader, ExcelParseOptions options,
                                  bool skipParsing, Dictionary<int, int> dictUpdatedSSTIndexes, IDecryptor decryptor)
            : base(application, parent)
        {
            m_reader = reader;
            m_parseOptions = options;
            m_dictUpdatedSSTIndexes = dictUpdatedSSTIndexes;
            m_decryptor = decryptor;
            InitializeCollections();
            if (!skipParsing)
            {
                Parse();
            }
        }

        internal BiffRecordReader2 Reader => m_reader;

        internal IDecryptor Decryptor => m_decryptor;

        internal SheetProtectionType InnerProtection
        {
            get { return m_protection; }
            set { m_protection = value; }
        }

        public virtual SheetProtectionType Protection
        {
            get { return m_protection; }
            set { m_protection = PrepareProtectionOptions(value); }
        }

        public virtual bool ProtectDrawingObjects
        {
            get { return (m_protection & SheetProtectionType.Objects) != 0; }
        }

        public virtual bool ProtectScenarios
        {
            get { return (m_protection & SheetProtectionType.Scenarios) != 0; }
        }

        public bool ProtectContents
        {
            get { return (Protection & SheetProtectionType.Content) != 0; }
            // sheetProtection/@sheet as read (WorksheetXmlReader.ReadCells): sets or clears the contents flag alone.
            set
            {
                if (value)
                    m_protection |= SheetProtectionType.Content;
                else
                    m_protection &= ~SheetProtectionType.Content;
            }
        }

        // No sheet password is kept yet: a protected sheet counts as password protected.
        public bool IsPasswordProtected
        {
            get { return ProtectContents; }
        }

        protected abstract SheetProtectionType DefaultProtectionOptions { get; }

        protected virtual SheetProtectionType PrepareProtectionOptions(SheetProtectionType options)
        {
            return options;
        }

        public virtual ExcelColors TabKnownColor
        {
            get { return m_tabColor; }
            set { m_tabColor = value; }
        }

        // The tab colour as a colour object: the sheet keeps it by its palette index, so a known colour.
        internal OColor TabColorObject
        {
            get { return new OColor(m_tabColor); }
        }

        // The sheet is unchanged since it was read (the xlsx reader marks a sheet it read so).
        internal bool IsSaved { get; set; }

        // Marks the sheet, and its workbook, changed.
        internal void SetChanged()
        {
            IsSaved = false;
            XlsWorkbook book = ParentWorkbook;
            if (book != null)
                book.SetChanged();
        }

        // The sheet's code name (VBA), null when it has none.
        internal string CodeName
        {
            get { return m_strCodeName; }
            set { m_strCodeName = value; }
        }

        internal abstract XlsPageSetupBase PageSetupBase { get; }

        protected virtual void InitializeCollections()
        {
            m_preservedRecords = new RecordArrayList();
            m_recordsAfterCells = new RecordArrayList();
            m_shapes = new XlsShapesCollection(AppImplementation, this);
        }

        // The drawing shapes of the sheet (charts, pictures, controls) and the header/footer pictures, each a
        // collection of its own (the save numbers their shape ids in separate drawing groups). The header/footer
        // collection is made when first asked for; the xlsx writer reads it through InnerHeaderFooterShapes,
        // null while the sheet has none.
        private XlsShapesCollection m_shapes;
        private XlsHeaderFooterShapeCollection m_headerFooterShapes;

        // The sheet's WINDOW2 record (frozen panes, grid line colour): a default one until the sheet's own is read.
        private IWindowTwoRecord m_windowTwo;

        internal IWindowTwoRecord WindowTwo
        {
            get
            {
                if (m_windowTwo == null)
                    m_windowTwo = (IWindowTwoRecord)RecordFactory.CreateRecord(TBIFFRecord.WindowTwo);
                return m_windowTwo;
            }
            set { m_windowTwo = value; }
        }

        public IShapes Shapes
        {
            get { return m_shapes; }
        }

        internal XlsShapesCollection InnerShapes
        {
            get { return m_shapes; }
        }

        internal XlsHeaderFooterShapeCollection HeaderFooterShapes
        {
            get
            {
                if (m_headerFooterShapes == null)
                    m_headerFooterShapes = new XlsHeaderFooterShapeCollection(AppImplementation, this);
                return m_headerFooterShapes;
            }
        }

        internal XlsHeaderFooterShapeCollection InnerHeaderFooterShapes
        {
            get { return m_headerFooterShapes; }
        }

        // The sheet's part of the xlsx package it was read from or last written to (null before either).
        internal WorksheetPartWriter DataHolder { get; set; }

        // Set when the sheet's VML part held shapes kept as read XML only (written back as they were read).
        internal bool UnknownVmlShapes { get; set; }

        // The shapes drawn in the legacy VML part (comments, form controls) rather than in DrawingML.
        internal int VmlShapesCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < m_shapes.Count; i++)
                {
                    if (m_shapes[i].VmlShape)
                        count++;
                }
                return count;
            }
        }

        // Whether the sheet has a VML part to write: VML shapes, or kept VML shapes (doubtful: the kept ones
        // counted here too).
        internal bool HasVmlShapes
        {
            get { return VmlShapesCount > 0 || UnknownVmlShapes; }
        }

        public virtual object Clone(object parent)
        {
            XlsWorksheetBase copy = (XlsWorksheetBase)MemberwiseClone();
            copy.SetParent(parent);
            copy.m_preservedRecords = new RecordArrayList();
            copy.m_preservedRecords.AddRange(m_preservedRecords);
            copy.m_recordsAfterCells = new RecordArrayList();
            copy.m_recordsAfterCells.AddRange(m_recordsAfterCells);
            copy.m_shapes = new XlsShapesCollection(AppImplementation, copy);
            for (int i = 0; i < m_shapes.Count; i++)
                m_shapes[i].Clone(copy.m_shapes, new Dictionary<string, string>(), new Dictionary<int, int>(), true);
            copy.m_headerFooterShapes = null;
            if (m_headerFooterShapes != null)
            {
                for (int i = 0; i < m_headerFooterShapes.Count; i++)
                    m_headerFooterShapes[i].Clone(copy.HeaderFooterShapes, new Dictionary<string, string>(), new Dictionary<int, int>(), true);
            }
            return copy;
        }

        // Reads the sheet's records (from the reader it was made with).
        public virtual void Parse()
        {
            ParseData(m_dictUpdatedSSTIndexes);
        }

        protected internal abstract void ParseData(Dictionary<int, int> dictUpdatedSSTIndexes);

        public abstract void SerializeDataToList(RecordArrayList records);

        public abstract void UpdateFormula(int iCurIndex, int iSourceIndex, Rectangle sourceRect, int iDestIndex, Rectangle destRect);

        public abstract void MarkUsedReferences(bool[] usedItems);

        public abstract void UpdateReferenceIndexes(int[] arrUpdatedIndexes);
    }
}
