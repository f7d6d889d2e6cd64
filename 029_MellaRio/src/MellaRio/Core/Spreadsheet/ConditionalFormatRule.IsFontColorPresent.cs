// Written from its callers: the public IConditionalFormat over a sheet's rule (ConditionalFormats
// hands the rules out as IConditionalFormat; FormatResolver.ApplyFormats and ConditionalFormatApplier read them so). Members whose name and
// type the rule already has (FormatType, Operator, Priority, font flags, FillPattern, border styles, Is*FormatPresent) implement
// the interface as they stand; the rest forward to the rule's colours (known colour / RGB of the same OColor) and formulas.
// Data bar and colour scale: the rule holds none (as the twin ConditionalFormat.cs, they answer null).
using MellaRio.Core.Spreadsheet.ConditionalFormatting;

namespace MellaRio.Core.Spreadsheet
{
    public partial class ConditionalFormatRule : IConditionalFormat
    {
        private string m_strFirstFormulaR1C1;
        private string m_strSecondFormulaR1C1;
        private MellaRio.IconSet m_iconSet = new MellaRio.IconSet(new IconSetRule());

        // The rule's icon set (cfRule iconSet), read into and written from through Wrapped.
        public MellaRio.IconSet IconSet
        {
            get { return m_iconSet; }
        }

        public bool IsFontColorPresent { get; set; }

        public bool IsBackgroundColorPresent { get; set; }

        public bool IsLeftBorderModified { get; set; }

        public bool IsRightBorderModified { get; set; }

        public bool IsTopBorderModified { get; set; }

        public bool IsBottomBorderModified { get; set; }

        string IConditionalFormat.FirstFormula
        {
            get { return FirstFormula; }
            set { AddCondition(Workbook.FormulaUtil, value, true); }
        }

        string IConditionalFormat.SecondFormula
        {
            get { return SecondFormula; }
            set { AddCondition(Workbook.FormulaUtil, value, false); }
        }

        // Kept as given: the rule's tokens are parsed from the A1 text only.
        string IConditionalFormat.FirstFormulaR1C1
        {
            get { return m_strFirstFormulaR1C1; }
            set { m_strFirstFormulaR1C1 = value; }
        }

        string IConditionalFormat.SecondFormulaR1C1
        {
            get { return m_strSecondFormulaR1C1; }
            set { m_strSecondFormulaR1C1 = value; }
        }

        MellaRio.ColorScale IConditionalFormat.ColorScale
        {
            get { return null; }
        }

        MellaRio.DataBar IConditionalFormat.DataBar
        {
            get { return null; }
        }

        // Pattern (fore) colour.
        ExcelColors IConditionalFormat.KnownColor
        {
            get { return m_color.ResolveKnownColor(Workbook); }
            set { m_color.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.Color
        {
            get { return m_color.ToDrawingColor(Workbook); }
            set { m_color.ApplyDrawingColorToBook(value, Workbook); }
        }

        ExcelColors IConditionalFormat.BackKnownColor
        {
            get { return m_backColor.ResolveKnownColor(Workbook); }
            set { m_backColor.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.BackColor
        {
            get { return m_backColor.ToDrawingColor(Workbook); }
            set { m_backColor.ApplyDrawingColorToBook(value, Workbook); }
        }

        ExcelColors IConditionalFormat.FontKnownColor
        {
            get { return FontKnownColor; }
            set { m_fontColor.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.FontColor
        {
            get { return m_fontColor.ToDrawingColor(Workbook); }
            set { m_fontColor.ApplyDrawingColorToBook(value, Workbook); }
        }

        ExcelColors IConditionalFormat.LeftBorderKnownColor
        {
            get { return m_leftBorderColor.ResolveKnownColor(Workbook); }
            set { m_leftBorderColor.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.LeftBorderColor
        {
            get { return m_leftBorderColor.ToDrawingColor(Workbook); }
            set { m_leftBorderColor.ApplyDrawingColorToBook(value, Workbook); }
        }

        ExcelColors IConditionalFormat.RightBorderKnownColor
        {
            get { return m_rightBorderColor.ResolveKnownColor(Workbook); }
            set { m_rightBorderColor.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.RightBorderColor
        {
            get { return m_rightBorderColor.ToDrawingColor(Workbook); }
            set { m_rightBorderColor.ApplyDrawingColorToBook(value, Workbook); }
        }

        ExcelColors IConditionalFormat.TopBorderKnownColor
        {
            get { return m_topBorderColor.ResolveKnownColor(Workbook); }
            set { m_topBorderColor.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.TopBorderColor
        {
            get { return m_topBorderColor.ToDrawingColor(Workbook); }
            set { m_topBorderColor.ApplyDrawingColorToBook(value, Workbook); }
        }

        ExcelColors IConditionalFormat.BottomBorderKnownColor
        {
            get { return m_bottomBorderColor.ResolveKnownColor(Workbook); }
            set { m_bottomBorderColor.SetKnownColor(value); }
        }

        System.Drawing.Color IConditionalFormat.BottomBorderColor
        {
            get { return m_bottomBorderColor.ToDrawingColor(Workbook); }
            set { m_bottomBorderColor.ApplyDrawingColorToBook(value, Workbook); }
        }
    }
}
