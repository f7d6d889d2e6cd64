/// <summary>
/// Returns a new colour that keeps the value from ᜁ() and runs the other three values through
/// AdjustComponent, where CurveMath converts each value, a shared amount from ᜂ().ᜀ() blends it,
/// and CurveMath converts back.
/// </summary>
internal class ColorTransformer : sprḐ
{
    public ColorTransformer()
    {
    }

    public ColorTransformer(sprᩲ settings)
    {
        ᜀ(settings);
    }

    public override sprḕ Transform(sprḕ color)
    {
        int first = AdjustComponent(color.ᜃ());
        int second = AdjustComponent(color.ᜆ());
        int third = AdjustComponent(color.ᜄ());
        return new sprḕ(color.ᜁ(), first, second, third);
    }

    private int AdjustComponent(int value)
    {
        double component = CurveMath.ᜀ(value);
        double amount = ᜂ().ᜀ();
        // A positive amount blends toward 1 (0.2 at 0.5 gives 0.6), while zero or a negative
        // amount scales toward 0 (0.8 at -0.5 gives 0.4).
        if (amount > 0d)
        {
            component = component * amount + (1d - amount);
        }
        else
        {
            component *= 1d + amount;
        }
        return CurveMath.ᜀ(component);
    }

    protected override sprḐ Create()
    {
        return new ColorTransformer();
    }
}
