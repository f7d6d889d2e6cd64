/// <summary>
/// Raises a color's level by the current offset value through a ColorModel, then rebuilds the color
/// with its original alpha unchanged.
/// </summary>
internal class BoundsAdjuster : TransformBase
{
    public override ArgbColor Transform(ArgbColor dato)
    {
        ColorModel model = new ColorModel(dato);
        model.SetLevel(model.GetLevel() + GetOffset().GetValue());
        return new ArgbColor(dato.GetAlpha(), model.ToRgb());
    }

    protected override TransformBase Clone()
    {
        var clone = new BoundsAdjuster();
        return clone;
    }
}
