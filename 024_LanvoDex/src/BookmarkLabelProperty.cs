/// <summary>
/// Represents the bookmark-label property. It can be built from the tokens that follow the property
/// name or from a ready value. Parsing goes through Header, which wraps the whole token list in a
/// BookmarkLabelValue without checking it here.
/// </summary>
internal class BookmarkLabelProperty : TypedProperty<BookmarkLabelValue> {
    internal BookmarkLabelProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, nameToken, tokens) {
    }
    internal BookmarkLabelProperty(BookmarkLabelValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, value) {
    }
    private BookmarkLabelProperty() {
    }
    internal override BookmarkLabelValue Header(System.Collections.Generic.IList<TokenReader> tokens) {
        return new BookmarkLabelValue(tokens);
    }
    /// <summary>
    /// Gives the base class a blank instance of this type through the private parameterless
    /// constructor.
    /// </summary>
    protected override TypedProperty<BookmarkLabelValue> CreateEmpty() {
        return new BookmarkLabelProperty();
    }
    public static BookmarkLabelProperty Default() {
        return new BookmarkLabelProperty(BookmarkLabelValue.Default());
    }
}
