/*
 * Converts the transform-style keywords "flat" and "preserve-3d" to and from TransformStyle. It
 * works with plain strings as well as with parser tokens. The string path throws on anything
 * unknown, while the token path returns false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransformStyleConverter : sprើ<TransformStyle>
{
    public override string ToCssValue(TransformStyle value)
    {
        switch (value)
        {
            case TransformStyle.Flat:
                return "flat";

            case TransformStyle.Preserve3D:
                return "preserve-3d";
        }
        // Any enum value other than the two mapped ones is rejected with ArgumentException.
        throw new System.ArgumentException("value");
    }

    public override bool TryParse(string keyword, out TransformStyle tvalue)
    {
        // ToLower makes the match case-insensitive, so "Preserve-3D" parses. A null keyword fails
        // here.
        switch (keyword.ToLower())
        {
            case "flat":
                tvalue = TransformStyle.Flat;
                return true;

            case "preserve-3d":
                tvalue = TransformStyle.Preserve3D;
                return true;

            default:
                // An unknown keyword throws ArgumentException rather than returning false, so
                // callers must be ready for the exception.
                throw new System.ArgumentException("keyword");
        }
    }

    public override bool TryParseToken(TokenStream token, out TransformStyle tvalue)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordFlat:
                tvalue = TransformStyle.Flat;
                return true;

            case TokenType.KeywordPreserve3D:
                tvalue = TransformStyle.Preserve3D;
                return true;
        }
        // On a non-matching token the out value is set to Flat and false is returned.
        tvalue = TransformStyle.Flat;
        return false;
    }
}
