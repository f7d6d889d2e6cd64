/*
 * Declares the height property as a typed length value. It can be built from a parsed term or from
 * a ready LengthValue, and its default is automatic sizing.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represents height property.
/// </summary>
internal class HeightProperty : CssPropertyBase<LengthValue>
{
    internal HeightProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.Height, term, specificityStack)
    {
    }

    internal HeightProperty(LengthValue value)
        : base(PropertyType.Height, value)
    {
    }

    /// <summary>
    /// Blank instance handed out by CreateEmptyTypedProperty.
    /// </summary>
    private HeightProperty()
    {
    }

    protected override CssPropertyBase<LengthValue> CreateEmptyTypedProperty()
    {
        return new HeightProperty();
    }

    /// <summary>
    /// Returns a new instance on each call, holding LengthValue.Auto.
    /// </summary>
    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(LengthValue.Auto);
    }

}
