/// <summary>
/// Stores a box shadow declaration as a BorderRadiusValue built from the raw parameter token list.
/// An empty list is rejected, and the default is BorderRadiusValue.Zero.
/// </summary>
internal class BoxShadowProperty : TypedProperty<BorderRadiusValue>
{
    internal BoxShadowProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopLeftRadius, name, parameters)
    {
    }

    internal BoxShadowProperty(BorderRadiusValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, value)
    {
    }

    private BoxShadowProperty()
    {
    }

    internal override BorderRadiusValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      // With no tokens there is nothing to build, so the error points at the property name token
      // rather than at a value token.
      if (tokens.Count == 0)
        throw new CssParseException(this.GetNameToken());
      return new BorderRadiusValue(tokens);
    }

    protected override TypedProperty<BorderRadiusValue> CreateEmpty()
    {
      return new BoxShadowProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BoxShadowProperty CreateDefault()
    {
      return new BoxShadowProperty(BorderRadiusValue.Zero());
    }
}
