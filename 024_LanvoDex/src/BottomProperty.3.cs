/*
 * Wraps a single BottomValue as the bottom property, built from parsed tokens or from an existing
 * value.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssPropertyBase<BottomValue>
{
    internal BottomProperty(CssTerm directToken, IList<CssTerm> childTokens)
        : base(PropertyType.Bottom, directToken, childTokens)
    {

    }

    internal BottomProperty(BottomValue bottomTerm)
        : base(PropertyType.Bottom, bottomTerm)
    {

    }

    private BottomProperty()
    {

    }
    
    protected override CssPropertyBase<BottomValue> CreateInstance()
    {
        return new BottomProperty();
    }
    
    /// <summary>
    /// Builds the property around the default produced by BottomValue.CreateDefault.
    /// </summary>
    public static BottomProperty CreateDefault()
    { 
        return new BottomProperty(BottomValue.CreateDefault());
    }
}
