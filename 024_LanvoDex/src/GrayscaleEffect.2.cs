/// <summary>
/// Replaces ynn(), yno() and ynp() with their weighted sum (0.299, 0.587, 0.114), truncated to int,
/// and keeps ynm(); the parameterless overload returns a new GrayscaleEffect.
/// </summary>
internal class GrayscaleEffect : EffectBase, IEffect
{
    public override GradientColor __n4e07408562bedb8b60ce05c1(GradientColor color)
    {
        double luminance = 0.299 * (double)color.ynn() + 0.587 * (double)color.yno() + 0.114 * (double)color.ynp();
        return new GradientColor(color.ynm(), (int)luminance, (int)luminance, (int)luminance);
    }

    public override IEffect __n4e07408562bedb8b60ce05c1()
    {
        return new GrayscaleEffect();
    }
}
