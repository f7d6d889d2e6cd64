/*
 * Models the CSS font-size-adjust property, built from parsed terms or a given
 * FontSizeAdjustValue; its initial value is the no-adjust value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : CssPropertyBase<FontSizeAdjustValue>
{
    internal FontSizeAdjustProperty( CssTerm termObject, IList<CssTerm> terms ) : base(PropertyType.FontSizeAdjust, termObject, terms) {}

    internal FontSizeAdjustProperty( FontSizeAdjustValue propertyValue ) : base(PropertyType.FontSizeAdjust, propertyValue) {}

    private FontSizeAdjustProperty() {}

    internal override FontSizeAdjustValue ParseValues( IList<CssTerm> terms )
    {
        // The terms are handed to a PerspectiveFunction, and its resulting value is wrapped as the
        // font-size-adjust value.
        var ratio = new PerspectiveFunction(GetTermObject(), terms);

        return new FontSizeAdjustValue(ratio.GetPropertyValue());
    }

    protected override CssPropertyBase<FontSizeAdjustValue> CreateEmpty()
    {
        return new FontSizeAdjustProperty();
    }

    public static FontSizeAdjustProperty CreateInitial()
    {
        return new FontSizeAdjustProperty(FontSizeAdjustValue.NoAdjustSize());
    }
}
