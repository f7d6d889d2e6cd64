/*
 * Works out chart type names from a series' chart format record, and switches a series to a new
 * chart type. The name helpers first check that the format is non-null and of the expected record
 * kind. Several of them then take their flags from the series' default point format when that
 * format has a border, and from the chart format otherwise. SetChartType sets chart.TypeChanging
 * around ApplyChartType, which clears per-series state and then branches on the chart's current
 * type. Cone charts go to ResetFormatsForType, non-bar or single-series charts convert at chart
 * level, and multi-series bar charts try an in-place data format change before a new format is
 * built from the default formats.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core.Spreadsheet.Charts
{
	public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
	{
		/// <summary>
		/// A null format throws ArgumentNullException, and a record kind other than ChartBoppop
		/// throws ArgumentException. PieChartType then maps Normal to Pie, Pie to PieOfPie and Bar
		/// to PieBar, and any other value throws ApplicationException.
		/// </summary>
		private ExcelChartType GetChartTypeForFormat(XlsChartFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException(string.Empty);
			}
			if (format.FormatRecordType != TBIFFRecord.ChartBoppop)
			{
				throw new ArgumentException(string.Empty);
			}
			switch (format.PieChartType)
			{
			case ChartPieType.Normal:
				return ExcelChartType.Pie;
			case ChartPieType.Pie:
				return ExcelChartType.PieOfPie;
			case ChartPieType.Bar:
				return ExcelChartType.PieBar;
			default:
				throw new ApplicationException(string.Empty);
			}
		}

		/// <summary>
		/// Accepts only ChartRadar formats. The text starts from the format's marker flag, but if
		/// the default point format exists and has a border, the text is rebuilt from that format's
		/// marker flag, so the default point format wins.
		/// </summary>
		private string GetSeriesFormatName(XlsChartFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException(string.Empty);
			}
			if (format.FormatRecordType != TBIFFRecord.ChartRadar)
			{
				throw new ArgumentException(string.Empty);
			}
			string text = string.Empty;
			if (format.IsMarker)
			{
				text += string.Empty;
			}
			XlsChartSerieDataFormat defaultFormat = ((XlsChartDataPointsCollection)DataPoints).DefaultPointFormat;
			if (defaultFormat != null && defaultFormat.HasBorder)
			{
				text = string.Empty;
				if (defaultFormat.IsMarker)
				{
					text += string.Empty;
				}
			}
			return text;
		}

		private string GetLineChartTypeName(XlsChartFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException(string.Empty);
			}
			if (format.FormatRecordType != TBIFFRecord.ChartLine)
			{
				throw new ArgumentException(string.Empty);
			}
			// A 3D line format returns the Line3D name at once, without looking at markers,
			// percent or stacking.
			if (format.Is3D)
			{
				return ExcelChartType.Line3D.ToString();
			}
			bool hasBorder = false;
			XlsChartSerieDataFormat defaultFormat = ((XlsChartDataPointsCollection)DataPoints).DefaultPointFormat;
			if (defaultFormat != null && defaultFormat.HasBorder)
			{
				hasBorder = true;
			}
			string text = string.Empty;
			// defaultFormat is dereferenced only when hasBorder is true, and hasBorder is true
			// only when defaultFormat is non-null.
			bool isMarker = hasBorder ? defaultFormat.IsMarker : format.IsMarker;
			if (isMarker)
			{
				text += string.Empty;
			}
			// The percent flag is appended before the stacked flag, so the order of the text
			// follows these checks.
			if (format.ShowAsPercentsLine)
			{
				text += string.Empty;
			}
			if (format.StackValuesLine)
			{
				text += string.Empty;
			}
			return text;
		}

		private string GetScatterChartTypeName(XlsChartFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException(string.Empty);
			}
			if (format.FormatRecordType != TBIFFRecord.ChartScatter)
			{
				throw new ArgumentException(string.Empty);
			}
			// Checked in order: Bubble3D needs a data format with a serie format and Is3DBubbles
			// set, then Bubble, and only then the smoothing, line and marker flags.
			XlsChartSerieDataFormat dataFormat = format.DataFormatOrNull;
			if (dataFormat != null && dataFormat.SerieFormatOrNull != null && dataFormat.Is3DBubbles)
			{
				return ExcelChartType.Bubble3D.ToString();
			}
			if (format.IsBubbles)
			{
				return ExcelChartType.Bubble.ToString();
			}
			XlsChartSerieDataFormat defaultFormat = ((XlsChartDataPointsCollection)DataPoints).DefaultPointFormat;
			bool hasBorder = defaultFormat.HasBorder;
			string text = string.Empty;
			// Smoothing and line are exclusive because of the else-if, so a smoothed series never
			// gets the line part.
			bool isSmoothed = hasBorder ? defaultFormat.IsSmoothed : format.IsSmoothed;
			if (isSmoothed)
			{
				text += string.Empty;
			}
			else if (hasBorder ? defaultFormat.HasBorderLine : format.IsLine)
			{
				text += string.Empty;
			}
			bool isMarker = hasBorder ? defaultFormat.IsMarker : format.IsMarker;
			if (isMarker)
			{
				text += string.Empty;
			}
			// If nothing changed the text from its starting value, the ScatterLine name is
			// returned instead.
			if (text == string.Empty)
			{
				text = ExcelChartType.ScatterLine.ToString();
			}
			return text;
		}

		internal void SetChartType(ExcelChartType type, bool isSeriesCreation)
		{
			// Returns early when the type already matches, except while the workbook is loading,
			// when the type is always applied again.
			if (!workbook.Loading && SerieType == type)
			{
				return;
			}
			chart.TypeChanging = true;
			ApplyChartType(type, isSeriesCreation);
			// chartType is stored only after ApplyChartType returns. If it throws, chartType keeps
			// its old value and TypeChanging stays true.
			chartType = type;
			chart.TypeChanging = false;
		}

		private void ApplyChartType(ExcelChartType type, bool isSeriesCreation)
		{
			// Data points, the data table, both error bar flags and labels are reset before any
			// type switch.
			m_dataPoints.Clear();
			chart.HasDataTable = false;
			HasErrorBarsX = false;
			HasErrorBarsY = false;
			serieLabels.Clear();
			// The branch below depends on the chart's current type, not on the requested one.
			ExcelChartType currentType = chart.ChartType;
			if (Array.IndexOf(XlsChart.ConeChartTypes, currentType) != -1)
			{
				ResetFormatsForType(type);
				return;
			}
			// A chart that is not a bar chart, or that has one series, is converted as a whole
			// through ApplyChartType2.
			if (Array.IndexOf(XlsChart.BarChartTypes, currentType) == -1 || chart.Series.Count == 1)
			{
				chart.ApplyChartType2(type, isSeriesCreation);
				return;
			}
			// A multi-series bar chart can only switch to another bar type; any other type throws
			// ArgumentException.
			if (Array.IndexOf(XlsChart.BarChartTypes, type) == -1)
			{
				throw new ArgumentException(string.Empty);
			}
			XlsChartFormat commonFormat = GetCommonSerieFormat();
			// If the shared format can be adjusted in place, no new format group is made.
			if (TryChangeDataFormat(commonFormat, type))
			{
				return;
			}
			if (type == ExcelChartType.Bubble || type == ExcelChartType.Bubble3D || currentType == ExcelChartType.Bubble3D || currentType == ExcelChartType.Bubble)
			{
				throw new ArgumentException(string.Empty);
			}
			if (Array.IndexOf(XlsChart.BubbleChartTypes, type) != -1)
			{
				chart.PrimaryParentAxis.ClearGridLines();
			}
			ApplyChartFormatForType(type);
		}

		private void ApplyChartFormatForType(ExcelChartType type)
		{
			chart.IsManuallyFormatted = true;
			// The format comes from the primary axis default formats, and the series moves to that
			// format's drawing Z order group.
			XlsChartFormat xlsChartFormat = chart.PrimaryParentAxis.GetDefaultFormats().cjt(type, SerieType, ReservedHandle, chart, this);
			ChartGroup = xlsChartFormat.DrawingZOrder;
		}

		private bool TryChangeDataFormat(XlsChartFormat format, ExcelChartType type)
		{
			if (format == null)
			{
				throw new ArgumentNullException(string.Empty);
			}
			// Returns false when ccp gives different results for the old and new types, which
			// tells the caller to build a new format. Otherwise it adjusts in place and returns
			// true.
			string currentName = XlsChartFormat.ccp(SerieType);
			string newName = XlsChartFormat.ccp(type);
			if (currentName != newName)
			{
				return false;
			}
			// newName is reused to hold the requested type's own name, which is passed to
			// ChangeFormatByTypeName.
			newName = type.ToString();
			XlsChartDataPoint xlsChartDataPoint = (XlsChartDataPoint)m_dataPoints.DefaultDataPoint;
			XlsChartSerieDataFormat dataFormat = xlsChartDataPoint.DataFormatOrNull;
			if (currentName == string.Empty && SerieType != ExcelChartType.RadarFilled && type != ExcelChartType.RadarFilled)
			{
				dataFormat.ChangeRadarDataFormat(type);
				return true;
			}
			if (currentName == string.Empty)
			{
				dataFormat.ChangeScatterDataFormat(type);
				return true;
			}
			if (currentName == string.Empty)
			{
				xlsChartDataPoint.ChangeIntimateBuble(type);
				return true;
			}
			if (currentName == string.Empty)
			{
				ChangeFormatByTypeName(format, type, newName);
				return true;
			}
			// In the last case the type is applied to the shared format only if it differs from
			// the current type.
			if (SerieType != type)
			{
				format.ccw(type, false);
			}
			return true;
		}

		private void ChangeFormatByTypeName(XlsChartFormat format, ExcelChartType type, string typeName)
		{
			// If the format's marker state already equals flag, the type is applied directly.
			// Otherwise the mapped counterpart is applied and the default point's line data format
			// is changed.
			bool flag = typeName.IndexOf(string.Empty) != -1;
			if (format.IsMarker == flag)
			{
				format.ccw(type, false);
				return;
			}
			Dictionary<ExcelChartType, ExcelChartType> dictionary = new Dictionary<ExcelChartType, ExcelChartType>(7);
			FillLineTypeMap(dictionary);
			// FillLineTypeMap adds six pairs, so a type outside them throws KeyNotFoundException
			// here.
			format.ccw(dictionary[type], false);
			XlsChartDataPoint xlsChartDataPoint = (XlsChartDataPoint)DataPoints.DefaultDataPoint;
			xlsChartDataPoint.DataFormat.ChangeLineDataFormat(type);
		}

		private void FillLineTypeMap(Dictionary<ExcelChartType, ExcelChartType> map)
		{
			if (map == null)
			{
				throw new ArgumentNullException(string.Empty);
			}
			// Each line type maps to its marker or non-marker twin with the same stacking, in both
			// directions: Line gives LineMarkers, and LineMarkers gives Line.
			map.Add(ExcelChartType.Line, ExcelChartType.LineMarkers);
			map.Add(ExcelChartType.LineStacked, ExcelChartType.LineMarkersStacked);
			map.Add(ExcelChartType.Line100PercentStacked, ExcelChartType.LineMarkers100PercentStacked);
			map.Add(ExcelChartType.LineMarkersStacked, ExcelChartType.LineStacked);
			map.Add(ExcelChartType.LineMarkers100PercentStacked, ExcelChartType.Line100PercentStacked);
			map.Add(ExcelChartType.LineMarkers, ExcelChartType.Line);
		}

		private void ResetFormatsForType(ExcelChartType type)
		{
			// If a format for this type already exists, the series joins it. Otherwise a new
			// format is created below.
			XlsChartFormat xlsChartFormat = FindSerieFormat(type, UsePrimaryAxis, true);
			XlsChartFormat commonFormat = GetCommonSerieFormat();
			int commonOrder = commonFormat.DrawingZOrder;
			if (xlsChartFormat != null)
			{
				ChartGroup = xlsChartFormat.DrawingZOrder;
				// This count is taken after the series' ChartGroup has been moved, and the old
				// common format is removed when the count is zero.
				if (chartSeries.GetSeriesCountInGroup(commonOrder) == 0)
				{
					chart.PrimaryParentAxis.GetDefaultFormats().Remove(commonFormat);
				}
				TryChangeDataFormat(xlsChartFormat, type);
				// When ble returns the full series count, the chart-level type is set from
				// SerieType.
				if (chartSeries.ble(type, UsePrimaryAxis) == chartSeries.Count)
				{
					chart.ChartType = SerieType;
				}
				return;
			}
			// This is computed before any group changes, while the series is still in the common
			// format's group.
			bool isOnlySerie = chartSeries.GetSeriesCountInGroup(commonOrder) == 1;
			bool isColumn = Array.IndexOf(XlsChart.ColumnChartTypes, type) != -1;
			int count = chart.SecondaryFormats.Count;
			// Column types go to the secondary formats, which must be empty, and the secondary
			// axes are initialized for them.
			if (isColumn && count != 0)
			{
				throw new ArgumentException(string.Empty);
			}
			XlsChartFormatCollection xlsChartFormatCollection;
			if (isColumn)
			{
				xlsChartFormatCollection = chart.SecondaryFormats;
				chart.SecondaryParentAxis.InitializeAxes(true);
			}
			else
			{
				xlsChartFormatCollection = chart.PrimaryFormats;
			}
			xlsChartFormat = new XlsChartFormat((ExcelObjectFactory)ReservedHandle, xlsChartFormatCollection);
			if (isOnlySerie)
			{
				// Toggles the group between 0 and 1, and any nonzero value becomes 0; for example,
				// 0 gives 1 and 3 gives 0.
				ChartGroup = ChartGroup == 0 ? 1 : 0;
				chart.PrimaryParentAxis.GetDefaultFormats().Remove(commonFormat);
			}
			xlsChartFormat.ccw(type, false);
			// The Z order comes from FindOrderByType. The format is added before the series is
			// moved to that group.
			xlsChartFormat.DrawingZOrder = chartSeries.FindOrderByType(type);
			xlsChartFormatCollection.Add(xlsChartFormat);
			ChartGroup = xlsChartFormat.DrawingZOrder;
		}
	}
}
