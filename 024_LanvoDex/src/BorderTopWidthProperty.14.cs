/*
 * Declares the border-top-width CSS property over BorderWidthValue. It can be built from parsed
 * terms, from a ready value or through CreateDefault, and CreateEmpty hands out a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopWidthProperty : CssProperty<BorderWidthValue> {

    #region Constructors (3) 

    internal BorderTopWidthProperty(CssTerm propertyTerm, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, propertyTerm, terms) {
    }

    internal BorderTopWidthProperty(BorderWidthValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, value) {
    }

    private BorderTopWidthProperty() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthProperty CreateDefault() {
        return new BorderTopWidthProperty(BorderWidthValue.CreateDefault());
    }

    #endregion Constructors 

    #region Methods (1) 

    // Protected Methods (1) 

    protected override CssProperty<BorderWidthValue> CreateEmpty() {
        // Uses the private constructor, so only this class can produce an instance without passing
        // a property type and value to the base.
        return new BorderTopWidthProperty();
    }

    #endregion Methods 
}
