/*
 * Exposes ChartDataTableXls as a public chart type without adding any members of its own.
 */
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartDataTable : ChartDataTableXls
    {
        #region Constructor
        /// <summary>
        /// Internal, so only this assembly creates instances; both arguments go unchanged to the
        /// base constructor.
        /// </summary>
        internal ChartDataTable(ExcelObjectFactory parent, object found)
              : base(parent, found)
        {

        }
        #endregion
    }

}
