/// <summary>
/// Models margin-left with a MarginValue and adds no parsing of its own to the base class; terms or
/// a ready value go through the two constructors, and CreateDefault starts from MarginValue.obo.
/// </summary>
internal class MarginLeftProperty : CssPropertyBase<MarginValue> { internal MarginLeftProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, name, value) { }
internal MarginLeftProperty(MarginValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, value) { }
private MarginLeftProperty() { }
    protected override CssPropertyBase<MarginValue> CreateInstance() => new MarginLeftProperty() ;
public static MarginLeftProperty CreateDefault() => new MarginLeftProperty(MarginValue.obo()) ;
}
