/// <summary>
/// Right property typed with ZIndexValue, like LeftProperty and ZIndexProperty. It is built from
/// tokens or a value, defaults to auto, and has no ParseValue override of its own.
/// </summary>
internal class RightProperty : PropertyBase<ZIndexValue>
{
    internal RightProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Right, A_0, A_1)
    {
    }

    internal RightProperty(ZIndexValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Right, A_0)
    {
    }

    private RightProperty()
    {
    }

    protected override PropertyBase<ZIndexValue> CreateEmpty()
    {
        return new RightProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static RightProperty DefaultRight()
    {
        return new RightProperty(ZIndexValue.Auto());
    }
}
