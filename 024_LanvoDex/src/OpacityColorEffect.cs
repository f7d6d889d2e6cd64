internal partial class OpacityColorEffect : Prototype
{
    public override PdfColor __n4e07408562bedb8b60ce05c1(PdfColor color)
    {
        // Copies three components unchanged; the third one gains AngleUtil.afyp of 255 times
        // ibc().afge().
        return new PdfColor(color.yiw(), color.yix(), color.yiy() + AngleUtil.afyp(255d * ibc().afge()), color.yiz());
    }

    protected override Prototype __n4e07408562bedb8b60ce05c1()
    {
        // Builds a fresh instance through the empty constructor.
        return new OpacityColorEffect();
    }

    public OpacityColorEffect()
    {
    }
}
