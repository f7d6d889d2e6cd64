/*
 * Converts PageBreak values to and from text. Format turns a member into text, the string TryParse
 * matches lowercased text back to a member, and the token TryParse maps the current keyword token
 * of a TokenReader. All text comes from PdfNamedAction.GetString.
 */
#region Imports
    
    using System;
    using LanvoDex.Actions;
    using LanvoDex.General.Paper.Css.Model;
    using LanvoDex.General.Paper.Css.Parser;

#endregion
    
internal class PageBreakConverter : CssEnumConverter<PageBreak>
{
    /// <summary>
    /// A value outside the five named members, such as one cast from an integer, falls to the
    /// default and throws ArgumentException.
    /// </summary>
    public override string Format(PageBreak value)
    {
        switch (value)
        {
            case PageBreak.Auto: return PdfNamedAction.GetString("", 10);
            case PageBreak.Always: return PdfNamedAction.GetString("", 10);
            case PageBreak.Avoid: return PdfNamedAction.GetString("", 10);
            case PageBreak.Left: return PdfNamedAction.GetString("", 10);
            case PageBreak.Right: return PdfNamedAction.GetString("", 10);
            default: throw new ArgumentException(PdfNamedAction.GetString("", 10));
        }
    }

    public override bool TryParse(string value, out PageBreak result)
    {
        // Lowercasing lets input in any case match, and a null value throws here. The checks run
        // in order, so the first match wins.
        string text = value.ToLower();
        if (text == PdfNamedAction.GetString("", 13)) { result = PageBreak.Always; return true; }
        if (text == PdfNamedAction.GetString("", 13)) { result = PageBreak.Auto; return true; }
        if (text == PdfNamedAction.GetString("", 13)) { result = PageBreak.Avoid; return true; }
        if (text == PdfNamedAction.GetString("", 13)) { result = PageBreak.Left; return true; }
        if (text == PdfNamedAction.GetString("", 13)) { result = PageBreak.Right; return true; }
        // Text matching none of the checks throws instead of returning false, so callers of this
        // overload must catch ArgumentException.
        throw new ArgumentException(PdfNamedAction.GetString("", 13));
    }
    
    public override bool TryParse(TokenReader reader, out PageBreak result)
    {
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordAuto: result = PageBreak.Auto; return true;
            case TokenType.KeywordAlways: result = PageBreak.Always; return true;
            case TokenType.KeywordAvoid: result = PageBreak.Avoid; return true;
            case TokenType.KeywordLeft: result = PageBreak.Left; return true;
            case TokenType.KeywordRight: result = PageBreak.Right; return true;
            // An out parameter must be set on every path, so Auto fills it while false marks the
            // token as not a page-break keyword.
            default: result = PageBreak.Auto; return false;
        }
    }
}
