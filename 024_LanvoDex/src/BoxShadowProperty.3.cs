/*
 * Ties the box-shadow property type to BoxShadowValue, turning parsed CSS terms into that value
 * and supplying blank and preset instances to the base class.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal partial class BoxShadowProperty : CssProperty3<BoxShadowValue> {
    internal BoxShadowProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.BoxShadow, term, terms) {
    }

    internal BoxShadowProperty(BoxShadowValue value) : base(PropertyType.BoxShadow, value) {
    }

    private BoxShadowProperty() {
    }

    internal override BoxShadowValue __n6b86b273ff34fce19d6b804e(IList<CssTerm> terms) {
        // An empty term list is rejected with ParseException2 rather than yielding an empty value.
        if(terms.Count == 0) {
            throw new ParseException2(jdk());
        }

        return new BoxShadowValue(terms);
    }

    /// <summary>
    /// Builds an instance through the private parameterless constructor, so no property type or
    /// value is set here.
    /// </summary>
    protected override CssProperty3<BoxShadowValue> __n6b86b273ff34fce19d6b804e() {
        return new BoxShadowProperty();
    }

    /// <summary>
    /// Wraps the value from BoxShadowValue.ska() in a new box-shadow property.
    /// </summary>
    public static BoxShadowProperty sjx() {
        return new BoxShadowProperty(BoxShadowValue.ska());
    }
}
