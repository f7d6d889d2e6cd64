/// <summary>
/// Passes the color through an AlphaEditor, sets the parameter as the editor's value, and returns
/// the edited color with the original alpha kept.
/// </summary>
internal class LuminanceTransform : ColorTransform
{
    public override ColorValue2 Transform(ColorValue2 color)
    {
        AlphaEditor editor = new AlphaEditor(color);
        editor.SetValue(GetParameter().GetValue());
        return new ColorValue2(color.GetAlpha(), editor.GetColor());
    }

    protected override ColorTransform Clone()
    {
        return new LuminanceTransform();
    }
}
