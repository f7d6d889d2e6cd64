/// <summary>
/// Holds a font-variant-alternates declaration as a FontVariantAlternatesValue that wraps one
/// token. CreateDefault uses FontVariantAlternatesValue.Normal.
/// </summary>
internal class FontVariantAlternatesProperty : TypedProperty<FontVariantAlternatesValue>
{
    internal FontVariantAlternatesProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates, name, parameters)
    {
    }

    internal FontVariantAlternatesProperty(FontVariantAlternatesValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontVariantAlternates, value)
    {
    }

    private FontVariantAlternatesProperty()
    {
    }

    internal override FontVariantAlternatesValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      ValueParser2 instance = new ValueParser2(this.GetNameToken(), tokens);
      // The parser is advanced with ReadValue before its current token is taken. IconProperty and
      // BookmarkTargetProperty skip this step.
      instance.ReadValue();
      return new FontVariantAlternatesValue(instance.CurrentToken());
    }

    protected override TypedProperty<FontVariantAlternatesValue> CreateEmpty()
    {
      return new FontVariantAlternatesProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantAlternatesProperty CreateDefault()
    {
      return new FontVariantAlternatesProperty(FontVariantAlternatesValue.Normal());
    }
}
