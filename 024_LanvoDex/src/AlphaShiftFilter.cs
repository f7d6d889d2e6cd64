/// <summary>
/// Adds 0.5 to a color's alpha and wraps results above 1 down by one, so 0.7 becomes 0.2 while 0.5
/// stays 1.0.
/// </summary>
internal class AlphaShiftFilter : ColorFilterBase
{
    public override ColorValue2 Round(ColorValue2 color)
    {
        var editor = new AlphaEditor(color);
        var alpha = editor.GetAlpha() + 0.5;
        if (alpha > 1) {
            alpha--;
        }
        editor.SetAlpha(alpha);
        return editor.ToColor();
    }
    public override IFilter CreateCopy()
    {
        return new AlphaShiftFilter();
    }
}
