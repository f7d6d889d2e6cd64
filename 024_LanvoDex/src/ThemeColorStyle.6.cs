using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// Color source that takes its color from a theme color.
/// </summary>
internal class ThemeColorStyle : ColorSourceBase
{
  private ThemeColor color;

  /// <summary>
  /// The theme color
  /// </summary>
  public ThemeColor Color
  {
    get
    {
      return color;
    }
    set
    {
      color = value;
    }
  }

  /// <summary>
  /// The actual rendering work.
  /// </summary>
  protected override spr⃐ Render(sprᵭ context)
  {
    ColorSource source = context.ᜀ(Color);
    return source.ᜀ(context, (spr᭱)null);
  }

  public override ColorSource Clone()
  {
    ThemeColorStyle local = new ThemeColorStyle();
    local.Color = Color;
    this.ᜀ((ColorSourceBase)local);
    return local;
  }
}
