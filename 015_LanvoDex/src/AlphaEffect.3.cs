/// <summary>
/// Returns a copy of the color with the blue channel raised by the parameter value times 255,
/// rounded, while alpha, red and green stay as they are.
/// </summary>
internal class AlphaEffect : ColorEffectBase
{
  public override ArgbColor Apply(ArgbColor A_0)
  {
    return new ArgbColor(A_0.Alpha(), A_0.Red(), A_0.Green(), A_0.Blue() + MathUtil.RoundToInt((double) byte.MaxValue * Parameter().Value()));
  }

  protected override ColorEffectBase Clone()
  {
    return new AlphaEffect();
  }
}
