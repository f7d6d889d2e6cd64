/*
 * Returns a copy of the color whose fourth component is multiplied by ᜂ().ᜀ() and passed through
 * MathUtil.ᜂ; the other three components are kept.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers
{
  class ComponentScaleOperation:ColorOperation
  {
    public override sprḐ Transform(sprḐ color)
    {
      return new sprḐ(color.ᜁ(), color.ᜃ(), color.ᜆ(), MathUtil.ᜂ(color.ᜄ() * ᜂ().ᜀ()));
    }
    protected override ColorOperation CreateLayout()
    {
      return new ComponentScaleOperation();
    }
  }
}
