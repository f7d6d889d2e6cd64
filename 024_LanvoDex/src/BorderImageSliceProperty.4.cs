/*
 * Declares the border-image-slice CSS property as a CssProperty over BorderImageSliceValue. It can
 * be built from parsed terms or from a ready value, and CreateDefault wraps the value's own
 * default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageSliceProperty : CssProperty<BorderImageSliceValue> {

    #region Constructors (4) 

    internal BorderImageSliceProperty(CssTerm propertyTerm, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, propertyTerm, terms) {
    }

    internal BorderImageSliceProperty(BorderImageSliceValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, value) {
    }

    private BorderImageSliceProperty() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageSliceProperty CreateDefault() {
        return new BorderImageSliceProperty(BorderImageSliceValue.CreateDefault());
    }

    #endregion Constructors 

    #region Methods (2) 

    // Internal Methods (1) 

    internal override BorderImageSliceValue CreateSlice(IList<CssTerm> terms) {
        // An empty term list cannot describe a slice, so the error points at the property term,
        // because there is no value term to blame.
        if (terms.Count == 0) {
            throw new CssParseException(base.GetPropertyTerm());
        }
        return new BorderImageSliceValue(terms);
    }

    protected override CssProperty<BorderImageSliceValue> CreateEmpty() {
        return new BorderImageSliceProperty();
    }

    #endregion Methods 
}
