using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

namespace MellaRio.Collections
{
	/// <summary>
	/// Collection of chart objects.
	/// </summary>
	public class WorksheetChartsCollection : XlsWorksheetChartsCollection
	{
		internal WorksheetChartsCollection(ExcelObjectFactory parent, object owner)
			: base(parent, owner)
		{ }

		/// <summary>
		/// Adds a new <see cref="Chart">Chart</see> to the collection.
		/// </summary>
        /// <returns>New <see cref="Chart">Chart</see> object.</returns>
		public new Chart Add()
		{
			return (Chart)base.Add();
		}

		/// <summary>
		/// Adds a new <see cref="Chart">Chart</see> to the collection with specified chart type.
		/// </summary>
		/// <param name="chartType">Type of chart.</param>
		/// <returns>New <see cref="Chart">Chart</see> object.</returns>
		public Chart Add(ExcelChartType chartType)
		{
			Chart newChart = (Chart)base.Add();
			newChart.ChartType = chartType;
			return newChart;
		}

		/// <summary>
		/// Returns <see cref="Chart">Chart</see> object at the specified position.
		/// </summary>
		public new Chart this[int index]
		{
			get
			{
				return (Chart)base[index];
			}
		}
	}
}
