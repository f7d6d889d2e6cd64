/// <summary>
/// Shifts a color's hue by the hue of GetValue(), working through HSL and keeping the input color's
/// original alpha.
/// </summary>
internal class HueShiftEffect : ColorEffect
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        HslColor a = new HslColor(A_0);
        a.SetHue(a.GetHue() + GetValue().GetHue());
        return new ArgbColor(A_0.GetAlpha(), a.ToColor());
    }
    protected override ColorEffect Clone()
    {
        return new HueShiftEffect();
    }
}
