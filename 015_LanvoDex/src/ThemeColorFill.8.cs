/*
 * Holds a theme color reference and turns it into an ARGB color in two steps: it asks the render
 * context for the visitor bound to that theme color, then resolves that visitor. Clones copy the
 * reference and the base settings.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFill : ColorDefinition
{
  private ThemeColor themeColor;

  public ThemeColor Color()
  {
    return this.themeColor;
  }

  public void Color(ThemeColor A_0)
  {
    this.themeColor = A_0;
  }

  protected override ArgbColor Resolve(RenderContext2 A_0)
  {
    EffectVisitor visitor = A_0.ResolveThemeColor(Color());
    // The visitor is resolved in the same context, with null for the Duplicable argument.
    return visitor.Resolve(A_0, (Duplicable) null);
  }

  public override EffectVisitor Clone()
  {
    ThemeColorFill fill = new ThemeColorFill();
    fill.Color(Color());
    CopyTo(fill);
    return fill;
  }
}
