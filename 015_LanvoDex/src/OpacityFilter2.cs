/// <summary>
/// Returns a copy of the color with Green raised by 255 × GetThickness().Value(), rounded. Alpha,
/// Red and Blue are unchanged, and the copy method makes a fresh filter.
/// </summary>
internal class OpacityFilter2 : ThickPathBase
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        return new ArgbColor(A_0.Alpha(), A_0.Red(), A_0.Green() + MathUtil.RoundToInt(255.0 * this.GetThickness().Value()), A_0.Blue());
    }

    protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityFilter2();
    }
}
