// Written from its callers (the xlsx reader WorksheetXmlReader.ReadConditionalFormattings/.ReadColorScale, the xlsx writer WorksheetXmlWriter5.SerializeRichString/.WriteAutoFilter/.SerializeStandards,
// CellStyle6.ApplyTo, the format appliers, XlsWorksheetConditionalFormats): a sheet's conditional formats as ECMA-376
// conditionalFormatting/cfRule. A rule (ConditionalFormatRule) holds the cfRule type, operator, priority, dxfId, its two
// formulas and the font/fill/border of its differential format; XlsConditionalFormat adds the cfRule attributes text,
// stopIfTrue, aboveAverage/equalAverage/stdDev, rank/percent/bottom and the x14 id; XlsConditionalFormats is one
// conditionalFormatting element: its cell areas (sqref, zero-based rectangles as XlsRange.GetRectangles), the pivot flag
// and its rules.
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using Ptg = MellaRio.Core.Parser.Biff_Records.Formula.Ptg;

namespace MellaRio.Core.Spreadsheet.ConditionalFormatting
{
    // cfRule type="aboveAverage" attributes (ECMA-376 18.3.1.10): aboveAverage defaults to true.
    public class AboveAverage
    {
        private bool m_bAboveAverage = true;

        public bool IsAboveAverage
        {
            get { return m_bAboveAverage; }
            set { m_bAboveAverage = value; }
        }

        public bool IsEqualAverage { get; set; }

        public int StdDev { get; set; }

        internal AboveAverage Clone()
        {
            return (AboveAverage)MemberwiseClone();
        }
    }

    // cfRule type="top10" attributes (ECMA-376 18.3.1.10).
    public class Top10
    {
        public int Rank { get; set; }

        public bool IsPercent { get; set; }

        public bool IsBottom { get; set; }

        internal Top10 Clone()
        {
            return (Top10)MemberwiseClone();
        }
    }
}

namespace MellaRio.Core.Spreadsheet
{
    public partial class ConditionalFormatRule : XlsObject
    {
        private ConditionalFormatType m_type = ConditionalFormatType.CellValue;
        private ComparisonOperatorType m_operator = ComparisonOperatorType.Between;
        private int m_iPriority = -1;
        private int m_iDxfId = -1;
        private Ptg[] m_firstFormula;
        private Ptg[] m_secondFormula;
        private string m_strFirstFormula;
        private string m_strSecondFormula;
        // Untouched fill colours: window background (0x41) in front, foreground (0x40) behind, as the writer tests.
        private OColor m_color = new OColor(ExcelColors.None);
        private OColor m_backColor = new OColor(ColorType.Known, 0x40);
        private OColor m_fontColor = new OColor(ExcelColors.None);
        private OColor m_leftBorderColor = new OColor(ColorType.Known, 0x40);
        private OColor m_rightBorderColor = new OColor(ColorType.Known, 0x40);
        private OColor m_topBorderColor = new OColor(ColorType.Known, 0x40);
        private OColor m_bottomBorderColor = new OColor(ColorType.Known, 0x40);

        internal ConditionalFormatRule(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // A copy with its own colours under the new parent.
        internal virtual ConditionalFormatRule Clone(object parent)
        {
            ConditionalFormatRule copy = (ConditionalFormatRule)MemberwiseClone();
            copy.m_color = CopyColor(m_color);
            copy.m_backColor = CopyColor(m_backColor);
            copy.m_fontColor = CopyColor(m_fontColor);
            copy.m_leftBorderColor = CopyColor(m_leftBorderColor);
            copy.m_rightBorderColor = CopyColor(m_rightBorderColor);
            copy.m_topBorderColor = CopyColor(m_topBorderColor);
            copy.m_bottomBorderColor = CopyColor(m_bottomBorderColor);
            copy.SetParent(parent);
            return copy;
        }

        private static OColor CopyColor(OColor source)
        {
            OColor color = new OColor(source.ColorType, source.Value, source.Tint);
            color.IsAuto = source.IsAuto;
            return color;
        }

        internal XlsWorkbook Workbook
        {
            get { return FindParent(typeof(XlsWorkbook), true) as XlsWorkbook; }
        }

        public ConditionalFormatType FormatType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public ComparisonOperatorType Operator
        {
            get { return m_operator; }
            set { m_operator = value; }
        }

        public int Priority
        {
            get { return m_iPriority; }
            set { m_iPriority = value; }
        }

        // Index of the rule's dxf in the styles part; -1 when none is read.
        public int DxfId
        {
            get { return m_iDxfId; }
            set { m_iDxfId = value; }
        }

        public string FirstFormula
        {
            get { return m_strFirstFormula; }
        }

        public string SecondFormula
        {
            get { return m_strSecondFormula; }
        }

        internal Ptg[] GetFirstFormulaTokens()
        {
            return m_firstFormula;
        }

        internal Ptg[] GetSecondFormulaTokens()
        {
            return m_secondFormula;
        }

        // Sets the first or second formula from its text.
        internal void AddCondition(FormulaUtil formulaUtil, string formula, bool isFirst)
        {
            Ptg[] tokens = formulaUtil.ParseFormulaString(formula);
            if (isFirst)
            {
                m_firstFormula = tokens;
                m_strFirstFormula = formula;
            }
            else
            {
                m_secondFormula = tokens;
                m_strSecondFormula = formula;
            }
        }

        // The text of the first or second formula; null when the rule has none.
        internal string SaveFormula(FormulaUtil formulaUtil, bool isFirst)
        {
            Ptg[] tokens = isFirst ? m_firstFormula : m_secondFormula;
            if (tokens == null || tokens.Length == 0)
            {
                return null;
            }
            return formulaUtil.ToFormulaString(tokens);
        }

        public bool IsFontFormatPresent { get; set; }

        public bool IsBorderFormatPresent { get; set; }

        public bool IsPatternFormatPresent { get; set; }

        public bool IsPatternStyleModified { get; set; }

        public bool IsPatternColorPresent { get; set; }

        public ExcelPatternType FillPattern { get; set; }

        // Pattern (fore) colour of the fill.
        public OColor OColor
        {
            get { return m_color; }
        }

        public ExcelColors Color
        {
            get { return m_color.ResolveKnownColor(Workbook); }
        }

        public OColor BackColorObject
        {
            get { return m_backColor; }
        }

        public OColor FontColorObject
        {
            get { return m_fontColor; }
        }

        public ExcelColors FontKnownColor
        {
            get { return m_fontColor.ResolveKnownColor(Workbook); }
        }

        public bool IsBold { get; set; }

        public bool IsItalic { get; set; }

        public bool IsStrikeThrough { get; set; }

        public bool IsSubScript { get; set; }

        public bool IsSuperScript { get; set; }

        public FontUnderlineType Underline { get; set; }

        public LineStyleType LeftBorderStyle { get; set; }

        public LineStyleType RightBorderStyle { get; set; }

        public LineStyleType TopBorderStyle { get; set; }

        public LineStyleType BottomBorderStyle { get; set; }

        public OColor LeftBorderColorObject
        {
            get { return m_leftBorderColor; }
        }

        public OColor RightBorderColorObject
        {
            get { return m_rightBorderColor; }
        }

        public OColor TopBorderColorObject
        {
            get { return m_topBorderColor; }
        }

        public OColor BottomBorderColorObject
        {
            get { return m_bottomBorderColor; }
        }
    }

    public class XlsConditionalFormat : ConditionalFormatRule
    {
        private AboveAverage m_aboveAverage = new AboveAverage();
        private Top10 m_top10 = new Top10();
        private IconCriteria2 m_dataBar = new IconCriteria2();

        internal XlsConditionalFormat(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal override ConditionalFormatRule Clone(object parent)
        {
            XlsConditionalFormat copy = (XlsConditionalFormat)base.Clone(parent);
            copy.m_aboveAverage = m_aboveAverage.Clone();
            copy.m_top10 = m_top10.Clone();
            copy.m_dataBar = m_dataBar.Clone();
            return copy;
        }

        // cfRule text (containsText, beginsWith, endsWith).
        public string Text { get; set; }

        public bool StopIfTrue { get; set; }

        // The x14:id the rule's extLst carries.
        public string ID { get; set; }

        public AboveAverage AboveAverage
        {
            get { return m_aboveAverage; }
        }

        public Top10 Top10
        {
            get { return m_top10; }
        }

        // The rule's data bar (cfRule dataBar), which WorksheetXmlReader.ReadConditionalFormattings reads into (IconCriteria2).
        internal IconCriteria2 InnerDataBar
        {
            get { return m_dataBar; }
        }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsConditionalFormats : CollectionExtended<XlsConditionalFormat>
    {
        private readonly List<Rectangle> m_cells = new List<Rectangle>();

        internal XlsConditionalFormats(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // A copy of the source's cell areas, pivot flag and rules under the new parent.
        internal XlsConditionalFormats(IApplicationContext application, object parent, XlsConditionalFormats source)
            : this(application, parent)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            m_cells.AddRange(source.m_cells);
            IsPivot = source.IsPivot;
            foreach (XlsConditionalFormat format in source)
            {
                Add((XlsConditionalFormat)format.Clone(this));
            }
        }

        public bool IsPivot { get; set; }

        public List<Rectangle> CellRectangles
        {
            get { return m_cells; }
        }

        // The areas as sqref parts ("A1" or "A1:B2").
        public IEnumerable<string> CellsList
        {
            get
            {
                List<string> result = new List<string>(m_cells.Count);
                foreach (Rectangle rect in m_cells)
                {
                    result.Add(CellKeyHelper.GetAddressLocal(rect.Top + 1, rect.Left + 1, rect.Bottom + 1, rect.Right + 1));
                }
                return result;
            }
        }

        public bool IsEmpty
        {
            get { return m_cells.Count == 0; }
        }

        public void AddRectangle(Rectangle rect)
        {
            if (!m_cells.Contains(rect))
            {
                m_cells.Add(rect);
            }
        }

        // Takes the other's cell areas into this one.
        public void AddCells(XlsConditionalFormats formats)
        {
            if (formats == null)
            {
                throw new ArgumentNullException("formats");
            }
            foreach (Rectangle rect in formats.m_cells)
            {
                AddRectangle(rect);
            }
        }

        public XlsConditionalFormat AddCondition()
        {
            XlsConditionalFormat format = new XlsConditionalFormat(AppImplementation, this);
            Add(format);
            return format;
        }

        // Takes the given areas out of the cell areas; what is left of a cut area stays as up to four rectangles.
        public void Remove(Rectangle[] arrRanges)
        {
            if (arrRanges == null)
            {
                throw new ArgumentNullException("arrRanges");
            }
            foreach (Rectangle cut in arrRanges)
            {
                for (int i = m_cells.Count - 1; i >= 0; i--)
                {
                    Rectangle rect = m_cells[i];
                    if (cut.Left > rect.Right || cut.Right < rect.Left || cut.Top > rect.Bottom || cut.Bottom < rect.Top)
                    {
                        continue;
                    }
                    m_cells.RemoveAt(i);
                    int top = Math.Max(rect.Top, cut.Top);
                    int bottom = Math.Min(rect.Bottom, cut.Bottom);
                    if (rect.Top < cut.Top)
                        m_cells.Add(Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, cut.Top - 1));
                    if (rect.Bottom > cut.Bottom)
                        m_cells.Add(Rectangle.FromLTRB(rect.Left, cut.Bottom + 1, rect.Right, rect.Bottom));
                    if (rect.Left < cut.Left)
                        m_cells.Add(Rectangle.FromLTRB(rect.Left, top, cut.Left - 1, bottom));
                    if (rect.Right > cut.Right)
                        m_cells.Add(Rectangle.FromLTRB(cut.Right + 1, top, rect.Right, bottom));
                }
            }
        }
    }
}
