/*
 * Builds the text-shadow value by handing the whole node list to TextShadowValue. Default comes
 * from TextShadowValue.CreateDefault.
 */
using System.Collections.Generic;

internal class TextShadowProperty : CssProperty<TextShadowValue>
{
  internal TextShadowProperty(BlockNode node, IList<BlockNode> nodes)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextShadow, node, nodes)
  {
  }

  internal TextShadowProperty(TextShadowValue value)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextShadow, value)
  {
  }

  private TextShadowProperty()
  {
  }

  internal override TextShadowValue Create(IList<BlockNode> nodes)
  {
    // An empty node list leaves nothing to build from, so the error points at the property's value
    // node instead.
    if (nodes.Count == 0)
      throw new CssSyntaxException(this.GetValueNode());
    return new TextShadowValue(nodes);
  }

  protected override CssProperty<TextShadowValue> CreateEmpty()
  {
    return (CssProperty<TextShadowValue>) new TextShadowProperty();
  }

  public static TextShadowProperty Default
  {
    get
    {
      return new TextShadowProperty(TextShadowValue.CreateDefault());
    }
  }
}
