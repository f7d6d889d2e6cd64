/*
 * Models the CSS left property as a CssProperty over CssValue2; each non-private constructor tags
 * the base with PropertyType.Left, and Create builds one from CssValue2.lgr().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class LeftProperty : CssProperty<CssValue2> {
    
    internal LeftProperty(CssValue A_0, IList<CssValue> A_1) : 
            base(PropertyType.Left, A_0, A_1) {
    }
    
    internal LeftProperty(CssValue2 A_0) : 
            base(PropertyType.Left, A_0) {
    }
    
    private LeftProperty() {
    }
    
    /// <summary>
    /// Returns a blank instance through the private constructor, which passes no property type or
    /// value to the base.
    /// </summary>
    protected override CssProperty<CssValue2> CreateInstance() {
        return new LeftProperty();
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public static LeftProperty Create() {
        return new LeftProperty(CssValue2.lgr());
    }
}
