/// <summary>
/// Overflow-style property with an OverflowStyleValue that is parsed from tokens or given directly.
/// Its default is auto.
/// </summary>
internal class OverflowStyleProperty : PropertyBase<OverflowStyleValue>
{
    internal OverflowStyleProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowStyle, A_0, A_1)
    {
    }

    internal OverflowStyleProperty(OverflowStyleValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowStyle, A_0)
    {
    }

    private OverflowStyleProperty()
    {
    }

    internal override OverflowStyleValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        // Unlike the single-token properties, the whole token list goes straight to the
        // OverflowStyleValue constructor, with no parser or count check here.
        return new OverflowStyleValue(A_0);
    }

    protected override PropertyBase<OverflowStyleValue> CreateEmpty()
    {
        return new OverflowStyleProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static OverflowStyleProperty DefaultOverflowStyle()
    {
        return new OverflowStyleProperty(OverflowStyleValue.Auto());
    }
}
