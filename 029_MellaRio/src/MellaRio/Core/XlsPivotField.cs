// Written from its callers: a field of a pivot table over one cache field (the .xlsx pivotField / pageField / dataField
// attributes and items read by PivotTableReader and written by PivotTableWriter / PivotTableXmlWriter).
using System.Collections.Generic;
using System.IO;

namespace MellaRio.Core
{
    public interface IPivotField
    {
    }
}

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class XlsPivotField : XlsObject, IPivotField
    {
        private Dictionary<int, PivotItemState> m_itemOptions = new Dictionary<int, PivotItemState>();
        private Dictionary<int, int> m_itemIndexes = new Dictionary<int, int>();

        // Defaults are the ones the writers leave out of the file (ECMA-376 CT_PivotField defaults).
        internal XlsPivotField(IApplicationContext application, object parent)
            : base(application, parent)
        {
            CanDragOff = true;
            CanDragToColumn = true;
            CanDragToData = true;
            CanDragToPage = true;
            CanDragToRow = true;
            ShowNewItemsOnRefresh = true;
            IsShowAllItems = true;
            SubtotalTop = true;
            Compact = true;
            ShowOutline = true;
            ItemsPerPage = 10;
            ItemIndex = -1;
            Subtotals = SubtotalTypes.Default;
        }

        internal XlsPivotField(XlsPivotCacheField cacheField, XlsPivotTable pivotTable)
            : this(pivotTable.AppImplementation, pivotTable)
        {
            CacheField = cacheField;
            if (cacheField != null)
            {
                Name = cacheField.Name;
                FieldIndex = cacheField.Index;
            }
        }

        internal XlsPivotCacheField CacheField { get; private set; }

        public string Name { get; set; }

        public string Caption { get; set; }

        public string SubtotalCaption { get; set; }

        // Page field parts: the cache field index, the selected item, the OLAP hierarchy and its caption.
        public int FieldIndex { get; set; }

        public int ItemIndex { get; set; }

        public int Hierarchy { get; set; }

        public string Cap { get; set; }

        public AxisTypes Axis { get; set; }

        public SubtotalTypes Subtotals { get; set; }

        public PivotFieldSortType? SortType { get; set; }

        public bool DataField { get; set; }

        public int NumberFormatIndex { get; set; }

        public int ItemsPerPage { get; set; }

        public bool IsAutoShow { get; set; }

        public bool Compact { get; set; }

        public bool ShowOutline { get; set; }

        public bool SubtotalTop { get; set; }

        public bool CanDragOff { get; set; }

        public bool CanDragToColumn { get; set; }

        public bool CanDragToData { get; set; }

        public bool CanDragToPage { get; set; }

        public bool CanDragToRow { get; set; }

        public bool ShowNewItemsOnRefresh { get; set; }

        public bool ShowNewItemsInFilter { get; set; }

        public bool ShowBlankRow { get; set; }

        public bool ShowPageBreak { get; set; }

        public bool IsMeasureField { get; set; }

        public bool IsMultiSelected { get; set; }

        public bool IsShowAllItems { get; set; }

        public bool ShowDropDown { get; set; }

        public bool ShowPropAsCaption { get; set; }

        public bool ShowToolTip { get; set; }

        public bool IsDefaultDrill { get; set; }

        public bool IsDataSourceSorted { get; set; }

        public bool IsAllDrilled { get; set; }

        // The autoSortScope element kept as read.
        internal Stream PreservedAutoSort { get; set; }

        // Item options by cache item index (null: an item without options).
        internal Dictionary<int, PivotItemState> ItemOptions
        {
            get { return m_itemOptions; }
        }

        // Cache item index -> position of the item in the field.
        internal Dictionary<int, int> ItemIndexs
        {
            get { return m_itemIndexes; }
        }

        internal void AddItemOption(int itemIndex)
        {
            m_itemOptions.Add(itemIndex, null);
        }

        internal void AddItemOption(int itemIndex, PivotItemState state)
        {
            m_itemOptions.Add(itemIndex, state);
        }
    }
}
