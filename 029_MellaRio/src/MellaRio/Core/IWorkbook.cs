// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare, and from the members its callers use, as XlsWorkbook declares them.
using MellaRio.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System;

namespace MellaRio.Core
{
    public interface IWorkbook
    {
        MellaRio.Core.Spreadsheet.Collections.XlsPivotCachesCollection PivotCaches { get; }
        IWorksheets Worksheets { get; }
        INameRanges Names { get; }
        int MaxRowCount { get; }
        int MaxColumnCount { get; }
        ExcelVersion Version { get; }
        string Author { get; }
        bool IsLoaded { get; }
        bool Loading { get; }
        bool ThrowOnUnknownNames { get; }
        bool IsWindowProtection { get; }
        int GetBookIndex(int referenceIndex);
        Color GetPaletteColor(ExcelColors color);
        IFont CreateFont();
        IFont CreateFont(Font nativeFont);
        IFont CreateFont(IFont baseFont);
    }
}
