using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Charts
{
    public class ChartSeries : XlsChartSeries
    {
        #region Constructors Internal
        internal ChartSeries(ExcelObjectFactory e, Object parent) : base(e, parent) { }
        #endregion

        #region Methods Public

        /// <summary>
        /// Adds new instance if <see cref="ChartSerie"/>
        /// to current list of series.
        /// </summary>
        /// <param name="serieToAdd">Serie to add.</param>
        /// <returns>Returns added serie.</returns>
        public new ChartSerie Add(ChartSerie serieToAdd)
        {
            return (ChartSerie)base.Add(serieToAdd);
        }

        // called by nothing built; XlsChartSeries holds no ClearDataFormats
#if MELLARIO_CLEARDATAFORMATS_UNUSED
        /// <summary>
        /// Clears sorecified format in series
        /// </summary>
        /// <param name="format">point format</param>
        public void ClearDataFormats(ChartSerieDataFormat format)
        {
            base.ClearDataFormats(format);
        }       
#endif
        #endregion


        #region Properties Public

        /// <summary>
        /// Gets instance   of <see cref="ChartSerie"/>
        /// by it's index.
        /// </summary>
        public new ChartSerie this[Int32 index]
        {
            get { return (ChartSerie)List[index]; }
        }

        /// <summary>
        /// Gets instance of <see cref="ChartSerie"/>
        /// by it's name.
        /// </summary>
        public new ChartSerie this[String name]
        {
            get
            {
                ChartSerie result = null;
                int i = 0, iCount = Count;

                while (i < iCount)
                {
                    result = (ChartSerie)List[i];

                    if (result.Name == name)
                        return result;

                    i++;
                }

                return null;
            }
        }

        #endregion

        #region Overrides Public

        /// <summary>
        /// Adds new chart serie with generated name to current series.
        /// </summary>
        /// <returns>Returns added instance of <see cref="XlsChartSerie"/></returns>
        public new ChartSerie Add()
        {
            ChartSerie result = new ChartSerie((ExcelObjectFactory)ReservedHandle, this);
            result.SetDefaultName(base.GenerateSerieName());
            result.IsDefaultName = true;

            return Add(result);
        }

        /// <summary>
        /// Adds new chart serie with specified name to current series.
        /// </summary>
        /// <param name="name">New serie name.</param>
        /// <returns>Returns added instance of <see cref="XlsChartSerie"/></returns>
        public new ChartSerie Add(String name)
        {
            ChartSerie result = new ChartSerie((ExcelObjectFactory)ReservedHandle, this);
            result.Name = name;

            if (Count == 0)
                m_chart.ChartTitle = name;

            return Add(result);
        }

        /// <summary>
        /// Adds new chart serie with generated name to current series
        /// with specified <see cref="ChartType"/>.
        /// </summary>
        /// <param name="serieType">Serie type to add.</param>
        /// <returns>Returns added instance of <see cref="XlsChartSerie"/></returns>
        public new ChartSerie Add(ExcelChartType serieType)
        {
            ChartSerie result = Add();
            result.SerieType = serieType;

            return result;
        }

        /// <summary>
        /// Adds new chart serie with specified name to current series
        /// with specified <see cref="ChartType"/>.
        /// </summary>
        /// <param name="serieType">Serie type to add.</param>
        /// <returns>Returns added instance of <see cref="XlsChartSerie"/></returns>
        public new ChartSerie Add(String name, ExcelChartType serieType)
        {
            ChartSerie result = Add(name);
            result.SerieType = serieType;

            return result;
        }

        #endregion
    }
}
