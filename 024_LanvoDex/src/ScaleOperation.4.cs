/// <summary>
/// Converts the color to components, multiplies the saturation by the argument value, and builds
/// the result from the source's red and the resulting lightness; CreateOperation returns a new
/// instance.
/// </summary>
internal class ScaleOperation : ColorOperation {
    public override ColorValue Apply(ColorValue source) {
        ColorComponents components = new ColorComponents(source);
        components.SetSaturation(components.GetSaturation() * GetArgument().GetValue());
        return new ColorValue(source.GetRed(), components.GetLightness());
    }

    protected override ColorOperation CreateOperation() {
        return new ScaleOperation();
    }
}
