// Interface held by no folder: a range made of cell rectangles on one sheet (XlsRange implements it), written
// from its callers: validation, merge tracking and tables read its rectangles, the chart and pivot writers its
// sheet name and xlsx address, charts and tables copy it into another parent.
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core
{
    public interface ICombinedRange
    {
        Rectangle[] GetRectangles();
        string WorksheetName { get; }
        string RangeGlobalAddress2007 { get; }
        int CellsCount { get; }
        IXLSRange Clone(object parent, Dictionary<string, string> rangeNames, XlsWorkbook book);
    }
}
