// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare (Replace(string, double) and Replace(string, DataTable, bool)
// from the sheet group's explicit implementations). The sheet classes implement ITabSheet through it.
using MellaRio.Charts;
using MellaRio.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using MellaRio.Calculation;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System;

namespace MellaRio.Core
{
    public interface IWorksheet : ITabSheet, IFormulaEngine
    {
        event XlsRange.CellValueChangedEventHandler CellValueChanged;
        IXLSRange this[int A_0, int A_1, int A_2, int A_3] { get; }
        IXLSRange this[int A_0, int A_1] { get; }
        IXLSRange this[string A_0] { get; }
        void Clear();
        int InsertArray(DateTime[] A_0, int A_1, int A_2, bool A_3);
        int InsertArray(double[] A_0, int A_1, int A_2, bool A_3);
        int InsertArray(int[] A_0, int A_1, int A_2, bool A_3);
        int InsertArray(string[] A_0, int A_1, int A_2, bool A_3);
        void Replace(string A_0, DataColumn A_1, bool A_2);
        void Replace(string A_0, DateTime A_1);
        void Replace(string A_0, double A_1);
        void Replace(string A_0, DataTable A_1, bool A_2);
        void Replace(string A_0, double[] A_1, bool A_2);
        void Replace(string A_0, int[] A_1, bool A_2);
        void SaveToHtml(Stream A_0, HTMLOptions A_1);
        void SaveToHtml(Stream A_0);
        Image SaveToImage( Stream A_0, int A_1, int A_2, int A_3, int A_4, EmfType A_5);
        int ActivePane { get; set; }
        IXLSRange AllocatedRange { get; }
        bool AllocatedRangeIncludesFormatting { get; set; }
        IAutoFilters AutoFilters { get; }
        IXLSRange[] Cells { get; }
        IXLSRange[] Columns { get; }
        IComments Comments { get; }
        double DefaultColumnWidth { get; set; }
        double DefaultRowHeight { get; set; }
        bool DisplayPageBreaks { get; set; }
        int FirstVisibleColumn { get; set; }
        int FirstVisibleRow { get; set; }
        FormulaEngine FormulaEngine { get; set; }
        ExcelColors GridLineColor { get; set; }
        bool GridLinesVisible { get; set; }
        bool HasOleObjects { get; }
        int HorizontalSplit { get; set; }
        IHPageBreaks HPageBreaks { get; }
        IHyperLinks HyperLinks { get; }
        int Index { get; }
        bool IsDisplayZeros { get; set; }
        bool IsStringsPreserved { get; set; }
        int LeftVisibleColumn { get; set; }
        IListObjects ListObjects { get; }
        IXLSRange[] MergedCells { get; }
        INameRanges Names { get; }
        IOleObjects OleObjects { get; }
        IPageSetup PageSetup { get; }
        PivotTablesCollection PivotTables { get; }
        XlsRange Range { get; }
        bool RowColumnHeadersVisible { get; set; }
        IXLSRange[] Rows { get; }
        int TopVisibleRow { get; set; }
        ExcelSheetType Type { get; }
        bool UseRangesCache { get; set; }
        int VerticalSplit { get; set; }
        IVPageBreaks VPageBreaks { get; }
        int Zoom { get; set; }
    }
}
