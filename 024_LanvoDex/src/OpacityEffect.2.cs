/*
 * Replaces a color's alpha with the effect's opacity times 255, keeping its red, green and blue.
 */
#region std
internal class OpacityEffect : Effect
{
    public override ArgbColor ApplyOpacity(ArgbColor color)
    {
        // The input alpha is ignored; for example, an opacity of 0.5 gives 127.5 before rounding.
        return new ArgbColor(MathHelper2.Round(((double)255) * GetOpacity().GetValue()), color.GetRed(), color.GetGreen(), color.GetBlue());
    }

    protected override Effect Clone()
    {
        // Passes none of this instance's values to the new effect.
        return new OpacityEffect();
    }
}
#endregion
