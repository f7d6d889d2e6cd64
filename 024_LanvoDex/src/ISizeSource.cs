/// <summary>
/// Holds an immutable x and y pair of doubles, read through `X` and `Y`.
/// </summary>
internal class ISizeSource : Measurement
{
	private double x;
    private double y;

    public ISizeSource(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double X()
    {
        return x;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Y()
    {
        return y;
    }
}
