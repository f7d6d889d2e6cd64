// Written from its callers (XlsPivotCachesCollection.Add, PivotTableCollection.Add) and its sibling MellaRio/PivotTable.cs:
// the public pivot cache over a worksheet range.
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio
{
    /// <summary>
    /// Represents a pivot cache built from a worksheet range.
    /// </summary>
    public class PivotCache : XlsPivotCache
    {
        /// <summary>
        /// As in PivotTable: the factory is passed on as the application context.
        /// </summary>
        internal PivotCache(ExcelObjectFactory application, object parent, CellRange range)
            : base(application, parent)
        {
            SourceType = DataSourceType.Worksheet;
            SourceRange = range;
        }
    }
}
