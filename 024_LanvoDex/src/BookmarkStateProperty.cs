/// <summary>
/// Keyword property for bookmark state. The base KeywordProperty turns the tokens into a
/// BookmarkState value. This class only fixes the property type, supplies a blank instance for
/// CreateEmpty, and makes Open the default value.
/// </summary>
internal class BookmarkStateProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.BookmarkState> {
    internal BookmarkStateProperty(TokenReader nameToken, System.Collections.Generic.IList<TokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkState, nameToken, tokens) {
    }
    internal BookmarkStateProperty(LanvoDex.General.Paper.Css.Model.BookmarkState value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkState, value) {
    }
    private BookmarkStateProperty() {
    }
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.BookmarkState>> CreateEmpty() {
        return new BookmarkStateProperty();
    }
    public static BookmarkStateProperty Default() {
        return new BookmarkStateProperty(LanvoDex.General.Paper.Css.Model.BookmarkState.Open);
    }
}
