/// <summary>
/// Converts the color to HSL, multiplies its hue by the parameter value and rebuilds the color with
/// its original alpha.
/// </summary>
internal class ScaleHueEffect : ColorEffectBase
{
  public override ArgbColor Apply(ArgbColor A_0)
  {
    HslColor hsl = new HslColor(A_0);
    hsl.Hue(hsl.Hue() * Parameter().Value());
    return new ArgbColor(A_0.Alpha(), hsl.ToColor());
  }

  protected override ColorEffectBase Clone()
  {
    return new ScaleHueEffect();
  }
}
