/*
 * Part of the chart sheet class: it detects series orientation while parsing, switches chart
 * types, deep-copies a chart and maintains its font indexes, axes, gridlines and external
 * references. The full Clone overload copies the base sheet state and reattaches it to the new
 * parent. It then clones each owned part with the copy as its new owner, passing the font-index
 * and name maps so the copied parts point at the target workbook's fonts and names. Reference
 * marking and reference updating both visit the series, the primary and secondary axis groups, and
 * the title, in that order.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;
using System.Drawing;
using System.Collections;
using MellaRio;
using System.Collections.Generic;


using MellaRio.Core;
using Spire.License;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet.Charts;
namespace MellaRio.Core.Spreadsheet.Charts
{
	public partial class XlsChart : XlsWorksheetBase, IChart, INamedRange2, IDisposeHandle, ICloneParent
	{
		/// <summary>
		/// Sets includeHiddenRows from whether the first series' Values range is a single-line
		/// range. It falls back to false when there are no series or when that first series has no
		/// Values.
		/// </summary>
		public void DetectIsInRowOnParsing()
		{
			IXLSRange values = null;
			if (chartSeries.Count == 0)
			{
				includeHiddenRows = false;
				return;
			}
			values = chartSeries[0].Values;
			if (values == null)
			{
				includeHiddenRows = false;
				return;
			}
			includeHiddenRows = IsSingleLineRange(values);
		}
		/// <summary>
		/// Does nothing when the chart already has the requested type. Otherwise TypeChanging stays
		/// true for the whole ApplyChartType call, DestinationType is set before it, and
		/// detectedChartType is only recorded once it returns.
		/// </summary>
		internal void ApplyChartType2(ExcelChartType chartType, bool flag)
		{
			if (ChartType == chartType)
				return;
			TypeChanging = true;
			DestinationType = chartType;
			ApplyChartType(chartType, flag);
			detectedChartType = chartType;
			TypeChanging = false;
		}
		/// <summary>
		/// Returns the given flags with Scenarios added and every other bit kept.
		/// </summary>
		protected override SheetProtectionType PrepareProtectionOptions(SheetProtectionType options)
		{
			int total = (int)(options | SheetProtectionType.Scenarios);
			options = (SheetProtectionType)total;
			return (SheetProtectionType)total;
		}
		/// <summary>
		/// Builds the copy with no name or font maps. Only a chart that is not embedded is then
		/// added to its workbook's InnerCharts collection.
		/// </summary>
		public override object Clone(object parent)
		{
			XlsChart cloned = Clone(null, parent, null);
			if (!isEmbedded)
			{
				cloned.ParentWorkbook.InnerCharts.AddInternal(cloned);
			}
			return cloned;
		}
		/// <summary>
		/// Parent and workbook are set on the copy before any part is cloned with the copy as
		/// owner. Format records are remapped right after they are copied, and Fontx records right
		/// after the record groups are copied, so the copy's font indexes come from dicFontIndexes.
		/// </summary>
		public XlsChart Clone(Dictionary<string, string> hashNewNames, object parent, Dictionary<int, int> dicFontIndexes)
		{
			XlsChart cloned = (XlsChart)(base.Clone(parent));
			cloned.SetParent(parent);
			cloned.ResolveWorkbook();
			cloned.formatRecords = ArrayCloner.CloneList<ChartFbiRecord>(formatRecords);
			if (formatRecords != null)
				cloned.RemapFormatFonts(dicFontIndexes);
			if (cfn != null)
				cloned.cfn = ArrayCloner.CloneBiffRecordList(cfn);
			if (chartOptions != null)
				cloned.chartOptions = (ChartSheetPropsRecord)(chartOptions.Clone());
			if (plotArea != null)
				cloned.plotArea = (XlsChartPlotArea)(plotArea.Clone(cloned));
			if (dataTable != null)
				cloned.dataTable = dataTable.Clone(cloned);
			if (frameFormat != null)
				cloned.frameFormat = frameFormat.Clone(cloned);
			if (biffRecordGroups != null)
			{
				cloned.biffRecordGroups = biffRecordGroups.CloneAll();
				cloned.UpdateChartFontXIndexes(dicFontIndexes);
			}
			if (pageSetup != null)
				cloned.pageSetup = pageSetup.Clone(cloned);
			cloned.chartAreaProps = (ChartPosRecord)(ArrayCloner.CloneObject(chartAreaProps));
			if (floorFormat != null)
				cloned.floorFormat = floorFormat.Clone(cloned);
			cloned.chartFormat = (PlotGrowthRecord)(ArrayCloner.CloneObject(chartFormat));
			if (chartSeries != null)
				cloned.chartSeries = chartSeries.Clone(cloned, hashNewNames, dicFontIndexes);
			if (m_title != null)
				cloned.m_title = (XlsChartTextArea)(m_title.Clone(cloned, dicFontIndexes, hashNewNames));
			if (primaryAxes != null)
				cloned.primaryAxes = primaryAxes.Clone(cloned, dicFontIndexes, hashNewNames);
			if (secondaryAxes != null)
				cloned.secondaryAxes = secondaryAxes.Clone(cloned, dicFontIndexes, hashNewNames);
			if (legend != null)
				cloned.legend = legend.Clone(cloned, dicFontIndexes, hashNewNames);
			return cloned;
		}
		/// <summary>
		/// While parsing, the switch happens only when there are secondary formats, at most one
		/// primary format, and that format needs a secondary axis. Outside parsing it always
		/// happens.
		/// </summary>
		public void ChangePrimaryAxis(bool isParsing)
		{
			if (isParsing)
			{
				if (SecondaryFormats.Count == 0)
					return;
				if (PrimaryFormats.Count > 1)
					return;
				if (!PrimaryFormats.NeedSecondaryAxis)
					return;
			}
			PrimaryParentAxis.GetDefaultFormats().ChangeCollections();
		}
		/// <summary>
		/// Each format record's font index is replaced by the map's value, e.g. a map of 5→7 turns
		/// index 5 into 7. A null map or null record list leaves everything unchanged.
		/// </summary>
		internal void RemapFormatFonts(IDictionary dicFontIndexes)
		{
			int chartFormatCount = 0;
			if (formatRecords == null)
			{
				return;
			}
			if (dicFontIndexes != null)
			{
				chartFormatCount = formatRecords.Count;
				int i = 0;
				while (i < chartFormatCount)
				{
					ChartFbiRecord cf = formatRecords[i];
					int oldIndex = cf.GetFontIndex();
					int newIndex = (int)dicFontIndexes[oldIndex];
					cf.SetFontIndex((ushort)newIndex);
					i++;
				}
			}
		}
		/// <summary>
		/// Scans every record in every group but changes only ChartFontxRecord entries. Indexes
		/// that are not keys in the map keep their value.
		/// </summary>
		public void UpdateChartFontXIndexes(IDictionary dicFontIndexes)
		{
			if (dicFontIndexes == null)
				return;
			if (biffRecordGroups == null)
				return;
			int k;
			for (k = 0; k < biffRecordGroups.Count; k++)
			{
				List<BiffRecordRaw> records = biffRecordGroups.GetByIndex(k);
				if (records == null)
					continue;
				int j;
				for (j = 0; j < records.Count; j++)
				{
					ChartFontxRecord font = records[j] as ChartFontxRecord;
					if (font == null)
						continue;
					int num = font.FontIndex;
					if (!dicFontIndexes.Contains(num))
						continue;
					int iNewFontIndex = (int)dicFontIndexes[num];
					font.FontIndex = (ushort)iNewFontIndex;
				}
			}
		}
		/// <summary>
		/// For a single-type chart, gridlines are supported unless that type is in
		/// BubbleChartTypes. For a combination chart, one series of a bubble type is enough to
		/// return false.
		/// </summary>
		public bool CheckForSupportGridLine()
		{
			ExcelChartType type = ChartType;
			XlsChartSeries series = chartSeries;
			if (type != ExcelChartType.CombinationChart)
				return Array.IndexOf<ExcelChartType>(BubbleChartTypes, type) == -1;
			int i;
			for (i = 0; i < series.Count; i++)
			{
				IChartSerie serie = series[i];
				if (Array.IndexOf<ExcelChartType>(BubbleChartTypes, serie.SerieType) != -1)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Clears major and minor gridlines on the primary series, category and value axes. When
		/// the value axis exists and the type is not a bubble type, it then gets major gridlines
		/// back.
		/// </summary>
		public void SetToDefaultGridlines(ExcelChartType type)
		{
			IChartAxis axis = primaryAxes.GetSeriesAxis();
			if (axis != null)
			{
				axis.HasMinorGridLines = false;
				axis.HasMajorGridLines = false;
			}
			axis = primaryAxes.GetCategoryAxis();
			if (axis != null)
			{
				axis.HasMinorGridLines = false;
				axis.HasMajorGridLines = false;
			}
			axis = primaryAxes.GetValueAxis();
			if (axis != null)
			{
				axis.HasMinorGridLines = false;
				axis.HasMajorGridLines = false;
			}
			if (axis != null && Array.IndexOf<ExcelChartType>(BubbleChartTypes, type) == -1)
				axis.HasMajorGridLines = true;
		}
		/// <summary>
		/// Only the series hold formulas that this override adjusts.
		/// </summary>
		public override void UpdateFormula(int iCurIndex, int iSourceIndex, Rectangle sourceRect, int iDestIndex, Rectangle destRect)
		{
			chartSeries.UpdateFormula(iCurIndex, iSourceIndex, sourceRect, iDestIndex, destRect);
		}
		public override void MarkUsedReferences(bool[] usedItems)
		{
			if (chartSeries != null)
				chartSeries.ble(usedItems);
			if (primaryAxes != null)
				primaryAxes.MarkAllUsedReferences(usedItems);
			if (secondaryAxes != null)
				secondaryAxes.MarkAllUsedReferences(usedItems);
			if (m_title != null)
				m_title.byc(usedItems);
		}
		public override void UpdateReferenceIndexes(int[] arrUpdatedIndexes)
		{
			if (chartSeries != null)
				chartSeries.ble(arrUpdatedIndexes);
			if (primaryAxes != null)
				primaryAxes.UpdateAllReferenceIndexes(arrUpdatedIndexes);
			if (secondaryAxes != null)
				secondaryAxes.UpdateAllReferenceIndexes(arrUpdatedIndexes);
			if (m_title != null)
				m_title.byc(arrUpdatedIndexes);
		}
		/// <summary>
		/// Applies only when secondary axes are present. RemoveAxis(true) runs when
		/// IsCategoryAxisAvail is set, and RemoveAxis(false) runs when IsValueAxisAvail is set.
		/// </summary>
		internal void ApplyAxisVisibility()
		{
			if (!IsSecondaryAxes)
				return;
			if (IsCategoryAxisAvail)
				secondaryAxes.RemoveAxis(true);
			if (IsValueAxisAvail)
				secondaryAxes.RemoveAxis(false);
		}
		/// <summary>
		/// The truncated integer part goes into bytes 2–3 and the fraction times 100000 into bytes
		/// 0–1. When that product exceeds 65535 it is divided by 10. Example: 2.5 gives 2 and
		/// 50000, so the result is 2·65536+50000 = 181072. For 1.75, 75000 is too big, so the low
		/// half stores 7500.
		/// </summary>
		internal static int PackDoubleToInt(double value)
		{
			ushort integral = (ushort)value;
			double d = (value - integral) * 100000;
			if (d > (double)UInt16.MaxValue)
				d /= 10;
			byte[] intOneBin = BitConverter.GetBytes(integral);
			byte[] intTwoBin = BitConverter.GetBytes((ushort)d);
			byte[] resultBin = new byte[4];
			intOneBin.CopyTo(resultBin, 2);
			intTwoBin.CopyTo(resultBin, 0);
			return BitConverter.ToInt32(resultBin, 0);
		}
		/// <summary>
		/// The low half becomes a fraction by dividing it by 10 raised to its digit count, and the
		/// high half is the integer part. Example: 181072 splits into 50000 (five digits, so 0.5)
		/// and 2, giving 2.5. Likewise 7500 gives 0.75.
		/// </summary>
		internal static double UnpackIntToDouble(int value)
		{
			byte[] bytes = BitConverter.GetBytes(value);
			int part1 = BitConverter.ToUInt16(bytes, 0);
			int part2 = BitConverter.ToUInt16(bytes, 2);
			int val2 = part1 == 0 ? 0 : (int)Math.Log10(part1) + 1;
			double total = Math.Abs(part2) + part1 / Math.Pow(10, val2);
			if (part2 != 0)
				total *= Math.Sign(part2);
			return total;
		}
		/// <summary>
		/// The new axis is built on the primary axes group and registered there through
		/// SetSeriesAxis before it is returned.
		/// </summary>
		internal XlsChartSeriesAxis CreateSeriesAxis()
		{
			ChartAxesGroup host = primaryAxes;
			ChartSeriesAxis axis = new ChartSeriesAxis(AppImplementation, primaryAxes, AxisType.Serie);
			XlsChartSeriesAxis result = axis;
			host.SetSeriesAxis(axis);
			return result;
		}
	}
}
