// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Drawing;
using System;

namespace MellaRio.Core
{
    public interface IFont
    {
        Color Color { get; set; }
        string FontName { get; set; }
        bool IsAutoColor { get; }
        bool IsBold { get; set; }
        bool IsItalic { get; set; }
        bool IsStrikethrough { get; set; }
        bool IsSubscript { get; set; }
        bool IsSuperscript { get; set; }
        ExcelColors KnownColor { get; set; }
        double Size { get; set; }
        string StrikethroughType { get; set; }
        FontUnderlineType Underline { get; set; }
        FontVertialAlignmentType VerticalAlignment { get; set; }
        // The font as a GDI+ font (callers: the sheet image/HTML renderers).
        System.Drawing.Font GenerateNativeFont();
        // Changes between these two are made as one (callers: XlsRange.ApplyFontToRange, the conditional format appliers).
        void BeginUpdate();
        void EndUpdate();
    }
}
