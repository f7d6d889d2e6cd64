// Written from its callers: the sheet's auto filter (MS-XLS AutoFilter record / ECMA-376 Part 1 18.3.2 filterColumn):
// the filter range with one filter column per range column (1-based Index, the xlsx writer writes colId = Index - 1),
// each with two conditions (doper1/doper2), the and/or join, the simple-equality flags and the top-10 settings; read
// by the xlsx sheet reader/writer (WorksheetXmlReaderToExcel, WorksheetXmlWriter5.WriteColumnInfo/.WriteAutoFilter) and XlsAutoFilterCondition.
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using spr6177;

namespace MellaRio.Core
{
    public interface IAutoFilterCondition
    {
        FilterDataType DataType { get; }
        FilterConditionType ConditionOperator { get; }
        string String { get; }
        bool Boolean { get; }
        byte ErrorCode { get; }
        double Double { get; }
    }
}

namespace MellaRio.Core.Spreadsheet
{
    public class XlsAutoFilter
    {
        private readonly XlsAutoFiltersCollection m_autoFilters;
        private readonly XlsAutoFilterCondition m_firstCondition;
        private readonly XlsAutoFilterCondition m_secondCondition;

        internal XlsAutoFilter(XlsAutoFiltersCollection autoFilters, int index)
        {
            m_autoFilters = autoFilters;
            Index = index;
            m_firstCondition = new AutoFilterCondition(autoFilters);
            m_secondCondition = new AutoFilterCondition(autoFilters);
        }

        // The column of the filter range the filter is on (1 = the first).
        public int Index { get; set; }

        public IAutoFilterCondition FirstCondition
        {
            get { return m_firstCondition; }
        }

        public IAutoFilterCondition SecondCondition
        {
            get { return m_secondCondition; }
        }

        public bool HasFirstCondition
        {
            get { return m_firstCondition.DataType != FilterDataType.NotUsed; }
        }

        public bool HasSecondCondition
        {
            get { return m_secondCondition.DataType != FilterDataType.NotUsed; }
        }

        // Both conditions must hold (fJoin clear), else either.
        public bool IsAnd { get; set; }

        // The first / second condition is a simple equality (fSimple1 / fSimple2).
        public bool IsSimple1 { get; set; }

        public bool IsSimple2 { get; set; }

        public bool IsTop10Items { get; set; }

        public bool IsTop10Percent { get; set; }

        // Top (true) or bottom items (fTop).
        public bool ShowTopItem { get; set; }

        // The number of top/bottom items or percent (wTop10).
        public int Top10Items { get; set; }

        // The column filters the rows (set once a condition is given).
        public bool IsFiltered { get; private set; }

        internal void EnabledFilter()
        {
            IsFiltered = true;
        }

        // Puts the operator into the condition holding the value (the first when it holds it or is unused, else the
        // second) and marks an equality as simple. index is the filter's place in its collection.
        internal void SetOrCreateCondition(FilterConditionType conditionOperator, FilterDataType dataType, object value, int index)
        {
            bool first = !HasFirstCondition || SameValue(m_firstCondition, dataType, value);
            XlsAutoFilterCondition condition = first ? m_firstCondition : m_secondCondition;
            condition.ConditionOperator = conditionOperator;
            bool simple = conditionOperator == FilterConditionType.Equal;
            if (first)
                IsSimple1 = simple;
            else
                IsSimple2 = simple;
        }

        // Reads an AUTOFILTER record's data (MS-XLS AutoFilter): iEntry (2 bytes), the flags (wJoin 2 bits, 0 = and;
        // fSimple1, fSimple2, fTopN, fTop, fPercent, wTopN 9 bits), doper1 and doper2 (10 bytes each), then the
        // text of each string condition in turn (XLUnicodeStringNoCch, its cch in the DOPER).
        internal void Parse(byte[] data)
        {
            int flags = System.BitConverter.ToUInt16(data, 2);
            IsAnd = (flags & 0x3) == 0;
            IsSimple1 = (flags & 0x4) != 0;
            IsSimple2 = (flags & 0x8) != 0;
            IsTop10Items = (flags & 0x10) != 0;
            ShowTopItem = (flags & 0x20) != 0;
            IsTop10Percent = (flags & 0x40) != 0;
            Top10Items = flags >> 7;
            int offset = 4 + 2 * DoperRecord.Size;
            m_firstCondition.ReadFromRecord(ReadDoper(data, 4, ref offset));
            m_secondCondition.ReadFromRecord(ReadDoper(data, 4 + DoperRecord.Size, ref offset));
            if (HasFirstCondition || HasSecondCondition || IsTop10Items)
                EnabledFilter();
        }

        private static DoperRecord ReadDoper(byte[] data, int doperOffset, ref int offset)
        {
            string text = null;
            if (data[doperOffset] == (byte)DoperRecord.DOPERDataType.String)
            {
                int cch = data[doperOffset + 6];
                bool highByte = (data[offset] & 1) != 0;
                offset++;
                char[] chars = new char[cch];
                for (int i = 0; i < cch; i++)
                    chars[i] = highByte ? (char)System.BitConverter.ToUInt16(data, offset + 2 * i) : (char)data[offset + i];
                offset += highByte ? 2 * cch : cch;
                text = new string(chars);
            }
            return new DoperRecord(data, doperOffset, text);
        }

        private static bool SameValue(XlsAutoFilterCondition condition, FilterDataType dataType, object value)
        {
            if (condition.DataType != dataType)
                return false;
            if (value is double)
                return condition.Double == (double)value;
            return condition.String == value as string;
        }
    }
}

namespace MellaRio
{
    /// <summary>
    /// Represents an auto filter of a worksheet column.
    /// </summary>
    public class AutoFilter : XlsAutoFilter
    {
        internal AutoFilter(XlsAutoFiltersCollection autoFilters, int index)
            : base(autoFilters, index)
        {
        }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsAutoFiltersCollection : CollectionExtended<XlsAutoFilter>, IAutoFilters
    {
        private IXLSRange m_range;

        internal XlsAutoFiltersCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal XlsWorksheet Worksheet
        {
            get { return FindParent(typeof(XlsWorksheet), true) as XlsWorksheet; }
        }

        // The filter range; setting it makes one filter per column of the range.
        public IXLSRange Range
        {
            get { return m_range; }
            set
            {
                m_range = value;
                Clear();
                if (value == null)
                    return;
                for (int column = value.Column; column <= value.LastColumn; column++)
                    Add(new AutoFilter(this, column - value.Column + 1));
            }
        }

        object IAutoFilters.this[int index]
        {
            get { return this[index]; }
        }
    }
}
