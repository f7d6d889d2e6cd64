/*
 * Defines the border-image-outset CSS property over BorderOutsetValue, built from parsed terms,
 * from a given value, or as a default.
 */
using System.Collections.Generic;

internal class BorderImageOutsetProperty : CssPropertyBase<BorderOutsetValue> {
    internal BorderImageOutsetProperty(CssTerm source, IList<CssTerm> children) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageOutset, source, children) {
    }

    internal BorderImageOutsetProperty(BorderOutsetValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageOutset, value) {
    }

    private BorderImageOutsetProperty() {
    }

    /// <summary>
    /// An empty term list throws CssParseException; any non-empty list goes unchanged to the
    /// BorderOutsetValue constructor.
    /// </summary>
    internal override BorderOutsetValue __n5feceb66ffc86f38d952786c(IList<CssTerm> list) {
        if (list.Count == 0) {
            throw new CssParseException(imv());
        }

        return new BorderOutsetValue(list);
    }

    /// <summary>
    /// Returns a new instance made by the private parameterless constructor.
    /// </summary>
    protected override CssPropertyBase<BorderOutsetValue> __n5feceb66ffc86f38d952786c() {
        return new BorderImageOutsetProperty();
    }

    public static BorderImageOutsetProperty CreateDefault() {
        return new BorderImageOutsetProperty(BorderOutsetValue.nsl());
    }
}
