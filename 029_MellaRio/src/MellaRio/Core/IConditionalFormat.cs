// Interface held by no folder: written from the explicit implementations of its members in this
// library's classes, with the signatures they declare.
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio;
using System.Drawing;

namespace MellaRio.Core
{
    public interface IConditionalFormat
    {
        Color BackColor { get; set; }
        ExcelColors BackKnownColor { get; set; }
        Color BottomBorderColor { get; set; }
        ExcelColors BottomBorderKnownColor { get; set; }
        LineStyleType BottomBorderStyle { get; set; }
        Color Color { get; set; }
        MellaRio.ColorScale ColorScale { get; }
        MellaRio.DataBar DataBar { get; }
        ExcelPatternType FillPattern { get; set; }
        string FirstFormula { get; set; }
        string FirstFormulaR1C1 { get; set; }
        Color FontColor { get; set; }
        ExcelColors FontKnownColor { get; set; }
        ConditionalFormatType FormatType { get; set; }
        MellaRio.IconSet IconSet { get; }
        bool IsBackgroundColorPresent { get; set; }
        bool IsBold { get; set; }
        bool IsBorderFormatPresent { get; set; }
        bool IsBottomBorderModified { get; set; }
        bool IsFontColorPresent { get; set; }
        bool IsFontFormatPresent { get; set; }
        bool IsItalic { get; set; }
        bool IsLeftBorderModified { get; set; }
        bool IsPatternFormatPresent { get; set; }
        bool IsRightBorderModified { get; set; }
        bool IsStrikeThrough { get; set; }
        bool IsSubScript { get; set; }
        bool IsSuperScript { get; set; }
        bool IsTopBorderModified { get; set; }
        ExcelColors KnownColor { get; set; }
        Color LeftBorderColor { get; set; }
        ExcelColors LeftBorderKnownColor { get; set; }
        LineStyleType LeftBorderStyle { get; set; }
        ComparisonOperatorType Operator { get; set; }
        int Priority { get; set; }
        Color RightBorderColor { get; set; }
        ExcelColors RightBorderKnownColor { get; set; }
        LineStyleType RightBorderStyle { get; set; }
        string SecondFormula { get; set; }
        string SecondFormulaR1C1 { get; set; }
        Color TopBorderColor { get; set; }
        ExcelColors TopBorderKnownColor { get; set; }
        LineStyleType TopBorderStyle { get; set; }
        FontUnderlineType Underline { get; set; }
    }
}
