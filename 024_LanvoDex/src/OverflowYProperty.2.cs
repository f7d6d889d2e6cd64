/// <summary>
/// Enum-valued overflow-y property built from tokens or an Overflow value. Parsing is inherited
/// from EnumPropertyBase, and CreateEmpty uses the private constructor.
/// </summary>
internal class OverflowYProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.Overflow>
{
    internal OverflowYProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowY, A_0, A_1)
    {
    }

    internal OverflowYProperty(LanvoDex.General.Paper.Css.Model.Overflow A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowY, A_0)
    {
    }

    private OverflowYProperty()
    {
    }

    protected override PropertyBase<TypedValue<LanvoDex.General.Paper.Css.Model.Overflow>> CreateEmpty()
    {
        return new OverflowYProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static OverflowYProperty DefaultOverflowY()
    {
        // The default is Overflow.Visible, built anew on every call.
        return new OverflowYProperty(LanvoDex.General.Paper.Css.Model.Overflow.Visible);
    }
}
