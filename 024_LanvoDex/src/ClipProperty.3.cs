/*
 * Parses the clip property into a ClipRect. An auto keyword as the first token sets all four sides
 * to that keyword. Otherwise the first token must be a shape keyword whose inner content is read
 * as four components in turn, each either auto or a length accepted by CssLengthParser. Any other
 * input raises CssParseException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipProperty : PropertyBase<ClipRect>
{
    internal ClipProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.Clip, current, tokens)
    {
    }
    internal ClipProperty(ClipRect cssValue) : base(PropertyType.Clip,cssValue)
    {
        
    }
    private ClipProperty()
    {
    }
    internal override ClipRect ParseValue(IList<CssTerm> tokens)
    {
        // An empty list can name neither auto nor a shape, so it fails at once with the error
        // source from izz().
        if (tokens.Count == 0)
        {
            throw new CssParseException(izz());
        }
        CssTerm next = tokens[0];
        // Only tokens[0] is examined on either path, and later tokens are not read here. For
        // example, the tokens [auto] give a ClipRect whose four Has…Value checks all return true
        // and which stores no lengths.
        if (next.ykk() == TokenType.KeywordAuto)
        {
            var auto = new ClipRect();
            auto.SetTop(next);
            auto.SetLeft(next);
            auto.SetBottom(next);
            auto.SetRight(next);
            return auto;
        }
        if (next.ykk() != TokenType.KeywordShape)
        {
            throw new CssParseException(izz());
        }
        var ret = new ClipRect();
        // Re-tokenizes the shape term's inner content from ykh() with the
        // PixelWhitAutoAndPercentage number mode, so each component can be tested as auto or as a
        // length.
        TokenEnumerator helper = TokenStream.iwc(next.ykh(), TokenStream.NumberType.PixelWhitAutoAndPercentage);
        CssLength length;

        // Each of the four blocks advances to the next component, then tries auto, then a length,
        // and otherwise throws.
        helper.MoveNext();
        if (helper.__n4e07408562bedb8b60ce05c1().ykk() == TokenType.KeywordAuto)
        {
            ret.SetTop(helper.__n4e07408562bedb8b60ce05c1());
        }
        else if (new CssLengthParser().__n5feceb66ffc86f38d952786c(helper.__n4e07408562bedb8b60ce05c1(), out length))
        {
            ret.SetTop(helper.__n4e07408562bedb8b60ce05c1(), length);
        }
        else
        {
            // A component that is neither auto nor a parsable length stops the parse, and the
            // exception carries that component's term.
            throw new CssParseException(helper.__n4e07408562bedb8b60ce05c1());
        }

        helper.MoveNext();
        if (helper.__n4e07408562bedb8b60ce05c1().ykk() == TokenType.KeywordAuto)
        {
            ret.SetLeft(helper.__n4e07408562bedb8b60ce05c1());
        }
        else if (new CssLengthParser().__n5feceb66ffc86f38d952786c(helper.__n4e07408562bedb8b60ce05c1(), out length))
        {
            ret.SetRight(helper.__n4e07408562bedb8b60ce05c1(), length);
        }
        else
        {
            throw new CssParseException(helper.__n4e07408562bedb8b60ce05c1());
        }

        helper.MoveNext();
        if (helper.__n4e07408562bedb8b60ce05c1().ykk() == TokenType.KeywordAuto)
        {
            ret.SetBottom(helper.__n4e07408562bedb8b60ce05c1());
        }
        else if (new CssLengthParser().__n5feceb66ffc86f38d952786c(helper.__n4e07408562bedb8b60ce05c1(), out length))
        {
            ret.SetBottom(helper.__n4e07408562bedb8b60ce05c1(), length);
        }
        else
        {
            throw new CssParseException(helper.__n4e07408562bedb8b60ce05c1());
        }

        helper.MoveNext();
        if (helper.__n4e07408562bedb8b60ce05c1().ykk() == TokenType.KeywordAuto)
        {
            ret.SetRight(helper.__n4e07408562bedb8b60ce05c1());
        }
        else if (new CssLengthParser().__n5feceb66ffc86f38d952786c(helper.__n4e07408562bedb8b60ce05c1(), out length))
        {
            ret.SetLeft(helper.__n4e07408562bedb8b60ce05c1(), length);
        }
        else
        {
            throw new CssParseException(helper.__n4e07408562bedb8b60ce05c1());
        }
        // Reached only when all four components were accepted.
        return ret;
    }
    protected override PropertyBase<ClipRect> CreateInstance()
    {
        return new ClipProperty();
    }
    
    public static ClipProperty CreateDefault()
    {
        // The default wraps ClipRect.CreateDefault, which marks every side with the ykm() term
        // rather than a length.
        return new ClipProperty(ClipRect.CreateDefault());
    }
}
