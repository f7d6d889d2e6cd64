#pragma warning disable
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio;

namespace MellaRio.Core.Spreadsheet.Charts
{
	public partial class XlsChart
	{
        /// <summary>
        /// Splits the range into the leading label cells and the values that follow them.
        /// </summary>
        /// <param name="range">Data range.</param>
        /// <param name="bGetLeft">True - labels are columns on the left, false - rows on the top.</param>
        /// <param name="valuesRange">Range with the values.</param>
        /// <returns>Range with the labels, or null when there are none.</returns>
		private IXLSRange ResolveDataRange(IXLSRange range, bool bGetLeft, out IXLSRange valuesRange)
		{
			if (range == null)
				throw new ArgumentNullException("range");

			int firstRow = bGetLeft ? range.Row : range.Column;
			int lastRow = bGetLeft ? range.LastRow : range.LastColumn;
			int firstColumn = bGetLeft ? range.Column : range.Row;
			int lastColumn = bGetLeft ? range.LastColumn : range.LastRow;
			int lastLabel = -1;
			bool bFound = false;

			for (int currentColumn = firstColumn; currentColumn < lastColumn && !bFound; currentColumn++)
			{
				IXLSRange nextCell = bGetLeft ?
					range[lastRow, currentColumn] :
					range[currentColumn, lastRow];

				bFound = nextCell.HasNumber || nextCell.IsBlank || nextCell.HasFormula;
				if (!bFound)
					lastLabel = currentColumn;
			}

			if (lastLabel == -1)
			{
				valuesRange = range;
				return null;
			}

			IXLSRange firstRange = bGetLeft ?
				range[firstRow, firstColumn, lastRow, lastLabel] :
				range[firstColumn, firstRow, lastLabel, lastRow];

			if (bGetLeft)
			{
				valuesRange = range[range.Row, firstRange.LastColumn + 1, range.LastRow, range.LastColumn];
			}
			else
			{
				valuesRange = range[firstRange.LastRow + 1, range.Column, range.LastRow, range.LastColumn];
			}

			return firstRange;
		}

        /// <summary>
        /// Sets values, bubbles and names of the series from the data range.
        /// </summary>
        /// <param name="ptValues">Data range.</param>
        /// <param name="ptName">Range with the series names.</param>
        /// <param name="strFormat">Name of the chart format.</param>
        /// <param name="valuesRowColumn">Offset of the names.</param>
		private void BindSeriesValues(IXLSRange ptValues, IXLSRange ptName, string strFormat, int valuesRowColumn)
		{
			for (int i = 0, nCount = chartSeries.Count; i < nCount; i++)
			{
				IXLSRange serieValues;
				if (includeHiddenRows)
				{
					serieValues = ptValues[ptValues.Row + i, ptValues.Column, ptValues.Row + i, ptValues.LastColumn];
				}
				else
				{
					serieValues = ptValues[ptValues.Row, ptValues.Column + i, ptValues.LastRow, ptValues.Column + i];
				}

				if (strFormat == RecordTableEnumerator.b("", 1) && i % 2 == 1)
				{
					IChartSerie serie = Series[i - 1];
					serie.Bubbles = serieValues;
				}
				else
				{
					XlsChartSerie serie = (XlsChartSerie)Series[i];
                    serie.Bubbles = null;

					serie.SetDefaultName(chartSeries.blj(i));

					int compareNumber = valuesRowColumn;

					serie.Values = serieValues;

					if (ptName != null)
					{
						compareNumber += includeHiddenRows ? ptName.Row : ptName.Column;
						string address = includeHiddenRows ?
							ptValues[compareNumber + i, ptName.Column, compareNumber + i, ptName.LastColumn].RangeGlobalAddress :
							ptValues[ptName.Row, compareNumber + i, ptName.LastRow, compareNumber + i].RangeGlobalAddress;
						serie.Name = "=" + address;
					}
				}
			}

		}


        /// <summary>
        /// Checks that the size of the data range suits the chart type and
        /// adds or removes series to match it.
        /// </summary>
		/// <param name="range">Data range.</param>
        /// <param name="recordType">Type of the chart.</param>
		/// <returns>True if the range suits the chart type.</returns>
		private bool IsValidForChartType(IXLSRange range, ExcelChartType recordType)
		{
            if (range == null)
                throw new ArgumentNullException("range");

            string strRecord = XlsChartFormat.ccp(recordType);
            int nTotal = includeHiddenRows ?
                range.LastRow - range.Row + 1 :
                range.LastColumn - range.Column + 1;

            if (nTotal < 2)
            {
                if (strRecord == RecordTableEnumerator.b("", 14))
                    return false;
                if (strRecord == RecordTableEnumerator.b("", 14))
                    return false;
            }

            if (recordType == ExcelChartType.StockHighLowClose && nTotal != 3)
                return false;

            if (recordType == ExcelChartType.StockOpenHighLowClose)
                return false;

            if (recordType == ExcelChartType.StockVolumeHighLowClose && nTotal != 4)
                return false;

            if (recordType == ExcelChartType.StockVolumeOpenHighLowClose && nTotal != 5)
                return false;

            int nUsed = nTotal;
            if (strRecord == RecordTableEnumerator.b("", 14))
                nUsed = nTotal / 2 + nTotal % 2;

            int nCount = chartSeries.Count;
            if (nCount > nUsed)
            {
                for (int j = nUsed; j < nCount; j++)
                {
                    chartSeries.RemoveAt(nCount - j + nUsed - 1);
                }
            }
            else
            {
                for (int i = nCount, to = nUsed; i < to; i++)
                    chartSeries.Add();
            }

            return true;
		}

        /// <summary>
        /// Checks that the range lies on the given sheet next to the bounds, shifted by the offset.
        /// </summary>
        /// <param name="bounds">Bounds of the first range.</param>
        /// <param name="range">Range to check.</param>
        /// <param name="offset">Shift of the range from the bounds.</param>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <returns>True if the range is at the expected place.</returns>
		private bool IsAdjacentRange(System.Drawing.Rectangle bounds, IXLSRange range, int offset, string sheetName)
		{
			if (sheetName == null || sheetName.Length == 0)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

			if (range == null)
				return false;

			if (range.Worksheet.Name != sheetName)
				return false;

			if (includeHiddenRows)
			{
				return range.Row == bounds.Top + offset &&
					range.LastRow == bounds.Bottom + offset &&
					range.Column == bounds.Left &&
					range.LastColumn == bounds.Right;
			}

			return range.Row == bounds.Top &&
				range.LastRow == bounds.Bottom &&
				range.Column == bounds.Left + offset &&
				range.LastColumn == bounds.Right + offset;
		}

        /// <summary>
        /// Builds the range that holds the values of all series.
        /// </summary>
        /// <param name="values">Values of the first series.</param>
        /// <param name="bubbles">Bubbles of the first series.</param>
        /// <param name="sheet">Sheet of the data.</param>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <returns>Range of the values, or null when the series are not adjacent.</returns>
		private IXLSRange ComputeSeriesRange(IXLSRange values, IXLSRange bubbles, IWorksheet sheet, string sheetName)
		{
			if (values == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

			if (sheet == null)
				throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

			System.Drawing.Rectangle bounds = CellKeyHelper.GetRangeBounds(values);
			bool bBubble = ChartStartType == RecordTableEnumerator.b("", 5);
			int nSeries = Series.Count;
			int nExtra = 0;

			if (bBubble && bubbles != null)
			{
				if (!IsAdjacentRange(bounds, bubbles, 1, sheetName))
					return null;

				if (nSeries == 1)
					nExtra++;
			}

			for (int i = 1; i < nSeries; i++)
			{
				XlsChartSerie serie = (XlsChartSerie)Series[i];
				values = serie.Values;

				if (!IsAdjacentRange(bounds, values, bBubble ? i * 2 : i, sheetName))
					return null;

				if (bBubble && nSeries - i > 1)
				{
					if (!IsAdjacentRange(bounds, values, i * 2 + i, sheetName))
						return null;
				}
			}

			if (includeHiddenRows)
				return sheet[bounds.Top, bounds.Left, values.LastRow + nExtra, values.LastColumn];

			return sheet[bounds.Top, bounds.Left, values.LastRow, values.LastColumn + nExtra];
		}

        /// <summary>
        /// Builds the range that holds the names of all series.
        /// </summary>
        /// <param name="nameRange">Name range of the first series.</param>
        /// <param name="bubbles">Bubbles of the first series.</param>
        /// <param name="sheet">Sheet of the data.</param>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="resultRange">Range of the names.</param>
        /// <returns>False when the series names are not adjacent.</returns>
		private bool TryGetSeriesRange(IXLSRange nameRange, IXLSRange bubbles, IWorksheet sheet, string sheetName, out IXLSRange resultRange)
		{
			bool bNoNames = nameRange == null;
		    System.Drawing.Rectangle pNameRect = new System.Drawing.Rectangle(0,0,0,0);
			bool bReady = ChartStartType == RecordTableEnumerator.b("", 3);
			resultRange = null;
			int nSeries = this.Series.Count;
			int nExtra = 0;

			if (bReady && bubbles != null && nSeries == 1)
				nExtra++;

			if (!bNoNames)
				pNameRect = CellKeyHelper.GetRangeBounds(nameRange);

			for (int nStart = 1; nStart < nSeries; nStart++)
			{
				XlsChartSerie pSeries = (XlsChartSerie)this.Series[nStart];
				nameRange = pSeries.GetSerieNameRange();

				if (bNoNames != (nameRange == null))
					return false;

				if (bReady && nSeries - nStart > 1 && pSeries.Bubbles != null)
					nExtra++;

				if (nameRange == null)
				{
					if (!pSeries.IsDefaultName)
						return false;
				}
				else if (!IsAdjacentRange(pNameRect, nameRange, bReady ? nStart * 2 : nStart, sheetName))
				{
					return false;
				}
			}

			if (bNoNames)
				return true;

			if (includeHiddenRows)
				resultRange = sheet[pNameRect.Top, pNameRect.Left, nameRange.LastRow + nExtra, nameRange.LastColumn];
			else
				resultRange = sheet[pNameRect.Top, pNameRect.Left, nameRange.LastRow, nameRange.LastColumn + nExtra];

			return true;
		}

        /// <summary>
        /// Grows the bounds by the range when the range lies right before them.
        /// </summary>
        /// <param name="pSeriesRange">Range to add.</param>
        /// <param name="pNameRect">Bounds to grow.</param>
        /// <param name="bByColumns">True - grow by rows, false - by columns.</param>
        /// <returns>True if the bounds were grown.</returns>
        private bool TryExpandBounds(IXLSRange pSeriesRange, ref System.Drawing.Rectangle pNameRect, bool bByColumns)
        {
            if (pSeriesRange == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", 7));

            bool bMatch;
            if (bByColumns)
            {
                bMatch = pNameRect.Right == pSeriesRange.LastColumn && pNameRect.Top == pSeriesRange.LastRow + 1;
            }
            else
            {
                bMatch = pNameRect.Bottom == pSeriesRange.LastRow && pNameRect.Left == pSeriesRange.Column + 1;
            }

            if (!bMatch)
                return false;

            if (bByColumns)
            {
                pNameRect.Y = pSeriesRange.Row;
                pNameRect.Height++;
            }
            else
            {
                pNameRect.X = pSeriesRange.Column;
                pNameRect.Width++;
            }

            return true;
        }

    }
}
#pragma warning restore
