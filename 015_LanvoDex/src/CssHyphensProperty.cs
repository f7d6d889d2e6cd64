/*
 * Enum-backed hyphens property, created from tokens or from a Hyphens value; the factory produces
 * manual hyphenation.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CssHyphensProperty : EnumPropertyBase<Hyphens>
{
    internal CssHyphensProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Hyphens, token, tokens)
    {
    }

    internal CssHyphensProperty(Hyphens value) : base(PropertyType.Hyphens, value)
    {
    }

    private CssHyphensProperty()
    {
    }

    /// <summary>
    /// Returns a fresh blank instance through the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<StructValueNode<Hyphens>> CreateInstance()
    {
        return new CssHyphensProperty();
    }

    public static CssHyphensProperty CreateManualHyphens()
    {
        return new CssHyphensProperty(Hyphens.Manual);
    }
}
