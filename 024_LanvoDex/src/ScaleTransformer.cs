/// <summary>
/// Returns a color whose abhg component is multiplied by jdt().aixz() and passed through
/// MathUtil2.ajqz, keeping the other three components.
/// </summary>
internal class ScaleTransformer : ActionElement
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        return new ArgbColor(color.abhd(), color.abhe(), color.abhf(), MathUtil2.ajqz(color.abhg() * jdt().aixz()));
    }

    protected override ActionElement __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleTransformer();
    }
}
