/// <summary>
/// Order property holding an OrderValue that is parsed from one token or given directly. Its
/// default is zero.
/// </summary>
internal class OrderProperty : PropertyBase<OrderValue>
{
    internal OrderProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Order, A_0, A_1)
    {
    }

    internal OrderProperty(OrderValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Order, A_0)
    {
    }

    private OrderProperty()
    {
    }

    internal override OrderValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        CssValueParser a = new CssValueParser(GetPropertyType(), A_0);
        // EnsureSingleToken is called before the current token is wrapped, and there is no range
        // check here, unlike MarqueeLoopProperty, which shares this value type.
        a.EnsureSingleToken();
        return new OrderValue(a.Current());
    }

    protected override PropertyBase<OrderValue> CreateEmpty()
    {
        return new OrderProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static OrderProperty DefaultOrder()
    {
        return new OrderProperty(OrderValue.Zero());
    }
}
