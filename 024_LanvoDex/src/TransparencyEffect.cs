/// <summary>
/// Keeps the input's alpha, red and green, and sets the fourth channel to 255 times the parameter,
/// rounded.
/// </summary>
internal class TransparencyEffect : Effect
{
    public override ArgbColor ApplyTransparency(ArgbColor color)
    {
        return new ArgbColor(color.GetA(), color.GetR(),
            color.GetG(), MathHelper2.Round(255d * GetParameter().GetValue()));
    }

    protected override Effect CreateEffect()
    {
        return new TransparencyEffect();
    }
}
