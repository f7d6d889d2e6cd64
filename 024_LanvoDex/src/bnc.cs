/*
 * Three CSS conditions: one filters elements by a fixed list of position types, and two test the
 * media, one by width and one by aspect ratio.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AllowedPositionFilter : PositionFilterBase, sprᢛ<DomElement>
{
    public AllowedPositionFilter(params PositionType[] groups)
    {
        // The given types are copied into a list, and an element passes when its style's ᜋ()
        // appears in it.
        tpo = new List<PositionType>(groups);
    }

    public override bool IsAllowedPosition(DomElement element)
    {
        sprᠭ style = element.ᜎ() as sprᠭ;
        return tpo.Contains(style.ᜋ());
    }
}

internal class WidthFitFilter : auu
{
    public WidthFitFilter(CssTokenReader name, CssTokenReader value) : base(name, value)
    {
    }

    public override bool IsWithinWidth(sprὼ media)
    {
        // Passes when ᜀ().ᜇ() is at least the media width, so equal widths match.
        return ᜀ().ᜇ() >= media.ᜆ().Width;
    }
}

internal class AspectRatioFilter : FilterBase, sprể
{
    public AspectRatioFilter(CssTokenReader prefixText, CssTokenReader tokenizer) : base(prefixText, tokenizer)
    {
        // Only an AspectRatio token is accepted at construction.
        if (tokenizer.ᜅ() != TokenType.AspectRatio)
        {
            throw new CssSyntaxException(tokenizer);
        }

        using (TokenEnumerator tokens = gl.ᜀ(tokenizer.ᜄ(), gl.NumberType.Number))
        {
            // The first number becomes tpp and the second ᜁ, giving the two sides of the ratio.
            tokens.MoveNext();
            tpp = new LengthParser(true).ᜀ(tokens.ᜂ()).ᜇ();
            tokens.MoveNext();
            ᜁ = new LengthParser(true).ᜀ(tokens.ᜂ()).ᜇ();
        }
    }

    public override bool HasMatchingAspectRatio(sprὼ media)
    {
        // Compares the ratio to width over height as floats: 16 and 9 match 1920 by 1080.
        return tpp / ᜁ == (float)media.ᜁ().Width / (float)media.ᜁ().Height;
    }
}
