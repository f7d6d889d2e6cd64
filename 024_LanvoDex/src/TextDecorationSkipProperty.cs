/// <summary>
/// Represents text-decoration-skip as one TextDecorationSkip keyword. KeywordPropertyBase parses it
/// from tokens or the value constructor sets it directly, and CreateDefault returns Objects.
/// </summary>
internal class TextDecorationSkipProperty : KeywordPropertyBase<LanvoDex.General.Paper.Css.Model.TextDecorationSkip>
{
    internal TextDecorationSkipProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationSkip, name, parameters)
    {
    }

    internal TextDecorationSkipProperty(LanvoDex.General.Paper.Css.Model.TextDecorationSkip value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationSkip, value)
    {
    }

    private TextDecorationSkipProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance built by the private constructor, which sets neither
    /// property type nor value.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.TextDecorationSkip>> CreateEmpty()
    {
      return new TextDecorationSkipProperty();
    }

    /// <summary>
    /// Builds the fallback from the enum value, so no tokens are parsed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static TextDecorationSkipProperty CreateDefault()
    {
      return new TextDecorationSkipProperty(LanvoDex.General.Paper.Css.Model.TextDecorationSkip.Objects);
    }
}
