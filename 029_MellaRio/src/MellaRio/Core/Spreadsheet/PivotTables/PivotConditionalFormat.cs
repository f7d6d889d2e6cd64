// Written from its callers (PivotTableReader.ReadConditionalFormats/ReadConditionalFormat read it, PivotTableWriter
// WriteConditionalFormats/WriteConditionalFormat write it): a conditionalFormat of a pivot table definition (priority, scope,
// type, the pivotAreas node kept as read, the extLst settings) and the table's list of them.
using System.Collections.Generic;
using System.IO;
using MellaRio;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    internal class PivotConditionalFormat
    {
        private int m_priority;
        private ConditionalFormatScope m_scope;
        private ConditionalTopNType m_topType;
        private PivotFieldSettingsList m_pivotAreas;
        private Stream m_pivotAreasStream;
        private PivotFieldSettingsList m_extendedReaderSet;

        internal int Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        internal ConditionalFormatScope Scope
        {
            get { return m_scope; }
            set { m_scope = value; }
        }

        internal ConditionalTopNType TopType
        {
            get { return m_topType; }
            set { m_topType = value; }
        }

        internal PivotFieldSettingsList PivotAreas
        {
            get { return m_pivotAreas; }
            set { m_pivotAreas = value; }
        }

        internal Stream PivotAreasStream
        {
            get { return m_pivotAreasStream; }
            set { m_pivotAreasStream = value; }
        }

        internal PivotFieldSettingsList ExtendedReaderSet
        {
            get { return m_extendedReaderSet; }
            set { m_extendedReaderSet = value; }
        }
    }

    internal class PivotConditionalFormatCollection : List<PivotConditionalFormat>
    {
    }

    public partial class XlsPivotTable
    {
        private PivotConditionalFormatCollection m_pivotConditionalFormats = new PivotConditionalFormatCollection();

        internal PivotConditionalFormatCollection PivotConditionalFormats
        {
            get { return m_pivotConditionalFormats; }
        }
    }
}
