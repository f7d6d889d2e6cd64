using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Implements functionality of the Excel Range class
	/// </summary>
	public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
	{
		/// <summary>
		/// Parses a range string into its row and column bounds
		/// </summary>
		/// <returns>Number of parts in the range string.</returns>
		/// <param name="range">Range. Except of 'A1:B1' it can be 'A:A','A:B' (whole columns) or '1:1','1:2'(whole rows)</param>
		/// <param name="iFirstRow"></param>
		/// <param name="iFirstColumn"></param>
		/// <param name="iLastRow"></param>
		/// <param name="iLastColumn"></param>
		public int ParseRangeString(string range, out int iFirstRow, out int iFirstColumn, out int iLastRow, out int iLastColumn)
		{
			iFirstRow = iFirstColumn = iLastRow = iLastColumn = -1;
			string[] rangeParts = range.Split(':');
			int iCountParts = rangeParts.Length;
            Regex regExpr = FormulaUtil.FullRowRangeRegex;
			Match match = regExpr.Match(range);
			if (match.Success && match.Index == 0 && match.Length == range.Length)
			{
                iFirstColumn = 1;
                iLastColumn = this.Workbook.MaxColumnCount;
				string strRow = UtilityMethods.Trim(match.Groups[RecordTableEnumerator.Decode("包坹垷垄劇十卂卽喈", 3)].Value);
				string strLastRow = UtilityMethods.Trim(match.Groups[RecordTableEnumerator.Decode("包坹垷垄劇十卂卽喈", 3)].Value);
				iFirstRow = Convert.ToInt32(strRow);
                iLastRow = Convert.ToInt32(strLastRow);
				return iCountParts;
			}
            regExpr = FormulaUtil.FullColumnRangeRegex;
			match = regExpr.Match(range);
			if (match.Success && match.Index == 0 && match.Length == range.Length)
			{
				string strColumn = UtilityMethods.Trim(match.Groups[RecordTableEnumerator.Decode("包坹垷垄劇十卂卽喈", 3)].Value);
				string strLastColumn = UtilityMethods.Trim(match.Groups[RecordTableEnumerator.Decode("包坹垷垄劇十卂卽喈", 3)].Value);
				iFirstColumn = CellKeyHelper.GetColumn(strColumn);
				iLastColumn = CellKeyHelper.GetColumn(strLastColumn);
				iFirstRow = 1;
                iLastRow = this.Workbook.MaxRowCount;
				return iCountParts;
			}
			long iFirst = -1;
			if (iCountParts >= 1)
			{
				iFirst = CellKeyHelper.CellRefToRowCol(rangeParts[0]);
				iFirstRow = iLastRow = CellKeyHelper.GetRow(iFirst);
				iFirstColumn = iLastColumn = CellKeyHelper.GetColumn(iFirst);
			}
			if (iCountParts == 2)
			{
				long iLast = CellKeyHelper.CellRefToRowCol(rangeParts[1]);
				if (iLast != iFirst)
				{
					iLastRow = CellKeyHelper.GetRow(iLast);
					iLastColumn = CellKeyHelper.GetColumn(iLast);
				}
				return iCountParts;
			}
			if (iCountParts > 2)
			{
				throw new ArgumentException();
			}
			return iCountParts;
		}
        internal List<CellRange> CombinedRanges
        {
            get
			{
				if (auxCells == null)
				{
					auxCells = new List<CellRange>();
				}
				return auxCells;
			}
        }
        /// <summary>
		/// Combines another cell range with this range
		/// </summary>
		/// <param name="cr">The cell range to combine with this range</param>
		/// <returns>The combined cell range.</returns>
		public CellRange AddCombinedRange(CellRange cr)
		{
			bool equalCell = false;
			foreach (CellRange range in CombinedRanges)
			{
				if (range.Equals(cr))
				{
					equalCell = true;
					break;
				}
			}
			if (!equalCell)
			{
				CombinedRanges.Add(cr);
				RebuildCombinedCells();
			}
			return (CellRange)this;
		}
        /// <summary>
		/// Uncombines a combined range
		/// </summary>
		/// <param name="cr">The cell range to uncombine</param>
		public void RemoveCombinedRange(CellRange cr)
		{
			bool equalCell = false;
			foreach (CellRange range in CombinedRanges)
			{
				if (range.Equals(cr))
				{
					equalCell = true;
					break;
				}
			}
			if (equalCell)
			{
				CombinedRanges.Remove(cr);
				RebuildCombinedCells();
			}
		}
        internal List<CellRange> CombinedCells
        {
            get
			{
				if (combinedCellStore == null)
				{
					combinedCellStore = new List<CellRange>();
				}
				return combinedCellStore;
			}
        }
        internal void RebuildCombinedCells()
		{
			CombinedCells.Clear();
			foreach (CellRange cellRange in CombinedRanges)
			{
				if (cellRange.FirstRow <= 0 || cellRange.FirstColumn <= 0)
				{
					continue;
				}
				for (int row = cellRange.FirstRow; row <= cellRange.LastRow; row++)
				{
					for (int col = cellRange.FirstColumn; col <= cellRange.LastColumn; col++)
					{
						CombinedCells.Add((CellRange)worksheet.InnerGetCell(col, row));
					}
				}
			}
		}
        internal List<CellRange> GetAllRanges()
        {
			List<CellRange> cellsIncludeCombinedCell = new List<CellRange>();
			cellsIncludeCombinedCell.AddRange(Cells);
            cellsIncludeCombinedCell.AddRange(CombinedCells);
			return cellsIncludeCombinedCell;
        }
        internal List<CellRange> GetRangeAndCombinedRanges()
        {
			List<CellRange> outercells = new List<CellRange>();
			outercells.Add(this[FirstRow, FirstColumn, LastRow, LastColumn] as CellRange);
			outercells.AddRange(CombinedRanges);
			return outercells;
        }
        /// <summary>
		/// Handles OnNumberFormatChanged event of the wrapStyle control
		/// </summary>
		/// <param name="sender">Event sender object</param>
		/// <param name="e">Event parameters</param>
		protected internal void wrapStyle_OnNumberFormatChanged(object sender, EventArgs e)
		{
			TCellType ctPrev = CellType;
			string strValue = Value;
			OnValueChanged(strValue, strValue);
			ApplyCellType(ctPrev);
		}
		/// <summary>
		/// Subscribes to number format changes of the style the cell format is based on
		/// </summary>
		private void AttachWorkbookStyle()
		{
			int iValue = ExtendedFormatIndex;
			ExtendedFormat2 xf = m_book.InnerExtFormats.GetAt(iValue);
			iValue = xf.GetRecordXfIndex();
			XlsStyle style = m_book.InnerStyles.GetByXFIndex(iValue);
			this.SubscribeNumberFormatChanged(style, new EventHandler(wrapStyle_OnNumberFormatChanged));
		}

		/// <summary>
		/// Subscribes to number format changes of the range's own style
		/// </summary>
		private void AttachOwnStyle()
		{
			this.SubscribeNumberFormatChanged(m_style, new EventHandler(wrapStyle_OnNumberFormatChanged));
		}
		/// <summary>
		/// Attaches the handler to the NumberFormatChanged event of the style
		/// </summary>
		private void SubscribeNumberFormatChanged(AddtionalFormatWrapper style, EventHandler eventHandlerMethod)
		{
			style.NumberFormatChanged += eventHandlerMethod;
		}
		/// <summary>
		/// Creates the style object from the format index of the record
		/// </summary>
		protected void CreateStyle()
		{
			int iValue = m_book.DefaultXFIndex;
			BiffRecordRaw xfRecord = Record;
			if (xfRecord != null)
			{
				ChartCoordinateRecordBase xfExt = (ChartCoordinateRecordBase)xfRecord;
				iValue = xfExt.ShortValue;
			}
			CreateStyleWrapper(iValue);
		}
		/// <summary>
		/// Creates the style object for a single cell
		/// </summary>
		protected void CreateStyleWrapper(int value)
		{
			int iX = 15;
			if (!IsSingleCell)
			{
				throw new ArgumentException(RecordTableEnumerator.Decode("刿儕儇億儉兎兡凨", iX));
			}
			m_style = new CellStyleAdapter(this, value);
		}

		/// <summary>
		/// Sets the index to the cell XF record or if not applicable style XF
		/// </summary>
		/// <param name="index">index to set</param>
		public void SetExtendedFormatIndex(int index)
		{
			int _x11 = 11;
			if (!IsSingleCell)
			{
				throw new ApplicationException(RecordTableEnumerator.Decode("帻嬽孧屛峼崝崓嵚庝崠庩庽巀庽嵔嵬峺", _x11));
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("帻嬽孧屛峼崝崓嵚庝崠庩庽巀庽嵔嵬峺", _x11), RecordTableEnumerator.Decode("帻嬽孧屛峼崝崓嵚庝崠庩庽巀庽嵔嵬峺", _x11));
			}
			ExtendedFormat2 xfExt = m_book.InnerExtFormats.GetAt(index);
			if (xfExt.GetFormatRecord().GetXfType() != 0)
			{
				xfExt = xfExt.GetOwnFormat();
			}
			else
			{
				xfExt = xfExt.MergeFormat(m_book.InnerExtFormats.GetAt(ExtendedFormatIndex));
			}
			index = xfExt.GetExtendedIndex();
			worksheet.CellRecords.SetCellStyle(Row, Column, index);
			if (m_style != null)
			{
				m_style.SetFormatIndex(index);
			}
		}
		/// <summary>
		/// Finds the style by name, creating a built-in style if needed, and applies its index to the range
		/// </summary>
		/// <returns>XlsStyle object for the current range</returns>
		private XlsStyle FindOrCreateStyle(string styleName)
		{
			int iValue = m_book.DefaultXFIndex;
			XlsStyle style = null;
			if (styleName == null || styleName.Length <= 0)
			{
				style = (XlsStyle)m_book.Styles[iValue];
			}
			else
			{
				if (!m_book.InnerStyles.Contains(styleName) &&
					(m_book.Version == ExcelVersion.Version2007 ||
					m_book.Version == ExcelVersion.Version2010 ||
					m_book.Version == ExcelVersion.Version2013 ||
					m_book.Version == ExcelVersion.Version2016))
				{
					style = m_book.InnerStyles.CreateBuiltInStyle(styleName);
				}
				else
				{
					style = (XlsStyle)m_book.Styles[styleName];
				}
				if (style != null)
				{
					iValue = style.Index;
				}
			}
			ExtendedFormatIndex = (ushort)iValue;
			return style;
		}
		/// <summary>
		/// Returns name of the style.
		/// </summary>
		/// <returns>Name of the style.</returns>
		private string GetStyleName()
		{
			int i3 = 13;
			if (m_style != null)
			{
				return m_style.Name;
			}
			int index = ExtendedFormatIndex;
			XlsStyle xlsStyle = m_book.InnerStyles.GetByXFIndex(index);
			if (xlsStyle == null)
			{
				ExtendedFormat2 styleExt = m_book.InnerExtFormats.GetAt(index);
				xlsStyle = m_book.InnerStyles.GetByXFIndex(styleExt.GetRecordXfIndex());
				if (xlsStyle == null)
				{
					xlsStyle = m_book.InnerStyles[RecordTableEnumerator.Decode("斌旉旖斳旈斀旂斨斊旓斉無旐斌旓", i3)] as XlsStyle;
					ExtendedFormatIndex = (ushort)xlsStyle.Index;
				}
			}
			return xlsStyle.Name;
		}
		/// <summary>
		/// Tries to parse the value as a date when the cell uses the short date number format
		/// </summary>
		/// <param name="value">The value to parse</param>
		/// <param name="dateTime">The parsed date</param>
		/// <returns>True if the value was parsed</returns>
		internal bool TryParseDate(string value, out DateTime dateTime)
		{
			int iX = 12;
			if (value == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.Decode("图噇坈坅墈塧墣場姩崆孋", iX));
			}
			dateTime = DateTime.Now;
			if (ExtendedFormat.GetNumberFormatIndex() != 14)
			{
				return false;
			}
			if (DateTime.TryParse(value, Thread.CurrentThread.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out dateTime))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Gets if the text wraps in the cell
		/// </summary>
		/// <returns>If the text wraps</returns>
		private bool GetWrapText()
		{
			if (m_style != null)
			{
				return m_style.WrapText;
			}
			return ExtendedFormat.GetWrapText();
		}
		/// <summary>
		/// Gets the number format of the cell
		/// </summary>
		/// <returns>The number format of the cell</returns>
		private string GetNumberFormatText()
		{
			if (m_style != null)
			{
				return m_style.NumberFormat;
			}
			return ExtendedFormat.GetNumberFormat();
		}
        /// <summary>
		/// Gets the cell extended formatting properties
		/// </summary>
		/// <value>The cell extended formatting properties</value>
		private ExtendedFormat2 ExtendedFormat
		{
			get
			{
				int iXF = ExtendedFormatIndex;
				return m_book.InnerExtFormats.GetAt(iXF);
			}
		}
		/// <summary>
		/// If present updates existing wrapper number format from the record
		/// </summary>
		internal void SyncFormatIndex()
		{
			if (m_style == null)
			{
				return;
			}
			ChartCoordinateRecordBase xfExt = (ChartCoordinateRecordBase)Record;
			m_style.SetFormatIndex(xfExt.ShortValue);
		}
		/// <summary>
		/// Collects the array formula records found in this range
		/// </summary>
		/// <param name="range">Dictionary to fill with array formula records</param>
		/// <returns>False if an array formula extends beyond this range</returns>
		internal bool CollectCellRecords(Dictionary<ArrayFormulaRecord, object> range)
		{
			if (range == null)
			{
				range = new Dictionary<ArrayFormulaRecord, object>();
			}
			XlsCellRecordCollection cells = worksheet.CellRecords;
			int lastRow = LastRow;
			for (int row = FirstRow; row <= lastRow; row++)
			{
				int lastCol = LastColumn;
				for (int col = FirstColumn; col <= lastCol; col++)
				{
					col = cells.FindNextRecord(TBIFFRecord.Formula, row, col, lastCol);
					if (col > lastCol)
					{
						continue;
					}
					ArrayFormulaRecord cellRef = cells.GetArrayRecord(row, col);
					if (cellRef == null || range.ContainsKey(cellRef))
					{
						continue;
					}
					if (cellRef.GetFirstRow() + 1 < FirstRow ||
						cellRef.GetLastRow() + 1 > lastRow ||
						cellRef.GetFirstColumn() + 1 < FirstColumn ||
						cellRef.GetFirstRow() + 1 > lastCol)
					{
						return false;
					}
					range.Add(cellRef, null);
				}
			}
			return true;
		}
		public void Refresh()
		{
			TCellType cellType = CellType;
			if (cellType == TCellType.Formula)
			{
				ReadFormulaRecord((FormulaRecord)Record);
			}
		}
		TBIFFRecord IRangeAccessor.TypeCode
		{
			get
			{
				return (TBIFFRecord)CellType;
			}
		}
		int IRangeAccessor.Column
		{
			get
			{
				return FirstColumn - 1;
			}
			set
			{
				int iX = 8;
				if (!IsSingleCell)
				{
					throw new ArgumentException(RecordTableEnumerator.Decode("", iX));
				}
				FirstColumn = LastColumn = value + 1;
			}
		}
		int IRangeAccessor.Row
		{
			get
			{
				return FirstRow - 1;
			}
		}
	}
}
