/*
 * Defines the border-top-width property holding a BorderWidthValue. It can be built from parsed
 * terms or from a value, and CreateDefault wraps BorderWidthValue.oqt().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssPropertyGeneric<BorderWidthValue>
{
    internal BorderTopWidthProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.BorderTopWidth, term, terms)
    {
    }

    internal BorderTopWidthProperty(BorderWidthValue value)
        : base(PropertyType.BorderTopWidth, value)
    {
    }

    private BorderTopWidthProperty()
    {
    }

    /// <summary>
    /// Returns an empty instance through the private parameterless constructor.
    /// </summary>
    protected override CssPropertyGeneric<BorderWidthValue> CreateInstance()
    {
        return new BorderTopWidthProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthProperty CreateDefault()
    {
        return new BorderTopWidthProperty(BorderWidthValue.oqt());
    }
}
