/// <summary>
/// Holds an icon declaration as a ListStyleImageValue. Header wraps whatever token ValueParser2
/// reports as current, with no type check, and the default is ListStyleImageValue.Initial, as in
/// BookmarkTargetProperty.
/// </summary>
internal class IconProperty : TypedProperty<ListStyleImageValue>
{
    /// <summary>
    /// Used only by CreateEmpty, to give the base class a blank instance.
    /// </summary>
    private IconProperty()
    {
    }

    internal IconProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Icon, name, parameters)
    {
    }

    internal IconProperty(ListStyleImageValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Icon, value)
    {
    }

    internal override ListStyleImageValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      ValueParser2 instance = new ValueParser2(this.GetNameToken(), tokens);
      return new ListStyleImageValue(instance.CurrentToken());
    }

    protected override TypedProperty<ListStyleImageValue> CreateEmpty()
    {
      return new IconProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static IconProperty CreateDefault()
    {
      return new IconProperty(ListStyleImageValue.Initial());
    }
}
