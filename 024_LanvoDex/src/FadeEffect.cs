/// <summary>
/// Raises only the green channel by ColorMath.ToInt(255 × amount), so an amount of 0.2 adds 51,
/// keeping alpha, red and blue; CreateEmpty supplies a new FadeEffect.
/// </summary>
class FadeEffect : ColorModifier
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        return new ArgbColor
        (
            A_0.GetAlpha(),
            A_0.GetRed(),
            A_0.GetGreen() + ColorMath.ToInt( 255.0 * GetAmount().GetValue() ),
            A_0.GetBlue()
        );
    }

    protected override ColorModifier CreateEmpty()
    {
        return new FadeEffect();
    }
}
