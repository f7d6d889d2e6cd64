/// <summary>
/// Represents text-decoration-line through EnumPropertyBase over the TextDecoration enum, rather
/// than through KeywordPropertyBase as the single-keyword properties do. The value comes from
/// tokens or directly from an enum value, and the default is None.
/// </summary>
internal class TextDecorationLineProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.TextDecoration>
{
    internal TextDecorationLineProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine, name, parameters)
    {
    }

    internal TextDecorationLineProperty(LanvoDex.General.Paper.Css.Model.TextDecoration value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationLine, value)
    {
    }

    private TextDecorationLineProperty()
    {
    }

    /// <summary>
    /// The blank instance is still typed as a keyword value of TextDecoration, the same shape the
    /// keyword-based properties use.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.TextDecoration>> CreateEmpty()
    {
      return new TextDecorationLineProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextDecorationLineProperty CreateDefault()
    {
      return new TextDecorationLineProperty(LanvoDex.General.Paper.Css.Model.TextDecoration.None);
    }
}
