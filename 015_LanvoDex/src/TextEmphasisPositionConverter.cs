/*
 * Translates TextEmphasisPosition values to and from strings and parser tokens through three
 * independent overrides of sprᰩ<TextEmphasisPosition>. Serialize returns one string per member,
 * TryParse compares lowercased text against candidates in order, and TryParseToken matches keyword
 * token types.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TextEmphasisPositionConverter : sprᰩ<TextEmphasisPosition>
{
    public override string Serialize(TextEmphasisPosition value)
    {
        // Only the four named members return here; any other integer cast to TextEmphasisPosition
        // falls through to the ArgumentException.
        switch (value)
        {
            case TextEmphasisPosition.Left: return PdfNamedAction.b("", 15);
            case TextEmphasisPosition.Right: return PdfNamedAction.b("", 15);
            case TextEmphasisPosition.Above: return PdfNamedAction.b("", 15);
            case TextEmphasisPosition.Below: return PdfNamedAction.b("", 15);
        }
        throw new ArgumentException(PdfNamedAction.b("", 15));
    }

    public override bool TryParse(string value, out TextEmphasisPosition result)
    {
        string text = value.ToLower();
        if (text == PdfNamedAction.b("", 2)) { result = TextEmphasisPosition.Above; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TextEmphasisPosition.Below; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TextEmphasisPosition.Left; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TextEmphasisPosition.Right; return true; }
        // Text that matches none of the four checks ends here, so this method either returns true
        // or throws and never returns false.
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    public override bool TryParseToken(sprἸ token, out TextEmphasisPosition result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordLeft: result = TextEmphasisPosition.Left; return true;
            case TokenType.KeywordRight: result = TextEmphasisPosition.Right; return true;
            case TokenType.KeywordAbove: result = TextEmphasisPosition.Above; return true;
            case TokenType.KeywordBelow: result = TextEmphasisPosition.Below; return true;
        }
        // Any other token type leaves the out value at Above; callers must go by the false return,
        // not by this value.
        result = TextEmphasisPosition.Above;
        return false;
    }
}
