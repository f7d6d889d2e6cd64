using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    /// <summary>
    /// Represents a chart point or set of points in a series.
    /// </summary>
    public class ChartSerieDataFormat : XlsChartSerieDataFormat
    {
        #region Constructor
        internal ChartSerieDataFormat(ExcelObjectFactory parent, object found)
            : base(parent, found)
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets a <see cref="MellaRio.Charts.ChartInterior"/> object that represents the interior of a chart area.
        /// </summary>
        public new ChartInterior AreaProperties
        {
            get
            {
                return base.AreaProperties as ChartInterior;
            }
        }

        /// <summary>
        /// Gets a <see cref="MellaRio.Charts.ChartBorder"/> object that represents the border of a <see cref="MellaRio.Charts.ChartArea"/> object.
        /// </summary>
        public new ChartBorder LineProperties
        {
            get
            {
                return base.LineProperties as ChartBorder;
            }
        }

        /// <summary>
        /// Gets the parent <see cref="MellaRio.Charts.ChartSerie"/> object.
        /// </summary>
        public new ChartSerie ParentSerie
        {
            get
            {
                return (ChartSerie)base.ParentSerie;
            }
        }

        /// <summary>
        /// Gets the parent chart object.
        /// </summary>
        public new XlsChart ParentChart
        {
            get
            {
                return ParentXlsChart;
            }
        }
        #endregion
    }
}
