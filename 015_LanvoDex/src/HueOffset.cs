/// <summary>
/// Shifts a color's hue by adding the transform value through a ColorEditor, then rebuilds the
/// color in its original space.
/// </summary>
internal class HueOffset : ColorTransform
{
    public override ColorValue Apply(ColorValue color)
    {
        ColorEditor editor = new ColorEditor(color);
        editor.SetHue(editor.GetHue() + GetValue().ToDouble());
        return new ColorValue(color.Space(), editor.ToColor());
    }

    protected override ColorTransform Clone()
    {
        return new HueOffset();
    }

    public HueOffset()
    {
    }
}
