/// <summary>
/// Builds a new ColorValue2 by wrapping the input, adding ild().aifa() to the wrapper's aiyg()
/// value, then pairing A_0.aaoa() with aiyf().
/// </summary>
internal class Accumulator : ColorBase
{
    public override ColorValue2 __n4e07408562bedb8b60ce05c1(ColorValue2 A_0)
    {
        Accumulator2 accumulator = new Accumulator2(A_0);
        accumulator.aiye(accumulator.aiyg() + ild().aifa());
        ColorValue2 result = new ColorValue2(A_0.aaoa(), accumulator.aiyf());
        return result;
    }
    protected override ColorBase __n4e07408562bedb8b60ce05c1()
    {
        // Returns a fresh instance rather than this one.
        return new Accumulator();
    }
}
