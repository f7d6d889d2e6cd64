// Written from its callers: a pivot table of a worksheet (the .xlsx pivotTableDefinition attributes, location, style
// and preserved parts read by PivotTableReader and written by PivotTableWriter / PivotTableXmlWriter).
using System.Collections.Generic;
using System.IO;

namespace MellaRio.Core
{
    public interface IPivotTable
    {
        string Name { get; set; }

        int CacheIndex { get; }
    }
}

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public partial class XlsPivotTable : XlsObject, IPivotTable
    {
        private List<int> m_colFieldsOrder = new List<int>();
        private PivotTableFields m_fields;
        private List<IPivotField> m_pageFields = new List<IPivotField>();
        private List<IPivotField> m_rowFields = new List<IPivotField>();
        private PivotDataFields m_dataFields = new PivotDataFields();
        private List<PivotReportFilter> m_reportFilters = new List<PivotReportFilter>();
        private PivotTableOptions m_options;
        private Dictionary<string, Stream> m_preservedElements = new Dictionary<string, Stream>();

        internal XlsPivotTable(IApplicationContext application, object parent)
            : base(application, parent)
        {
            EnableDrilldown = true;
            EnableWizard = true;
            IsRowGrand = true;
            IsColumnGrand = true;
            ShowDrillIndicators = true;
            DisplayFieldCaptions = true;
            DisplayNullString = true;
        }

        internal XlsPivotTable(IApplicationContext application, object parent, int cacheIndex, IXLSRange location)
            : this(application, parent)
        {
            CacheIndex = cacheIndex;
            Location = location as MellaRio.CellRange;
        }

        public string Name { get; set; }

        // Key of the pivot cache in the workbook's cache collection.
        public int CacheIndex { get; set; }

        internal XlsPivotCache Cache
        {
            get { return Workbook.PivotCaches[CacheIndex]; }
        }

        internal XlsWorkbook Workbook
        {
            get { return (XlsWorkbook)FindParent(typeof(XlsWorkbook), true); }
        }

        internal XlsWorksheet Worksheet
        {
            get { return (XlsWorksheet)FindParent(typeof(XlsWorksheet), true); }
        }

        public MellaRio.CellRange Location { get; set; }

        // The table's view options, made with its defaults when first asked for.
        public IPivotTableOptions Options
        {
            get
            {
                if (m_options == null)
                    m_options = new PivotTableOptions(this, new ViewExtendedInfoRecord(), new PivotOptionStore());
                return m_options;
            }
        }

        public bool ShowColumnGrand { get; set; }

        public bool ShowDataFieldInRow { get; set; }

        public bool EnableDrilldown { get; set; }

        public bool EnableWizard { get; set; }

        public string ErrorString { get; set; }

        public bool DisplayErrorString { get; set; }

        public string NullString { get; set; }

        public bool DisplayNullString { get; set; }

        public bool RepeatItemsOnEachPrintedPage { get; set; }

        public bool IsRowGrand { get; set; }

        public bool IsColumnGrand { get; set; }

        public bool DisplayFieldCaptions { get; set; }

        public bool ShowDrillIndicators { get; set; }

        public int ColumnsPerPage { get; set; }

        public int RowsPerPage { get; set; }

        public int FirstHeaderRow { get; set; }

        public int FirstDataRow { get; set; }

        public int FirstDataCol { get; set; }

        public int IndentIncrement { get; set; }

        public PivotBuiltInStyles? BuiltInStyle { get; set; }

        public string CustomTableStyleName { get; set; }

        public bool ShowRowHeaderStyle { get; set; }

        public bool ShowColHeaderStyle { get; set; }

        public bool ShowRowStripes { get; set; }

        public bool ShowColStripes { get; set; }

        public bool ShowLastCol { get; set; }

        // One pivot field over each cache field, made when first asked for.
        internal PivotTableFields PivotFields
        {
            get
            {
                if (m_fields == null)
                {
                    m_fields = new PivotTableFields();
                    foreach (XlsPivotCacheField cacheField in Cache.CacheFields)
                        m_fields.Add(new MellaRio.PivotField(cacheField, this));
                }
                return m_fields;
            }
        }

        internal PivotTableFields InternalFields
        {
            get { return PivotFields; }
        }

        // The fields on the page axis.
        internal PivotTableFields PageFields
        {
            get { return new PivotTableFields(PivotFields.FindAll(pivotField => (pivotField.Axis & AxisTypes.Page) != 0)); }
        }

        // Page and row fields in the order the file lists them.
        internal List<IPivotField> PivotPageFields
        {
            get { return m_pageFields; }
        }

        internal List<IPivotField> PivotRowFields
        {
            get { return m_rowFields; }
        }

        public List<PivotReportFilter> ReportFilters
        {
            get { return m_reportFilters; }
            set { m_reportFilters = value; }
        }

        internal PivotDataFields DataFields
        {
            get { return m_dataFields; }
        }

        internal List<XlsPivotField> GetFieldsByAxis(AxisTypes axis)
        {
            List<XlsPivotField> result = new List<XlsPivotField>();
            foreach (XlsPivotField field in PivotFields)
            {
                if ((field.Axis & axis) != 0)
                    result.Add(field);
            }
            return result;
        }

        // The rowItems / colItems elements kept as read, written back unchanged.
        internal Stream RowItemsStream { get; set; }

        internal Stream ColumnItemsStream { get; set; }

        internal List<int> ColFieldsOrder
        {
            get { return m_colFieldsOrder; }
        }

        internal Dictionary<string, Stream> PreservedElements
        {
            get { return m_preservedElements; }
        }
    }

    // The fields of a pivot table (each a MellaRio.PivotField), found by position or by name.
    internal class PivotTableFields : List<MellaRio.PivotField>
    {
        internal PivotTableFields()
        {
        }

        internal PivotTableFields(IEnumerable<MellaRio.PivotField> fields)
            : base(fields)
        {
        }

        internal MellaRio.PivotField this[string name]
        {
            get { return Find(pivotField => pivotField.Name == name); }
        }
    }
}
