/// <summary>
/// Models list-style-position as an EnumValue of ListStylePosition, built either from parsed terms
/// or from a ready enum value. CreateInstance supplies blank instances to the base class.
/// </summary>
internal class ListStylePositionProperty : CssProperty<LanvoDex.General.Paper.Css.Model.ListStylePosition> { internal ListStylePositionProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, name, value) { }
internal ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, value) { }
private ListStylePositionProperty() { }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.ListStylePosition>> CreateInstance() => new ListStylePositionProperty() ;
/// <summary>
/// The default instance holds Outside, used when no declaration supplies a value.
/// </summary>
public static ListStylePositionProperty CreateDefault() => new ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition.Outside) ;
}
