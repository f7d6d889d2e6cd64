/// <summary>
/// Drop-initial-after-adjust property holding a DropInitialValue that is parsed from tokens or
/// given directly. Its default comes from DropInitialValue.Default(), and CreateEmpty builds a
/// blank instance through the private constructor.
/// </summary>
internal class DropInitialAfterAdjustProperty : PropertyBase<DropInitialValue>
{
    internal DropInitialAfterAdjustProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAdjust, A_0, A_1)
    {
    }

    internal DropInitialAfterAdjustProperty(DropInitialValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialAfterAdjust, A_0)
    {
    }

    private DropInitialAfterAdjustProperty()
    {
    }

    internal override DropInitialValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        // Each parse creates its own parser for this property type and calls EnsureSingleToken on
        // it. The value then wraps only the parser's current token.
        CssValueParser a = new CssValueParser(GetPropertyType(), A_0);
        a.EnsureSingleToken();
        return new DropInitialValue(a.Current());
    }

    protected override PropertyBase<DropInitialValue> CreateEmpty()
    {
        return new DropInitialAfterAdjustProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static DropInitialAfterAdjustProperty DefaultDropInitialAfterAdjust()
    {
        return new DropInitialAfterAdjustProperty(DropInitialValue.Default());
    }
}
