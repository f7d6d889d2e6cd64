/// <summary>
/// A color effect that adjusts each color by Options.Factor through a PositionCalculator and keeps
/// the original alpha.
/// </summary>
internal class ZoomTransform : ColorEffect
{
    // Methods
    public ZoomTransform()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        PositionCalculator calculator = new PositionCalculator(color);
        calculator.Adjust(Options.Factor);
        return new ArgbColor(color.Alpha, calculator.GetColor());
    }

    protected override ColorEffect CreateInstance()
    {
        return new ZoomTransform();
    }
}
