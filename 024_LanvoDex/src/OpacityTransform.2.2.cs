/// <summary>
/// Sets alpha to the parameter scaled to 0–255 and rounded (0.2 gives 51), keeping the other state.
/// </summary>
internal class OpacityTransform : TransformBase
{
	public override GraphicsState Apply(GraphicsState state)
	{
		return new GraphicsState(state.GetColorSpace(), AngleMath.RoundToInt(255.0 * GetParameter().GetValue()), state.GetComponents(), state.GetName());
	}

	protected override TransformBase Clone()
	{
		return new OpacityTransform();
	}
}
