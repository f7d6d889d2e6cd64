/// <summary>
/// Holds the ObjectPosition property. When parsing, it passes the whole term list to the
/// ObjectPosition constructor; its default comes from ObjectPosition.kyn().
/// </summary>
internal class ObjectPositionValue : CssValue<ObjectPosition>
{
  private ObjectPositionValue()
  {
  }

  internal ObjectPositionValue(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, term, values)
  {
  }

  internal ObjectPositionValue(ObjectPosition value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value)
  {
  }

  /// <summary>
  /// Rejects an empty list with the value from ini(). Any list that is not empty goes straight to
  /// ObjectPosition, and no individual term is checked in this method.
  /// </summary>
  internal override ObjectPosition __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<CssTerm> values)
  {
    if (values.Count == 0)
    {
      throw new CssParseException(this.ini());
    }
    return new ObjectPosition(values);
  }

  /// <summary>
  /// Returns an empty instance built by the private constructor, for the base class to populate.
  /// </summary>
  protected override CssValue<ObjectPosition> __n5feceb66ffc86f38d952786c()
  {
    return new ObjectPositionValue();
  }

  public static ObjectPositionValue CreateDefault()
  {
    return new ObjectPositionValue(ObjectPosition.kyn());
  }
}
