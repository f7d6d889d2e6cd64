/*
 * Resolves the four margin sides for an element through PropertyResolverBase.Resolve. Each side
 * gets its own property type and default, and the resolved property is unwrapped with Value(). The
 * getters are virtual so that a subclass can supply a different fallback.
 */
using System.Runtime.CompilerServices; 
internal class MarginStyle : PropertyResolverBase {
internal MarginStyle(ElementStyle A_0) : base(A_0) {
}
[System.Runtime.CompilerServices.SpecialName]
public virtual ZeroableLength GetMarginTop() {
return base.Resolve<MarginTopProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, MarginTopProperty.CreateDefault()).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual ZeroableLength GetMarginRight() {
return base.Resolve<MarginRightProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight, MarginRightProperty.Initial).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual ZeroableLength GetMarginBottom() {
return base.Resolve<MarginBottomProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, MarginBottomProperty.CreateInitial()).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual ZeroableLength GetMarginLeft() {
return base.Resolve<MarginLeftProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, MarginLeftProperty.Initial()).Value();
}
}
