/// <summary>
/// Returns a new ArgbColor that keeps aavi, aavj and aavl, and replaces aavk with
/// AngleHelper.ajfg(aavk times iqq().aimh()).
/// </summary>
internal class ScaleTransform2 : Adjuster
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        return new ArgbColor(color.aavi(), color.aavj(), AngleHelper.ajfg(color.aavk() * iqq().aimh()), color.aavl());
    }

    protected override Adjuster __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleTransform2();
    }
}
