/*
 * Exposes the pivot field type in this namespace; both constructors only forward to the
 * XlsPivotField base.
 */
using MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio
{
    public class PivotField : XlsPivotField
    {
        internal PivotField(ExcelObjectFactory application, object parent)
            : base(application, parent)
        {
        }

        internal PivotField(XlsPivotCacheField cacheField, XlsPivotTable pivotTable)
            : base(cacheField, pivotTable)
        {
        }
    }
}
