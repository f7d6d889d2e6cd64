/*
 * Keeps one worksheet's list of chart shapes. The constructor looks up the owning worksheet among
 * the parents and throws if there is none. The add methods create charts through the worksheet's
 * shapes, or take a given chart, and record them in the inner list. Removal takes the entry out of
 * the list first and then tells the chart to remove itself.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
	/// Collection of chart objects.
	/// </summary>
    public class XlsWorksheetChartsCollection : CollectionExtended<object>, IChartShapes
    {
        /// <summary>
        /// Set once by Find in the constructor and never null afterwards, because Find throws
        /// instead.
        /// </summary>
        private XlsWorksheetBase m_worksheet;

        #region Constructors
        internal XlsWorksheetChartsCollection(IApplicationContext parent, object owner)
            : base(parent, owner)
        {
            Find();
        }
        #endregion

        protected internal IChart AddChart()
        {
            IChart chart = this.m_worksheet.Shapes.Add() as IChart;
            this.InnerList.Add(chart);
            return chart;
        }

        /// <summary>
        /// The Contains check means that adding a chart already in the list leaves one entry and
        /// returns that chart.
        /// </summary>
        protected internal IChartShape InnerAddChart(IChartShape chart)
        {
            if (chart == null)
                throw new ArgumentNullException("chart");

            if (!this.InnerList.Contains(chart))
            {
                this.InnerList.Add(chart);
            }
            return chart;
        }

        private void Find()
        {
            // Reads worksheet reference
            this.m_worksheet = this.FindParent(typeof(XlsWorksheetBase), true) as XlsWorksheetBase;
            if (m_worksheet == null)
                throw new ArgumentNullException("Worksheet");
        }

        /// <summary>
		/// Returns <see cref="ChartWrapper">ChartWrapper</see> object at the specified position.
		/// </summary>
                public IChartShape this[int index]
                {
			get
			{
                // Negative or too-large indexes throw; a stored item that is not an IChartShape
                // comes back as null.
                if (index < 0 || index >= this.InnerList.Count)
                    throw new ArgumentOutOfRangeException("index");
                else
                    return this.InnerList[index] as IChartShape;
			}
		}

        /// <summary>
        /// A new shape that is not an IChartShape becomes null after the cast, so InnerAddChart
        /// throws ArgumentNullException.
        /// </summary>
        protected internal IChartShape Add()
        {
            IChartShape chart = m_worksheet.Shapes.Add() as IChartShape;
            return InnerAddChart(chart);
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this.Count)
                throw new ArgumentOutOfRangeException("index");
            else
            {
                IChartShape chart = this.InnerList[index] as IChartShape;
                this.InnerList.RemoveAt(index);
                // This runs after the list entry is gone, so the collection no longer holds the
                // chart when it removes itself.
                chart.Remove();
            }
        }

        public bool Remove(object chart)
        {
            bool retValue = false;
            // When the chart is not held, IndexOf gives -1, nothing changes and false is returned.
            int Index = this.IndexOf(chart);
            if (Index != -1)
            {
                this.RemoveAt(Index);
                retValue = true;
            }
            return retValue;
        }
        #region Methods
        protected internal IChartShape AddChart(IChartShape chart)
        {
            if (chart == null)
            {
                throw new ArgumentNullException("chart");
            }
            this.InnerAddChart(chart);
            // This also registers the chart with the worksheet's shapes; a chart that is not an
            // XlsShape makes the cast throw.
            this.m_worksheet.InnerShapes.AddShape((XlsShape)chart);
            return chart;
        }

        #endregion

    }
}
