/// <summary>
/// Reads an element's bookmark settings through the inherited Resolve, giving each property type a
/// fallback object. Level and State go one step deeper, to LevelValue() and Keyword(). Target and
/// Label return the resolved value unchanged.
/// </summary>
internal class BookmarkProperties : PropertyResolverBase {
    internal BookmarkProperties(ElementStyle style) : base(style) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LengthOrKeyword Level() {
        // Level passes the Initial member as its fallback and returns LevelValue() instead of the
        // value itself.
        return this.Resolve<BookmarkLevelProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLevel, BookmarkLevelProperty.Initial).Value().LevelValue();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.BookmarkState State() {
        return this.Resolve<BookmarkStateProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkState, BookmarkStateProperty.CreateInitial()).Value().Keyword();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public UrlValue Target() {
        return this.Resolve<BookmarkTargetProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkTarget, BookmarkTargetProperty.CreateDefault()).Value();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ContentValueList2 Label() {
        // The label comes back as the whole content value list, so callers must read its parts
        // themselves.
        return this.Resolve<BookmarkLabelProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, BookmarkLabelProperty.CreateInitial()).Value();
    }
}
