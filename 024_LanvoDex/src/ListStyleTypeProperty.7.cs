/// <summary>
/// Models list-style-type as an EnumValue of ListStyleType, built either from parsed terms or from
/// a ready enum value. CreateInstance supplies blank instances to the base class.
/// </summary>
internal class ListStyleTypeProperty : CssProperty<LanvoDex.General.Paper.Css.Model.ListStyleType> { internal ListStyleTypeProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, name, value) { }
internal ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, value) { }
private ListStyleTypeProperty() { }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.ListStyleType>> CreateInstance() => new ListStyleTypeProperty() ;
/// <summary>
/// The default instance holds Disc.
/// </summary>
public static ListStyleTypeProperty CreateDefault() => new ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType.Disc) ;
}
