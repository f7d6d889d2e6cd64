/// <summary>
/// Image effect that adds its increment's value to a pen color's channel level, keeping the color's
/// kind.
/// </summary>
internal class Accumulator : ImageEffect
{
    public override PenColor Advance(PenColor A_0)
    {
        ColorChannels a = new ColorChannels(A_0);
        a.SetLevel(a.GetLevel() + this.GetIncrement().GetValue());
        return new PenColor(A_0.GetKind(), a.ToColor());
    }

    protected override ImageEffect Create()
    {
        return new Accumulator();
    }
}
