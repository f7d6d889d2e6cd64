/*
 * Column gap property whose value is built from the first token after ValueReader validation.
 * CreateInitial uses ColumnGapValue.CreateDefault(), and CreateProperty returns a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class ColumnGapProperty : PropertyBase<ColumnGapValue>
{
  internal ColumnGapProperty(CssToken A_0, IList<CssToken> A_1)
    : base(PropertyType.ColumnGap, A_0, A_1)
  {
  }

  internal ColumnGapProperty(ColumnGapValue A_0) : base(PropertyType.ColumnGap, A_0)
  {
  }

  private ColumnGapProperty()
  {
  }

  internal override ColumnGapValue ParseValue(
    IList<CssToken> A_0)
  {
    ValueReader valueReader = new ValueReader(this.GetOwner(), A_0);
    // Validate is called before FirstValue is read; only that first value reaches ColumnGapValue.
    valueReader.Validate();
    return new ColumnGapValue(valueReader.FirstValue());
  }

  protected override PropertyBase<ColumnGapValue> CreateProperty()
  {
    return new ColumnGapProperty();
  }

  public static ColumnGapProperty CreateInitial() => new ColumnGapProperty(ColumnGapValue.CreateDefault());
}
