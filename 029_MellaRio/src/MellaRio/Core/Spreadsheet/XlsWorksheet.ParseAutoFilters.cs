// Written from its caller XlsWorkbook.ParseAllAutoFilters: after an .xls load, the sheet's AUTOFILTER records (kept
// as read) are read into its auto filters over the filter range, the sheet's built-in _FilterDatabase name.
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal void ParseAutoFilters()
        {
            INamedRange filterDatabase = Names["_FilterDatabase"];
            if (filterDatabase == null || filterDatabase.RefersToRange == null)
            {
                return;
            }
            XlsAutoFiltersCollection filters = (XlsAutoFiltersCollection)m_autoFilters;
            filters.Range = filterDatabase.RefersToRange;
            foreach (IRecordStorage record in m_preservedRecords)
            {
                if (record.TypeCode != TBIFFRecord.AutoFilter)
                {
                    continue;
                }
                byte[] data = ((BiffRecordRaw)record).Data;
                int entry = System.BitConverter.ToUInt16(data, 0);
                if (entry < filters.Count)
                {
                    filters[entry].Parse(data);
                }
            }
        }
    }
}
