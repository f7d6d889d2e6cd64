/*
 * Exposes XlsPivotTable publicly under this namespace without adding any behaviour, and only code
 * inside the assembly can construct it.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;

namespace MellaRio
{
    /// <summary>
    /// Represents a PivotTable in XLS document.
    /// </summary>
    public class PivotTable : XlsPivotTable
    {
        #region Constructors

        /// <summary>
        /// Passes the factory and parent record straight to the base constructor.
        /// </summary>
        internal PivotTable(ExcelObjectFactory worksheet, object parentRecord)
            : base(worksheet, parentRecord)
        {
        }

        /// <summary>
        /// Also passes a record index and range to the matching base constructor.
        /// </summary>
        internal PivotTable(ExcelObjectFactory worksheet, object parentRecord, int recordIndex, IXLSRange range)
            : base(worksheet, parentRecord, recordIndex, range)
        {
        }

        #endregion
    }
}
