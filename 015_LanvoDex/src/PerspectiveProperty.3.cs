/*
 * Holds the Perspective property, whose value is a single length read from its tokens and wrapped
 * in a PerspectiveValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class PerspectiveProperty : ValueProperty<PerspectiveValue>
{
    internal PerspectiveProperty(TokenReader name, IList<TokenReader> tokens)
        : base(PropertyType.Perspective, name, tokens)
    {
    }

    internal PerspectiveProperty(PerspectiveValue value)
        : base(PropertyType.Perspective, value)
    {
    }

    private PerspectiveProperty()
    {
    }

    internal override PerspectiveValue Parse(IList<TokenReader> tokens)
    {
        // TokenParser receives this property's name along with the tokens, and the ReadLength
        // result becomes the whole value.
        TokenParser parser = new TokenParser(GetName(), tokens);
        return new PerspectiveValue(parser.ReadLength());
    }

    protected override ValueProperty<PerspectiveValue> CreateInstance()
    {
        return new PerspectiveProperty();
    }

    /// <summary>
    /// Each call returns a new property object around PerspectiveValue.Default().
    /// </summary>
    public static PerspectiveProperty CreateDefault()
    {
        return new PerspectiveProperty(PerspectiveValue.Default());
    }
}
