/*
 * Configures error bars for one chart series, reads a series' BIFF record block into its fields,
 * builds defaults for a new series, chooses 3D shape formatting and rewrites link records when
 * ranges change. Parsing starts at the series record, requires a Begin record, and hands each
 * child record up to the matching End to a helper that advances the shared index itself. Link
 * records live in linkLookup, keyed by link type, and data formats are attached to entries of
 * DataPoints. The workbook, chart and chartSeries fields that parsing relies on are set by
 * FindParents, which looks them up among the object's parents.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;


using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Converter;
using MellaRio.Charts;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts
{
	/// <summary>
	/// Represents a single series in a Chart object.
	/// </summary>
	public partial class XlsChartSerie : XlsObject, IChartSerie, INamedRange2, IRefreshable
	{
		#region IChartSerie Members
        /// <summary>
        /// Creates an error bar for the serie
        /// </summary>
        /// <param name="bIsY">Y axis flag</param>
        /// <param name="plusRange">A sum range of value</param>
        /// <param name="minusRange">A sub a range of value</param>
        public IChartErrorBars ErrorBar(bool bIsY, IXLSRange plusRange, IXLSRange minusRange)
        {
            ErrorBars chartErrorBar = null;
            // At least one of the two ranges is required. The bars returned are the stored
            // xErrorBars or yErrorBars object rather than a new one, so a second call reconfigures
            // the same bars, and a null range leaves the earlier range in place.
            bool hasPlusRange = plusRange != null, hasMinusRange = minusRange != null;
            if (hasPlusRange == false && hasMinusRange == false)
            {
                throw new ArgumentException("");
            }
            // The direction turns on the matching HasErrorBars flag, picks the stored bars for
            // that axis and gives them a default NumberValue that differs by axis.
            if (bIsY)
            {
                HasErrorBarsY = true;
                chartErrorBar = yErrorBars;
                ((IChartErrorBars)chartErrorBar).NumberValue = 10d;
            }
            else
            {
                HasErrorBarsX = true;
                chartErrorBar = xErrorBars;
                ((IChartErrorBars)chartErrorBar).NumberValue = 1d;
            }
            if (hasPlusRange)
            {
                ((IChartErrorBars)chartErrorBar).PlusRange = plusRange;
            }
            if (hasMinusRange)
            {
                ((IChartErrorBars)chartErrorBar).MinusRange = minusRange;
            }
            ((IChartErrorBars)chartErrorBar).Border.UseDefaultFormat = true;
            chartErrorBar.IsDefaultSet = true;
            return chartErrorBar;
        }
        #endregion
        #region Private methods
        #region Parsing
        #region Parsing records
        private void ParseSeries(IList<BiffRecordRaw> arrRecords, ref int iRecordIndex)
		{
		    BiffRecordRaw record = null;
			// Expects iRecordIndex to point at a series record; on return it points just past the
			// End record that closes this series.
			if (arrRecords == null )
				throw new ArgumentNullException("arrRecords");
			
			record = arrRecords[iRecordIndex];
			record.CheckTypeCode(TBIFFRecord.ChartSeries);
			SetSerieRecord((SeriesRecord)arrRecords[iRecordIndex]);
			++iRecordIndex;

			record = arrRecords[iRecordIndex];
			if (record.TypeCode != TBIFFRecord.Begin)
				throw new ArgumentOutOfRangeException("arrRecords");
			++iRecordIndex;
			// Both collections are cleared before the children are read. ParseLinkRecords throws
			// on a duplicate link type, so each link type may appear only once inside one series
			// block.
			linkLookup.Clear();
			m_dataPoints.Clear();

			for(record = arrRecords[iRecordIndex]; 
				record.TypeCode != TBIFFRecord.End; 
				record = arrRecords[iRecordIndex])
			{
				TBIFFRecord TypeCode = record.TypeCode;

    		    // Cases ending in continue have helpers that move iRecordIndex past everything
    		    // they read. Any other record, including ChartSeriesText, falls through to the
    		    // single-step advance below the switch.
    		    switch (TypeCode)
				{
					case TBIFFRecord.ChartAI:
						ParseLinkRecords(arrRecords, ref iRecordIndex);
						continue;
					case TBIFFRecord.ChartDataFormat:
                        XlsChartSerieDataFormat dataPoint = new ChartSerieDataFormat((ExcelObjectFactory)this.ReservedHandle, this);
                        iRecordIndex = dataPoint.Parse(arrRecords, iRecordIndex);
                        dataPoint.DataFormat.GetPoint();
	                    ApplyDataFormat(dataPoint);
                        continue;
					case TBIFFRecord.ChartLegendxn:
						ParseLegendEntries(arrRecords, ref iRecordIndex);
						continue;
					case TBIFFRecord.ChartSertocrt:
						ParseSerieIndex(arrRecords, ref iRecordIndex);
						continue;
					case TBIFFRecord.ChartSeriesText:
						// A standalone series text record is stored only while the owning
						// collection is still empty; otherwise it is passed over.
						if (chartSeries.Count == 0)
							parsedNonDefaultText = ((ChartSeriesTextRecord)record).GetText();
						break;
				}

				++iRecordIndex;
			}

			// Skips the End record, then Refresh rebuilds derived state from the fields just
			// parsed.
			chartSeries.TrendIndex += 1;
			++iRecordIndex;
            Refresh();
		}

		private void SetSerieRecord(SeriesRecord series)
		{
			serieFormat = series;
		}

		private void ParseLinkRecords(IList<BiffRecordRaw> arrRecords, ref int iRecordIndex)
		{
			if (arrRecords == null)
				throw new ArgumentNullException("arrRecords");

			BiffRecordRaw record = arrRecords[iRecordIndex];
			if (record.TypeCode != TBIFFRecord.ChartAI)
				throw new ArgumentOutOfRangeException("arrRecords");

			ChartAIRecord AI = (ChartAIRecord)record;
			++iRecordIndex;

			// The link type is checked before it is added, so a second AI record of the same type
			// throws instead of overwriting the first.
			if (linkLookup.ContainsKey(AI.GetLinkType()))
				throw new ArgumentException("");

			// Only the title/text link can be followed by a text record, so only that case reads
			// past the AI record.
			if (AI.GetLinkType() == ChartAIRecord.LinkIndex.LinkToTitleOrText)
				ParseSeriesText(AI, arrRecords, ref iRecordIndex);

			linkLookup.Add(AI.GetLinkType(), AI);
		}

		private void ParseSerieIndex(IList<BiffRecordRaw> arrRecords, ref int iRecordIndex)
		{
			if (arrRecords == null)
				throw new ArgumentNullException("arrRecords");

			BiffRecordRaw record = arrRecords[iRecordIndex];
			record.CheckTypeCode(TBIFFRecord.ChartSertocrt);
			// Stores the index of the chart group this series belongs to; the record is consumed
			// and nothing else is read.
			chartGroupValue = ((ChartSeriesToGroupRecord)record).ChartGroupIndex;
			++iRecordIndex;	
		}

		private void ParseSeriesText(ChartAIRecord text, IList<BiffRecordRaw> arrRecords, ref int iRecordIndex)
		{
			BiffRecordRaw record = null;
            ChartAIRecord.ReferenceType referenceType = text.GetReferenceType();

            // For text that is typed in or unused, a following ChartSeriesText record is optional.
            // The index moves only when that record is present, so the caller's loop sees whatever
            // record comes next.
            if (referenceType == ChartAIRecord.ReferenceType.EnteredDirectly || referenceType == ChartAIRecord.ReferenceType.NotUsed)
            {
				record = arrRecords[iRecordIndex];

				if(record.TypeCode == TBIFFRecord.ChartSeriesText)
				{
					formulaText = ((ChartSeriesTextRecord)record).GetText();
					parsedNonDefaultText = formulaText;
					hasCustomName = false;
					++iRecordIndex;
				}
            }
            else if (referenceType == ChartAIRecord.ReferenceType.Worksheet)
            {
                // For a worksheet reference, the tokens are kept for later use and are also turned
                // into display text through the workbook's formula utility; no extra record is
                // consumed.
                Ptg[] arrPtg = text.GetFormulaTokens();
                formulaText = "" + workbook.FormulaUtil.ToFormulaString(arrPtg);
                formulaTokens = arrPtg;
                hasCustomName = false;
            }
		}

		private void ParseLegendEntries(IList<BiffRecordRaw> arrRecords, ref int iRecordIndex)
		{
			if (arrRecords == null)
				throw new ArgumentNullException("arrRecords");

			// Any legend entry record inside a series turns the chart legend on.
			chart.HasLegend = true;
			ChartLegendEntriesColl entries = (ChartLegendEntriesColl)chart.Legend.LegendEntries;
			XlsChartLegendEntry entry = new ChartLegendEntry((ExcelObjectFactory)this.ReservedHandle, entries, 0);
			entry.ReadRecords(arrRecords, ref iRecordIndex);

			// An entry whose index equals 65535 is keyed by the collection's current count
			// instead. For example, with three series already in the collection, it is added under
			// key 3.
			int index = entry.LegendEntityIndex == 65535 ? chartSeries.Count : entry.LegendEntityIndex;
			entries.Add(index, entry);
		}

	    public void ParseErrorBars(IList data)
	    {
	        ErrorBars errorBar = null;
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // The ErrorBars constructor reads its settings from the raw data. Its direction then
            // decides whether CopyErrorBars writes into yErrorBars or xErrorBars through the ref
            // field.
            errorBar = new ErrorBars(this.ReservedHandle, this, data);
            if (errorBar.IsYDirection())
            {
                this.CopyErrorBars(errorBar, ref this.yErrorBars);
            }
            else
            {
                this.CopyErrorBars(errorBar, ref this.xErrorBars);
            }
	    }

        private void FindParents()
	    {
	        object obj = null;
            // Each lookup walks up the parent chain. A missing workbook, chart or series
            // collection throws ArgumentNullException, which names the missing owner.
            obj = this.FindParent(typeof(XlsWorkbook));
            if (obj == null)
            {
                throw new ArgumentNullException("workbook");
            }
	        this.workbook = (XlsWorkbook) obj;
            obj = this.FindParent(typeof (XlsChart));
            if (obj == null)
            {
                throw new ArgumentNullException("owner chart");
            }
            this.chart = (XlsChart)obj;
            obj = this.FindParent(typeof(XlsChartSeries));
            if (obj == null)
            {
                throw new ArgumentNullException("owner"); 
            }
	        this.chartSeries = (XlsChartSeries) obj;
	    }

        private void InitLinkRecords()
        {
            ChartAIRecord chartAI;
            // Builds one AI record for each of the four link types. Each record is cloned from the
            // one before and then given its own link and reference type, so any other settings
            // carry over. Only the categories link starts as DefaultCategories. Add throws if any
            // of these keys is already in linkLookup.
            chartAI = (ChartAIRecord)RecordFactory.CreateRecord(TBIFFRecord.ChartAI);
            chartAI.SetLinkType(ChartAIRecord.LinkIndex.LinkToTitleOrText);
            chartAI.SetReferenceType(ChartAIRecord.ReferenceType.NotUsed);
            linkLookup.Add(chartAI.GetLinkType(), chartAI);
            {
                chartAI = (ChartAIRecord)chartAI.Clone();
                chartAI.SetLinkType(ChartAIRecord.LinkIndex.LinkToCategories);
                chartAI.SetReferenceType(ChartAIRecord.ReferenceType.DefaultCategories);
                linkLookup.Add(chartAI.GetLinkType(), chartAI);
                {
                    chartAI = (ChartAIRecord)chartAI.Clone();
                    chartAI.SetLinkType(ChartAIRecord.LinkIndex.LinkToValues);
                    chartAI.SetReferenceType(ChartAIRecord.ReferenceType.NotUsed);
                    linkLookup.Add(chartAI.GetLinkType(), chartAI);
                    {
                        chartAI = (ChartAIRecord)chartAI.Clone();
                        chartAI.SetLinkType(ChartAIRecord.LinkIndex.LinkToBubbles);
                        chartAI.SetReferenceType(ChartAIRecord.ReferenceType.NotUsed);
                        linkLookup.Add(chartAI.GetLinkType(), chartAI);
                    }
                }
            }
        }
        #endregion

        #region New Generating
		private void CreateDefaults()
		{
            // Order matters. Link records and the series record come first, then a default data
            // format is attached through ApplyDataFormat, and the label font settings come last.
            InitLinkRecords();
			// base record for a Chart.Series object
			serieFormat = (SeriesRecord) RecordFactory.CreateRecord(TBIFFRecord.ChartSeries);

			// default Chart.DataFormat
			XlsChartSerieDataFormat dataPoint = new MellaRio.Charts.ChartSerieDataFormat((ExcelObjectFactory)this.ReservedHandle, this);

			// no pointnumber
			dataPoint.DataFormat.SetPoint(0xFFFF);
			ApplyDataFormat(dataPoint);
            
            serieLabels = new ChartSerieFontSettings(this.ReservedHandle, this);
		}

		private void ApplyDataFormat(XlsChartSerieDataFormat dataPoint)
		{
			if (dataPoint == null)
				throw new ArgumentNullException("dataPoint");
			// The point number stored in the format record chooses the entry in DataPoints. The
			// point and the format are then linked both ways, with the point holding the format
			// and the format having the point as its parent.
			int pointIndex = dataPoint.DataFormat.GetPoint();
			var point = (XlsChartDataPoint)this.DataPoints[pointIndex];
			point.InnerDataFormat = dataPoint;
			dataPoint.SetParent(point);
		}

		internal ChartDataFormatRecord Create3DDataFormat()
		{
            ChartDataFormatRecord chartLabel;
            chartLabel = (ChartDataFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.Chart3DDataFormat);
            ExcelChartType chartType;
            chartType = chart.ChartType;
            // Maps the chart type to base and top shapes. For example, ConeBar100PercentStacked
            // gets a circle base with a truncated top, while PyramidStacked gets a rectangle base
            // with a sharp top. Chart types not listed keep whatever the freshly created record
            // holds.
            switch (chartType)
            {
                case ExcelChartType.CylinderClustered:
                case ExcelChartType.CylinderStacked:
                case ExcelChartType.Cylinder100PercentStacked:
                case ExcelChartType.CylinderBarClustered:
                case ExcelChartType.CylinderBarStacked:
                case ExcelChartType.CylinderBar100PercentStacked:
                case ExcelChartType.Cylinder3DClustered:
                    chartLabel.BaseFormat = BaseFormatType.Circle;
                    chartLabel.TopFormat = TopFormatType.Straight;
                    break;
                case ExcelChartType.ConeClustered:
                case ExcelChartType.ConeStacked:
                case ExcelChartType.ConeBarClustered:
                case ExcelChartType.ConeBarStacked:
                case ExcelChartType.Cone3DClustered:
                    chartLabel.BaseFormat = BaseFormatType.Circle;
                    chartLabel.TopFormat = TopFormatType.Sharp;
                    break;
                case ExcelChartType.Cone100PercentStacked:
                case ExcelChartType.ConeBar100PercentStacked:
                    chartLabel.BaseFormat = BaseFormatType.Circle;
                    chartLabel.TopFormat = TopFormatType.Trunc;
                    break;
                case ExcelChartType.PyramidClustered:
                case ExcelChartType.PyramidStacked:
                case ExcelChartType.PyramidBarClustered:
                case ExcelChartType.PyramidBarStacked:
                case ExcelChartType.Pyramid3DClustered:
                    chartLabel.BaseFormat = BaseFormatType.Rectangle;
                    chartLabel.TopFormat = TopFormatType.Sharp;
                    break;
                case ExcelChartType.Pyramid100PercentStacked:
                case ExcelChartType.PyramidBar100PercentStacked:
                    chartLabel.BaseFormat = BaseFormatType.Rectangle;
                    chartLabel.TopFormat = TopFormatType.Trunc;
                    break;
            }
            return chartLabel;
        }

		private void SetSourceRangeFromFormula(string value)
		{
            Ptg[] formula = null;
            // Text that is null, empty or does not start with '=' clears nameRange rather than
            // raising an error.
            if (value == null || value.Length <= 0 || value[0] != '=')
            {
                nameRange = null;
                return;
            }
            // Given "=Sheet1!A1:A5", the '=' is removed and the rest is parsed. The first token
            // must resolve to a range, and any failure during parsing, the cast or resolution
            // becomes an ArgumentException.
            value = value.Substring(1);
            try
            {
                formula = workbook.FormulaUtil.ParseFormulaString(value);
                IRangeResolver getter = (IRangeResolver)formula[0];
                this.nameRange = getter.GetRange(workbook, null);
            }
            catch
            {
                throw new ArgumentException("Invalid Category name");
            }
            if (nameRange == null)
            {
                return;
            }
            // A range may span several rows or several columns, but not both. A1:A5 passes because
            // its first and last columns match, while A1:B5 throws NotSupportedException.
            if (nameRange.Row != nameRange.LastRow && nameRange.Column != nameRange.LastColumn)
            {
                throw new NotSupportedException("");
            }
		}

		/// <summary>
		/// Updates the values link and raises the value changed event.
		/// </summary>
		private void RaiseValuesChanged(XlsEventArgs args)
		{
			// The values link is rewritten before the event is raised, so handlers already see the
			// updated link.
			WriteLinkRange(linkLookup[ChartAIRecord.LinkIndex.LinkToValues], valuesRange, ChartAIRecord.ReferenceType.EnteredDirectly);
			if (this.valueChanged != null)
				this.valueChanged(this, args);
		}

        private void UpdateCategories()
        {
            // Rewrites the categories link record from the current categoriesRange.
            WriteLinkRange(linkLookup[ChartAIRecord.LinkIndex.LinkToCategories], categoriesRange, ChartAIRecord.ReferenceType.DefaultCategories);
        }

        private void UpdateBubbles()
        {
            // Rewrites the bubbles link record from the current bubblesRange. As with the other
            // links, this expects the key to exist in linkLookup; the indexer throws if it is
            // missing.
            WriteLinkRange(linkLookup[ChartAIRecord.LinkIndex.LinkToBubbles], bubblesRange, ChartAIRecord.ReferenceType.DefaultCategories);
        }
		#endregion

		#endregion
        #endregion
	}
}
