// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core;
using MellaRio;
using System;

namespace MellaRio.Core
{
    public interface IPivotTableOptions
    {
        string ColumnHeaderCaption { set; get; }
        bool DisplayErrorString { get; set; }
        bool DisplayFieldCaptions { get; set; }
        bool DisplayNullString { get; set; }
        bool EnableFieldProperties { get; set; }
        string ErrorString { get; set; }
        uint Indent { get; set; }
        bool IsDataEditable { get; set; }
        bool IsSaveData { get; set; }
        bool MergeLabels { get; set; }
        string NullString { get; set; }
        PivotPageAreaFieldsOrderType PageFieldsOrder { get; set; }
        int PageFieldWrapCount { get; set; }
        bool PreserveFormatting { get; set; }
        bool PrintTitles { get; set; }
        string RowHeaderCaption { set; get; }
        MellaRio.PivotTableLayoutType RowLayout { get; set; }
        bool ShowAsteriskTotals { get; set; }
        bool ShowCustomSortList { get; set; }
        bool ShowDrillIndicators { get; set; }
        bool ShowFieldList { get; set; }
        bool ShowTooltips { get; set; }
    }
}
