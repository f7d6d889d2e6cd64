// Written from its callers (PivotCacheXmlReader, PivotCacheWriter2): the grouping of a pivot cache field (the .xlsx
// fieldGroup element: parent and base field, rangePr or discretePr, groupItems).
using System;
using System.Collections.Generic;
using MellaRio;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    internal class FieldGroupInfo
    {
        private XlsPivotCacheField m_baseField;
        private int m_parentField;
        private byte[] m_discreteIndices;
        private List<string> m_items = new List<string>();
        private bool m_autoStart = true;
        private bool m_autoEnd = true;
        private bool m_isDateRange;
        private bool m_isNumericRange;
        private DateTime m_startDate;
        private DateTime m_endDate;
        private double m_startNumber;
        private double m_endNumber;
        private PivotFieldGroupType m_groupBy = PivotFieldGroupType.None;
        private double m_groupInterval;

        internal FieldGroupInfo(XlsPivotCacheField baseField)
            : this(baseField, -1)
        {
        }

        internal FieldGroupInfo(XlsPivotCacheField baseField, int parentField)
        {
            m_baseField = baseField;
            m_parentField = parentField;
        }

        // Discrete grouping: for each base item, the index of its group; and the group names.
        internal void Set(int[] groupIndices, string[] items)
        {
            m_discreteIndices = new byte[groupIndices.Length];
            for (int i = 0; i < groupIndices.Length; i++)
                m_discreteIndices[i] = (byte)groupIndices[i];
            Set(items);
        }

        // The group names (range grouping has no indices).
        internal void Set(string[] items)
        {
            m_items = items != null ? new List<string>(items) : new List<string>();
        }

        internal int BaseField()
        {
            return m_baseField != null ? m_baseField.Index : -1;
        }

        internal int ParentField()
        {
            return m_parentField;
        }

        internal bool IsDiscrete()
        {
            return m_discreteIndices != null;
        }

        internal byte[] DiscreteIndices()
        {
            return m_discreteIndices;
        }

        internal List<string> DiscreteItems()
        {
            return m_items;
        }

        internal List<string> RangeItems()
        {
            return m_items;
        }

        internal bool IsDateRange()
        {
            return m_isDateRange;
        }

        internal bool IsNumericRange()
        {
            return m_isNumericRange;
        }

        internal bool IsAutoStart()
        {
            return m_autoStart;
        }

        internal void SetAutoStart(bool value)
        {
            m_autoStart = value;
        }

        internal bool IsAutoEnd()
        {
            return m_autoEnd;
        }

        internal DateTime StartDate()
        {
            return m_startDate;
        }

        internal void SetStartDate(DateTime value)
        {
            m_startDate = value;
            m_isDateRange = true;
        }

        internal DateTime EndDate()
        {
            return m_endDate;
        }

        internal void SetEndDate(DateTime value)
        {
            m_endDate = value;
            m_isDateRange = true;
        }

        internal double StartNumber()
        {
            return m_startNumber;
        }

        internal void SetStartNumber(double value)
        {
            m_startNumber = value;
            m_isNumericRange = true;
        }

        internal double EndNumber()
        {
            return m_endNumber;
        }

        internal void SetEndNumber(double value)
        {
            m_endNumber = value;
            m_isNumericRange = true;
        }

        internal PivotFieldGroupType GroupBy()
        {
            return m_groupBy;
        }

        internal void SetGroupBy(PivotFieldGroupType value)
        {
            m_groupBy = value;
        }

        internal double GroupInterval()
        {
            return m_groupInterval;
        }

        internal void SetGroupInterval(double value)
        {
            m_groupInterval = value;
        }
    }
}
