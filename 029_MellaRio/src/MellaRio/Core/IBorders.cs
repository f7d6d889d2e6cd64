// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System;

namespace MellaRio.Core
{
    public interface IBorders : System.Collections.IEnumerable
    {
        IBorder this[BordersLineType index] { get; }
        Color Color { get; set; }
        int Count { get; }
        ExcelColors KnownColor { get; set; }
        LineStyleType LineStyle { get; set; }
        LineStyleType Value { get; set; }
        object Parent { get; }
    }
}
