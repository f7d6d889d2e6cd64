// Written from its callers: the ranges of one sheet held as one range (IXLSRanges, among the written files).
// XlsChartSerie.ResolveRange's ResolveRange asks the sheet for an empty one (aaf), adds each area of a series' multi-area
// reference and hands it back as the series' range. Values common to every range are given (else the default the
// multi-sheet range MultiSheetRange gives), a value set is set on every range; the position (Row, Column, LastRow,
// LastColumn, EndCell) is the first range's; addresses are the ranges' joined by commas (the union separator);
// cells, rows and columns are all the ranges'; the indexers address the sheet. The series clones it (ICombinedRange)
// and writes its reference (IRangeCopy: each range's tokens, joined by union tokens in reverse Polish order).
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsRangesCollection : CollectionExtended<IXLSRange>, IXLSRanges, ICombinedRange, IRangeCopy
    {
        private readonly XlsWorksheet m_worksheet;

        internal XlsRangesCollection(IApplicationContext application, XlsWorksheet worksheet)
            : base(application, worksheet)
        {
            m_worksheet = worksheet;
        }

        // The value every range gives, or none where they differ or there is no range.
        private T Common<T>(Func<IXLSRange, T> get, T none)
        {
            if (Count == 0)
                return none;
            T result = get(InnerList[0]);
            for (int i = 1; i < Count; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(result, get(InnerList[i])))
                    return none;
            }
            return result;
        }

        private void Each(Action<IXLSRange> set)
        {
            foreach (IXLSRange range in InnerList)
                set(range);
        }

        private string Join(Func<IXLSRange, string> get)
        {
            List<string> parts = new List<string>();
            foreach (IXLSRange range in InnerList)
                parts.Add(get(range));
            return string.Join(",", parts.ToArray());
        }

        private T[] Concat<T>(Func<IXLSRange, T[]> get)
        {
            List<T> items = new List<T>();
            foreach (IXLSRange range in InnerList)
                items.AddRange(get(range));
            return items.ToArray();
        }

        private XlsRangesCollection Select(Func<IXLSRange, IXLSRange> get)
        {
            XlsRangesCollection result = new XlsRangesCollection(AppImplementation, m_worksheet);
            foreach (IXLSRange range in InnerList)
                result.Add(get(range));
            return result;
        }

        public IXLSRange this[int row, int column, int lastRow, int lastColumn] { get { return m_worksheet.AllocatedRange[row, column, lastRow, lastColumn]; } }
        public IXLSRange this[int row, int column] { get { return m_worksheet.AllocatedRange[row, column]; } set { m_worksheet.AllocatedRange[row, column] = value; } }
        public IXLSRange this[string address] { get { return m_worksheet.AllocatedRange[address]; } }
        public IXLSRange this[string address, bool isR1C1] { get { return m_worksheet.AllocatedRange[address, isR1C1]; } }

        public void BorderAround(LineStyleType lineStyle, ExcelColors borderColor) { Each(r => r.BorderAround(lineStyle, borderColor)); }
        public void BorderInside(LineStyleType lineStyle, ExcelColors borderColor) { Each(r => r.BorderInside(lineStyle, borderColor)); }
        public void Merge() { Each(r => r.Merge()); }
        public void AutoFitColumns() { Each(r => r.AutoFitColumns()); }
        public void AutoFitRows() { Each(r => r.AutoFitRows()); }

        // The union: these ranges and the other one.
        public IXLSRange Merge(IXLSRange range)
        {
            XlsRangesCollection result = Select(r => r);
            result.Add(range);
            return result;
        }

        int IXLSRange.Count { get { int count = 0; Each(r => count += r.Count); return count; } }
        public IWorksheet Worksheet { get { return m_worksheet; } }
        public int Row { get { return InnerList[0].Row; } }
        public int Column { get { return InnerList[0].Column; } }
        public int LastRow { get { return InnerList[0].LastRow; } set { InnerList[0].LastRow = value; } }
        public int LastColumn { get { return InnerList[0].LastColumn; } set { InnerList[0].LastColumn = value; } }
        public IXLSRange EndCell { get { return InnerList[0].EndCell; } }
        public IXLSRange EntireColumn { get { return Select(r => r.EntireColumn); } }
        public IXLSRange EntireRow { get { return Select(r => r.EntireRow); } }
        public CellRange[] Cells { get { return Concat(r => r.Cells); } }
        public IXLSRange[] Columns { get { return Concat(r => r.Columns); } }
        public IXLSRange[] Rows { get { return Concat(r => r.Rows); } }
        public string RangeAddress { get { return Join(r => r.RangeAddress); } }
        public string RangeAddressLocal { get { return Join(r => r.RangeAddressLocal); } }
        public string RangeGlobalAddress { get { return Join(r => r.RangeGlobalAddress); } }
        public string RangeR1C1Address { get { return Join(r => r.RangeR1C1Address); } }
        public string RangeR1C1AddressLocal { get { return Join(r => r.RangeR1C1AddressLocal); } }

        public bool BooleanValue { get { return Common(r => r.BooleanValue, false); } set { Each(r => r.BooleanValue = value); } }
        public IBorders Borders { get { return Common(r => r.Borders, null); } }
        public BuiltInStyles? BuiltInStyle { get { return Common(r => r.BuiltInStyle, null); } set { Each(r => r.BuiltInStyle = value); } }
        public string CellStyleName { get { return Common(r => r.CellStyleName, null); } set { Each(r => r.CellStyleName = value); } }
        public int ColumnGroupLevel { get { return Common(r => r.ColumnGroupLevel, int.MinValue); } }
        public double ColumnWidth { get { return Common(r => r.ColumnWidth, double.MinValue); } set { Each(r => r.ColumnWidth = value); } }
        public ICommentShape Comment { get { return Common(r => r.Comment, null); } }
        public ConditionalFormats ConditionalFormats { get { return Common(r => r.ConditionalFormats, null); } }
        public Validation DataValidation { get { return Common(r => r.DataValidation, null); } }
        public DateTime DateTimeValue { get { return Common(r => r.DateTimeValue, DateTime.MinValue); } set { Each(r => r.DateTimeValue = value); } }
        public string EnvalutedValue { get { return Common(r => r.EnvalutedValue, null); } }
        public string ErrorValue { get { return Common(r => r.ErrorValue, null); } set { Each(r => r.ErrorValue = value); } }
        public string Formula { get { return Common(r => r.Formula, null); } set { Each(r => r.Formula = value); } }
        public string FormulaArray { get { return Common(r => r.FormulaArray, null); } set { Each(r => r.FormulaArray = value); } }
        public string FormulaArrayR1C1 { get { return Common(r => r.FormulaArrayR1C1, null); } set { Each(r => r.FormulaArrayR1C1 = value); } }
        public bool FormulaBoolValue { get { return Common(r => r.FormulaBoolValue, false); } set { Each(r => r.FormulaBoolValue = value); } }
        public DateTime FormulaDateTime { get { return Common(r => r.FormulaDateTime, DateTime.MinValue); } set { Each(r => r.FormulaDateTime = value); } }
        public string FormulaErrorValue { get { return Common(r => r.FormulaErrorValue, null); } set { Each(r => r.FormulaErrorValue = value); } }
        public double FormulaNumberValue { get { return Common(r => r.FormulaNumberValue, double.MinValue); } set { Each(r => r.FormulaNumberValue = value); } }
        public string FormulaR1C1 { get { return Common(r => r.FormulaR1C1, null); } set { Each(r => r.FormulaR1C1 = value); } }
        public string FormulaStringValue { get { return Common(r => r.FormulaStringValue, null); } set { Each(r => r.FormulaStringValue = value); } }
        public bool HasBoolean { get { return Common(r => r.HasBoolean, false); } }
        public bool HasDataValidation { get { return Common(r => r.HasDataValidation, false); } }
        public bool HasDateTime { get { return Common(r => r.HasDateTime, false); } }
        public bool HasError { get { return Common(r => r.HasError, false); } }
        public bool HasExternalFormula { get { return Common(r => r.HasExternalFormula, false); } }
        public bool HasFormula { get { return Common(r => r.HasFormula, false); } }
        public bool HasFormulaArray { get { return Common(r => r.HasFormulaArray, false); } }
        public bool HasFormulaBoolValue { get { return Common(r => r.HasFormulaBoolValue, false); } }
        public bool HasFormulaDateTime { get { return Common(r => r.HasFormulaDateTime, false); } }
        public bool HasFormulaErrorValue { get { return Common(r => r.HasFormulaErrorValue, false); } }
        public bool HasFormulaNumberValue { get { return Common(r => r.HasFormulaNumberValue, false); } }
        public bool HasFormulaStringValue { get { return Common(r => r.HasFormulaStringValue, false); } }
        public bool HasMerged { get { return Common(r => r.HasMerged, false); } }
        public bool HasNumber { get { return Common(r => r.HasNumber, false); } }
        public bool HasRichText { get { return Common(r => r.HasRichText, false); } }
        public bool HasString { get { return Common(r => r.HasString, false); } }
        public bool HasStyle { get { return Common(r => r.HasStyle, false); } }
        public HorizontalAlignType HorizontalAlignment { get { return Common(r => r.HorizontalAlignment, HorizontalAlignType.General); } set { Each(r => r.HorizontalAlignment = value); } }
        public IHyperLinks Hyperlinks { get { return Common(r => r.Hyperlinks, null); } }
        public IgnoreErrorType IgnoreErrorOptions { get { return Common(r => r.IgnoreErrorOptions, IgnoreErrorType.None); } set { Each(r => r.IgnoreErrorOptions = value); } }
        public int IndentLevel { get { return Common(r => r.IndentLevel, int.MinValue); } set { Each(r => r.IndentLevel = value); } }
        public bool IsBlank { get { return Common(r => r.IsBlank, false); } }
        public bool IsFormulaHidden { get { return Common(r => r.IsFormulaHidden, false); } set { Each(r => r.IsFormulaHidden = value); } }
        public bool IsGroupedByColumn { get { return Common(r => r.IsGroupedByColumn, false); } }
        public bool IsGroupedByRow { get { return Common(r => r.IsGroupedByRow, false); } }
        public bool IsInitialized { get { return Common(r => r.IsInitialized, false); } }
        public bool? IsStringsPreserved { get { return Common(r => r.IsStringsPreserved, null); } set { Each(r => r.IsStringsPreserved = value); } }
        public bool IsWrapText { get { return Common(r => r.IsWrapText, false); } set { Each(r => r.IsWrapText = value); } }
        public IXLSRange MergeArea { get { return Common(r => r.MergeArea, null); } }
        public string NumberFormat { get { return Common(r => r.NumberFormat, null); } set { Each(r => r.NumberFormat = value); } }
        public string NumberText { get { return Common(r => r.NumberText, null); } }
        public double NumberValue { get { return Common(r => r.NumberValue, double.MinValue); } set { Each(r => r.NumberValue = value); } }
        public IRichTextString RichText { get { return Common(r => r.RichText, null); } }
        public int RowGroupLevel { get { return Common(r => r.RowGroupLevel, int.MinValue); } }
        public double RowHeight { get { return Common(r => r.RowHeight, double.MinValue); } set { Each(r => r.RowHeight = value); } }
        public IStyle Style { get { return Common(r => r.Style, null); } set { Each(r => r.Style = value); } }
        public string Text { get { return Common(r => r.Text, null); } set { Each(r => r.Text = value); } }
        public TimeSpan TimeSpanValue { get { return Common(r => r.TimeSpanValue, TimeSpan.MinValue); } set { Each(r => r.TimeSpanValue = value); } }
        public string Value { get { return Common(r => r.Value, null); } set { Each(r => r.Value = value); } }
        public object Value2 { get { return Common(r => r.Value2, null); } set { Each(r => r.Value2 = value); } }
        public Rectangle[] GetRectangles() { return Concat(r => ((ICombinedRange)r).GetRectangles()); }
        public string WorksheetName { get { return m_worksheet.Name; } }
        public string RangeGlobalAddress2007 { get { return Join(r => ((ICombinedRange)r).RangeGlobalAddress2007); } }
        public int CellsCount { get { int count = 0; Each(r => count += ((ICombinedRange)r).CellsCount); return count; } }

        // The same ranges in the given workbook (each range's clone, on the sheet the first clone is on).
        public IXLSRange Clone(object parent, Dictionary<string, string> rangeNames, XlsWorkbook book)
        {
            XlsRangesCollection result = null;
            foreach (IXLSRange range in InnerList)
            {
                IXLSRange clone = ((ICombinedRange)range).Clone(parent, rangeNames, book);
                if (result == null)
                    result = new XlsRangesCollection(book.AppImplementation, (XlsWorksheet)clone.Worksheet);
                result.Add(clone);
            }
            return result ?? new XlsRangesCollection(AppImplementation, m_worksheet);
        }

        Ptg[] IRangeCopy.GetNativePtg()
        {
            List<Ptg> tokens = new List<Ptg>();
            for (int i = 0; i < Count; i++)
            {
                tokens.AddRange(((IRangeCopy)InnerList[i]).GetNativePtg());
                if (i > 0)
                    tokens.Add(FormulaUtil.CreatePtg(FormulaToken.tCellRangeList));
            }
            return tokens.ToArray();
        }

        public VerticalAlignType VerticalAlignment { get { return Common(r => r.VerticalAlignment, VerticalAlignType.Top); } set { Each(r => r.VerticalAlignment = value); } }
    }
}

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        // An empty list of ranges of this sheet (XlsChartSerie.ResolveRange adds a series' areas to it).
        internal IXLSRanges aaf()
        {
            return new Collections.XlsRangesCollection(AppImplementation, this);
        }
    }
}
