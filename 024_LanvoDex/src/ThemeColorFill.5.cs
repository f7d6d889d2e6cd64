/*
 * Renders a theme color indirectly: the render context resolves it to another chain link, and that
 * link's output becomes this fill's color.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

partial class ThemeColorFill : ChainBase
{
  public ThemeColor ThemeColor()
  {
    return this.themeColor;
  }

  public void SetThemeColor(ThemeColor value)
  {
    this.themeColor = value;
  }

  protected override ArgbColor Render(RenderContext context)
  {
    // Resolved on each render, so the color follows whatever the context currently maps it to.
    IChainLink link = context.Resolve(ThemeColor());
    return link.Render(context, null);
  }

  public override IChainLink Clone()
  {
    ThemeColorFill clone = new ThemeColorFill();
    clone.SetThemeColor(this.ThemeColor());
    this.CopyTo(clone);
    return clone;
  }
}
