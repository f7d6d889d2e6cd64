/// <summary>
/// Holds a bookmark target declaration as a ListStyleImageValue. Header wraps whatever token
/// ValueParser2 reports as current, and CreateDefault falls back to the initial list-style-image
/// value.
/// </summary>
internal class BookmarkTargetProperty : TypedProperty<ListStyleImageValue>
{
    internal BookmarkTargetProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkTarget, name, parameters)
    {
    }

    internal BookmarkTargetProperty(ListStyleImageValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkTarget, value)
    {
    }

    private BookmarkTargetProperty()
    {
    }

    internal override ListStyleImageValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      // Unlike CueAfterProperty, no token type is checked here: the current token goes to
      // ListStyleImageValue as it is.
      ValueParser2 instance = new ValueParser2(this.GetNameToken(), tokens);
      return new ListStyleImageValue(instance.CurrentToken());
    }

    protected override TypedProperty<ListStyleImageValue> CreateEmpty()
    {
      return new BookmarkTargetProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BookmarkTargetProperty CreateDefault()
    {
      return new BookmarkTargetProperty(ListStyleImageValue.Initial());
    }
}
