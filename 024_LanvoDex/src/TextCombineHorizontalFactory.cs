/// <summary>
/// Builds TextCombineHorizontal property objects, either from a term type plus raw terms or from an
/// existing CssValueList, and Create turns a parsed term list into that value list.
/// </summary>
internal class TextCombineHorizontalFactory : CssPropertyGeneric<CssValueList> {
    #region Constructors

    internal TextCombineHorizontalFactory(CssTerm type, System.Collections.Generic.IList<CssTerm> propValues) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal, type, propValues) {
    }

    internal TextCombineHorizontalFactory(CssValueList v)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal, v) {
    }

    private TextCombineHorizontalFactory() {
    }

    #endregion

    /// <summary>
    /// An empty term list is rejected with a CssParseException; any non-empty list is wrapped
    /// whole, with no check of individual terms.
    /// </summary>
    internal override CssValueList Create(System.Collections.Generic.IList<CssTerm> A_0) {
        if (A_0.Count == 0) {
            throw new CssParseException(jea());
        }
        return new CssValueList(A_0);
    }

    protected override CssPropertyGeneric<CssValueList> CreateDefault() {
        return new TextCombineHorizontalFactory();
    }

    public static TextCombineHorizontalFactory CreateFromDefault() {
        return new TextCombineHorizontalFactory(CssValueList.opk());
    }
}
