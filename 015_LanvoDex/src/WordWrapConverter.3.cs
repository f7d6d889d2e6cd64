/*
 * Converts WordWrap's two members, Normal and BreakWord, to strings and back, from text or from a
 * parser token. The three overrides keep no state between calls.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class WordWrapConverter : sprᰩ<WordWrap>
{
    public override string Serialize(WordWrap value)
    {
        switch (value)
        {
            case WordWrap.Normal: return PdfNamedAction.b("", 3);
            case WordWrap.BreakWord: return PdfNamedAction.b("", 3);
        }
        throw new ArgumentException(PdfNamedAction.b("", 3));
    }

    public override bool TryParse(string value, out WordWrap result)
    {
        // Lowercasing first lets text that differs only in case match the same candidate; a null
        // value throws here.
        string text = value.ToLower();
        if (text == PdfNamedAction.b("", 17)) { result = WordWrap.Normal; return true; }
        if (text == PdfNamedAction.b("", 17)) { result = WordWrap.BreakWord; return true; }
        throw new ArgumentException(PdfNamedAction.b("", 17));
    }

    public override bool TryParseToken(sprἸ token, out WordWrap result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordNormal: result = WordWrap.Normal; return true;
            case TokenType.KeywordBreakWord: result = WordWrap.BreakWord; return true;
        }
        // An unmatched token yields false with Normal as the out value, which C# requires on this
        // path.
        result = WordWrap.Normal;
        return false;
    }
}
