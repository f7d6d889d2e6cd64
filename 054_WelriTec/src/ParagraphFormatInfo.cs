/*
 * Holds one paragraph's formatting as plain fields: most measurements, borders and colors are kept
 * as strings, next to flags, a style index, a list level and format, tabs and a line spacing value
 * with its rule.
 */
using WelriTec;
using WelriTec.Collections;

internal class ParagraphFormatInfo
{
    internal aan Attributes;
    internal int StyleIndex;
    internal bool KeepTogether;
    internal bool KeepWithNext;
    internal float LineSpacing;
    internal string StyleName;
    internal string Alignment;
    internal string LeftIndent;
    internal string RightIndent;
    internal TabCollection Tabs;
    internal string FirstLineIndent;
    internal string SpaceBefore;
    internal string SpaceAfter;
    internal string OutlineLevel;
    internal string Shading;
    internal string Borders;
    internal bool PageBreakBefore;
    internal string TopBorder;
    internal string LeftBorder;
    internal string BottomBorder;
    internal string RightBorder;
    internal string BetweenBorder;
    internal string BarBorder;
    internal string BackColor;
    internal string ForeColor;
    internal string Texture;
    internal int ListLevel;
    internal yx ListFormat;
    internal LineSpacingRule LineSpacingRule;

    /// <summary>
    /// Only Attributes and the spacing rule get values here; every string, TabCollection and
    /// ListFormat field starts null, numbers start at zero and flags start false.
    /// </summary>
    internal ParagraphFormatInfo()
    {
        this.Attributes = new aan();
        this.LineSpacingRule = LineSpacingRule.Multiple;
    }
}
