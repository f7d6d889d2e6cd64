/// <summary>
/// Makes a gray color whose three channels all get the 0.299, 0.587, 0.114 weighted sum of three
/// input components, truncated to int.
/// </summary>
class GrayscaleFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        double num = 0.299 * color.ᜃ() + 0.587 * color.ᜇ() + 0.114 * color.ᜄ();
        return new ArgbColor(color.ᜁ(), (int)num, (int)num, (int)num);
    }

    public override FilterBase CreateFilter()
    {
        return new GrayscaleFilter();
    }
}
