/*
 * Parses the opacity property. The importance flag comes from the value cursor, and the value must
 * be one number token. That number is clamped into the range 0 to 1, and Default is 1.
 */
using System.Collections.Generic;

internal class OpacityProperty : CssProperty<OpacityValue>
{
  internal OpacityProperty(BlockNode node, IList<BlockNode> nodes)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, node, nodes)
  {
  }

  internal OpacityProperty(OpacityValue value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, value)
  {
  }

  /// <summary>
  /// This parameterless form is reached only through CreateEmpty.
  /// </summary>
  private OpacityProperty()
  {
  }

  internal override OpacityValue Create(IList<BlockNode> nodes)
  {
    CssLength length = (CssLength) null;
    ValueCursor cursor = new ValueCursor(this.GetValueNode(), nodes);
    cursor.Advance();
    ((PropertyContainer) this).SetImportant(cursor.IsImportant());
    BlockNode node = cursor.GetCurrent();
    // Both a non-number token and a number that LengthParser rejects throw CssSyntaxException with
    // the offending node.
    if (node.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Number)
    {
      if (new LengthParser(true).TryParse(node, out length))
      {
        // Out-of-range numbers are replaced rather than rejected: 1.5 becomes 1 and -0.2 becomes
        // 0, both with the Number unit.
        if ((double) length.GetValue() < 0.0)
          length = new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        else if ((double) length.GetValue() > 1.0)
          length = new CssLength(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
      }
      else
        throw new CssSyntaxException(node);
    }
    else
      throw new CssSyntaxException(node);
    // The value keeps the original node even when its length was clamped.
    return new OpacityValue(node, length);
  }

  protected override CssProperty<OpacityValue> CreateEmpty()
  {
    return (CssProperty<OpacityValue>) new OpacityProperty();
  }

  public static OpacityProperty Default
  {
    get
    {
      return new OpacityProperty(new OpacityValue(BlockNode.Empty(), new CssLength(1f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
  }
}
