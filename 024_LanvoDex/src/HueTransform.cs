/// <summary>
/// Replaces a color's hue with the parameter value through HSL, keeping the input state's color
/// space.
/// </summary>
internal class HueTransform : TransformBase
{
	public override GraphicsState Apply(GraphicsState state)
	{
		HslColor color = new HslColor(state);
		color.SetHue(GetParameter().GetValue());
		return new GraphicsState(state.GetColorSpace(), color.ToColor());
	}

	protected override TransformBase Clone()
	{
		return new HueTransform();
	}
}
