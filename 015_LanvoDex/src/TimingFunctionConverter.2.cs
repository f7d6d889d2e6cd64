/*
 * Converts TimingFunction values to strings and back for six members: Ease, Linear, EaseIn,
 * EaseOut, EaseInOut and CubicBezier. Serialize switches on the member, TryParse lowercases text
 * and tests it against candidates one by one, and TryParseToken switches on the token's keyword
 * type. The three methods share no fields, so each call stands alone.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TimingFunctionConverter : sprᰩ<TimingFunction>
{
    public override string Serialize(TimingFunction value)
    {
        // Each of the six members has its own case; an integer cast to TimingFunction outside them
        // reaches the throw below.
        switch (value)
        {
            case TimingFunction.Ease: return PdfNamedAction.b("", 4);
            case TimingFunction.Linear: return PdfNamedAction.b("", 4);
            case TimingFunction.EaseIn: return PdfNamedAction.b("", 4);
            case TimingFunction.EaseOut: return PdfNamedAction.b("", 4);
            case TimingFunction.EaseInOut: return PdfNamedAction.b("", 4);
            case TimingFunction.CubicBezier: return PdfNamedAction.b("", 4);
        }
        throw new ArgumentException(PdfNamedAction.b("", 4));
    }

    public override bool TryParse(string value, out TimingFunction result)
    {
        // Lowercasing makes inputs that differ only in case, such as upper- and lowercase
        // spellings of one word, take the same path; a null value throws here.
        string text = value.ToLower();
        // Checks run top to bottom and the first match returns, so if one string equalled two
        // candidates, the earlier member here would win.
        if (text == PdfNamedAction.b("", 2)) { result = TimingFunction.Linear; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TimingFunction.Ease; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TimingFunction.EaseIn; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TimingFunction.EaseOut; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TimingFunction.EaseInOut; return true; }
        if (text == PdfNamedAction.b("", 2)) { result = TimingFunction.CubicBezier; return true; }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    public override bool TryParseToken(sprἸ token, out TimingFunction result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordEase: result = TimingFunction.Ease; return true;
            case TokenType.KeywordLinear: result = TimingFunction.Linear; return true;
            case TokenType.KeywordEaseIn: result = TimingFunction.EaseIn; return true;
            case TokenType.KeywordEaseOut: result = TimingFunction.EaseOut; return true;
            case TokenType.KeywordEaseInOut: result = TimingFunction.EaseInOut; return true;
            case TokenType.KeywordCubicBezier: result = TimingFunction.CubicBezier; return true;
        }
        // The out parameter must be set before returning, so unmatched tokens get Linear together
        // with false.
        result = TimingFunction.Linear;
        return false;
    }
}
