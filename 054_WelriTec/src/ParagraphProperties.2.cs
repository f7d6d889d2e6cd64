/*
 * Holds a paragraph's formatting in plain fields, most of them strings, alongside a nested shape,
 * tab stops and cell attributes. The only logic is the field initialisers: baseFormat is created
 * up front and lineSpacingRule starts at Multiple. Every other field keeps its language default.
 */
using WelriTec.Formatting;
using WelriTec.Interface;

internal class ParagraphProperties
{
    /// <summary>
    /// Created with the object, so it is non-null unless later reassigned.
    /// </summary>
    internal ShadowedShape baseFormat = new ShadowedShape();
    internal int indentLevel;
    internal bool keepWithNext;
    internal bool keepLinesTogether;
    internal int spacingBefore;
    internal string styleName;
    internal string fontName;
    internal string fontColor;
    internal string additionalText;
    internal WelriTec.Collections.TabCollection tabStops;
    internal string outlineLevel;
    internal string leftIndentText;
    internal string rightIndentText;
    internal string firstLineIndentText;
    internal WelriTec.LineSpacingRule lineSpacingRule =
        WelriTec.LineSpacingRule.Multiple;
    internal string hangingIndentText;
    internal string spacingAfterText;
    internal bool contextualSpacing;
    internal string shadingPattern;
    internal string borderStyle;
    internal string borderColor;
    internal string borderWidth;
    internal string frameAnchor;
    internal string frameWrap;
    internal string widowControl;
    internal string suppressAutoHyphens;
    internal string bidiText;
    internal CellAttributes cellAttributes;
}
