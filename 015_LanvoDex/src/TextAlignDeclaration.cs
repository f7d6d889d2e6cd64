/// <summary>
/// Holds text-align as a TextAlign enum value through CssStructValue and adds no parsing of its
/// own. CreateLeft and CreateRight build fixed left or right values for callers that need one of
/// those two.
/// </summary>
internal class TextAlignProperty2 : CssStructValue<LanvoDex.General.Paper.Css.Model.TextAlign> {
    internal TextAlignProperty2(Token name, System.Collections.Generic.IList<Token> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, name, values) {
    }
 
    internal TextAlignProperty2(LanvoDex.General.Paper.Css.Model.TextAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value) {
    }
 
    private TextAlignProperty2() {
    }
    /// <summary>
    /// Returns a bare instance from the private constructor for the base class to use.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextAlign>> CreateInstance() {
        return new TextAlignProperty2();
    }
 
    public static TextAlignProperty2 CreateLeft() {
        return new TextAlignProperty2(LanvoDex.General.Paper.Css.Model.TextAlign.Left);
    }
 
    public static TextAlignProperty2 CreateRight() {
        return new TextAlignProperty2(LanvoDex.General.Paper.Css.Model.TextAlign.Right);
    }
}
