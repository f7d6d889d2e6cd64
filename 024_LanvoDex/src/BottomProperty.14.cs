/*
 * Declares the bottom CSS property over OffsetValue. Both value-taking constructors tag the base
 * with PropertyType.Bottom, and CreateDefault wraps OffsetValue.CreateDefault.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomProperty : CssProperty<OffsetValue> {

    #region Constructors (3) 

    internal BottomProperty(CssTerm propertyTerm, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, propertyTerm, terms) {
    }

    internal BottomProperty(OffsetValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value) {
    }

    private BottomProperty() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BottomProperty CreateDefault() {
        return new BottomProperty(OffsetValue.CreateDefault());
    }

    #endregion Constructors 

    #region Methods (1) 

    // Protected Methods (1) 

    protected override CssProperty<OffsetValue> CreateEmpty() {
        // Override hook for a blank BottomProperty, built with the private constructor that passes
        // nothing to the base.
        return new BottomProperty();
    }

    #endregion Methods 
}
