/*
 * Converts the TransformStyle enum (Flat, Preserve3D) to and from CSS text. ToText returns a
 * string from PdfNamedAction.DecryptString for each member, TryParse compares lowercased input
 * with such strings, and TryParseToken maps the KeywordFlat and KeywordPreserve3D token types.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class TransformStyleConverter : CssValueConverter<TransformStyle>
{
    public override string ToText(TransformStyle value)
    {
        // A value other than Flat or Preserve3D leaves the switch and throws.
        switch (value)
        {
            case TransformStyle.Flat:
                return PdfNamedAction.DecryptString("", 1);
            case TransformStyle.Preserve3D:
                return PdfNamedAction.DecryptString("", 1);
        }
        throw new ArgumentException(PdfNamedAction.DecryptString("", 1));
    }

    public override bool TryParse(string value, out TransformStyle result)
    {
        // Lowercasing makes letter case irrelevant; null input throws here.
        string text = value.ToLower();
        if (text == PdfNamedAction.DecryptString("", 7))
        {
            result = TransformStyle.Flat;
            return true;
        }
        if (text == PdfNamedAction.DecryptString("", 7))
        {
            result = TransformStyle.Preserve3D;
            return true;
        }
        // Unmatched text throws, so this method never returns false.
        throw new ArgumentException(PdfNamedAction.DecryptString("", 7));
    }

    public override bool TryParseToken(CssTokenReader token, out TransformStyle result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordFlat:
                result = TransformStyle.Flat;
                return true;
            case TokenType.KeywordPreserve3D:
                result = TransformStyle.Preserve3D;
                return true;
            default:
                // Flat only fills the out parameter; callers must check the false return.
                result = TransformStyle.Flat;
                return false;
        }
    }
}
