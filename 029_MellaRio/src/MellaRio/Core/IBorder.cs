// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Drawing;
using System;

namespace MellaRio.Core
{
    public interface IBorder
    {
        System.Drawing.Color Color { get; set; }
        ExcelColors KnownColor { get; set; }
        LineStyleType LineStyle { get; set; }
        OColor OColor { get; }
        bool ShowDiagonalLine { get; set; }
    }
}
