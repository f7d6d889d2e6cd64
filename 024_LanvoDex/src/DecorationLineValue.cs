/// <summary>
/// Wraps a text-decoration-line value of the TextDecoration enum. It is built either from a CSS
/// token with its source token list or straight from an enum value, and CreateNone gives the None
/// value.
/// </summary>
internal class DecorationLineValue : PropertyBase2<LanvoDex.General.Paper.Css.Model.TextDecoration>
{
    internal DecorationLineValue(CssTokenReader token, System.Collections.Generic.IList<CssTokenReader> source)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine, token, source)
    {
    }

    internal DecorationLineValue(LanvoDex.General.Paper.Css.Model.TextDecoration value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine, value)
    {
    }

    private DecorationLineValue()
    {
    }

    protected override TypedCssProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.TextDecoration>> CreateEmptyProperty()
    {
        // Returns a bare instance, which only code inside this class can create because its
        // constructor is private.
        return new DecorationLineValue();
    }

    public static DecorationLineValue CreateNone()
    {
        return new DecorationLineValue(LanvoDex.General.Paper.Css.Model.TextDecoration.None);
    }
}
