/// <summary>
/// Binds the CSSTextAlign enumeration to EnumPropertyBase under the property type that both value
/// constructors pass in, and leaves parsing to the base class. CreateInitial builds an instance
/// preset to HTb, and CreateDefault builds a bare one through the private constructor.
/// </summary>
internal class TextAlignProperty2 : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.CSSTextAlign>
{
    internal TextAlignProperty2(CssToken2 token, System.Collections.Generic.IList<CssToken2> tokens) : base (LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, token, tokens) { }
    internal TextAlignProperty2(LanvoDex.General.Paper.Css.Model.CSSTextAlign value) : base (LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, value) { }
    private TextAlignProperty2() { }
    protected override CssPropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.CSSTextAlign>> CreateDefault()
    {
        return new TextAlignProperty2();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty2 CreateInitial()
    {
        return new TextAlignProperty2(LanvoDex.General.Paper.Css.Model.CSSTextAlign.HTb);
    }
}
