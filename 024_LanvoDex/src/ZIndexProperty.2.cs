/// <summary>
/// Z-index property holding a ZIndexValue that is parsed from tokens or given directly. Its default
/// is auto, parsing is inherited from PropertyBase, and CreateEmpty uses the private constructor.
/// </summary>
internal class ZIndexProperty : PropertyBase<ZIndexValue>
{
    internal ZIndexProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ZIndex, A_0, A_1)
    {
    }

    internal ZIndexProperty(ZIndexValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ZIndex, A_0)
    {
    }

    private ZIndexProperty()
    {
    }

    protected override PropertyBase<ZIndexValue> CreateEmpty()
    {
        return new ZIndexProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ZIndexProperty DefaultZIndex()
    {
        return new ZIndexProperty(ZIndexValue.Auto());
    }
}
