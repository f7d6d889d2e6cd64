/// <summary>
/// Parses the BookmarkLevel CSS property by wrapping its value tokens in a TokenReader and building
/// a BookmarkLevelValue from the token that adwj returns. Default uses BookmarkLevelValue.jth(),
/// and the private constructor serves CreateEmpty16.
/// </summary>
internal class BookmarkLevelProperty : TypedCssProperty<BookmarkLevelValue> {
    internal BookmarkLevelProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLevel, nameToken, tokens) {
    }
    internal BookmarkLevelProperty(BookmarkLevelValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLevel, value) {
    }
    private BookmarkLevelProperty() {
    }
    internal override BookmarkLevelValue Parse(System.Collections.Generic.IList<CssTokenReader> tokens) {
        // Unlike BackgroundSizeProperty.Parse, this method makes no count check, so an empty list
        // goes straight to the TokenReader.
        TokenReader reader = new TokenReader(this.jrp(), tokens);
        return new BookmarkLevelValue(reader.adwj());
    }
    protected override TypedCssProperty<BookmarkLevelValue> CreateEmpty16() {
        return new BookmarkLevelProperty();
    }
    public static BookmarkLevelProperty Default() {
        return new BookmarkLevelProperty(BookmarkLevelValue.jth());
    }
}
