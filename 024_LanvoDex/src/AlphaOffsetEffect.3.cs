/// <summary>
/// Adds the parameter times 255, rounded, to the colour's alpha, so a parameter of 0.2 adds 51.
/// </summary>
internal class AlphaOffsetEffect : Effect
{
    public override Color Apply(Color A_0)
    {
        return new Color(A_0.GetAlpha() + MathHelper.Round(255d * GetParameter().GetValue()), A_0);
    }

    protected override Effect CreateInstance()
    {
        return new AlphaOffsetEffect();
    }
}
