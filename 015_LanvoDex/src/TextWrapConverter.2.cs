/*
 * Converts TextWrap values, Normal, None and Avoid, to and from text. Format writes a member's
 * text from PdfNamedAction.GetString, and the two TryParse overloads read it back from a string or
 * from a TokenReader keyword token.
 */
#region Imports
    
    using System;

    using LanvoDex.Actions;
    using LanvoDex.General.Paper.Css.Model;
    using LanvoDex.General.Paper.Css.Parser;

#endregion

internal class TextWrapConverter : CssEnumConverter<TextWrap>
{
    public override string Format(TextWrap value)
    {
        switch (value)
        {
            case TextWrap.Normal: return PdfNamedAction.GetString("", 17);
            case TextWrap.None: return PdfNamedAction.GetString("", 17);
            case TextWrap.Avoid: return PdfNamedAction.GetString("", 17);
            // Values outside the three members, such as one cast from an integer, throw
            // ArgumentException.
            default: throw new ArgumentException(PdfNamedAction.GetString("", 17));
        }
    }

    public override bool TryParse(string value, out TextWrap result)
    {
        // A null value throws here. The checks run in order, the first match wins, and no match
        // throws ArgumentException instead of returning false.
        string text = value.ToLower();
        if (text == PdfNamedAction.GetString("", 1)) { result = TextWrap.Normal; return true; }
        if (text == PdfNamedAction.GetString("", 1)) { result = TextWrap.None; return true; }
        if (text == PdfNamedAction.GetString("", 1)) { result = TextWrap.Avoid; return true; }
        throw new ArgumentException(PdfNamedAction.GetString("", 1));
    }

    public override bool TryParse(TokenReader reader, out TextWrap result)
    {
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordNormal: result = TextWrap.Normal; return true;
            case TokenType.KeywordNone: result = TextWrap.None; return true;
            case TokenType.KeywordAvoid: result = TextWrap.Avoid; return true;
            // Tokens other than the three keywords return false, with Normal set only because the
            // out parameter needs a value.
            default: result = TextWrap.Normal; return false;
        }
    }
}
