// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare. Its implementers implement IExtendedFormat through it.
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

namespace MellaRio.Core.Interfaces
{
    internal interface IInternalAddtionalFormat : MellaRio.Core.IExtendedFormat
    {
        MellaRio.OColor BottomBorderColor { get; }
        MellaRio.LineStyleType BottomBorderLineStyle { get; set; }
        MellaRio.OColor DiagonalBorderColor { get; }
        MellaRio.LineStyleType DiagonalDownBorderLineStyle { get; set; }
        System.Boolean DiagonalDownVisible { get; set; }
        MellaRio.LineStyleType DiagonalUpBorderLineStyle { get; set; }
        System.Boolean DiagonalUpVisible { get; set; }
        MellaRio.OColor LeftBorderColor { get; }
        MellaRio.LineStyleType LeftBorderLineStyle { get; set; }
        MellaRio.OColor RightBorderColor { get; }
        MellaRio.LineStyleType RightBorderLineStyle { get; set; }
        MellaRio.OColor TopBorderColor { get; }
        MellaRio.LineStyleType TopBorderLineStyle { get; set; }
        MellaRio.Core.Spreadsheet.XlsWorkbook Workbook { get; }
    }
}
