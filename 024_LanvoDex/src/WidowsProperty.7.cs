/*
 * Models the CSS widows property over a ColumnWidthValue, built either from parsed component
 * values or from a ready value. The private constructor supplies the blank instance that
 * CreateInstance returns.
 */
using System.Collections.Generic;

internal class WidowsProperty : CssProperty<ColumnWidthValue> {
  internal WidowsProperty(ComponentValue2 value, IList<ComponentValue2> values)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, value, values) {
  }

  internal WidowsProperty(ColumnWidthValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Widows, value) {
  }

  private WidowsProperty() {
  }

  protected override CssProperty<ColumnWidthValue> CreateInstance() {
    return new WidowsProperty();
  }

  /// <summary>
  /// The default pairs the initial component value with the number 2, stored as a CssAngle with the
  /// Number unit.
  /// </summary>
  public static WidowsProperty CreateDefault() {
    return new WidowsProperty(new ColumnWidthValue(ComponentValue2.CreateInitial(), new CssAngle(2f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
  }
}
