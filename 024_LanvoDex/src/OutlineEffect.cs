/// <summary>
/// Sets a ColorTransform's amount from the effect parameter and returns its color with the input's
/// alpha kept; CreateEffect returns a new instance.
/// </summary>
internal class OutlineEffect : Effect
{
    public override ArgbColor ApplyEffect(ArgbColor color)
    {
        ColorTransform transform = new ColorTransform(color);
        transform.SetAmount(GetParameter().GetValue());
        return new ArgbColor(color.GetA(), transform.ToColor());
    }

    protected override Effect CreateEffect()
    {
        return new OutlineEffect();
    }
}
