/// <summary>
/// Adds 255 times the brightness rate, rounded, to the green channel, keeping alpha, red and blue;
/// Create returns a fresh instance.
/// </summary>
internal class GreenShiftEffect : ColorEffectBase
{
    public override Color50 Apply(Color50 c)
    {
        return new Color50(c.Alpha, c.Red, c.Green + MathUtil.Round(255.0 * this.TransformBrightness().BrightnessRate()), c.Blue);
    }

    protected override ColorEffectBase Create()
    {
        return new GreenShiftEffect();
    }

    public GreenShiftEffect()
    {
    }
}
