/*
 * Adjusts the second, third and fourth components of a Pair by the options factor, leaving the
 * first unchanged.
 */
using System;

internal class ShadeStep : Step
{
    public ShadeStep()
    {
    }

    public ShadeStep(ScaleOptions options)
    {
        SetOptions(options);
    }

    public override Pair Apply(Pair value)
    {
        int second = Shade(value.Second());
        int third = Shade(value.Third());
        int fourth = Shade(value.Fourth());
        return new Pair(value.First(), second, third, fourth);
    }

    private int Shade(int component)
    {
        double normalized = MathUtil.Normalize(component);
        double factor = GetOptions().GetFactor();
        // A positive factor blends toward 1 in normalized space, so 0.4 with factor 0.5 gives
        // 0.4*0.5+0.5=0.7. A negative factor scales toward 0, so 0.4 with -0.5 gives 0.2.
        if (factor > 0d)
        {
            normalized = normalized * factor + (1d - factor);
        }
        else
        {
            normalized *= 1d + factor;
        }
        return MathUtil.Denormalize(normalized);
    }

    protected override Step CreateCopy()
    {
        return new ShadeStep();
    }
}
