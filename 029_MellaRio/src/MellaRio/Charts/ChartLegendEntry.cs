/*
 * Exposes the text area of a legend entry as the chart-level ChartTextArea type. Both constructors
 * pass straight to the base, which builds a new entry or reads one from a record list.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartLegendEntry : XlsChartLegendEntry
    {
        #region Constructors
        internal ChartLegendEntry(ExcelObjectFactory e, Object parent, int iIndex) : base(e, parent, iIndex) { }
        internal ChartLegendEntry(ExcelObjectFactory e, Object parent, int iIndex, IList<Core.Parser.Biff_Records.BiffRecordRaw> arrRecords, ref int iCurrent) : base(e, parent, iIndex, arrRecords, ref iCurrent) { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the text area.
        /// </summary>
        public ChartTextArea TextArea
        {
            // Reading this property marks the entry as formatted and not deleted.
            get { return (ChartTextArea)base.TextArea; }
        }
        #endregion
    }
}
