/// <summary>
/// Holds the Height property as a LengthValue, built either from parsed terms or from a ready
/// value, with the private empty constructor serving the base class's instance factory override.
/// </summary>
internal class HeightValue : CssValue<LengthValue>
{
  internal HeightValue(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, term, values)
  {
  }

  internal HeightValue(LengthValue value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value)
  {
  }

  private HeightValue()
  {
  }

  protected override CssValue<LengthValue> __n5feceb66ffc86f38d952786c()
  {
    return new HeightValue();
  }

  /// <summary>
  /// The default length comes from LengthValue.kya().
  /// </summary>
  public static HeightValue CreateDefault()
  {
    return new HeightValue(LengthValue.kya());
  }
}
