using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    /// <summary>
    /// including the axes, the category labels, the series name, and the data labels.
    /// </summary>
    public partial class ChartPlotArea : XlsChartPlotArea
    {
        #region Constructors Internal
        internal ChartPlotArea(ExcelObjectFactory e, Object parent) : base(e, parent) { }
        internal ChartPlotArea(ExcelObjectFactory e, Object parent, ExcelChartType type) : base(e, parent, type) { }
        internal ChartPlotArea(ExcelObjectFactory e, Object parent, IList<Core.Parser.Biff_Records.BiffRecordRaw> arrRecords, ref int iCurrent) : base(e, parent, arrRecords, ref iCurrent) { }
        #endregion

        #region Properties Public

        /// <summary>
        /// Gets border of chart plot area.
        /// </summary>
        public ChartBorder Border
        {
            get
            {
                if (m_border == null)
                    m_border = new ChartBorder((ExcelObjectFactory)ReservedHandle, this);

                return (ChartBorder)m_border;
            }
        }

        /// <summary>
        /// Gets interior of chart plot area.
        /// </summary>
        public ChartInterior Interior
        {
            get
            {
                if (m_interior == null)
                    m_interior = new ChartInterior((ExcelObjectFactory)ReservedHandle, this);

                return (ChartInterior)m_interior;
            }
        }

        /// <summary>
        /// Inner Workbook instance.
        /// </summary>
        public Workbook Workbook
        {
            get { return base.Workbook.InnerWorkBook; }
        }

        #endregion
    }
}
