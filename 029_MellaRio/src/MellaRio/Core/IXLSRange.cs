// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System;

namespace MellaRio.Core
{
    public interface IXLSRange
    {
        MellaRio.Core.IXLSRange this[int row, int column, int lastRow, int lastColumn] { get; }
        MellaRio.Core.IXLSRange this[int row, int column] { get; set; }
        MellaRio.Core.IXLSRange this[string address] { get; }
        MellaRio.Core.IXLSRange this[string address, bool isR1C1] { get; }
        void BorderAround(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors borderColor);
        void BorderInside(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors borderColor);
        MellaRio.Core.IXLSRange Merge(MellaRio.Core.IXLSRange range);
        void Merge();
        void AutoFitColumns();
        void AutoFitRows();
        bool BooleanValue { get; set; }
        MellaRio.Core.IBorders Borders { get; }
        System.Nullable<MellaRio.BuiltInStyles> BuiltInStyle { get; set; }
        MellaRio.CellRange[] Cells { get; }
        string CellStyleName { get; set; }
        int Column { get; }
        int ColumnGroupLevel { get; }
        MellaRio.Core.IXLSRange[] Columns { get; }
        double ColumnWidth { get; set; }
        MellaRio.Core.ICommentShape Comment { get; }
        MellaRio.ConditionalFormats ConditionalFormats { get; }
        int Count { get; }
        MellaRio.Validation DataValidation { get; }
        System.DateTime DateTimeValue { get; set; }
        MellaRio.Core.IXLSRange EndCell { get; }
        MellaRio.Core.IXLSRange EntireColumn { get; }
        MellaRio.Core.IXLSRange EntireRow { get; }
        string EnvalutedValue { get; }
        string ErrorValue { get; set; }
        string Formula { get; set; }
        string FormulaArray { get; set; }
        string FormulaArrayR1C1 { get; set; }
        bool FormulaBoolValue { get; set; }
        System.DateTime FormulaDateTime { get; set; }
        string FormulaErrorValue { get; set; }
        double FormulaNumberValue { get; set; }
        string FormulaR1C1 { get; set; }
        string FormulaStringValue { get; set; }
        bool HasBoolean { get; }
        bool HasDataValidation { get; }
        bool HasDateTime { get; }
        bool HasError { get; }
        bool HasExternalFormula { get; }
        bool HasFormula { get; }
        bool HasFormulaArray { get; }
        bool HasFormulaBoolValue { get; }
        bool HasFormulaDateTime { get; }
        bool HasFormulaErrorValue { get; }
        bool HasFormulaNumberValue { get; }
        bool HasFormulaStringValue { get; }
        bool HasMerged { get; }
        bool HasNumber { get; }
        bool HasRichText { get; }
        bool HasString { get; }
        bool HasStyle { get; }
        MellaRio.HorizontalAlignType HorizontalAlignment { get; set; }
        MellaRio.Core.IHyperLinks Hyperlinks { get; }
        MellaRio.IgnoreErrorType IgnoreErrorOptions { get; set; }
        int IndentLevel { get; set; }
        bool IsBlank { get; }
        bool IsFormulaHidden { get; set; }
        bool IsGroupedByColumn { get; }
        bool IsGroupedByRow { get; }
        bool IsInitialized { get; }
        System.Nullable<bool> IsStringsPreserved { get; set; }
        bool IsWrapText { get; set; }
        int LastColumn { get; set; }
        int LastRow { get; set; }
        MellaRio.Core.IXLSRange MergeArea { get; }
        string NumberFormat { get; set; }
        string NumberText { get; }
        double NumberValue { get; set; }
        string RangeAddress { get; }
        string RangeAddressLocal { get; }
        string RangeGlobalAddress { get; }
        string RangeR1C1Address { get; }
        string RangeR1C1AddressLocal { get; }
        MellaRio.Core.IRichTextString RichText { get; }
        int Row { get; }
        int RowGroupLevel { get; }
        double RowHeight { get; set; }
        MellaRio.Core.IXLSRange[] Rows { get; }
        MellaRio.Core.IStyle Style { get; set; }
        string Text { get; set; }
        System.TimeSpan TimeSpanValue { get; set; }
        string Value { get; set; }
        object Value2 { get; set; }
        MellaRio.VerticalAlignType VerticalAlignment { get; set; }
        MellaRio.Core.IWorksheet Worksheet { get; }
    }
}
