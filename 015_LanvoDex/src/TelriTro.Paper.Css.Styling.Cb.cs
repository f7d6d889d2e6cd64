/*
 * Each margin side is resolved in two stages. First, a fresh ElementStyle built from the
 * provider's current scope resolves the side with that side's default. Then that result is passed
 * as the fallback to the base Resolve for this element, and its Value() is returned.
 */
using System.Runtime.CompilerServices; 
internal class ComputedMarginStyle : MarginStyle {
internal ComputedMarginStyle(ElementStyle A_0) : base(A_0) {
}
[System.Runtime.CompilerServices.SpecialName]
public override ZeroableLength GetMarginTop() {
// A new ElementStyle is built on every call, so nothing is cached between lookups of the current
// scope.
ElementStyle a = new ElementStyle(Provider().CurrentScope());
// The inner call resolves the value in the current scope. The outer Resolve gets that value in
// place of the plain default that MarginStyle would pass.
return base.Resolve<MarginTopProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, a.ResolveValue<MarginTopProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginTop, MarginTopProperty.CreateDefault())).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public override ZeroableLength GetMarginRight() {
ElementStyle a = new ElementStyle(Provider().CurrentScope());
return base.Resolve<MarginRightProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight, a.ResolveValue<MarginRightProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginRight, MarginRightProperty.Initial())).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public override ZeroableLength GetMarginBottom() {
ElementStyle a = new ElementStyle(Provider().CurrentScope());
return base.Resolve<MarginBottomProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, a.ResolveValue<MarginBottomProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, MarginBottomProperty.CreateInitial())).Value();
}
[System.Runtime.CompilerServices.SpecialName]
public override ZeroableLength GetMarginLeft() {
ElementStyle a = new ElementStyle(Provider().CurrentScope());
return base.Resolve<MarginLeftProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, a.ResolveValue<MarginLeftProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, MarginLeftProperty.Initial())).Value();
}
}
