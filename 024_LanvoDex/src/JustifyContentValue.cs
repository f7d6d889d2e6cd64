/// <summary>
/// Holds the JustifyContent property as a single JustifyContent enumeration value, built either
/// from parsed terms or directly from a value.
/// </summary>
internal class JustifyContentValue : CssPropertyBase<LanvoDex.General.Paper.Css.Model.JustifyContent>
{
  internal JustifyContentValue(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, term, values)
  {
  }

  internal JustifyContentValue(LanvoDex.General.Paper.Css.Model.JustifyContent value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value)
  {
  }

  private JustifyContentValue()
  {
  }

  /// <summary>
  /// Returns an empty instance built by the private constructor, for the base class to populate.
  /// </summary>
  protected override CssValue<CssTypedValue<LanvoDex.General.Paper.Css.Model.JustifyContent>> __n5feceb66ffc86f38d952786c()
  {
    return new JustifyContentValue();
  }

  /// <summary>
  /// The default is FlexStart.
  /// </summary>
  public static JustifyContentValue CreateDefault()
  {
    return new JustifyContentValue(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
  }
}
