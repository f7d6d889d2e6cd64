/// <summary>
/// Enum-valued clear property that is built from a token list or a ClearType value. Parsing is left
/// to EnumPropertyBase, and CreateEmpty uses the private constructor.
/// </summary>
internal class ClearProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.ClearType>
{
    internal ClearProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clear, A_0, A_1)
    {
    }

    internal ClearProperty(LanvoDex.General.Paper.Css.Model.ClearType A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clear, A_0)
    {
    }

    private ClearProperty()
    {
    }

    protected override PropertyBase<TypedValue<LanvoDex.General.Paper.Css.Model.ClearType>> CreateEmpty()
    {
        return new ClearProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ClearProperty DefaultClear()
    {
        // The default is ClearType.None, returned as a new instance on each call.
        return new ClearProperty(LanvoDex.General.Paper.Css.Model.ClearType.None);
    }
}
