/// <summary>
/// Adds AngleHelper.ajfg(255 × iqq().aimh()) to a color's third component, keeping the other three;
/// the copy method creates a bare new instance.
/// </summary>
internal class OpacityModifier : Adjuster
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        return new ArgbColor(A_0.aavi(), A_0.aavj(), A_0.aavk() + AngleHelper.ajfg(255d * iqq().aimh()), A_0.aavl());
    }

    protected override Adjuster __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityModifier();
    }

    public OpacityModifier()
    {
    }
}
