/// <summary>
/// Left property typed with ZIndexValue, the same value type that ZIndexProperty and RightProperty
/// use. It is built from tokens or a value, defaults to auto, and has no ParseValue override of its
/// own.
/// </summary>
internal class LeftProperty : PropertyBase<ZIndexValue>
{
    internal LeftProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, A_0, A_1)
    {
    }

    internal LeftProperty(ZIndexValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Left, A_0)
    {
    }

    private LeftProperty()
    {
    }

    protected override PropertyBase<ZIndexValue> CreateEmpty()
    {
        return new LeftProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LeftProperty DefaultLeft()
    {
        return new LeftProperty(ZIndexValue.Auto());
    }
}
