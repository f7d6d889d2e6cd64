/// <summary>
/// Multiplies the colour's HSL luminance by the parameter, so 0.5 halves it, then converts back and
/// keeps the original alpha.
/// </summary>
internal class ScaleEffect : Effect
{
    public override Color Apply(Color A_0)
    {
        HslColor a = new HslColor(A_0);
        a.SetLuminance(a.GetLuminance() * GetParameter().GetValue());
        return new Color(A_0.GetAlpha(), a.ToColor());
    }

    protected override Effect CreateInstance()
    {
        return new ScaleEffect();
    }
}
