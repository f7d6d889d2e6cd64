/// <summary>
/// Multiplies a color's alpha by GetScale's value through AlphaEditor, then rebuilds the color in
/// its original color space from the edited components.
/// </summary>
internal class AlphaScaleFilter : AlphaFilterBase
{
    public override ColorValue2 ScaleAlpha(ColorValue2 color)
    {
        AlphaEditor editor = new AlphaEditor(color);
        editor.SetAlpha(editor.GetAlpha() * GetScale().GetValue());
        return new ColorValue2(color.ColorSpace(), editor.GetComponents());
    }

    protected override AlphaFilterBase Clone()
    {
        return new AlphaScaleFilter();
    }
}
