/*
 * Maps TransformStyle's two members, Flat and Preserve3D, to strings and back, both from raw text
 * and from parser tokens. Each override works alone, with no shared state.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TransformStyleConverter : sprᰩ<TransformStyle>
{
    public override string Serialize(TransformStyle value)
    {
        switch (value)
        {
            case TransformStyle.Flat: return PdfNamedAction.b("", 2);
            case TransformStyle.Preserve3D: return PdfNamedAction.b("", 2);
        }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    public override bool TryParse(string value, out TransformStyle result)
    {
        string text = value.ToLower();
        if (text == PdfNamedAction.b("", 0)) { result = TransformStyle.Flat; return true; }
        if (text == PdfNamedAction.b("", 0)) { result = TransformStyle.Preserve3D; return true; }
        // Text that equals neither candidate raises ArgumentException instead of returning false.
        throw new ArgumentException(PdfNamedAction.b("", 0));
    }

    public override bool TryParseToken(sprἸ token, out TransformStyle result)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordFlat: result = TransformStyle.Flat; return true;
            case TokenType.KeywordPreserve3D: result = TransformStyle.Preserve3D; return true;
        }
        // Flat is written only to satisfy the out rule; the false return marks the token as
        // unrecognised.
        result = TransformStyle.Flat;
        return false;
    }
}
