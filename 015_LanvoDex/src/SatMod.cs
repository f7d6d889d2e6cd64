/// <summary>
/// Multiplies a color's saturation by the transform value through a ColorEditor and returns the
/// edited color in its original space.
/// </summary>
internal class SatMod : ColorTransform
{
    public override ColorValue Apply(ColorValue color)
    {
        ColorEditor editor = new ColorEditor(color);
        editor.SetSaturation(editor.GetSaturation() * GetValue().ToDouble());
        return new ColorValue(color.Space(), editor.ToColor());
    }

    protected override ColorTransform Clone()
    {
        return new SatMod();
    }

    public SatMod()
    {
    }
}
