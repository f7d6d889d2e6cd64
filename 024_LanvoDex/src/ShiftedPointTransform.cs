/*
 * Maps a GradientColor to a new one. It wraps the colour in a PointOffsetCalculator, adds
 * ifr().afkx() to the calculator's agdp() result, and builds the result from color.ynm() and
 * agdo().
 */
#pragma warning disable 1591
internal class ShiftedPointTransform : PointTransformBase
{
    public override GradientColor Apply(GradientColor color)
    {
        PointOffsetCalculator calculator = new PointOffsetCalculator(color);
        calculator.agdn(calculator.agdp() + this.ifr().afkx());
        return new GradientColor(color.ynm(), calculator.agdo());
    }

    protected override PointTransformBase CreateInstance()
    {
        return new ShiftedPointTransform();
    }
}
#pragma warning restore 1591
