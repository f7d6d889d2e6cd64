/// <summary>
/// Clear property storing a ClearType enum value through CssStructValue, either built by the base
/// class from tokens or given directly. Create gives None as the default. CreateInstance supplies a
/// bare instance for the base class to fill.
/// </summary>
internal class ClearProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.ClearType> {
    internal ClearProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clear, token, values)
    {
    }

    internal ClearProperty(LanvoDex.General.Paper.Css.Model.ClearType value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Clear, value)
    {
    }

    private ClearProperty()
        : base()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.ClearType>> CreateInstance()
    {
        return new ClearProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ClearProperty Create()
    {
        return new ClearProperty(LanvoDex.General.Paper.Css.Model.ClearType.None);
    }
}
