/*
 * Narrows each chart-format property inherited from XlsChartFormat to its MellaRio.Charts wrapper
 * type by casting the base value. Construction is internal and passes the factory and parent to
 * the base.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;

namespace MellaRio.Charts
{
	public class ChartFormat : global::MellaRio.Core.Spreadsheet.Charts.XlsChartFormat
	{
		public ChartSerieDataFormat DataFormatOrNull
		{
			
			get
			{
				// The cast passes a null base value through as null and throws
				// InvalidCastException if the base returns another type.
				return (ChartSerieDataFormat)base.DataFormatOrNull;
			}
		}

		public ChartDropBar FirstDropBar
		{
			
			get
			{
				return (ChartDropBar)base.FirstDropBar;
			}
		}

		public ChartBorder PieSeriesLine
		{
			
			get
			{
				return (ChartBorder)base.PieSeriesLine;
			}
		}

		public ChartDropBar SecondDropBar
		{
			
			get
			{
				return (ChartDropBar)base.SecondDropBar;
			}
		}

		internal ChartFormat(ExcelObjectFactory converter, object parent) : base(converter, parent)
		{
		}
	}
}
