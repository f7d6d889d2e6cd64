/// <summary>
/// Holds a CSSTextAlign value, built either from a parsed term with its term list or from a direct
/// value, both under the same property type; Default() yields HTb, while CreateDefault uses the
/// private constructor, which passes nothing to the base.
/// </summary>
internal class TextAlignProperty2 : CssProperty<LanvoDex.General.Paper.Css.Model.CSSTextAlign>
{
    internal TextAlignProperty2(CssTerm A_0, System.Collections.Generic.IList<CssTerm> A_1) : base(
        LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, A_0, A_1)
    {
    }

    internal TextAlignProperty2(LanvoDex.General.Paper.Css.Model.CSSTextAlign A_0) : base(
        LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, A_0)
    {
    }

    protected override CssProperty2<CssTypedValue<LanvoDex.General.Paper.Css.Model.CSSTextAlign>> CreateDefault()
    {
        return new TextAlignProperty2();
    }

    private TextAlignProperty2()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty2 Default()
    {
        return new TextAlignProperty2(LanvoDex.General.Paper.Css.Model.CSSTextAlign.HTb);
    }
}
