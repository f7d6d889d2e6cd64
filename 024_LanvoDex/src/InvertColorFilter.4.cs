/// <summary>
/// Inverts a color by replacing red, green and blue each with 255 minus its value, keeps alpha, and
/// Create returns a fresh filter.
/// </summary>
internal class InvertColorFilter : ColorFilter2
{
    public override ArgbColor Apply(ArgbColor sw)
    {
        return new ArgbColor(sw.A(), 255 - sw.R(), 255 - sw.G(), 255 - sw.B());
    }

    public override FilterBase Create()
    {
        return new InvertColorFilter();
    }


    public InvertColorFilter()
    {
    }
}
