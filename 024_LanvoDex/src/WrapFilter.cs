/// <summary>
/// Shifts the adjuster's afvc value by 0.5 and subtracts 1 when the result exceeds 1 (0.7 gives
/// 1.2, then 0.2), then returns the adjusted rectangle.
/// </summary>
internal class WrapFilter : FactoryBase, IFactory
{
    public override RectangleF2 __n4e07408562bedb8b60ce05c1(RectangleF2 A_0)
    {
        RectangleAdjuster adjuster = new RectangleAdjuster(A_0);
        double value = adjuster.afvc() + 0.5;
        if (value > 1d)
        {
            value--;
        }
        adjuster.afvc(value);
        return adjuster.afve();
    }

    public override IFactory __n4e07408562bedb8b60ce05c1()
    {
        return new WrapFilter();
    }
}
