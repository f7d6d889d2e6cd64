// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.IO;
using System;

namespace MellaRio.Core
{
    public interface IListObject
    {
        TableBuiltInStyles BuiltInTableStyle { get; set; }
        IList<IListObjectColumn> Columns { get; }
        bool DisplayFirstColumn { get; set; }
        bool DisplayHeaderRow { get; set; }
        bool DisplayLastColumn { get; set; }
        string DisplayName { get; set; }
        bool DisplayTotalRow { get; set; }
        int Index { get; }
        IXLSRange Location { get; set; }
        string Name { get; set; }
        bool ShowTableStyleColumnStripes { get; set; }
        bool ShowTableStyleRowStripes { get; set; }
        int TotalsRowCount { get; }
        IWorksheet Worksheet { get; }
    }
}
