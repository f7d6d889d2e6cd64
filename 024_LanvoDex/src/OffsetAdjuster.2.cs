/// <summary>
/// Adds an amount from the base adjuster to a value read from the input color, then builds a new
/// color from it.
/// </summary>
internal class OffsetAdjuster : Adjuster
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        Accumulator accumulator = new Accumulator(A_0);
        accumulator.ajfl(accumulator.ajfn() + base.iqq().aimh());
        // Pairs the input's aavi value with the accumulator's ajfm result.
        return new ArgbColor(A_0.aavi(), accumulator.ajfm());
    }

    protected override Adjuster __n4e07408562bedb8b60ce05c1()
    {
        return new OffsetAdjuster();
    }
}
