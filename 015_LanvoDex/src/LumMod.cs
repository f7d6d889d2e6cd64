/// <summary>
/// Multiplies a color's luminance by the transform value through a ColorEditor and returns the
/// edited color in its original space.
/// </summary>
internal class LumMod : ColorTransform
{
    public override ColorValue Apply(ColorValue color)
    {
        ColorEditor editor = new ColorEditor(color);
        editor.SetLuminance(editor.GetLuminance() * GetValue().ToDouble());
        return new ColorValue(color.Space(), editor.ToColor());
    }

    protected override ColorTransform Clone()
    {
        return new LumMod();
    }

    public LumMod()
    {
    }
}
