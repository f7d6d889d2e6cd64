/// <summary>
/// Holds a TextAlignLast enum value under PropertyType.TextAlignLast, built from token streams or
/// directly from an enum value. CreateNew supplies a blank instance through the private
/// constructor. CreateAuto returns a new instance set to Auto on each access.
/// </summary>
internal class TextAlignLastProperty : EnumPropertyBase<global::LanvoDex.General.Paper.Css.Model.TextAlignLast>
{
    internal TextAlignLastProperty(CssTokenStream A_0, System.Collections.Generic.IList<CssTokenStream> A_1) : base(global::LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast, A_0, A_1) { }
    internal TextAlignLastProperty(global::LanvoDex.General.Paper.Css.Model.TextAlignLast A_0) : base(global::LanvoDex.General.Paper.Css.Model.PropertyType.TextAlignLast, A_0) { }
    private TextAlignLastProperty() { }
    protected override PropertyBase<CssValue5<global::LanvoDex.General.Paper.Css.Model.TextAlignLast>> CreateNew()
    {
        return new TextAlignLastProperty();
    }
    public static TextAlignLastProperty CreateAuto
    {
        get
        {
            return new TextAlignLastProperty(global::LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto);
        }
    }
}
