/// <summary>
/// Scales a color's HSL luminance by the effect's Amount value while keeping the input alpha;
/// cloning returns a fresh instance.
/// </summary>
internal class ItalicFont : ColorEffect
{
    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLuminance(hsl.Luminance() * Amount().Value());
        return new ArgbColor(color.Alpha(), hsl.ToColor());
    }

    protected override ColorEffect Clone()
    {
        return new ItalicFont();
    }

    public ItalicFont()
    {
    }
}
