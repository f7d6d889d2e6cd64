/// <summary>
/// Shifts a color's hue by the stored angle: Apply converts to HSL, adds Degrees/360 to Hue (so 90
/// degrees adds 0.25), and rebuilds the color in its original space.
/// </summary>
internal class HueRotateEffect : ColorEffect
{
  public AngleValue Angle
  {
    get
    {
      return this.angle;
    }
    set
    {
      this.angle = value;
    }
  }

  public override EffectColor Apply(EffectColor color)
  {
    HslColor hsl = new HslColor(color);
    hsl.Hue = hsl.Hue + this.Angle.Degrees / 360.0;
    return new EffectColor(color.Space, hsl.ToComponents());
  }

  public override Effect Clone()
  {
    HueRotateEffect effect = new HueRotateEffect();
    effect.Angle = this.Angle;
    return effect;
  }

  public HueRotateEffect()
  {
    this.angle = new AngleValue();
  }
}
