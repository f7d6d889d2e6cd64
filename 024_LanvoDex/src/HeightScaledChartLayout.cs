/// <summary>
/// Transform rebuilds the value with its first three components unchanged and the fourth multiplied
/// by ᜂ().ᜀ() and passed through MathUtil.ᜂ; CreateLayout returns a fresh instance of this class.
/// </summary>
internal class HeightScaledChartLayout : ChartLayout
{
    public override sprḐ Transform(sprḐ A_0)
    {
        return new sprḐ(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), MathUtil.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
    }

    protected override ChartLayout CreateLayout()
    {
        return new HeightScaledChartLayout();
    }
}
