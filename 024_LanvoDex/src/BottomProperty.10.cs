/*
 * Models the CSS bottom property, built from parsed terms or a given BottomValue; CreateInitial
 * yields the auto value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssPropertyBase<BottomValue>
{
    internal BottomProperty( CssTerm termObject, IList<CssTerm> terms ) : base(PropertyType.Bottom, termObject, terms) {}

    internal BottomProperty( BottomValue propertyValue ) : base(PropertyType.Bottom, propertyValue) {}

    private BottomProperty() {}

    /// <summary>
    /// Returns a blank instance through the private constructor.
    /// </summary>
    protected override CssPropertyBase<BottomValue> CreateEmpty()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateInitial()
    {
        return new BottomProperty(BottomValue.Auto());
    }
}
