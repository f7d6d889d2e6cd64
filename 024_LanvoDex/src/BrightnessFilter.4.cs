/// <summary>
/// Copies the rectangle, replacing only its third component with Maths.afuy of that component times
/// icw().afcn(); the parameterless override returns a new instance.
/// </summary>
internal class BrightnessFilter : BoundsAdjusterBase
{
    public override RectangleF2 __n4e07408562bedb8b60ce05c1(RectangleF2 A_0)
    {
        return new RectangleF2(A_0.ydu(), A_0.ydv(), Maths.afuy(A_0.ydw() * icw().afcn()), A_0.ydx());
    }

    protected override BoundsAdjusterBase __n4e07408562bedb8b60ce05c1()
    {
        return new BrightnessFilter();
    }
}
