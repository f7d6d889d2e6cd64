/*
 * Converts the TransformStyle values Flat and Preserve3D to and from strings obtained from
 * PdfNamedAction.b and keyword tokens. Format and TryParse handle text; TryParseToken handles
 * parser tokens.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class TransformStyleConverter : KeywordConverter<TransformStyle>
{
    public override string Format(TransformStyle value)
    {
        switch (value)
        {
            case TransformStyle.Flat:
                return PdfNamedAction.b("", 3);

            case TransformStyle.Preserve3D:
                return PdfNamedAction.b("", 3);

            default:
                throw new ArgumentException(PdfNamedAction.b("", 3));
        }
    }

    /// <summary>
    /// Raw text is lower-cased first, so matching ignores case; the Flat branch is checked before
    /// the Preserve3D branch.
    /// </summary>
    public override bool TryParse(string raw, out TransformStyle value)
    {
        string text;
        if ((text = raw.ToLower()) != null)
        {
            if (text == PdfNamedAction.b("", 1))
            {
                value = TransformStyle.Flat;
                return true;
            }
            if (text == PdfNamedAction.b("", 1))
            {
                value = TransformStyle.Preserve3D;
                return true;
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// Any other token kind returns false with value defaulted to Flat; this overload raises no
    /// exception.
    /// </summary>
    public override bool TryParseToken(TokenReader token, out TransformStyle value)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordFlat:
                value = TransformStyle.Flat;
                return true;

            case TokenType.KeywordPreserve3D:
                value = TransformStyle.Preserve3D;
                return true;

            default:
                value = TransformStyle.Flat;
                return false;
        }
    }
}
