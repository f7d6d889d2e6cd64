/// <summary>
/// Converts the color to components, adds the argument value to the hue, and builds the result from
/// the source's red and the resulting lightness; CreateOperation returns a new instance.
/// </summary>
internal class OffsetOperation : ColorOperation {
	public override ColorValue Apply(ColorValue source) {
		ColorComponents components = new ColorComponents(source);
		components.SetHue(components.GetHue() + GetArgument().GetValue());
		return new ColorValue(source.GetRed(), components.GetLightness());
	}

	protected override ColorOperation CreateOperation() {
		return new OffsetOperation();
	}
}
