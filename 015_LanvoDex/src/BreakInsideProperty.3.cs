/*
 * Binds the keyword property base to PropertyType.BreakInside with Break values, built from
 * tokens, from a Break, or blank through CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BreakInsideProperty : KeywordProperty<Break>
{
    internal BreakInsideProperty(TokenReader name, IList<TokenReader> tokens)
        : base(PropertyType.BreakInside, name, tokens)
    {
    }

    internal BreakInsideProperty(Break value)
        : base(PropertyType.BreakInside, value)
    {
    }

    private BreakInsideProperty()
    {
    }

    /// <summary>
    /// Returns an instance from the private parameterless constructor, which passes no type or
    /// value to the base.
    /// </summary>
    protected override ValueProperty<KeywordValue<Break>> CreateInstance()
    {
        return new BreakInsideProperty();
    }

    public static BreakInsideProperty CreateDefault()
    {
        return new BreakInsideProperty(Break.Auto);
    }
}
