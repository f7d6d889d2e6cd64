/*
 * Represents break-inside as a Break held through CssStructValue, created from declaration tokens
 * or from a given Break; reading the tokens is left to the base class, and CreateInstance hands it
 * an empty instance to fill.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BreakInsideProperty : CssStructValue<Break>
{
    internal BreakInsideProperty(Token name, IList<Token> tokens)
        : base(PropertyType.BreakInside, name, tokens) { }
    internal BreakInsideProperty(Break value)
        : base(PropertyType.BreakInside, value) { }
    private BreakInsideProperty() { }

    protected override CssPropertyValue<StructValue<Break>> CreateInstance()
    {
        return new BreakInsideProperty();
    }

    public static BreakInsideProperty CreateAuto()
    {
        return new BreakInsideProperty(Break.Auto);
    }

}
