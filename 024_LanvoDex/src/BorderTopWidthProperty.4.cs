/*
 * Wraps a single BorderTopWidthValue as the border-top-width property, built either from parsed
 * tokens or from an existing value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BorderTopWidthProperty : CssPropertyBase<BorderTopWidthValue>
{
    internal BorderTopWidthProperty(CssTerm directToken, IList<CssTerm> childTokens)
        : base(PropertyType.BorderTopWidth, directToken, childTokens)
    {

    }

    internal BorderTopWidthProperty(BorderTopWidthValue borderTopWidthTerm)
        : base(PropertyType.BorderTopWidth, borderTopWidthTerm)
    {

    }

    private BorderTopWidthProperty()
    {

    }
    
    /// <summary>
    /// Returns a fresh, empty instance through the private parameterless constructor.
    /// </summary>
    protected override CssPropertyBase<BorderTopWidthValue> CreateInstance()
    {
        return new BorderTopWidthProperty();
    }

    /// <summary>
    /// Builds the property around the default produced by BorderTopWidthValue.CreateDefault.
    /// </summary>
    public static BorderTopWidthProperty CreateDefault()
    { 
        return new BorderTopWidthProperty(BorderTopWidthValue.CreateDefault());
    }
}
