internal class SaturationTransform : ColorTransform
{
    /// <summary>
    /// Applies the transform to the color.
    /// </summary>
    /// <param name="color">The color to which the transform should be applied.</param>
    /// <returns>The changed color.</returns>

    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor _gdiBmp = new HslColor(color);

        _gdiBmp.SetSaturation(_gdiBmp.GetSaturation() * this.Settings().Value());

        return new ArgbColor(color.Alpha(), _gdiBmp.ToColor());
    }

    /// <summary>
    /// Clones the instance.
    /// </summary>
    /// <returns>A new instance, cloned from this type.</returns>
    protected override ColorTransform Clone()
    {
        return new SaturationTransform();
    }
}
