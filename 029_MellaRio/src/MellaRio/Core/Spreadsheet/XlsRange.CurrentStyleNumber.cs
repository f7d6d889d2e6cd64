/*
 * Holds part of a worksheet range's behaviour: cell counting, number-format lookup, value
 * assignment, array-formula containment and row or column outline grouping. OnValueChanged is the
 * main path. A new string is turned into a blank cell, preserved text, a formula, a special value,
 * a number or date, or a shared-string label, tried in that order. ToggleGroup walks the range's
 * rows or columns through a factory delegate and shifts each outline level. Most members read the
 * workbook through m_book, so AttachWorkbook must run before they are used.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Threading;


using Spire.License;


using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
    #region Properties

        #region Internal Properties

        /// <summary>
        /// Zero means no valid bounds, so an unset first row or column gives 0. Otherwise the
        /// result is rows times columns: rows 2..4 and columns 1..3 give 3 * 3 = 9.
        /// </summary>
        public int CellsCount
        {
            get
            {
                if (FirstColumn == 0 || FirstRow == 0)
                    return 0;

                return (LastRow - FirstRow + 1) * (LastColumn - FirstColumn + 1);
            }
        }

        /// <summary>
        /// Finds the number format through this range's extended format. For format index 14 only,
        /// the format string is replaced with the current culture's short date pattern before it is
        /// returned.
        /// </summary>
        internal CellNumberFormat InnerNumberFormat
        {
            get
            {
                int index = m_book.GetExtFormat(ExtendedFormatIndex).NumberFormatIndex;
                CellNumberFormat numberFormat = m_book.InnerFormats.GetFormat(index);
                if (index == 14 && CultureInfo.CurrentCulture != null)
                    numberFormat.SetFormatString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToString());
                return numberFormat;
            }
        }
        #endregion
        #region Rare Used Properties
        
        /// <summary>
        /// Gives the same text as RangeGlobalAddress, with no separate format for this name.
        /// </summary>
        public string RangeGlobalAddress2007
        {
            get
            {
                return RangeGlobalAddress;
            }
        }
        #endregion
    #endregion

    #region Methods

        #region Protected Methods
        /// <summary>
        /// Passes the prefix to the owning workbook, so m_book must be attached first.
        /// </summary>
        protected int CurrentStyleNumber(string pre)
        {
            return this.m_book.CurrentStyleNumber(pre);
        }

        /// <summary>
        /// Empty hooks for changes to the range bounds. Changing a bound does no extra work here.
        /// </summary>
        protected void OnLastColumnChanged()
        {
        }
        protected void OnFirstColumnChanged()
        {
        }

        protected void OnLastRowChanged()
        {
        }
        protected void OnFirstRowChanged()
        {
        }

        /// <summary>
        /// Formula bounds are zero-based, so one is added to each before it is compared with this
        /// range's one-based bounds. The first formula outside the range returns false, and an
        /// empty collection returns true.
        /// </summary>
        internal bool ContainsAll(ICollection<ArrayFormulaRecord> arrayFormulas)
        {
            if (arrayFormulas == null)
                throw new ArgumentNullException("arrayFormulas");

            int firstRow = FirstRow;
            int firstColumn = FirstColumn;
            int lastRow = LastRow;
            int lastColumn = LastColumn;
            foreach (ArrayFormulaRecord formula in arrayFormulas)
            {
                if (formula.GetFirstRow() + 1 < firstRow
                    || formula.GetLastRow() + 1 > lastRow
                    || formula.GetFirstColumn() + 1 < firstColumn
                    || formula.GetFirstRow() + 1 > lastColumn)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rich text is cleared only when the cell moves to LabelSST from another type and already
        /// holds a non-empty value. The range is marked changed in every case.
        /// </summary>
        internal void ApplyCellType(XlsRange.TCellType cellType)
        {
            if (cellType == XlsRange.TCellType.LabelSST && (this.CellType != XlsRange.TCellType.LabelSST))
            {
                string cellValue = this.Value;
                if (!string.IsNullOrEmpty(cellValue))
                {
                    this.m_rtfString.Clear();
                }
            }
            SetChanged();
        }
        /// <summary>
        /// The order of checks matters. An empty value becomes a blank record before any parsing.
        /// Preserved strings skip formula and number detection. A formula is taken only when '=' is
        /// followed by something other than '&amp;': "=A1" is a formula, while "=" or "=&amp;x"
        /// fall through to later checks.
        /// </summary>
        protected void OnValueChanged(string old, string value)
        {
            SetChanged();
   
            if (old != value)
                SetCellValue(old, value, this);

            // The worksheet's formula engine is told about the new value before the cell record is
            // rebuilt.
            if (Parent is XlsWorksheet)
            {
                if (((XlsWorksheet)Parent).FormulaEngine != null)
                {
                    ((XlsWorksheet)Parent).OnCaculateValueChanged(Row, Column, value);
                }
            }

            int length = value != null ? value.Length : 0;
            if (length == 0)
            {
                if (!(Record is ChartBlankRecord))
                    Record = CreateRecord(TBIFFRecord.Blank);
                return;
            }
            if (value == old)
                return;

            // A preserve setting on the range wins, and the worksheet's setting is used only when
            // the range has none.
            bool? n_stringsPreserved = this.IsStringsPreserved;
            if (!n_stringsPreserved.HasValue)
                n_stringsPreserved = worksheet.IsStringsPreserved;
            if (n_stringsPreserved.GetValueOrDefault())
            {
                Text = value;
                return;
            }

            if (value[0] == '=' && length > 1 && value[1] != '&')
            {
                SetFormula(value);
                return;
            }
            if (TryParseSpecialValue(value))
                return;

            int extIndex = m_book.InnerExtFormats.GetAt(this.ExtendedFormatIndex).GetNumberFormatIndex();
            CellNumberFormat format = m_book.InnerFormats.GetFormat(extIndex);
            DateTime dateTime = DateTime.FromOADate(0);
            CultureInfo cultureInfo = AppImplementation.GetFileCultureInfo();
            NumberStyles numberStyles = NumberStyles.Any;
            // When the current thread culture's name is in defaultLabels, parsing narrows to
            // NumberStyles.Float. Parsing itself always uses the file culture.
            if (Array.IndexOf(defaultLabels, Thread.CurrentThread.CurrentCulture.Name) >= 0)
            {
                numberStyles = NumberStyles.Float;
            }
            double result;
            bool bContinue = double.TryParse(value, numberStyles, cultureInfo, out result);
            bool isDate = false;
            if (!bContinue)
                isDate = TryParseDateTime(value, out dateTime);
            // A parsed date earlier than BaseDateTicks is rejected, unless its ticks are zero. The
            // value then falls through and is stored as text.
            if (isDate)
            {
                long ticks = dateTime.Ticks;
                if (ticks >= BaseDateTicks || ticks == 0L)
                    result = dateTime.ToOADate();
                else
                    isDate = false;
            }

            if (bContinue || isDate)
            {
                SetNumber(result);
                if (isDate)
                    FormatType = CellFormatType.DateTime;
                else if (format.FormatString() != "")
                    FormatType = CellFormatType.Number;
                return;
            }

            // Text that is neither a number nor a date is stored in the shared string table. Its
            // index is written into the record when the record is already a LabelSst record.
            value = StripLeadingApostrophe(value);
            int index = m_book.InnerSST.AddIncrease(value);
            if (this.Record is LabelSstRecord)
                (this.Record as LabelSstRecord).SetSstIndex(index);
            string oldStr = RichText.Text;
            RichText.Text = value;
            m_book.InnerSST.AddIncrease(oldStr);
        }
    
        /// <summary>
        /// While the workbook is loading, the string is returned unchanged. Otherwise a leading
        /// apostrophe is removed and recorded in the style, so "'123" is stored as "123". A value
        /// without one clears a flag already set on the extended format.
        /// </summary>
        private string StripLeadingApostrophe(string str)
        {
            if (str != null && str.Length > 0)
            {
                if (m_book.Loading)
                    return str;
                if (str[0] == '\'')
                {
                    Style.IsFirstSymbolApostrophe = true;
                    str = str.Substring(1);
                    return str;
                }
                XfRecordCollection extFormats = m_book.InnerExtFormats;
                ExtendedFormat2 extFormat = extFormats.GetAt(this.ExtendedFormatIndex);
                if (extFormat.GetIsFirstSymbolApostrophe())
                {
                    Style.IsFirstSymbolApostrophe = false;
                    return str;
                }
            }
            return str;
        }

        /// <summary>
        /// Doubles and ints are converted directly. Any other object is parsed from its ToString
        /// text, so non-numeric text throws a FormatException.
        /// </summary>
        protected double ObjectToDouble(object value)
        {
            if (value is double)
                return (double)value;
            else if (value is int)
            {
                return Convert.ToDouble((int)value);
            }
            else
                return double.Parse(value.ToString());
        }

        /// <summary>
        /// Grouping raises each row or column outline level by one, up to 7, and ungrouping lowers
        /// it by one, down to 0. An item at level 0 is always unhidden. When grouping, items at
        /// level 1 are hidden or shown according to bCollapsed, and so is every item when
        /// bCollapsed is set.
        /// </summary>
        protected XlsRange ToggleGroup(GroupByType groupBy, bool isGroup, bool bCollapsed)
        {
            int first = 0;
            int last = 0;
            RangeFactory func = null;
            if (isGroup)
            {
                // Grouping first widens the worksheet's used bounds so that they cover this range.
                SyncBoundsToWorksheet();
            }
            if (groupBy == GroupByType.ByRows)
            {
                first = this.FirstRow;
                last = this.LastRow;
                func = new RangeFactory(this.GetRowInfo);
            }
            else
            {
                first = this.FirstColumn;
                last = this.LastColumn;
                func = new RangeFactory(this.GetOrCreateColumnInfo);
            }

            for (int index = first; index <= last; index++)
            {
                IOutlineItem record = func(index);
                if (isGroup)
                {
                    if (record.GetOutlineLevel() < 7)
                    {
                        record.SetOutlineLevel((ushort)(record.GetOutlineLevel() + 1));
                    }
                }
                else
                {
                    if (record.GetOutlineLevel() > 0)
                    {
                        record.SetOutlineLevel((ushort)(record.GetOutlineLevel() - 1));
                    }
                }

                if (record.GetOutlineLevel() == 0)
                {
                    record.SetHidden(false);
                }
                else if (isGroup && (record.GetOutlineLevel() == 1 || bCollapsed))
                {
                    record.SetHidden(bCollapsed);
                }
            }

            // A collapsed group marks its summary item. That item comes after the last row or
            // column when the page setup puts summaries below or to the right, and before the
            // first otherwise. Grouping rows 5..8 with summaries below marks row 9, while a group
            // starting at row 1 marks row 1 itself.
            if (isGroup && bCollapsed)
            {
                bool summaryAfter = false;
                if (groupBy == GroupByType.ByRows && this.Worksheet.PageSetup.IsSummaryRowBelow)
                {
                    summaryAfter = true;
                }
                else if (groupBy == GroupByType.ByColumns && this.Worksheet.PageSetup.IsSummaryColumnRight)
                {
                    summaryAfter = true;
                }

                IOutlineItem summary;
                if (summaryAfter)
                    summary = func(last + 1);
                else
                    summary = func(first > 1 ? first - 1 : first);
                if (summary != null)
                {
                    summary.SetCollapsed(true);
                }
            }
            return this;
        }
        /// <summary>
        /// Rows are one-based here and zero-based in the worksheet's cell table, hence the row - 1.
        /// </summary>
        private IOutlineItem GetRowInfo(int row)
        {
            RecordTableWriter rowRecord = WorksheetHelper.FindCell(this.worksheet, row - 1, true);
            return rowRecord;
        }

        /// <summary>
        /// Column info is indexed by one-based column. A missing entry is created to cover only
        /// that single zero-based column with the workbook's default format, and is stored so later
        /// calls reuse it.
        /// </summary>
        private IOutlineItem GetOrCreateColumnInfo(int column)
        {
            ColumnInfoRecord columnInfoRecord = this.worksheet.ColumnInformation[column];
            if (columnInfoRecord == null)
            {
                columnInfoRecord = (ColumnInfoRecord)RecordFactory.CreateRecord(TBIFFRecord.ColumnInfo);
                ushort num = (ushort)(column - 1);
                columnInfoRecord.SetLastColumn(num);
                columnInfoRecord.SetFirstColumn(num);
                columnInfoRecord.SetFormatIndex((ushort)this.m_book.DefaultXFIndex);
                this.worksheet.ColumnInformation[column] = columnInfoRecord;
            }
            return columnInfoRecord;
        }

        /// <summary>
        /// Each worksheet bound is only widened, never narrowed. A worksheet FirstRow of -1 or
        /// FirstColumn of int.MaxValue is overwritten with the range's value.
        /// </summary>
        private void SyncBoundsToWorksheet()
        {
            if (this.worksheet.FirstRow > FirstRow || this.worksheet.FirstRow == -1)
            {
                this.worksheet.FirstRow = FirstRow;
            }
            if (this.worksheet.LastRow < LastRow)
            {
                this.worksheet.LastRow = LastRow;
            }
            if (this.worksheet.FirstColumn > FirstColumn || this.worksheet.FirstColumn == int.MaxValue)
            {
                this.worksheet.FirstColumn = FirstColumn;
            }
            if (this.worksheet.LastColumn < LastColumn || this.worksheet.LastColumn == int.MaxValue)
            {
                this.worksheet.LastColumn = LastColumn;
            }
        }
        #endregion
    #endregion

        #region Internal Methods
        /// <summary>
        /// Sets the workbook that format lookups, shared strings and style numbering read through
        /// m_book.
        /// </summary>
        internal void AttachWorkbook(XlsWorkbook book)
        {
            m_book = book;
        }
        #endregion
    }
}
