/// <summary>
/// Multiplies the saturation by Amount.Value through ColorEditor, so 0.5 halves it, and keeps the
/// input's alpha in the result.
/// </summary>
internal class SaturationEffect : ColorEffect
{
    public override ColorValue Apply(ColorValue color)
    {
        ColorEditor editor = new ColorEditor(color);
        editor.Saturation = editor.Saturation * Amount.Value;
        return new ColorValue(color.Alpha, editor.Color);
    }
    protected override ColorEffect Clone()
    {
        return new SaturationEffect();
    }
}
