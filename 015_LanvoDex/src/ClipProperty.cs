/*
 * Parses the CSS clip property into a ClipValue holding top, right, bottom and left edges.
 * ParseValue accepts either the auto keyword, which makes all four edges auto, or a shape token. A
 * shape token's content is rescanned into tokens and read in the fixed order top, right, bottom,
 * left, each side being auto or a length from LengthParser. CreateFactory supplies a blank
 * instance, and CreateInitial supplies one holding ClipValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipProperty : TypedProperty<ClipValue>
{
    internal ClipProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.Clip, token, values)
    {
    }

    internal ClipProperty(ClipValue value) : base(PropertyType.Clip, value)
    {
    }

    private ClipProperty()
    {
    }

    internal override ClipValue ParseValue(IList<TokenReader> values)
    {
        // An empty value list has no token of its own to report, so the error points at the
        // property token.
        if (values.Count == 0)
            throw new CssParseException(GetToken());

        var first = values[0];
        // Only the first value is examined; later values are not read.
        if (first.GetTokenType() == TokenType.KeywordAuto)
        {
            // Every side keeps the same auto token as its source.
            var auto = new ClipValue();
            auto.SetTopAuto(first);
            auto.SetRightAuto(first);
            auto.SetBottomAuto(first);
            auto.SetLeftAuto(first);
            return auto;
        }

        if (first.GetTokenType() != TokenType.KeywordShape)
            throw new CssParseException(GetToken());

        var clip = new ClipValue();
        // The shape's inner content is tokenized again so its four arguments can be walked one by
        // one.
        var tokens = TokenScanner.Scan(first.GetContent(), TokenScanner.NumberType.All);
        CssLength2 length;

        tokens.MoveNext();
        // The default LengthParser rejects angle units and turns a bare nonzero number into px, so
        // 5 becomes 5px and 0 a unitless zero.
        if (tokens.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
            clip.SetTopAuto(tokens.GetCurrent());
        else if (new LengthParser().TryParse(tokens.GetCurrent(), out length))
            clip.SetTop(tokens.GetCurrent(), length);
        else
            throw new CssParseException(tokens.GetCurrent());

        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
            clip.SetRightAuto(tokens.GetCurrent());
        else if (new LengthParser().TryParse(tokens.GetCurrent(), out length))
            clip.SetRight(tokens.GetCurrent(), length);
        else
            throw new CssParseException(tokens.GetCurrent());

        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
            clip.SetBottomAuto(tokens.GetCurrent());
        else if (new LengthParser().TryParse(tokens.GetCurrent(), out length))
            clip.SetBottom(tokens.GetCurrent(), length);
        else
            throw new CssParseException(tokens.GetCurrent());

        tokens.MoveNext();
        if (tokens.GetCurrent().GetTokenType() == TokenType.KeywordAuto)
            clip.SetLeftAuto(tokens.GetCurrent());
        else if (new LengthParser().TryParse(tokens.GetCurrent(), out length))
            clip.SetLeft(tokens.GetCurrent(), length);
        else
            throw new CssParseException(tokens.GetCurrent());

        return clip;
    }

    protected override TypedProperty<ClipValue> CreateFactory()
    {
        return new ClipProperty();
    }

    public static ClipProperty CreateInitial()
    {
        return new ClipProperty(ClipValue.CreateDefault());
    }
}
