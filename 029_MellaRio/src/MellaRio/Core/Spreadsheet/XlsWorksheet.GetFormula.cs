// Class held by no folder (third part): the formulas of the cells as XlsRange reads and sets them (rows and
// columns 1-based), over the cell table (CellRecords) and the workbook's FormulaUtil, as XlsRange's own
// FormatFormula and SetFormula do for a single cell; the other members the ranges call on the sheet (values and
// number formats of a cell, outline rows, row heights, per-cell text preservation, parsing on demand).
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        // The cell's formula text with the leading '=' (the array's formula for a cell of an array formula);
        // null when the cell holds no formula.
        internal string GetFormula(int row, int column, bool isR1C1)
        {
            FormulaUtil formulaUtil = ParentWorkbook.FormulaUtil;
            ArrayFormulaRecord array = CellRecords.GetArrayRecord(row, column);
            if (array != null)
            {
                return "=" + formulaUtil.ToFormulaString(array.GetFormulaTokens(), array.GetFirstRow(), array.GetFirstColumn(), isR1C1, false);
            }
            Ptg[] tokens = CellRecords.Table.GetFormulaTokens(row, column);
            if (tokens == null)
            {
                return null;
            }
            return "=" + formulaUtil.ToFormulaString(tokens, row - 1, column - 1, isR1C1, false);
        }

        // value without the leading '='; the cell keeps its format.
        internal void SetFormula(int row, int column, string value, bool isR1C1)
        {
            Ptg[] tokens = ParentWorkbook.FormulaUtil.ParseFormula(value, this, null, row - 1, column - 1, isR1C1);
            FormulaRecord record = (FormulaRecord)CreateCellRecord(TBIFFRecord.Formula, row, column);
            record.Tokens(tokens);
            record.Bit0Flag = true;
            record.Bit1Flag = true;
            CellRecords.SetCellRecord(row, column, record);
        }

        internal bool HasArrayFormulaRecord(int row, int column)
        {
            return CellRecords.GetArrayRecord(row, column) != null;
        }

        // True when the cell record is a FORMULA record.
        internal bool HasFormula(BiffRecord3 record)
        {
            return record != null && record.TypeCode == TBIFFRecord.Formula;
        }

        // The cell's value as text, the cell given by its 0-based position (XlsRange as IRangeAccessor): a formula
        // with its '=', TRUE/FALSE, the error name, the text, a number in the file culture (a date-formatted
        // number as the date unless preserveOLEDate); empty for a blank cell.
        internal string GetCellValue(IRangeAccessor cell, bool preserveOLEDate)
        {
            int row = cell.Row + 1;
            int column = cell.Column + 1;
            TRangeValueType type = GetCellType(row, column, false);
            if ((type & TRangeValueType.Formula) != 0)
            {
                return GetFormula(row, column, false);
            }
            switch (type)
            {
                case TRangeValueType.String:
                    return GetText(row, column);
                case TRangeValueType.Error:
                    return GetError(row, column);
                case TRangeValueType.Boolean:
                    return GetBoolean(row, column).ToString().ToUpper();
                case TRangeValueType.Number:
                    double number = GetNumber(row, column);
                    if (!preserveOLEDate && GetNumberFormat(row, column).GetFormatType(number) == CellFormatType.DateTime)
                    {
                        return UtilityMethods.DoubleToDate(number).ToString();
                    }
                    return number.ToString(AppImplementation.GetFileCultureInfo());
                default:
                    return string.Empty;
            }
        }

        // The number format code of the cell (0-based position, as GetCellValue). The bool is passed by the
        // range's FormatType as false; its meaning is not known and it is not read.
        internal string GetCellNumberFormat(IRangeAccessor cell, bool unused)
        {
            return GetNumberFormat(cell.Row + 1, cell.Column + 1).FormatString();
        }

        // Number format of the cell's XF (row and column 1-based).
        private CellNumberFormat GetNumberFormat(int row, int column)
        {
            XlsWorkbook book = ParentWorkbook;
            int formatIndex = book.InnerExtFormats.GetAt(GetXFIndex(row, column)).GetNumberFormatIndex();
            return book.InnerFormats.GetFormat(formatIndex);
        }

        // The row's storage as an outline item (level, hidden, collapsed); null when the row is not stored.
        internal IOutlineItem GetRow(int row)
        {
            return WorksheetHelper.FindCell(this, row - 1, false);
        }

        // The format a cell of the row takes when it has none of its own (the xlsx cell readers): the row's format
        // when the row is formatted, else the workbook's default; row 1-based.
        internal IStyle GetDefaultRowStyle(int row)
        {
            RecordTableWriter storage = WorksheetHelper.FindCell(this, row - 1, false);
            int xfIndex = storage != null && storage.IsFormatted ? storage.GetFormatIndex() : ParentWorkbook.DefaultXFIndex;
            return new AddtionalFormatWrapper(ParentWorkbook, xfIndex);
        }

        // After the workbook's extended formats were cut to maxCount (XlsWorkbook.UpdateXFIndexes): the cells
        // (through the cell table's CopyRecordRange) and the columns whose format no longer exists take the
        // default format.
        internal void UpdateExtendedFormatIndex(int maxCount)
        {
            CellRecords.Table.CopyRecordRange(maxCount);
            ushort defaultIndex = (ushort)ParentWorkbook.DefaultXFIndex;
            foreach (ColumnInfoRecord info in ColumnInformation)
            {
                if (info != null && info.GetFormatIndex() >= maxCount)
                    info.SetFormatIndex(defaultIndex);
            }
        }

        // A stored row is visible unless hidden (zero height); a row not stored follows the sheet's zeroHeight.
        internal bool IsRowVisible(int row)
        {
            RecordTableWriter storage = WorksheetHelper.FindCell(this, row - 1, false);
            return storage != null ? !storage.HasZeroHeight : !IsZeroHeight;
        }

        // Height of the row (1-based) in the given units, kept as the row's own when isBadFontHeight; with raiseEvent
        // the sheet's shapes are told (RowHeightChanged).
        internal void SetRowHeightInternal(int row, double height, bool isBadFontHeight, MeasureUnits units, bool raiseEvent)
        {
            double points = UnitConverter.ConvertLength(height, units, MeasureUnits.Point);
            if (points < 0 || points > 409.5)
                throw new ArgumentOutOfRangeException("height");
            RecordTableWriter storage = CellRecords.Table.GetOrCreate(row - 1, DefaultPrintRowHeight, true, ParentWorkbook.Version);
            storage.RowHeight = (ushort)Math.Round(points * 20);
            storage.HasBadFontHeight = isBadFontHeight;
            if (raiseEvent && RowHeightChanged != null)
                RowHeightChanged(this, new XlsEventArgs(row, points, "RowHeight"));
        }

        // Raised when a row's height / a column's width changes (the row or column in oldValue): the shapes keep
        // their anchors.
        internal event XlsEventHandler RowHeightChanged;

        internal event XlsEventHandler ColumnWidthChanged;

        // The grid lines are drawn in the default colour (the sheet view's flag), else in GridLineColor.
        internal bool DefaultGridlineColor
        {
            get { return WindowTwo.IsDefaultGridColor; }
        }

        // Formula results are computed by the sheet's formula engine (EnvalutedValue) rather than read as stored.
        internal bool HasSheetCalculation
        {
            get { return FormulaEngine != null; }
        }

        // Size of the cell's displayed text in its font (the image renderers place the text by it). The two
        // bools, false at both callers, are not read: their meaning is not known.
        internal SizeF MeasureText(IXLSRange range, bool first, bool second)
        {
            XlsRange cell = (XlsRange)range;
            return cell.MeasureString(cell.NumberText ?? string.Empty);
        }

        internal bool HasPictures
        {
            get { return m_pictures != null && m_pictures.Count > 0; }
        }

        private bool m_parsed;

        public override void Parse()
        {
            m_parsed = true;
            base.Parse();
        }

        // Reads the sheet's records if its parsing was skipped when the workbook was opened.
        internal void EnsureParsed()
        {
            if (!m_parsed)
            {
                Parse();
            }
        }

        // Text preservation set per cell (cell key -> flag); a cell without an entry follows IsStringsPreserved.
        private readonly Dictionary<long, bool> m_stringsPreservedCells = new Dictionary<long, bool>();

        // The flag the cells of the range share, null when they differ or one has none.
        internal bool? GetStringsPreserved(XlsRange range)
        {
            bool? result = null;
            for (int row = range.Row; row <= range.LastRow; row++)
                for (int column = range.Column; column <= range.LastColumn; column++)
                {
                    bool value;
                    if (!m_stringsPreservedCells.TryGetValue(GetCellKey(row, column), out value))
                        return null;
                    if (result.HasValue && result.Value != value)
                        return null;
                    result = value;
                }
            return result;
        }

        // null clears the cells' own flag.
        internal void SetStringsPreserved(XlsRange range, bool? value)
        {
            for (int row = range.Row; row <= range.LastRow; row++)
                for (int column = range.Column; column <= range.LastColumn; column++)
                {
                    long key = GetCellKey(row, column);
                    if (value.HasValue)
                        m_stringsPreservedCells[key] = value.Value;
                    else
                        m_stringsPreservedCells.Remove(key);
                }
        }
    }
}
