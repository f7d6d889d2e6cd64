/*
 * Models the CSS z-index property as a CssProperty over CssValue2; each non-private constructor
 * tags the base with PropertyType.ZIndex, and Create builds one from CssValue2.lgr().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
internal class ZIndexProperty : CssProperty<CssValue2> {
    
    internal ZIndexProperty(CssValue A_0, IList<CssValue> A_1) : 
            base(PropertyType.ZIndex, A_0, A_1) {
    }
    
    internal ZIndexProperty(CssValue2 A_0) : 
            base(PropertyType.ZIndex, A_0) {
    }
    
    private ZIndexProperty() {
    }
    
    /// <summary>
    /// Hands the base class a blank instance built by the private constructor, with no property
    /// type or value passed to the base.
    /// </summary>
    protected override CssProperty<CssValue2> CreateInstance() {
        return new ZIndexProperty();
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public static ZIndexProperty Create() {
        return new ZIndexProperty(CssValue2.lgr());
    }
}
