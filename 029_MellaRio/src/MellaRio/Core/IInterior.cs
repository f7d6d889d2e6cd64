// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Drawing;
using System.Threading;
using System;

namespace MellaRio.Core
{
    public interface IInterior
    {
        Color Color { get; set; }
        ExcelPatternType FillPattern { get; set; }
        ExcelGradient Gradient { get; }
        ExcelColors KnownColor { get; set; }
        Color PatternColor { get; set; }
        ExcelColors PatternKnownColor { get; set; }
    }
}
