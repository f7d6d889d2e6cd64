/// <summary>
/// Binds the GridAlign enumeration to the GridRowAlign property type through EnumPropertyBase,
/// which parses the tokens because nothing is overridden here. Both value constructors are private,
/// so CreateStretch is how this class builds a preset value, here Stretch.
/// </summary>
internal class GridRowAlignProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.GridAlign>
{
    internal GridRowAlignProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, token, tokens) { }
    private GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, value) { }
    private GridRowAlignProperty() { }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.GridAlign>> CreateDefault()
    {
        return new GridRowAlignProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static GridRowAlignProperty CreateStretch()
    {
        return new GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign.Stretch);
    }
}
