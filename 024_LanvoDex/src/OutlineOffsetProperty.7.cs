/// <summary>
/// Models outline-offset with a FontSizeAdjustValue built by BuildValue from the term the
/// PerspectiveFunction returns. CreateDefault starts from FontSizeAdjustValue.ixb.
/// </summary>
internal class OutlineOffsetProperty : CssPropertyBase<FontSizeAdjustValue> { internal OutlineOffsetProperty(
    CssTerm name,
    System.Collections.Generic.IList<CssTerm> value)
    : base(
          LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset,
          name,
          value)
{ }
/// <summary>
/// Private, so besides parsing, CreateDefault is the only way to build an instance from a ready
/// value.
/// </summary>
private OutlineOffsetProperty(FontSizeAdjustValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset, value) { }
private OutlineOffsetProperty() { }
internal override FontSizeAdjustValue BuildValue(System.Collections.Generic.IList<CssTerm> expression)
{

PerspectiveFunction p = new PerspectiveFunction(
            this.ivk(),
            expression);
// accw is read with no other call on the PerspectiveFunction first.
return new FontSizeAdjustValue(
        p.accw()) ;
}
    protected override CssPropertyBase<FontSizeAdjustValue> CreateInstance() => new OutlineOffsetProperty() ;
internal static OutlineOffsetProperty CreateDefault() => new OutlineOffsetProperty(FontSizeAdjustValue.ixb()) ;
}
