/// <summary>
/// Returns a copy of the color with only abhd replaced by its product with jdt().aixz(), passed
/// through MathUtil2.ajqz.
/// </summary>
internal class ScaleWidthTransformer : ActionElement
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        return new ArgbColor(MathUtil2.ajqz(color.abhd() * jdt().aixz()), color);
    }

    protected override ActionElement __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleWidthTransformer();
    }
}
