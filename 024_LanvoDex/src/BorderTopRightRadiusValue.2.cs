/*
 * Represents the border-top-right-radius CSS property, tagging the base with
 * PropertyType.BorderTopRightRadius and wrapping an spr36 value made from parsed terms or given
 * directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopRightRadiusValue : CssProperty<spr36> {
    internal BorderTopRightRadiusValue(CssTerm A_0, IList<CssTerm> A_1) 
        : base(PropertyType.BorderTopRightRadius, A_0, A_1) {
    }
    
    internal BorderTopRightRadiusValue(spr36 A_0) 
        : base(PropertyType.BorderTopRightRadius, A_0) {
    }
    
    private BorderTopRightRadiusValue() 
        : base() {
    }
    
    internal override spr36 BuildFromList(IList<CssTerm> A_0) {
        // An empty term list is rejected with a parse exception instead of building spr36 from
        // nothing.
        if (A_0.Count == 0) {
            throw new CssParseException(isr());
        }
        return new spr36(A_0);
    }
    
    protected override CssProperty<spr36> CreateEmpty() {
        return new BorderTopRightRadiusValue();
    }
    
    public static BorderTopRightRadiusValue CreateDefault() {
        return new BorderTopRightRadiusValue(spr36.rkr());
    }
}
