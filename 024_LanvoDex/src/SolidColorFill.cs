internal partial class SolidColorFill : ColorBase {
  public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetColor() {
    return this.color;
  }

  public void SetColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor value) {
    this.color = value;
  }

  /// <summary>
  /// The stored theme colour is resolved through the context and then turned into a ColorValue with
  /// no transform result.
  /// </summary>
  protected override ColorValue ApplyTo(FilterContext context) {
    return context.ResolveThemeColor(this.GetColor()).Resolve(context, (ColorTransformResult) null);
  }

  /// <summary>
  /// The copy receives the colour through SetColor first, and then the base properties are copied
  /// onto it.
  /// </summary>
  public override Color2 Clone() {
    SolidColorFill copy = new SolidColorFill();
    copy.SetColor(this.GetColor());
    this.CopyPropertiesTo((ColorBase) copy);
    return (Color2) copy;
  }
}
