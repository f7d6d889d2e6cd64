// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Xml.Serialization;
using System;

namespace MellaRio.Core
{
    public interface IExtendedFormat
    {
        MellaRio.Core.IBorders Borders { get; }
        System.Drawing.Color Color { get; set; }
        MellaRio.ExcelPatternType FillPattern { get; set; }
        MellaRio.Core.IFont Font { get; }
        System.Boolean FormulaHidden { get; set; }
        MellaRio.HorizontalAlignType HorizontalAlignment { get; set; }
        System.Boolean IncludeAlignment { get; set; }
        System.Boolean IncludeBorder { get; set; }
        System.Boolean IncludeFont { get; set; }
        System.Boolean IncludeNumberFormat { get; set; }
        System.Boolean IncludePatterns { get; set; }
        System.Boolean IncludeProtection { get; set; }
        System.Int32 IndentLevel { get; set; }
        System.Boolean IsFirstSymbolApostrophe { get; set; }
        System.Boolean IsModified { get; }
        System.Boolean JustifyLast { get; set; }
        MellaRio.ExcelColors KnownColor { get; set; }
        System.Boolean Locked { get; set; }
        System.String NumberFormat { get; set; }
        System.Int32 NumberFormatIndex { get; set; }
        System.String NumberFormatLocal { get; set; }
        INumberFormat NumberFormatSettings { get; }
        System.Drawing.Color PatternColor { get; set; }
        MellaRio.ExcelColors PatternKnownColor { get; set; }
        MellaRio.ReadingOrderType ReadingOrder { get; set; }
        System.Int32 Rotation { get; set; }
        System.Boolean ShrinkToFit { get; set; }
        MellaRio.VerticalAlignType VerticalAlignment { get; set; }
        System.Boolean WrapText { get; set; }
    }
}
