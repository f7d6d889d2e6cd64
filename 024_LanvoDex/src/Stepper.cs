/// <summary>
/// Shifts a color's hue by the effect parameter's value and keeps the input alpha; Create returns a
/// new instance of this effect.
/// </summary>
internal class Stepper : ColorEffectBase
{
    public override Color Advance(Color A_0)
    {
        ColorTransform colorTransform = new ColorTransform(A_0);
        // The parameter is read on every call, so each Advance uses its current value.
        colorTransform.SetHue(colorTransform.GetHue() + this.GetParameter().GetValue());
        return new Color(A_0.GetAlpha(), colorTransform.ToRgb());
    }

    protected override ColorEffectBase Create()
    {
        return new Stepper();
    }

    public Stepper()
    {
    }
}
