/*
 * Holds paragraph formatting values, such as borders, indents, spacing, tabs and colors, together
 * with title, author, company and similar text fields, all as plain mutable fields. Indents,
 * spacing amounts, alignment and colors are kept as strings, not numbers.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Tables;

internal class ParagraphFormat2
{
    internal BorderFormat Borders;

    internal int OutlineLevel;

    internal bool KeepLinesTogether;

    internal bool KeepWithNext;

    internal float LineSpacing;

    internal LineSpacingRule SpacingRule;

    internal string LeftIndent;

    internal string RightIndent;

    internal string FirstLineIndent;

    internal string TextAlignment;

    internal TabCollection Tabs;

    internal string StyleName;

    internal string HeadingText;

    internal string SpaceBefore;

    internal string SpaceAfter;

    internal string BackColor;

    internal string ForeColor;

    internal bool PageBreakBefore;

    internal string Title;

    internal string Subject;

    internal string Category;

    internal string Comments;

    internal string Author;

    internal string Keywords;

    internal string Company;

    internal string Manager;

    internal string Language;

    internal int PageNumber;

    internal FormatRevision2 Revision;

    /// <summary>
    /// Only Borders and SpacingRule are set here. Borders is therefore non-null right after
    /// construction and the rule starts as Multiple. Every other field keeps its default of null, 0
    /// or false.
    /// </summary>
    internal ParagraphFormat2()
    {
        Borders = new BorderFormat();
        SpacingRule = LineSpacingRule.Multiple;
    }
}
