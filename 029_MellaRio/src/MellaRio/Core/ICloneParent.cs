// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Collections.Generic;
using System.Drawing;
using System;

namespace MellaRio.Core
{
    internal interface ICloneParent
    {
        object Clone(object parent);
    }
}
